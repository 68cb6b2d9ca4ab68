/*
 * Keeps TCP sockets keyed by "address:port", sends queued packets one at a time, and collects
 * received packets into a queue for the caller to drain. Connect opens a socket asynchronously.
 * ConnectCallBack then stores the socket, starts a 4-byte read and reports to the connect
 * listener. Update calls Send, which writes the packet at the head of the send queue to the socket
 * named by its key; SendCallBack removes that packet only after the write completes.
 * RecieveCallBack reads each framed packet, enqueues it and re-arms itself. On a disconnect or
 * socket error, it notifies the message listener and closes the socket. The two queues, the socket
 * map and the sending flag are shared with socket callbacks and guarded by m_Lock.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TCPNetwork
{
    private const int TRY_CONNECT_MAX = 30;
    public delegate void VoidFunction(object obj);
    public delegate void ExceptionCallback(string msg);

    VoidFunction ConnectListenner;
    VoidFunction MsgListenner;
    
    /// <summary>
    /// The key is built in Connect from url and port, and in ConnectCallBack from the remote
    /// endpoint. An IPv4 endpoint prints in the same "address:port" form, so the two keys match.
    /// </summary>
    private Dictionary<string, Socket> m_Soket_lst = new Dictionary<string, Socket>();

    private Queue<PACKET_DATA> m_qSend_Queue = new Queue<PACKET_DATA>();
    private Queue<PACKET_DATA> m_qRecieve_Queue = new Queue<PACKET_DATA>();

    private readonly object m_Lock = new object();
    /// <summary>
    /// This is true while one SendAsync is in flight. Send returns early while it is set, so
    /// packets leave strictly in queue order, one at a time.
    /// </summary>
    private bool m_bSending = false;

    public TCPNetwork()
    {
        ConnectListenner = null;
    }

    public int GetCount_SendQ()
    {
        lock (m_Lock) return m_qSend_Queue.Count;
    }

    public int GetCount_ReceiveQ()
    {
        lock (m_Lock) return m_qRecieve_Queue.Count;
    }

	/// <summary>
	/// Peek on an empty Queue throws InvalidOperationException, so check the count first.
	/// </summary>
	public PACKET_DATA Peek_SendQ()
	{
		lock (m_Lock) return m_qSend_Queue.Peek();
	}

    public PACKET_DATA Peek_ReceiveQ()
    {
        lock (m_Lock) return m_qRecieve_Queue.Peek();
    }

    public void Dequeue_SendQ()
    {
        lock (m_Lock) m_qSend_Queue.Dequeue();  
    }

    public void Dequeue_ReceiveQ()
    {
        lock (m_Lock) m_qRecieve_Queue.Dequeue();
    }

    /// <summary>
    /// The key names the target socket. A key that no stored socket has makes Send drop the packet.
    /// </summary>
    public void SendMsg(string str_data, string key)
    {
        PACKET_DATA _data = new PACKET_DATA(str_data);
        _data.key = key;

        lock (m_Lock) m_qSend_Queue.Enqueue(_data);
    }

    public void Enqueue_SendQ( PACKET_DATA _data)
    {
        lock (m_Lock) m_qSend_Queue.Enqueue(_data);
    }

    /// <summary>
    /// Each call replaces the previous listener; only one is kept.
    /// </summary>
    public void AddConnectListenner(VoidFunction listener)
    {
        ConnectListenner = listener;
    }

    public void AddMsgListenner(VoidFunction listenner)
    {
        MsgListenner = listenner;
    }

    /// <summary>
    /// The url must be an IP literal, because IPAddress.Parse throws on a host name. That exception
    /// is caught and traced, and the listener is not called.
    /// </summary>
    public void Connect(string url, int port)
    {
        string key = string.Format("{0}:{1}", url, port);

        bool exists;
        lock (m_Lock) exists = m_Soket_lst.ContainsKey(key);
        if (exists)
        {
            ConnectListenner(true);
            DebugEmptyLogger.Log("Connect() : 이미 연결된 소켓입니다! => " + key);
            return;
        }

        try
        {
            Socket soket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(url), port);

            SocketAsyncEventArgs socketArgs = new SocketAsyncEventArgs();
            socketArgs.RemoteEndPoint = ipEndPoint;
            socketArgs.Completed += ConnectCallBack;

            // ConnectAsync returns false when it finished synchronously, and Completed is then not
            // raised, so the callback is called directly. The same pattern follows SendAsync and
            // ReceiveAsync.
            if (!soket.ConnectAsync(socketArgs)) ConnectCallBack(soket, socketArgs);
        }
        catch (Exception e)
        {
            UT._TRACE(e.ToString());
        }
    }

    public void Update()
    {
        Send();
    }

    public void Send()
    {
        // SendCallBack also takes m_Lock. When SendAsync completes synchronously, the callback
        // runs on this thread inside this lock, which C# locks allow because they are re-entrant.
        lock (m_Lock)
        {
        if (m_bSending)
            return;
        int count = m_qSend_Queue.Count;
        if( count == 0 )
            return;

        PACKET_DATA _data = m_qSend_Queue.Peek();
        if (m_Soket_lst.ContainsKey(_data.key))
        {
            Socket socket = m_Soket_lst[_data.key];

            if (socket != null)
            {
                if (socket.Connected == false)
                {
                    // The packet stays queued here. On the next Update its key is no longer in the
                    // map, so the else branch dequeues and drops it.
                    m_Soket_lst.Remove(_data.key);
                    DebugEmptyLogger.Log(string.Format("TCPNetwork : Send() : error - Connection Failed! url = {0}", _data.key));

                    return;
                }
                try
                {
                    SocketAsyncEventArgs socketArgs = new SocketAsyncEventArgs();
                    socketArgs.SetBuffer(_data.GetBytes(), 0, _data.GetTotalLength());
                    socketArgs.Completed += SendCallBack;

                    // The flag is set before SendAsync, because the completion clears it and may
                    // run right away.
                    m_bSending = true;
                    if (!socket.SendAsync(socketArgs)) SendCallBack(socket, socketArgs);
                }
                catch (Exception e)
                {
                    // The flag is reset so a failed start does not block the queue. The packet
                    // stays at the head and is tried again on the next Update.
                    m_bSending = false;
                    UT._TRACE(e.ToString());
                }
            }
            else
            {
                UT._TRACE("TCPNetwork : Send() : error - 존재하지 않는 소켓에 메시지를 요청했다 url = {0} ", _data.key);
            }
        }
        else
        {
            m_qSend_Queue.Dequeue();

            UT._TRACE("{0} Key not found", _data.key);
        }
        }
    }

    private void ConnectCallBack(object sender, SocketAsyncEventArgs e)
    {
        Socket socket = (Socket)sender;

        if ( socket.Connected == true )
        {
            SocketAsyncEventArgs socketArgs = new SocketAsyncEventArgs();
            // Each read begins with only the 4-byte prefix of a packet.
            byte[] tempBuffer = new byte[4];

            try
            {
                socketArgs.SetBuffer(tempBuffer, 0, 4);
                socketArgs.Completed += RecieveCallBack;

                if (!socket.ReceiveAsync(socketArgs)) RecieveCallBack(socket, socketArgs);


                // The socket is stored only after its receive is armed.
                string key = socket.RemoteEndPoint.ToString();
                lock (m_Lock) m_Soket_lst.Add(key, socket);

                ConnectListenner(true);

                UT._TRACE("ConnectCallBack() : Connection Success");
                UT._TRACE("ConnectCallBack() : push Socket : key = {0}", key);
            }
            catch (Exception ex)
            {
                UT._TRACE(ex.ToString());
            }
        }
        else
        {
            ConnectListenner(false);
            UT._TRACE("ConnectCallBack : Connection Failed!");
        }
    }

    private void SendCallBack(object sender, SocketAsyncEventArgs e)
    {
        lock (m_Lock)
        {
            m_bSending = false;
            // This removes the packet Send peeked, which is still the head because only one send
            // is in flight.
            m_qSend_Queue.Dequeue();
        }

        byte[] buffer = e.Buffer;

        PACKET_DATA _data = new PACKET_DATA(buffer);
        // The bytes just sent are parsed again as a JSON array, and they are traced unless the
        // first element is 201.
        List<object> _json_data = Json.Deserialize(_data.GetString()) as List<object>;

        if (_json_data.Get<int>(0) != 201)
            UT._TRACE("SendCallBack : {0}", _data.GetString());
    }

    private void RecieveCallBack(object sender, SocketAsyncEventArgs e)
    {
        Socket socket = (Socket)sender;

        try
        {
            // Zero bytes transferred means the peer closed the connection.
            if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
            {
                PACKET_DATA _data = new PACKET_DATA();
                // _data is prepared from the 4-byte prefix. The loop then calls blocking Receive
                // until m_Header bytes fill m_Data, since one call may return fewer, and a zero
                // return is treated as a reset.
                _data.SetSize(e.Buffer);
                _data.InitData();

                int _recv = 0;
                while (_recv < _data.m_Header)
                {
                    int _n = socket.Receive(_data.m_Data, _recv, _data.m_Header - _recv, SocketFlags.None);
                    if (_n <= 0)
                        throw new SocketException((int)SocketError.ConnectionReset);
                    _recv += _n;
                }
                lock (m_Lock) m_qRecieve_Queue.Enqueue(_data);

                // The same args, with its 4-byte buffer, are reused to wait for the next prefix.
                if (!socket.ReceiveAsync(e)) RecieveCallBack(socket, e);
            }
            else
            {
                // The listener receives a list of the endpoint string followed by the localized
                // disconnect text.
                List<object> obj = new List<object>();

                if (socket != null)
                {
                    obj.Add(socket.RemoteEndPoint.ToString());
                    obj.Add(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_DISCONNECT_SERVER));

                    MsgListenner(obj);
                }
                else
                {
                    obj.Add(string.Empty);
                    obj.Add(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_DISCONNECT_SERVER));

                    MsgListenner(obj);
                }


                // connection close code
                UT._TRACE("socket disconnect");
                // The socket is closed and its key removed, so queued packets for it are dropped
                // by later Send calls.
                Connect_Close(socket.RemoteEndPoint.ToString());
            }

        }
        catch (SocketException ex)
        {
            List<object> obj = new List<object>();
            obj.Add(socket.RemoteEndPoint.ToString());
            obj.Add(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_DISCONNECT_SERVER));

            MsgListenner(obj);
            UT._TRACE("RecieveCallBack : exception : {0}", ex);
            Connect_Close(socket.RemoteEndPoint.ToString());

        }

    }

    public void Connect_Close_All()
    {
        lock (m_Lock)
        {
        foreach (KeyValuePair<string, Socket> value in m_Soket_lst)
        {
            Socket socket = value.Value;

            if (socket != null && socket.Connected == true)
            {
                UT._TRACE("Connect_Close");
                socket.Close();
            }
        }

        m_Soket_lst.Clear();
        // Unsent and undrained packets are discarded along with the sockets.
        m_qSend_Queue.Clear();
        m_qRecieve_Queue.Clear();
        }
    }

    public void Connect_Close(string key)
    {
        lock (m_Lock)
        if (m_Soket_lst.ContainsKey(key))
        {
            Socket socket = m_Soket_lst[key];

            if (socket != null && socket.Connected == true)
            {
                UT._TRACE("Connect_Close");
                socket.Close();
            }
            // The key is removed even when the socket had already disconnected.
            m_Soket_lst.Remove(key);
        }
    }

}
