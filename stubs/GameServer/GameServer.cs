// Stand-in for the game's server and patch server: HTTP on 127.0.0.1 (dispatch, login, the encrypted game commands, patch files) and the chat port.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

public class GameServer
{
	class Session
	{
		public string sid;
		public UserState user;
		public byte[] key;
		public int last_seq = -1;
		public List<object> last_reply;
	}

	public readonly object state_lock = new object();
	public readonly GameData data;
	public readonly int port;
	public readonly ChatServer chat;
	readonly PatchContent patch;
	readonly Commands commands;
	public readonly Dictionary<long, UserState> users = new Dictionary<long, UserState>();
	readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
	// members in this range (from-to) begin as brand-new players, at the first-run tutorial; the others begin with it done
	static long[] tutorial_members = { 3500, 3599 };
	// members in this range (from-to) begin as players of level 10, past the arena's level gate
	static long[] veteran_members = { 3750, 3799 };
	// members in this range (from-to) begin at level 15 with none of the level tutorials done: merge, arena and skill swap are offered in turn
	static long[] level15_members = { 3740, 3749 };
	// members in this range (from-to) begin at level 15, where the skill swap opens, with spare cards to upgrade, fuse and swap
	static long[] expert_members = { 3800, 3849 };
	// members in this range (from-to) begin at level 40, where the first absorb slot opens, past the lobby tutorials, with three unique cards
	// (each with its own item) outside the party
	static long[] level40_members = { 3850, 3899 };

