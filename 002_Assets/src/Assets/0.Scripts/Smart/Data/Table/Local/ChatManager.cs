/*
 * Keeps chat state in memory, one CHANNEL_INFO per channel, each with an id, a URL, a capped queue
 * of recent messages and a single notice. ChannelManager keeps these in a dictionary keyed by
 * channel id and tracks which channel is current. It also holds the login token, accept key and
 * accept channel values for other code to read. A channel must be registered before messages or
 * notices are posted to it, and the CurrentCH helpers first resolve the id from the current
 * channel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CHANNEL_INFO
{
    private string m_ChannelID;
    private string m_url = string.Empty;

    private Queue<CHATMSG> m_ChatMsg_Queue = new Queue<CHATMSG>();
    private CHATMSG m_Noti;

    /// <summary>
    /// Default cap on queued messages. AddChannelInfo reads it from a fresh, uninitialised instance
    /// when no channel is current.
    /// </summary>
    private int m_MsgLimit = 20;

    public CHANNEL_INFO()
    {

    }

    public string GetID()
    {
        return m_ChannelID;
    }

    public string GetURL()
    {
        return m_url;
    }

    public int GetLimit()
    {
        return m_MsgLimit;
    }

    public void Init(string id, string url, int limit)
    {
        m_ChannelID = id;
        m_url = url;
        m_MsgLimit = limit;
    }

    /// <summary>
    /// Keeps only the newest messages. Once the queue holds m_MsgLimit entries, the oldest is
    /// dropped before the new one is added, so with a limit of 20 the 21st message pushes out the
    /// first and the count stays at 20.
    /// </summary>
    public void AddChatMsg(CHATMSG msg)
    {
        if (m_ChatMsg_Queue.Count >= m_MsgLimit)
        {
            m_ChatMsg_Queue.Dequeue();
        }

        m_ChatMsg_Queue.Enqueue(msg);
    }

    public void SetNoti(CHATMSG noti)
    {
        m_Noti = noti;
    }

    /// <summary>
    /// Returns the channel's own queue rather than a copy, so any change the caller makes alters
    /// the stored history.
    /// </summary>
    public Queue<CHATMSG> PeekAllMsg()
    {
        return m_ChatMsg_Queue;
    }

    public CHATMSG GetNoti()
    {
        return m_Noti;
    }
}

public class ChannelManager
{
    private int m_channel_cnt;
    private CHANNEL_INFO m_CurChannel;
    private Dictionary<string, CHANNEL_INFO> m_Channel_lst = new Dictionary<string, CHANNEL_INFO>();
    private string m_login_token = "123456";
    private string m_accept_key = string.Empty;
    private string m_accept_chid = string.Empty;

    public ChannelManager()
    {
    }

    public void SetToken(string token)
    {
        m_login_token = token;
    }

    public void SetAcceptKey(string key)
    {
        m_accept_key = key;
    }

    public void SetAcceptCH(string id)
    {
        m_accept_chid = id;
    }

    public string GetToken()
    {
        return m_login_token;
    }

    public string GetAcceptKey()
    {
        return m_accept_key;
    }

    public string GetAcceptCH()
    {
        return m_accept_chid;
    }

    public void SetChannelCnt(int cnt)
    {
        m_channel_cnt = cnt;
    }

    public int GetChannelCnt()
    {
        return m_channel_cnt;
    }

    public void ClearInfo()
    {
        m_CurChannel = null;
        m_Channel_lst.Clear();
    }

    public bool IsCurChannel(string ch_id)
    {
        if (m_CurChannel != null)
        {
            return m_CurChannel.GetID().Equals(ch_id);
        }

        return false;
    }

    public void SetCurrentChannel(CHANNEL_INFO ch_info)
    {
        m_CurChannel = ch_info;
    }

    public CHANNEL_INFO GetCurrentChannel()
    {
        return m_CurChannel;
    }

    /// <summary>
    /// The three GetCurCH_ getters return an empty string or 0, with a trace, when no channel is
    /// current.
    /// </summary>
    public string GetCurCH_ID()
    {
        if (m_CurChannel != null)
        {
            return m_CurChannel.GetID();
        }

        UT._TRACE("Current CH is null");
        return string.Empty;
    }

    public string GetCurCH_URL()
    {
        if (m_CurChannel != null)
        {
            return m_CurChannel.GetURL();
        }

        UT._TRACE("Current CH is null");
        return string.Empty;
    }

    public int GetCurCH_MSG_LIMIT()
    {
        if (m_CurChannel != null)
        {
            return m_CurChannel.GetLimit();
        }

        UT._TRACE("Current CH is null");
        return 0;
    }

    public CHANNEL_INFO GetChannelInfo(string key)
    {
        if (m_Channel_lst.ContainsKey(key))
        {
            return m_Channel_lst[key];
        }

        return null;
    }


    /// <summary>
    /// The new channel takes its URL and message limit from the current channel. With no current
    /// channel, the URL comes back empty and the limit is the default 20. The arguments are
    /// evaluated before Init runs, so the limit is read while the instance is still fresh. On a
    /// duplicate id the dictionary keeps the existing entry, and this method returns the newly
    /// built, unregistered instance.
    /// </summary>
    public CHANNEL_INFO AddChannelInfo(string ch_id)
    {
        CHANNEL_INFO ch_info = new CHANNEL_INFO();
        ch_info.Init(ch_id, GetCurCH_URL(), m_CurChannel != null ? GetCurCH_MSG_LIMIT() : ch_info.GetLimit());
        if (!m_Channel_lst.ContainsKey(ch_id))
        {
            m_Channel_lst.Add(ch_id, ch_info);
        }
        else
        {
            UT._TRACE("ch_id : {0} aleady registed.", ch_id);
        }

        return ch_info;
    }

    public CHANNEL_INFO AddChannelInfo(string ch_id, string url, int msg_limit = 20)
    {
        CHANNEL_INFO ch_info = new CHANNEL_INFO();
        ch_info.Init(ch_id, url, msg_limit);
        if (!m_Channel_lst.ContainsKey(ch_id))
        {
            m_Channel_lst.Add(ch_id, ch_info);
        }
        else
        {
            UT._TRACE("ch_id : {0} aleady registed.", ch_id);
        }

        return ch_info;
    }

    /// <summary>
    /// Posts only to registered channels. An unknown id is traced and the message is dropped.
    /// </summary>
    public void AddMessage(string ch_id, CHATMSG chat_msg)
    {
        if (m_Channel_lst.ContainsKey(ch_id))
        {
            CHANNEL_INFO ch = m_Channel_lst[ch_id];
            ch.AddChatMsg(chat_msg);
            UT._TRACE("CH : {0}, add message", ch_id);
        }
        else
        {
            UT._TRACE("CH : {0}, not found!!", ch_id);
        }
    }

    /// <summary>
    /// Replaces the channel's single notice instead of queuing it, so only the latest notice is
    /// kept.
    /// </summary>
    public void AddNoti(string ch_id, CHATMSG noti_msg)
    {
        if (m_Channel_lst.ContainsKey(ch_id))
        {
            CHANNEL_INFO ch = m_Channel_lst[ch_id];
            ch.SetNoti(noti_msg);
            UT._TRACE("CH : {0}, add message", ch_id);
        }
        else
        {
            UT._TRACE("CH : {0}, not found!!", ch_id);
        }
    }

    public void AddMessage_CurrentCH(CHATMSG chat_msg)
    {
        AddMessage(GetCurCH_ID(), chat_msg);
    }

    public void AddNotice_CurrentCH(CHATMSG noti_msg)
    {
        AddNoti(GetCurCH_ID(), noti_msg);
    }

    /// <summary>
    /// If App.chm reports this id as current, the current channel is set to null before the entry
    /// is removed. Removing an id that was never registered does nothing.
    /// </summary>
    public void DeleteChennelInfo(string ch_id)
    {
        if (App.chm.IsCurChannel(ch_id))
        {
            SetCurrentChannel(null);
        }

        m_Channel_lst.Remove(ch_id);
    }
}
