using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

// The game-server stand-in on a free port of this machine, one for each job test class (the classes run in parallel); each test signs in as its own member
public class ServerFixture : IDisposable
{
	public readonly string Url;
	readonly Process server;
	static int next_member = 2000;

	public ServerFixture() : this(string.Empty)
	{
	}

	// args: more of the server's command-line options (as --clock)
	protected ServerFixture(string args)
	{
		// a free port, and the next one for chat; another server or a client socket may take them first: then again on others
		string line = null;
		int port = 0;
		for (int i = 0; i < 5 && line == null; i++)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = PlayerSession.Start("GameServer.dll", "--port " + port + " " + args, null);
			while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("game server on")) { }
		}
		Assert.NotNull(line);
		Url = "http://127.0.0.1:" + port;
	}

	public int NewMember()
	{
		return System.Threading.Interlocked.Increment(ref next_member);
	}

	public void Dispose()
	{
		if (!server.HasExited) server.Kill();
	}
}

// A Player process, driven by the typed commands a person would type; each command's output comes back as text
public sealed class PlayerSession : IDisposable
{
	readonly Process player;
	readonly BlockingCollection<string> lines = new BlockingCollection<string>();
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "job_" + Guid.NewGuid().ToString("N"));

	// member: a given member number (the server begins some ranges differently), else a new one; nickname: the member's name
	public PlayerSession(ServerFixture server, long member = 0, string nickname = null)
	{
		var env = new Dictionary<string, string> { { "NORTATOR_MEMBER_NO", (member > 0 ? member : server.NewMember()).ToString() } };
		if (nickname != null) env["NORTATOR_NICKNAME"] = nickname;
		player = Start("Player.dll", "--server " + server.Url + " --data " + DataDir, env);
		player.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); else lines.CompleteAdding(); };
		player.BeginOutputReadLine();
	}

	public static Process Start(string dll, string args, Dictionary<string, string> env)
	{
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args)
		{
			WorkingDirectory = GameData.Root, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
			StandardOutputEncoding = Encoding.UTF8,
		};
		if (env != null)
			foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
		return Process.Start(psi);
	}

	// runs one command; returns what it printed
	public string Run(string cmd)
	{
		player.StandardInput.WriteLine(cmd);
		player.StandardInput.WriteLine("wait 0");
		StringBuilder sb = new StringBuilder();
		bool mine = false;
		string line;
		while (lines.TryTake(out line, TimeSpan.FromSeconds(120)))
		{
			if (line == "> wait 0") break;
			if (line == "> " + cmd) mine = true;
			else if (mine) sb.AppendLine(line);
		}
		return sb.ToString();
	}

	// runs the command each second of game time until its output holds the text
	public string WaitFor(string cmd, string text, int seconds = 60)
	{
		string output = Run(cmd);
		for (int i = 0; i < seconds && !output.Contains(text); i++)
		{
			Run("wait 1");
			output = Run(cmd);
		}
		Assert.Contains(text, output);
		return output;
	}

	// a tap once the screen takes input again (screen changes, dialogs and requests hold it while they run)
	public string Tap(string path)
	{
		WaitFor("screen", "input on");
		return Run("click " + path);
	}

	// a new member's start-up: splash, patch download, title, sign-in, login, lobby (and the day's first dialogs tapped away)
	public void StartToLobby(bool patch_asked = false, bool pass_login_event = true)
	{
		if (!patch_asked)
		{
			WaitFor("screen", "dlg_confirm");
			Tap("dlg_confirm");	// once the dialog has opened (input on)
		}
		WaitFor("screen", "pnl_title", 180);
		for (int i = 0; i < 60 && !Run("screen").Contains("pnl_main_explore"); i++)
		{
			Run("click pnl_title");
			Run("wait 1");
		}
		WaitFor("screen", "pnl_main_explore");
		if (pass_login_event) PassLoginEvent();
	}

	// the day's first lobby opens the login reward and its note, then the navigator of things to do: each is tapped away
	public void PassLoginEvent()
	{
		Run("wait 3");
		if (Run("screen").Contains("dlg_login_event"))
		{
			WaitFor("dump dlg_login_event", "pnl_btn [UIButtonMessage]");
			Run("click grp_date/pnl_btn");
			Run("wait 2");
			Run("click dlg_login_event_sub");
			Run("wait 3");
		}
		if (Run("screen").Contains("dlg_navigator"))
		{
			Run("click dlg_navigator/btn_cancel");
			Run("wait 2");
		}
	}

	// a level-10 member's first lobby offers the merge tutorial, then the arena one (a swipe to the community page and a tap
	// on btn_user_pvp): each is played; then the day's login event
	public void PlayLevelTenTutorials()
	{
		foreach (string offer in new[] { "Tutorial merge start", "Tutorial arena start" })
		{
			WaitFor("dump dlg_confirm", offer);
			Tap("dlg_confirm");
			WaitFor("dump pnl_start_tutorial", "GuiTutoStart");
			Tap("pnl_start_tutorial");
			if (offer == "Tutorial arena start")
			{
				WaitFor("dump pnl_main_slide_tuto", "ani_tutorial_effect_arrow_right");
				Run("drag pnl_main_slide_tuto/grid -400 0");
				WaitFor("dump pnl_main_slide_tuto", "ani_tutorial_effect(Clone)");
				Tap("btn_user_pvp");
			}
			WaitFor("dump pnl_request", "ani_touch_screen");
			Tap("pnl_request");
			WaitFor("screen", "dlg_request_clear");
			Tap("dlg_request_clear");
		}
		WaitFor("screen", "dlg_login_event");
		PassLoginEvent();
	}

	public void Dispose()
	{
		try { player.StandardInput.WriteLine("quit"); player.WaitForExit(10000); } catch (IOException) { }
		if (!player.HasExited) player.Kill();
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
	}
}