	public static void Main(string[] args)
	{
		int port = 8080;
		int chat_port = 0;
		string data_dir = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--tutorial-members") tutorial_members = Array.ConvertAll(args[++i].Split('-'), long.Parse);
			else if (args[i] == "--veteran-members") veteran_members = Array.ConvertAll(args[++i].Split('-'), long.Parse);
			else if (args[i] == "--level15-members") level15_members = Array.ConvertAll(args[++i].Split('-'), long.Parse);
			else if (args[i] == "--expert-members") expert_members = Array.ConvertAll(args[++i].Split('-'), long.Parse);
			else if (args[i] == "--level40-members") level40_members = Array.ConvertAll(args[++i].Split('-'), long.Parse);
			else if (args[i] == "--chat-port") chat_port = int.Parse(args[++i]);
			else if (args[i] == "--seed") Commands.seed = int.Parse(args[++i]);
			else if (args[i] == "--data") data_dir = args[++i];
			else if (args[i] == "--clock")	// the server's clock (UTC, time zone 0) starts at this time, e.g. 2026-12-13T20:30, and runs on
				UserState.clock_shift = (long)(DateTime.Parse(args[++i], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal) - DateTime.UtcNow).TotalSeconds;
		}
		if (data_dir == null) data_dir = FindDataDir();
		GameServer srv = new GameServer(port, chat_port == 0 ? port + 1 : chat_port, data_dir);
		srv.Run();
	}

	// the folder holding Game.sln, walking up from the current directory
	static string FindDataDir()
	{
		for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
		{
			if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
				return Path.Combine(d.FullName, "002_Assets", "src", "client_data");
		}
		throw new DirectoryNotFoundException("no Game.sln above the current directory: give --data DIR");
	}

	public GameServer(int port, int chat_port, string data_dir)
	{
		this.port = port;
		data = new GameData(data_dir);
		patch = new PatchContent(data_dir);
		commands = new Commands(this);
		chat = new ChatServer(chat_port);
	}

	public void Run()
	{
		chat.Start();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("game server on http://127.0.0.1:" + port + "/ (patch " + patch.dir + ", chat port " + chat.port + ")");
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			try
			{
				Handle(ctx);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				Answer(ctx, 990, null);
			}
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		if (ctx.Request.HttpMethod == "GET")
		{
			byte[] file = path.StartsWith("/patch/") ? patch.Get(path.Substring(7)) : null;
			Answer(ctx, file == null ? 404 : 200, file);
			return;
		}
		byte[] body;
		using (MemoryStream ms = new MemoryStream())
		{
			ctx.Request.InputStream.CopyTo(ms);
			body = ms.ToArray();
		}
		lock (state_lock)
		{
			if (path == "/dispatch")
				Reply(ctx, null, Json.List(Commands.R("Rdispatch",
					"http", BaseUrl, "https", BaseUrl, "patch", BaseUrl + "/patch", "log_flag", 0, "log", BaseUrl + "/log")));
			else if (path == "/loginPalmple")
				Login(ctx, Json.Parse(Encoding.UTF8.GetString(body)) as Dictionary<string, object>);
			else if (path.StartsWith("/user/"))
				UserRequest(ctx, path.Split('/'), body);
			else if (path == "/log")
				Answer(ctx, 200, null);
			else
				Answer(ctx, 404, null);
		}
	}

	string BaseUrl
	{
		get { return "http://127.0.0.1:" + port; }
	}

	void Login(HttpListenerContext ctx, Dictionary<string, object> req)
	{
		int seq = Json.I(req, "seq", -1);
		long member_no = Json.L(req, "memberNo");
		string ticket = Json.S(req, "ticket") ?? string.Empty;
		int dot = ticket.IndexOf('.');
		if (dot < 0 || ticket.Substring(0, dot) != member_no.ToString() || ticket.Substring(dot + 1) != TicketMac(member_no.ToString()))
		{
			Reply(ctx, null, Json.List(Commands.R("login", "res", -105, "seq", seq)));
			return;
		}
		UserState user;
		if (!users.TryGetValue(member_no, out user))
		{
			user = new UserState(data, member_no, Json.S(req, "nickName") ?? ("user" + member_no));
			if (member_no >= tutorial_members[0] && member_no <= tutorial_members[tutorial_members.Length - 1]) user.stories.Clear();
			if (member_no >= veteran_members[0] && member_no <= veteran_members[veteran_members.Length - 1]) user.Add("exp", data.Int("USER_EXP", 10, 0));
			if (member_no >= level15_members[0] && member_no <= level15_members[level15_members.Length - 1]) user.Add("exp", data.Int("USER_EXP", 15, 0));
			if (member_no >= expert_members[0] && member_no <= expert_members[expert_members.Length - 1]) commands.MakeExpert(user);
			if (member_no >= level40_members[0] && member_no <= level40_members[level40_members.Length - 1])
			{
				user.Add("exp", data.Int("USER_EXP", 40, 0));
				user.stories.AddRange(new[] { 10001, 10002, 10003 });	// the requests whose tutorials open at levels 5, 10, 15
				int unique = data.card_ids.Find(id => data.Int("CARD_BIRTH", id, GameData.CARD_RARITY) == UserState.UNIQUE);
				for (int i = 0; i < 3 && unique > 0; i++) user.NewCard(unique);
			}
			users[member_no] = user;
		}
		// a client that still holds its session (login again after the first-run tutorial) reads the reply with that session's key
		Cookie old_sid = ctx.Request.Cookies["sid"];
		Session prev = old_sid != null && sessions.ContainsKey(old_sid.Value) && sessions[old_sid.Value].user == user ? sessions[old_sid.Value] : null;
		foreach (string old in new List<string>(sessions.Keys))
			if (sessions[old].user == user) sessions.Remove(old);
		Session s = new Session { sid = RandomText(32, "0123456789abcdef"), user = user };
		sessions[s.sid] = s;
		string key = RandomText(16, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789");
		ctx.Response.AppendHeader("Set-Cookie", "sid=" + s.sid + "; Path=/");
		s.last_seq = seq;
		Reply(ctx, prev, Json.List(Commands.R("login", "seq", seq, "enckey", key, "useruid", user.uid,
			"serveruid", "1", "server_version", "1.0.0")));
		s.key = Encoding.ASCII.GetBytes(key);
	}

	static string TicketMac(string member_no)
	{
		string k = Environment.GetEnvironmentVariable("NORTATOR_TICKET_KEY");
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(k) ? "local-ticket-key" : k)))
			return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(member_no))).Replace("-", "").ToLowerInvariant();
	}

	// /user/<uid>/action|retry|lastpacket|rolling
	void UserRequest(HttpListenerContext ctx, string[] parts, byte[] body)
	{
		Cookie c = ctx.Request.Cookies["sid"];
		if (c == null)
		{
			Answer(ctx, 995, null);
			return;
		}
		Session s;
		if (!sessions.TryGetValue(c.Value, out s) || parts.Length < 4 || parts[2] != s.user.uid)
		{
			Answer(ctx, 999, null);
			return;
		}
		// encrypted after login (whole AES blocks); a client that dropped its key (logout) sends plain text and reads plain text
		Dictionary<string, object> req = s.key != null && body.Length % 16 == 0 ? Json.Parse(Decrypt(body, s.key)) as Dictionary<string, object> : null;
		if (req == null)
		{
			s.key = null;
			req = Json.Parse(Encoding.UTF8.GetString(body)) as Dictionary<string, object> ?? new Dictionary<string, object>();
		}
		switch (parts[3])
		{
		case "action":
			{
				int seq = Json.I(req, "seq", -1);
				Dictionary<string, object> rep = commands.Run(s.user, req);
				if (seq >= 0) rep["seq"] = seq;
				s.last_seq = seq;
				s.last_reply = Json.List(rep);
				Reply(ctx, s, s.last_reply);
				break;
			}
		case "retry":
			Reply(ctx, s, Json.List(Commands.R("Rlast_packet_seq", "last_seq", s.last_seq)));
			break;
		case "lastpacket":
			if (s.last_reply == null) Answer(ctx, 996, null);
			else Reply(ctx, s, s.last_reply);
			break;
		case "rolling":
			Reply(ctx, s, Json.List(commands.Run(s.user, req)));
			break;
		default:
			Answer(ctx, 404, null);
			break;
		}
	}

	void Reply(HttpListenerContext ctx, Session s, List<object> reply)
	{
		string text = Json.Serialize(reply);
		Answer(ctx, 200, s != null && s.key != null ? Encrypt(text, s.key) : Encoding.UTF8.GetBytes(text));
	}

	static void Answer(HttpListenerContext ctx, int status, byte[] bytes)
	{
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/octet-stream";
			if (bytes != null)
			{
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			ctx.Response.Close();
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
	}

	// as HttpCaller does it: AES-CBC, zero IV, no padding; the UTF-8 text is padded with spaces to a multiple of 16 bytes
	public static byte[] Encrypt(string text, byte[] key)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text);
		byte[] padded = new byte[(plain.Length + 15) / 16 * 16];
		Array.Copy(plain, padded, plain.Length);
		for (int i = plain.Length; i < padded.Length; i++) padded[i] = (byte)' ';
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return aes.EncryptCbc(padded, new byte[16], PaddingMode.None);
		}
	}

	public static string Decrypt(byte[] bytes, byte[] key)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(bytes, new byte[16], PaddingMode.None)).TrimEnd(' ', '\0');
		}
	}

	static string RandomText(int length, string chars)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < length; i++) sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
		return sb.ToString();
	}
}
