/*
 * Builds the client's JSON requests and sends them to the game server. Each public Req method
 * fills a string-keyed dictionary with a "cmd" name and its fields, serializes it with MiniJSON,
 * and passes it to one of the private senders. Those senders switch on the loading indicator and
 * hand the text to the base HttpCaller, with a packet type and a URL built from the current user
 * uid. LOGIN and ACTION packets get a "seq" member appended just before sending. Action sends also
 * keep the bare body and which channel was used, and Resend reads these to replay the last action.
 * Login and dispatch call their senders directly; every other Req method here goes through
 * SecureSendAction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class NorroviaProtocol : HttpCaller
{
	/// <summary>
	/// Serializes every request body through MiniJSON. Bodies are nested string-keyed dictionaries,
	/// arrays and lists, which come out as JSON objects and arrays.
	/// </summary>
	private string JSONSerialize(System.Object body)
    {
        return MiniJSON.Json.Serialize(body);
    }

	/// <summary>
	/// Appends the current sequence number as a last member of a serialized object. For example,
	/// {"cmd":"Qmyinfo"} with send_queue_seq 7 becomes {"cmd":"Qmyinfo","seq":7}.
	/// </summary>
	private string AddSeqJstr(string jstr)
	{
		// Drops the final character, which for a serialized object is its closing brace, so "seq"
		// lands inside the same object. An empty string would make Substring throw. Every body
		// built in this class has at least one member, so the inserted comma always follows one.
		System.Text.StringBuilder strbuider = new System.Text.StringBuilder(jstr.Substring(0, jstr.Length - 1));
		strbuider.Append(",\"seq\":");
		// send_queue_seq is only read here, never advanced. The value stamped is whatever it holds
		// at send time, so a Resend of the same body can carry a different seq.
		strbuider.Append(string.Format ("{0}", send_queue_seq));
		strbuider.Append("}");
		
		return strbuider.ToString();
	}
	
	/// <summary>
	/// Plain-channel sender that hides the base Send. It stamps seq where the packet type needs it
	/// and then forwards to the base class.
	/// </summary>
	new private void Send(GS.PACKET_TYPE packet_type, string url, string jstr)
	{
		switch(packet_type)
		{
		case GS.PACKET_TYPE.LOGIN:
		case GS.PACKET_TYPE.ACTION:
			jstr = AddSeqJstr(jstr);
			break;
		}
		
		// The packet type enum is cast to int because the base sender takes an int.
		base.Send((int)packet_type, url, jstr);
	}
				
	/// <summary>
	/// Sends a command to the user's action endpoint on the plain channel. In this class it is
	/// reached only through Resend.
	/// </summary>
	new private void SendAction(string jstr, bool is_loading = true)
	{
		if (is_loading)
        {
			App.loading.On();
        }
		
		// Recorded before the uid check and before seq is added. Resend therefore replays the bare
		// body, and AddSeqJstr stamps it afresh with the sequence value current at that time.
		last_send_secure = false;
		last_jstr = jstr;
		
		// With no user uid nothing is sent, but the loading indicator has already been switched on
		// and the body is still kept for Resend.
		if(App.my.Get_useruid() == string.Empty)
		{
			return;
		}
		
		Send(GS.PACKET_TYPE.ACTION, "/user/" + App.my.Get_useruid() + "/action", jstr);
	}
	
	/// <summary>
	/// Secure-channel twin of Send, with the same seq rule. Only LOGIN and ACTION bodies are
	/// stamped; RETRY, LAST_PACKET, ROLLING and DISPATCH go out unchanged.
	/// </summary>
	new private void SecureSend(GS.PACKET_TYPE packet_type, string url, string jstr)
	{
		switch(packet_type)
		{
		case GS.PACKET_TYPE.LOGIN:
		case GS.PACKET_TYPE.ACTION:
			jstr = AddSeqJstr(jstr);
			break;
		}
		
		base.SecureSend((int)packet_type, url, jstr);
	}
	
	/// <summary>
	/// Main path for game commands: the body is sent securely to /user/{uid}/action, and the state
	/// Resend needs is recorded.
	/// </summary>
	new private void SecureSendAction(string jstr, bool is_loading = true, bool is_blind_load = false)
	{
		if (is_loading)
        {
			// is_blind_load matters only when is_loading is true. Every Req method here passes
			// true and false, so BlindOn is not reached from this class.
			if (is_blind_load)
			{
				App.loading.BlindOn();
			}
			else
			{
				App.loading.On();
			}
        }
		
		// Marks the last action as secure, so Resend picks SecureSendAction again.
		last_send_secure = true;
		last_jstr = jstr;
		
		if(App.my.Get_useruid() == string.Empty)
		{
			return;
		}
		
		SecureSend(GS.PACKET_TYPE.ACTION, "/user/" + App.my.Get_useruid() + "/action", jstr);
	}

    /// <summary>
    /// Unlike the action senders, this one neither records last_jstr nor checks the uid, so Resend
    /// never repeats a retry packet.
    /// </summary>
    new private void SendRetry(string jstr, bool is_loading = true)
    {
        if (is_loading)
        {
            App.loading.On();
        }

        SecureSend(GS.PACKET_TYPE.RETRY, "/user/" + App.my.Get_useruid() + "/retry", jstr);
    }

	/// <summary>
	/// Same shape as SendRetry, but targets the lastpacket endpoint with the LAST_PACKET type,
	/// which gets no seq.
	/// </summary>
	new private void SendLastPacket(string jstr, bool is_loading = true)
	{
		if (is_loading)
        {
			App.loading.On();
        }
		
		SecureSend(GS.PACKET_TYPE.LAST_PACKET, "/user/" + App.my.Get_useruid() + "/lastpacket", jstr);
	}
	
	/// <summary>
	/// Always bumps the loading counter through Add_Count rather than calling On, whatever
	/// is_loading holds.
	/// </summary>
	new private void SendRolling(string jstr, bool is_loading = true)
	{
		App.loading.Add_Count();
		
		SecureSend(GS.PACKET_TYPE.ROLLING, "/user/" + App.my.Get_useruid() + "/rolling", jstr);
	}
	
	/// <summary>
	/// The dispatch path has no uid in it, so it does not depend on a logged-in user.
	/// </summary>
	new private void SendDispatch(string jstr, bool is_loading = true)
	{
		if (is_loading)
        {
			App.loading.On();
        }
		
		SecureSend(GS.PACKET_TYPE.DISPATCH, "/dispatch", jstr);
	}

    /// <summary>
    /// Replays the last action body on the channel it first used, always with the loading indicator
    /// on. Only the action senders update last_jstr, so login, dispatch, retry, last-packet and
    /// rolling sends are never replayed.
    /// </summary>
    new public void Resend()
    {
        if (last_send_secure)
        {
            SecureSendAction(last_jstr);
        }
        else
        {
            SendAction(last_jstr);
        }
    }
	
	/// <summary>
	/// Dispatch request carrying only the command and the client version. It goes through
	/// SendDispatch, so no seq is added.
	/// </summary>
	public void ReqDispatch()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qdispatch");
			// Uses version.version() here, while the login requests send version.ToString() as
			// client_version.
			body.Add("client_version", App.conf.version.version());
		}
		
		string jstr = JSONSerialize(body);
		
		SendDispatch(jstr);
	}

	/// <summary>
	/// Sends id and password on the secure channel to /login.
	/// </summary>
	public void ReqLogin(string id, string pwd)
	{
        // Once is_sended_login is set, further calls to this method, ReqLoginPalmple and
        // ReqLoginNortator return without sending. Nothing in this class clears the flag.
        if (is_sended_login)
		{
			return;
		}
        is_sended_login = true;
		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("loginid", id);
			body.Add("password", pwd);
			body.Add("version", protocol_version);
			body.Add("game_data_version", App.conf.GameDataVersion);
			body.Add("client_version", App.conf.version.ToString());
			// push_id is read from the PostOffice singleton's regid at call time, and platform is
			// always sent as 1.
			body.Add("push_id", PostOffice.Instance().regid);
			body.Add("platform", 1);
		}
		
		string jstr = JSONSerialize(body);
		
		// Calls SecureSend directly, so last_jstr is untouched and Resend cannot replay a login.
		// The LOGIN type still gets seq appended.
		SecureSend(GS.PACKET_TYPE.LOGIN, "/login", jstr);
	}

    /// <summary>
    /// Ticket-based login to /loginPalmple. It shares the is_sended_login guard and the version,
    /// push and platform fields with ReqLogin.
    /// </summary>
    public void ReqLoginPalmple(string ticket, string nickname, long member_num)
    {
        if (is_sended_login)
        {
            return;
        }
        is_sended_login = true;

        // Keys here are camelCase ("nickName", "memberNo"), unlike the snake_case keys in
        // ReqLogin. member_num is a long, so it serializes as a JSON integer.
        Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
        {
            body.Add("ticket", ticket);
            body.Add("nickName", nickname);
            body.Add("memberNo", member_num);
            body.Add("version", protocol_version);
            body.Add("game_data_version", App.conf.GameDataVersion);
            body.Add("client_version", App.conf.version.ToString());
            body.Add("push_id", PostOffice.Instance().regid);
            body.Add("platform", 1);
        }

        string jstr = JSONSerialize(body);

        SecureSend(GS.PACKET_TYPE.LOGIN, "/loginPalmple", jstr);
    }

    // login again with the SDK's ticket (Nortator is the SDK's new name)
    public void ReqLoginNortator(string ticket, string nickname, long member_num)
    {
        // Pure delegation, so this path is also blocked by is_sended_login once any login has been
        // sent.
        ReqLoginPalmple(ticket, nickname, member_num);
    }

    /// <summary>
    /// Sends only the command "Qreturnenergy"; the method name does not match it.
    /// </summary>
    public void ReqEmpty()
    {
        Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
        {
            body.Add("cmd", "Qreturnenergy");
        }

        string jstr = JSONSerialize(body);

        SecureSendAction(jstr, true, false);
    }

    public void ReqMyInfo()
    {
        Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
        {
            body.Add("cmd", "Qmyinfo");
        }

        string jstr = JSONSerialize(body);

        SecureSendAction(jstr, true, false);
    }

	/// <summary>
	/// Asks for another user's info by uid. verbosity is forwarded unchanged as an integer.
	/// </summary>
	public void ReqUserInfo(string user_uid, int verbosity)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Quserinfo");
			body.Add("useruid", user_uid);
			body.Add("verbosity", verbosity);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// The default empty nickname is still sent as "nickname":"".
	/// </summary>
	public void ReqWho(string user_nick = "")
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qwho");
			body.Add("nickname", user_nick);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// is_pvp_list travels as the JSON boolean "echo"; mailtype is sent as an integer.
	/// </summary>
	public void ReqMailList(int mailtype, bool is_pvp_list = false)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qmaillist");
			body.Add("mailtype", mailtype);
			body.Add("echo", is_pvp_list);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}
	
	public void ReqSellCard(string user_uid, List<int> card_uid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qsellcard");
			// The list is turned into an array, so the server gets a JSON array of card uids; an
			// empty list becomes [].
			body.Add("carduid", card_uid.ToArray());
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqsellCardForPoint(List<int> card_uid, int coin)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QsellCardForPoint");
			body.Add("carduid", card_uid.ToArray());
			// The coin price goes in a nested "cost" object, for example coin 500 gives
			// "cost":{"coin":500}.
			body["cost"] = new Dictionary<string, System.Object>()
			{
                {"coin", coin}
			};
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}
	
	public void ReqGachaCost()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qgachacost");
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

    // 캐시 가챠 이외 사용 주의
	public void ReqGacha(string gachaid, string price, int cash, int cnt, int retry = 0)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qgacha");
			body.Add("gachaid", gachaid);
			// The cost key is the price argument itself. For example, price "cash" with cash 300
			// gives "cost":{"cash":300}, so price must be non-null.
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{price, cash}
			};
			body.Add("cnt", cnt);
			body.Add("retry", retry);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}
	
	/// <summary>
	/// Silver gacha prices its cost under "coin", while ReqCashGacha uses "cash".
	/// </summary>
	public void ReqSilverGacha(string gachaid, int cost)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qsilvergacha");
			body.Add("gachaid", gachaid);
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"coin", cost}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqCashGacha(string gachaid, int cost)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qcashgacha");
			body.Add("gachaid", gachaid);
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"cash", cost}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqGiftList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qgiftlist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	// 팔플 전용 게시판 리스트
	public void ReqFpList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
            body.Add("cmd", "QfpGiftlist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// Sends the same "Qgiftlist" command as ReqGiftList, so the server gets identical bodies from
	/// both.
	/// </summary>
	public void ReqKakaoGiftList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qgiftlist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// Claims the listed mails in one request; uids are sent as a JSON array.
	/// </summary>
	public void ReqReceivegift(List<int> mail_uid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qreceivegift");
			body.Add("mailuid", mail_uid.ToArray());
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// Claims all gifts of the given type; type is forwarded as an integer.
	/// </summary>
	public void ReqReceivegiftAll(int type)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QreceivegiftAll");
			body.Add("type", type);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqDeleteGift(List<int> mail_uid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qdeletegift");
			body.Add("mailuid", mail_uid.ToArray());
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqFriendList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qfriendlist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqSendMail(string user_id, string message, bool is_sticker_on = false)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qwritemail");
			body.Add("ruseruid", user_id);
			// Message text passes through App.sp.CheckSlang before serialization, so the server
			// gets the filtered string.
			body.Add("msg", App.sp.CheckSlang(message));
			body.Add("sticker", is_sticker_on);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	/// <summary>
	/// Card gift mail with a coin cost, sent under the "Qwritefriendgiftmail" command.
	/// </summary>
	public void ReqSendCardMail(string user_id, string message, int cost, int carduid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qwritefriendgiftmail");
			body.Add("ruseruid", user_id);
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"coin", cost}
			};
			body.Add("carduid", carduid);
			body.Add("msg", App.sp.CheckSlang(message));
            // The same card uid is sent both as "carduid" and as "echo".
            body.Add("echo", carduid);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqReceiveCardMail(int mailuid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qreceivefriendgiftmail");
			body.Add("mailuid", mailuid);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqFriendMailList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qfriendmaillist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqWriteFriendMail(string ruseruid, bool is_dungeon = false)
	{
		// Trimming rejects blank or whitespace-only uids before any body is built, so nothing is
		// sent and no loading indicator appears.
		ruseruid = ruseruid.Trim();
		if(ruseruid.Equals(string.Empty)){ return; }
		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qwritefriendmail");
			body.Add("ruseruid", ruseruid);
			body.Add("echo", is_dungeon);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqWriteFriendAllMail(List<int> useruids, bool is_dungeon = false)
	{		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qwritefriendmail");
			// Reuses "Qwritefriendmail" but sends "ruseruid" as a JSON array of ints. There is no
			// empty check here, so an empty list goes out as [].
			body.Add("ruseruid", useruids);
			body.Add("echo", is_dungeon);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	/// <summary>
	/// ReqAcceptFriend, ReqRemoveFriend and ReqRefuseFriend differ only in the command name; each
	/// sends a single "useruid".
	/// </summary>
	public void ReqAcceptFriend(string useruid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qacceptfriend");
			body.Add("useruid", useruid);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqRemoveFriend(string useruid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qremovefriend");
			body.Add("useruid", useruid);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqRefuseFriend(string useruid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qrefusefriend");
			body.Add("useruid", useruid);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqTradeList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qtradelist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqTradeApply(string ruserid, string msg, string type, int qty)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QtradeApply");
			body.Add("ruseruid", ruserid);
			body.Add("msg", App.sp.CheckSlang(msg));
			// The traded item is a one-entry object keyed by type, for example type "coin" with
			// qty 100 gives "tradeitem":{"coin":100}.
			body["tradeitem"] = new Dictionary<string, System.Object>()
			{
				{type, qty}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// Reply to an existing trade id, with the same filtered message and one-entry "tradeitem" as
	/// ReqTradeApply.
	/// </summary>
	public void ReqTradeReply(int trade_id, string msg, string type, int qty)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QtradeReply");
			body.Add("tradeid", trade_id);
			body.Add("msg", App.sp.CheckSlang(msg));
			body["tradeitem"] = new Dictionary<string, System.Object>()
			{
				{type, qty}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqTradeAccept(int trade_id, string msg)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QtradeAccept");
			body.Add("tradeid", trade_id);
			body.Add("msg", App.sp.CheckSlang(msg));
			// The accept cost is fixed at 10 cash and does not depend on any argument.
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"cash", 10}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqTradeCancel(int trade_id)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QtradeCancel");
			body.Add("tradeid", trade_id);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqStoryList(int story_id)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qstorylist");
			// story_id is sent only as "echo"; no "storyid" member is included, unlike
			// ReqClearStory.
			body.Add("echo", story_id);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqClearStory(int story_id)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qclearstory");
			// The id goes out twice, as "storyid" and as "echo".
			body.Add("storyid", story_id);
			body.Add("echo", story_id);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqCardCombine(int basecardid, int[] offercards, int coin)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QcardCombine");
			body.Add("basecardid", basecardid);
			// offercards is serialized as a JSON array of ints, alongside a coin cost.
			body.Add("offercards", offercards);
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"coin", coin}
			};
		}
		
		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqSetUserInfo(string greeting, string nickname, int wish1, int wish2)
	{
		// The two wish ids are packed into an array, so "wishlist" always has exactly two entries.
		List<System.Object> wishlist = new List<System.Object>(){wish1, wish2};
		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qsetuserinfo");
			// Greeting is slang-filtered but nickname is sent as given, nested under "info".
			body["info"] = new Dictionary<string, System.Object>()
			{
				{"greeting", App.sp.CheckSlang(greeting)},
				{"nickname", nickname},
				{"wishlist", wishlist.ToArray()}
			};
		}

		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqSetParty(int[] members, int leader_id, int leaderpower, Def.PARTY_RANK p_rank, int pp, int arenamatchpoint, int slot)
	{
		// Forces exactly six slots: [11,12,13] becomes [11,12,13,0,0,0], and a longer array is cut
		// to its first six. Array.Resize swaps in a new array only for the local parameter, so the
		// caller's array is not modified.
		Array.Resize<int>(ref members, 6);
		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qsetparty");
			body.Add("members", members);
			body.Add("leader", leader_id);
			body.Add("leaderpower", leaderpower);
			// The rank is sent as the enum member's name in lower case.
			body.Add("partyrank", p_rank.ToString().ToLower());
			body.Add("partypoint", pp);
			body.Add("arenamatchpoint", arenamatchpoint);
			body.Add("partyslot", slot);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqMiniAlbumList()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qminialbumlist");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqAlbumReward(int album_id)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qalbumreward");
			body.Add("albumid", album_id);
			// The album id is sent both as "albumid" and as "echo".
			body.Add("echo", album_id);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqJackpot()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qjackpot");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqEntDun(int dungeon_id, int fp, int event_coin, int energy, int silver, List<System.Object> echo, int cash = 0)
	{
		Dictionary<string, System.Object> cost = new Dictionary<string, System.Object>();
		{
			// Only non-zero costs are included. For example, fp 0, energy 5 and silver 200 give
			// "cost":{"en":5,"coin":200}; all zeros give an empty object, and negative values are
			// kept.
			if(fp != 0){ cost["fp"] = fp; }
			if(event_coin != 0){ cost["ec"] = event_coin; }
			if(energy != 0){ cost["en"] = energy; }
			if(silver != 0){ cost["coin"] = silver; }
			if(cash != 0){ cost["cash"] = cash; }
		}
		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qentdun");
			body.Add("dungeonid", dungeon_id);
			// Caller-supplied echo values are sent as a JSON array in order.
			body.Add("echo", echo.ToArray());
			body.Add("cost",  cost);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// Same cost rules as ReqEntDun but without cash. It adds a separate one-entry "relay_cost"
	/// object keyed by type.
	/// </summary>
	public void ReqEntDun_Relay(int dungeon_id, int fp, int event_coin, int energy, int silver, List<System.Object> echo, string type, int p_cost)
	{
		Dictionary<string, System.Object> cost = new Dictionary<string, System.Object>();
		{
			if(fp != 0){ cost["fp"] = fp; }
			if(event_coin != 0){ cost["ec"] = event_coin; }
			if(energy != 0){ cost["en"] = energy; }
			if(silver != 0){ cost["coin"] = silver; }
		}
		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qentdun");
			body.Add("dungeonid", dungeon_id);
			body.Add("echo", echo.ToArray());
			body.Add("cost",  cost);
			body["relay_cost"] = new Dictionary<string, System.Object>()
			{
				{type, p_cost}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqArenaMyinfo()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QarenaMyinfo");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	/// <summary>
	/// Arena entry with a participation type and a coin cost.
	/// </summary>
	public void ReqArenaParticipation(int type, int coin)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QarenaParticipation");
			body.Add("type", type);
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"coin", coin}
			};
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqArenaDuel()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QarenaDuel");
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}
	
	public void ReqArenaResult(List<List<System.Object>> arena_result)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QarenaResult");
			// Nested lists serialize as a JSON array of arrays.
			body.Add("arena_result", arena_result);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	/// <summary>
	/// The rank range is forwarded as given, with no check that start is not above end.
	/// </summary>
	public void ReqArenaRanker(int start, int end)
	{		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QarenaRanker");
			body.Add("start", start);
			body.Add("end", end);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqPvpList(bool is_battle_result = false)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qpvplist");
            // is_battle_result is sent as the boolean "echo".
            body.Add("echo", is_battle_result);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqPvpBattle(string uid)
	{		  
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qpvpbattle");
			body.Add("useruid", uid);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqPvpResult(string uid, int win)
	{		
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qpvpresult");
			body.Add("useruid", uid);
			// The win value is sent both as "result" and as "echo".
			body.Add("result", win);
			body.Add("echo", win);
		}
		
		string jstr = JSONSerialize(body);
		
		SecureSendAction(jstr, true, false);
	}

	public void ReqUserBattle(string uid)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Quserbattle");
			body.Add("useruid", uid);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}
	
	// 교환 가능 스킬 체크
	public void ReqPreSkillSwap(int basecardid, int baseskill, int offercardid, int offerskill, int coin)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QpreSkillswap");
			body.Add("basecardid", basecardid);
			// baseskill is sent one higher than passed, while offerskill is sent as is. For
			// example, baseskill 0 and offerskill 2 go out as 1 and 2.
			body.Add("baseskill", baseskill + 1);
			body.Add("offercardid", offercardid);
			body.Add("offerskill", offerskill);
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"coin", coin}
			};
		}
		
		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}
	
	// 스킬 교환
	public void ReqSkillSwap()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			// Sends only the command name, unlike ReqPreSkillSwap, which carries cards, skills and
			// cost.
			body.Add("cmd", "Qskillswap");
		}
		
		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqDungunList(int world_num = 1, int type = 0)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			// Defaults send world_id 1 and echo 0.
			body.Add("cmd", "Qdunlist");
			body.Add("world_id", world_num);
			body.Add("echo", type);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	// 출석부 체크
	public void ReqCheckAttendance()
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qcheckattendance");
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqExploreCardpreview(int cost)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "QexploreCardpreview");
			// The preview is priced in "cash", for example cost 30 gives "cost":{"cash":30}.
			body["cost"] = new Dictionary<string, System.Object>()
			{
				{"cash", cost}
			};
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}

	public void ReqNextCell(List<System.Object> args)
	{
		Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
		{
			body.Add("cmd", "Qnextcell");
			// The list is serialized as a JSON array under "previewtype", in the order given.
			body.Add("previewtype", args);
		}

		string jstr = JSONSerialize(body);

		SecureSendAction(jstr, true, false);
	}
}
