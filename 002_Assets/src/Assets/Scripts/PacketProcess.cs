/*
 * Socket threads only queue connect and lost events under a lock, and Update drains them on the
 * calling thread. Update then pumps the TCP receive queue, turns each JSON array into a packet and
 * dispatches it by opcode in Receive. The handshake runs in this order: a connected event sends
 * QLogin with the stored token, and a successful RLogin sends QJoinChannel. That join is random or
 * to the accepted channel, as connect_type decides. Set_ADDRESS must come before Init, because
 * Connect and every Send use the ip and port it stores, the latter through Key.
 */
using System.Collections.Generic;
using MiniJSON;

// The chat client (App.cpp), over TCPNetwork; updated every frame by GoHttpUpdater.
// Packet: 4-byte little-endian length, then UTF-8 JSON array [opcode (Def.OPCODE), ...]:
//   client -> server  [100 QLogin, token]
//                     [102 QJoinChannel, join_type (Def.JOIN_TYPE), ch_id ("" for random), show_history (Def.SHOW_HISTORY), is_redirect]
//                     [106 QQuitChannel, ch_id]
//                     [108 NWantSpeak, ch_id, category (Def.MSG_CATEGORY), text]
//                     [201 RPing]                      (answer to QPing)
//   server -> client  [101 RLogin, error]
//                     [103 RJoinChannel, error, ch_id, [[uid, nickname, category, text], ...] (history)]
//                     [107 RQuitChannel, error, ch_id]
//                     [109 NSomeoneSpeak, ch_id, uid, nickname, category, text]
//                     [111 NAdminSpeak, text]          (notice of the current channel)
//                     [110 NLogout]  [200 QPing]
//   error: Def.ERRORCODE, 0 = success. Channel ids of 10000 and up are guild channels.
public class PacketProcess
{
	/// <summary>
	/// Created once in Init. Until then Update and Send return at once, so nothing is sent or
	/// received.
	/// </summary>
	TCPNetwork net;
	string ip;
	int port;
	/// <summary>
	/// Decides which join request follows a successful login. REDIRECT also sets is_redirect on
	/// that request.
	/// </summary>
	Def.CONNECT_TYPE connect_type = Def.CONNECT_TYPE.RANDOM;
	readonly List<object> socket_events = new List<object>();	// from socket threads: bool (connected) or List<object> (lost)

	/// <summary>
	/// Formed as "ip:port" (port 7000 gives "&lt;ip&gt;:7000"). SendMsg uses it to address the
	/// connection, and the joined channel is stored with it.
	/// </summary>
	string Key
	{
		get { return ip + ":" + port; }
	}

	public void Set_ADDRESS(string ip, int port)
	{
		this.ip = ip;
		this.port = port;
	}

	public void Set_Token(string token)
	{
		App.chm.SetToken(token);
	}

	public void SetConnectType(Def.CONNECT_TYPE type)
	{
		connect_type = type;
	}

	public void Init()
	{
		// Listeners are added only on the first call, so a later Init reconnects the same
		// TCPNetwork without registering its handlers twice.
		if (net == null)
		{
			net = new TCPNetwork();
			net.AddConnectListenner(OnSocketEvent);
			net.AddMsgListenner(OnSocketEvent);
		}
		net.Connect(ip, port);
	}

	/// <summary>
	/// Runs on socket threads, so it only queues the event; the App calls that react to it happen
	/// later in Update.
	/// </summary>
	void OnSocketEvent(object obj)
	{
		lock (socket_events) socket_events.Add(obj);
	}

