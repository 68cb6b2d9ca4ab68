// Stand-in for the game's server and patch server: the chat server (PacketProcess packets: 4-byte little-endian length + UTF-8 JSON array).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ChatServer
{
	// Def.OPCODE
	const int QLogin = 100, RLogin = 101, QJoinChannel = 102, RJoinChannel = 103, QQuitChannel = 106, RQuitChannel = 107,
		NWantSpeak = 108, NSomeoneSpeak = 109;
	const int WRONG_LOGIN_TOKEN = 1000, FAIL_USER_JOIN_CHANNEL = 1101, JOIN_SELECT = 0;
	const int HISTORY = 5;

	class Client
	{
		public TcpClient tcp;
		public string uid, nickname, channel;
	}

	public readonly int port;
	readonly object sync = new object();
	readonly Dictionary<string, string[]> tokens = new Dictionary<string, string[]>();
	readonly Dictionary<string, List<Client>> channels = new Dictionary<string, List<Client>>();
	readonly Dictionary<string, List<object>> history = new Dictionary<string, List<object>>();

	public ChatServer(int port)
	{
		this.port = port;
	}

	public void Register(string token, string uid, string nickname)
	{
		lock (sync) tokens[token] = new[] { uid, nickname };
	}

	public void Start()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				TcpClient tcp = listener.AcceptTcpClient();
				new Thread(() => Serve(new Client { tcp = tcp })) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	void Serve(Client c)
	{
		try
		{
			Stream s = c.tcp.GetStream();
			byte[] head = new byte[4];
			while (ReadAll(s, head))
			{
				byte[] body = new byte[BitConverter.ToInt32(head, 0)];
				if (!ReadAll(s, body)) break;
				List<object> pk = Json.Parse(Encoding.UTF8.GetString(body)) as List<object>;
				if (pk != null && pk.Count > 0) lock (sync) Receive(c, pk);
			}
		}
		catch (IOException)
		{
		}
		lock (sync) Leave(c);
		c.tcp.Close();
	}

	static bool ReadAll(Stream s, byte[] buf)
	{
		for (int got = 0, n; got < buf.Length; got += n)
			if ((n = s.Read(buf, got, buf.Length - got)) <= 0) return false;
		return true;
	}

	void Receive(Client c, List<object> pk)
	{
		switch (Convert.ToInt32(pk[0]))
		{
		case QLogin:
			{
				string[] who;
				bool ok = pk.Count > 1 && tokens.TryGetValue(Convert.ToString(pk[1]), out who);
				if (ok)
				{
					c.uid = tokens[Convert.ToString(pk[1])][0];
					c.nickname = tokens[Convert.ToString(pk[1])][1];
				}
				Send(c, RLogin, ok ? 0 : WRONG_LOGIN_TOKEN);
				break;
			}
		case QJoinChannel:
			{
				if (c.uid == null)
				{
					Send(c, RJoinChannel, FAIL_USER_JOIN_CHANNEL, string.Empty, new List<object>());
					break;
				}
				string ch = pk.Count > 2 ? Convert.ToString(pk[2]) : string.Empty;
				int n;
				if (Convert.ToInt32(pk[1]) != JOIN_SELECT || !int.TryParse(ch, out n)) ch = "1";
				Leave(c);
				c.channel = ch;
				if (!channels.ContainsKey(ch)) channels[ch] = new List<Client>();
				channels[ch].Add(c);
				List<object> h;
				Send(c, RJoinChannel, 0, ch, history.TryGetValue(ch, out h) ? new List<object>(h) : new List<object>());
				break;
			}
		case QQuitChannel:
			Leave(c);
			Send(c, RQuitChannel, 0, pk.Count > 1 ? pk[1] : string.Empty);
			break;
		case NWantSpeak:
			{
				if (c.channel == null || pk.Count < 4) break;
				if (!history.ContainsKey(c.channel)) history[c.channel] = new List<object>();
				List<object> h = history[c.channel];
				h.Add(Json.List(c.uid, c.nickname, pk[2], pk[3]));
				if (h.Count > HISTORY) h.RemoveAt(0);
				foreach (Client m in channels[c.channel].ToArray())
					Send(m, NSomeoneSpeak, c.channel, c.uid, c.nickname, pk[2], pk[3]);
				break;
			}
		}
	}

	void Leave(Client c)
	{
		if (c.channel != null && channels.ContainsKey(c.channel)) channels[c.channel].Remove(c);
		c.channel = null;
	}

	void Send(Client c, params object[] pk)
	{
		byte[] body = Encoding.UTF8.GetBytes(Json.Serialize(new List<object>(pk)));
		byte[] buf = new byte[4 + body.Length];
		BitConverter.GetBytes(body.Length).CopyTo(buf, 0);
		body.CopyTo(buf, 4);
		try
		{
			c.tcp.GetStream().Write(buf, 0, buf.Length);
		}
		catch (Exception)
		{
			Leave(c);
		}
	}
}
