/*
 * Keeps a bounded queue of formatted chat lines and the current notice text for a chat dialog, and
 * copies each new line to a notification panel. init loads one text format per message category
 * from the CHATTING table and its locale text, and creates the spam checker. SerializeChatText
 * depends on those formats, so init must run before messages are formatted. Incoming messages go
 * through AddText_chat or AddText_noti, where they are serialized, optionally slang-filtered,
 * stored only while the window flag is set, and shown on the panel when non-empty. The Invalidate
 * methods push stored state to DlgChat when one is attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatManager
{
    /// <summary>
    /// Set by both SetChatOpen and SetWindowOpen; while false, new lines and notices are not stored
    /// here and only reach the notification panel.
    /// </summary>
    private bool m_chatwindow = false;

    /// <summary>
    /// Maximum number of queued lines; stays 20 until init replaces it with Def.CHATMSG_LIMIT.
    /// </summary>
    private int m_MsgLimit = 20;
    private string m_noti_text = string.Empty;
    /// <summary>
    /// Oldest line first; AddChatMsg drops the head when the queue is full.
    /// </summary>
    private Queue<string> m_ChatMsg_Queue = new Queue<string>();
    /// <summary>
    /// One format per category; the first one added wins because AddTextForm ignores keys that
    /// already exist.
    /// </summary>
    private Dictionary<Def.MSG_CATEGORY, TextForm> m_text_form_map = new Dictionary<Def.MSG_CATEGORY, TextForm>();

    /// <summary>
    /// Null until init runs, so CheckSpam called before init throws a NullReferenceException.
    /// </summary>
    private SpamCheck m_spam_check;

    /// <summary>
    /// Optional view; every Invalidate_* method does nothing while this is null.
    /// </summary>
    public DlgChat m_chat_uI;

    /// <summary>
    /// When true, every serialized line and notice passes through App.sp.CheckSlang before it is
    /// stored or shown.
    /// </summary>
    public bool use_slang_filter = true;

    public ChatManager ()
    {
    }

    public bool isChatOpen()
    {
        return m_chatwindow;
    }

    public void SetChatOpen(bool open)
    {
        m_chatwindow = open;
    }

    public void SetWindowOpen(bool isOpen)
    {
        m_chatwindow = isOpen;
    }

    public void SetNoticeType(GoPnlNoti.NOTI_TYPE type)
    {
        if (ScreenItem.pnl_noti != null &&
            ScreenItem.pnl_noti.FGetComp<GoPnlNoti>() != null)
        {
            GoPnlNoti gopNoti = ScreenItem.pnl_noti.FGetComp<GoPnlNoti>();
            gopNoti.SetVeiwType(type);
        }
    }

    /// <summary>
    /// Joins the queued entries with no separator, so all line breaks must come from the entries
    /// themselves, such as the "\n" padding added by UpdateViewText_chat.
    /// </summary>
    public string GetViewText()
    {
        string text = string.Empty;

        foreach (string msg in m_ChatMsg_Queue)
        {
            text += msg;
        }

        return text;
    }

    public string GetNotiText()
    {
        return m_noti_text;
    }

    public bool CheckSpam()
    {
        return m_spam_check.CheckSpamming();
    }

    public void init()
    {
        //init text_form
        Def.MSG_CATEGORY[] categoryList = new Def.MSG_CATEGORY[]
        {
            Def.MSG_CATEGORY.USER_SPEAK,
            Def.MSG_CATEGORY.ADMIN_WARNING,
            Def.MSG_CATEGORY.MY_MSG,
            Def.MSG_CATEGORY.SYSTEM_MSG,
        };

        foreach (Def.MSG_CATEGORY category in categoryList)
        {
            // The category's integer value is the row key; that row's locale_id then selects the
            // format text in CHATTING_DESC_LOCALE.
            int locale_id = App.db.Get<int>(DATA_DB.DT.CHATTING, DATA_DB.CHATTING.locale_id, (int)category);
            string form = App.db.GetLocale(LOCALE_DB.LT.CHATTING_DESC_LOCALE, locale_id);
            AddTextForm(category, form);
        }

        m_spam_check = new SpamCheck(Def.SPAM_LIMIT_TIME, Def.SPAM_LIMIT_CNT);
        m_MsgLimit = Def.CHATMSG_LIMIT;
    }

    /// <summary>
    /// Duplicate categories are ignored, so calling init twice keeps the formats from the first
    /// call.
    /// </summary>
    public void AddTextForm(Def.MSG_CATEGORY category, string _form, string _color = "ffffff")
    {
        if (m_text_form_map.ContainsKey(category) == false)
        {
            TextForm text_form = new TextForm(_form, _color);
            m_text_form_map.Add(category, text_form);
        }
    }

    public string SerializeChatText(CHATMSG chat_msg)
    {
        // Null or empty text serializes to an empty string, which AddText_chat and AddText_noti
        // then keep off the notification panel.
        if (null == chat_msg.msg.text || chat_msg.msg.text.Equals(string.Empty))
            return string.Empty;

        Def.MSG_CATEGORY category = chat_msg.msg.category;

        if (m_text_form_map.ContainsKey(category))
            return m_text_form_map[category].Serialize(chat_msg);

        // An unmapped category produces a visible placeholder line instead of an exception.
        return "wrong category!\n";
    }

    /// <summary>
    /// Rebuilds the view: 18 newline entries push older content up, then every message of the
    /// current channel is replayed. With a limit of 20 and 5 messages, 23 entries are added and the
    /// first 3 padding lines are evicted. Each replayed message also goes to the panel, so the
    /// panel ends up showing the last one.
    /// </summary>
    public void UpdateViewText_chat()
    {
        m_ChatMsg_Queue.Clear();

        for (int i = 0; i < 18; i++)
        {
            AddChatMsg("\n");
        }

        CHANNEL_INFO curChannel = App.chm.GetCurrentChannel();

        if (curChannel != null 
            && curChannel.PeekAllMsg() != null)
        {
            // Works on an array copy of the channel's message collection.
            CHATMSG[] msgList = curChannel.PeekAllMsg().ToArray();
           
            foreach (CHATMSG msg in msgList)
            {
                AddText_chat(msg);
            }
        }
    }

    public void UpdateViewText_noti()
    {
        CHANNEL_INFO channel = App.chm.GetCurrentChannel();

        if (channel != null)
        {
            CHATMSG notiMsg = channel.GetNoti();
            AddText_noti(notiMsg);
        }
    }

    /// <summary>
    /// At the limit, one entry is removed before the new one is added, so the count never grows
    /// past m_MsgLimit.
    /// </summary>
    public void AddChatMsg(string msg)
    {
        if (m_ChatMsg_Queue.Count >= m_MsgLimit)
        {
            m_ChatMsg_Queue.Dequeue();
        }

        m_ChatMsg_Queue.Enqueue(msg);
    }

    public void Invalidate_View()
    {
        if (m_chat_uI != null)
        {
            m_chat_uI.Invalidate();
        }
    }

    public void Invalidate_Noti()
    {
        if (m_chat_uI != null)
        {
            m_chat_uI.Set_Noti(m_noti_text);
        }
    }

    /// <summary>
    /// Shows the chat manager's current channel id, or the guild name when isGuild is true.
    /// </summary>
    public void Invalidate_channelname(bool isGuild = false)
    {
        if (m_chat_uI != null)
        {
            string channel_name;
            if (isGuild == false)
            {
                channel_name = App.chm.GetCurCH_ID();
            }
            else
            {
                channel_name = GuildManager.instance.m_GuildInfo.guildName;
            }

            m_chat_uI.Set_ChannelName(channel_name);
        }
    }

    public void AddText_chat(CHATMSG chat_msg)
    {
        string finalText = SerializeChatText(chat_msg);
        
        if (use_slang_filter)
        {
            string checkText = App.sp.CheckSlang(finalText);
            finalText = checkText;
        }

        // Lines are queued only while the window is open; when it is closed, the text still
        // reaches the notification panel below.
        if (m_chatwindow)
        {
            AddChatMsg(finalText);
        }

        if (finalText.Length > 0 && 
            ScreenItem.pnl_noti != null &&
            ScreenItem.pnl_noti.FGetComp<GoPnlNoti>() != null)
		{
            GoPnlNoti gopNoti = ScreenItem.pnl_noti.FGetComp<GoPnlNoti>();
            gopNoti.SetChatText(finalText);
		}
    }

    /// <summary>
    /// Replaces m_noti_text only while the window is open; Invalidate_Noti must be called
    /// afterwards to show it in the dialog.
    /// </summary>
    public void AddText_noti(CHATMSG noti_msg)
    {
        string noti_text = SerializeChatText(noti_msg);

        if (use_slang_filter)
        {
            string checkText = App.sp.CheckSlang(noti_text);
            noti_text = checkText;
        }

        if (m_chatwindow)
        {
            m_noti_text = noti_text;
        }

        if (noti_text.Length > 0 && 
            ScreenItem.pnl_noti != null &&
            ScreenItem.pnl_noti.FGetComp<GoPnlNoti>() != null)
        {
            GoPnlNoti gopNoti = ScreenItem.pnl_noti.FGetComp<GoPnlNoti>();
            gopNoti.SetChatText(noti_text);
        }
    }

    /// <summary>
    /// Wraps the text in a SYSTEM_MSG with an empty user, stores it in the current channel through
    /// App.chm, then displays it through App.cm and refreshes the view.
    /// </summary>
    public void AddSystemMsg(string msg)
    {
        USER temp_user = new USER(string.Empty, string.Empty, string.Empty);
        MESSAGE temp_msg = new MESSAGE(Def.MSG_CATEGORY.SYSTEM_MSG, msg);

        CHATMSG chatMsg = new CHATMSG(temp_user, temp_msg);

        App.chm.AddMessage_CurrentCH(chatMsg);
        App.cm.AddText_chat(chatMsg);
        App.cm.Invalidate_View();
    }
}