	public void Update()
	{
		if (net == null) return;

		List<object> evts;
		// Copying and clearing under the lock lets the handlers run without holding it. Events
		// that arrive meanwhile wait for the next Update.
		lock (socket_events)
		{
			evts = new List<object>(socket_events);
			socket_events.Clear();
		}
		foreach (object e in evts)
		{
			// A true event (connected) logs in, a false event shows the server-down notice, and a
			// list event (connection lost) passes its element 1 as the message.
			if (e is bool && (bool)e) Send(Def.OPCODE.QLogin, App.chm.GetToken());
			else if (e is bool) App.cm.AddSystemMsg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_SERVER_DOWN));
			else Disconnected(((List<object>)e).Get<string>(1));
		}

		net.Update();
		// Each packet is peeked and then dequeued. A packet that does not deserialize to a JSON
		// array is dropped.
		while (net.GetCount_ReceiveQ() > 0)
		{
			PACKET_DATA data = net.Peek_ReceiveQ();
			net.Dequeue_ReceiveQ();
			List<object> pk = Json.Deserialize(data.GetString()) as List<object>;
			if (pk != null) Receive(pk);
		}
	}

	public void Logout()
	{
		if (net != null) net.Connect_Close_All();
		App.chm.ClearInfo();
	}

	public void Send_QJoinChannel(string url, Def.JOIN_TYPE join_type, string ch_id, Def.SHOW_HISTORY show_history, bool is_redirect)
	{
		Send(Def.OPCODE.QJoinChannel, (int)join_type, ch_id, (int)show_history, is_redirect);
	}

	public void Send_QWantSpeak(string ch_id, MESSAGE msg)
	{
		Send(Def.OPCODE.NWantSpeak, ch_id, (int)msg.category, msg.text);
	}

	/// <summary>
	/// Builds the [opcode, args...] array, so Send(Def.OPCODE.RPing) writes [201].
	/// </summary>
	void Send(Def.OPCODE op, params object[] args)
	{
		if (net == null) return;
		List<object> pk = new List<object>();
		pk.Add((int)op);
		pk.AddRange(args);
		net.SendMsg(Json.Serialize(pk), Key);
	}

	void Disconnected(string msg)
	{
		App.cm.AddSystemMsg(msg);
		App.chm.ClearInfo();
	}

	/// <summary>
	/// Reads four fields from idx on: uid, nickname, category and text. History entries use idx 0;
	/// NSomeoneSpeak uses idx 2, after the opcode and ch_id.
	/// </summary>
	static CHATMSG ToChatMsg(List<object> pk, int idx)
	{
		USER user = new USER(pk.Get<string>(idx), pk.Get<string>(idx + 1), string.Empty);
		return new CHATMSG(user, new MESSAGE(pk.Get<Def.MSG_CATEGORY>(idx + 2), pk.Get<string>(idx + 3)));
	}

	void Receive(List<object> pk)
	{
		switch (pk.Get<Def.OPCODE>(0))
		{
		// A failed login only shows the join-fail notice. On success RANDOM joins with an empty
		// ch_id, and any other type joins the accepted channel with SELECT.
		case Def.OPCODE.RLogin:
			if (pk.Get<int>(1) != (int)Def.ERRORCODE.SUCC_NO_ERROR)
				App.cm.AddSystemMsg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_JOIN_FAIL));
			else if (connect_type == Def.CONNECT_TYPE.RANDOM)
				Send_QJoinChannel(Key, Def.JOIN_TYPE.RANDOM, string.Empty, Def.SHOW_HISTORY.SHOW_5_LINE, false);
			else
				Send_QJoinChannel(Key, Def.JOIN_TYPE.SELECT, App.chm.GetAcceptCH(), Def.SHOW_HISTORY.SHOW_5_LINE, connect_type == Def.CONNECT_TYPE.REDIRECT);
			break;

		case Def.OPCODE.RJoinChannel:
			if (pk.Get<int>(1) != (int)Def.ERRORCODE.SUCC_NO_ERROR)
			{
				App.cm.AddSystemMsg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_JOIN_FAIL));
				break;
			}
			string ch_id = pk.Get<string>(2);
			// "10003" counts as a guild channel and gets the guild join message; "25" gets the
			// normal one.
			bool is_guild = int.Parse(ch_id) >= 10000;
			// Channel info is cleared before the joined channel is added and made current, and
			// only then is the history added to it.
			App.chm.ClearInfo();
			App.chm.SetCurrentChannel(App.chm.AddChannelInfo(ch_id, Key, Def.CHATMSG_LIMIT));
			// History is optional and is read only when the reply has a fourth element.
			if (pk.Count > 3)
				foreach (object h in pk.Get<List<object>>(3))
					App.chm.AddMessage(ch_id, ToChatMsg((List<object>)h, 0));
			App.cm.Invalidate_channelname(is_guild);
			App.cm.UpdateViewText_chat();
			App.cm.AddSystemMsg(string.Format(App.db.GetLocale(is_guild ? LOCALE_DB.UI_LOCALE.CHAT_JOIN_GUILD_CH : LOCALE_DB.UI_LOCALE.CHAT_JOIN_SUCCESS), ch_id));
			break;

		case Def.OPCODE.RQuitChannel:
			App.chm.DeleteChennelInfo(pk.Get<string>(2));
			break;

		case Def.OPCODE.NSomeoneSpeak:
			CHATMSG chat = ToChatMsg(pk, 2);
			App.chm.AddMessage(pk.Get<string>(1), chat);
			// The message is stored for whichever channel it names, but it is drawn only when that
			// channel is the current one.
			if (App.chm.IsCurChannel(pk.Get<string>(1)))
			{
				App.cm.AddText_chat(chat);
				App.cm.Invalidate_View();
			}
			break;

		case Def.OPCODE.NAdminSpeak:
			// A notice carries an empty user and is always given the ADMIN_WARNING category.
			CHATMSG noti = new CHATMSG(new USER(string.Empty, string.Empty, string.Empty), new MESSAGE(Def.MSG_CATEGORY.ADMIN_WARNING, pk.Get<string>(1)));
			App.chm.AddNotice_CurrentCH(noti);
			App.cm.AddText_noti(noti);
			App.cm.Invalidate_Noti();
			break;

		case Def.OPCODE.NLogout:
			Logout();
			break;

		case Def.OPCODE.QPing:
			Send(Def.OPCODE.RPing);
			break;
		}
	}
}
