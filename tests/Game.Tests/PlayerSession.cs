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
	/// <summary>
	/// This counter is static, so member numbers are never reused across fixtures that run in
	/// parallel. The first member is 2001.
	/// </summary>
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
			// The output is read up to the ready line. A null line means the server closed its
			// output, and then another port is tried.
			while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("game server on")) { }
		}
		// If five ports all failed, the fixture fails here.
		Assert.NotNull(line);
		Url = "http://127.0.0.1:" + port;
	}

	public int NewMember()
	{
		// Interlocked, because test classes call this at the same time.
		return System.Threading.Interlocked.Increment(ref next_member);
	}

	public void Dispose()
	{
		// The process is killed only if it is still running, since Kill on an exited process
		// throws.
		if (!server.HasExited) server.Kill();
	}
}

// A Player process, driven by the typed commands a person would type; each command's output comes back as text
public sealed class PlayerSession : IDisposable
{
	readonly Process player;
	readonly BlockingCollection<string> lines = new BlockingCollection<string>();
	/// <summary>
	/// Each session gets its own data directory so parallel players never share saved state;
	/// Dispose deletes it.
	/// </summary>
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "job_" + Guid.NewGuid().ToString("N"));

	// member: a given member number (the server begins some ranges differently), else a new one; nickname: the member's name
	public PlayerSession(ServerFixture server, long member = 0, string nickname = null)
	{
		// A member number above 0 is used as given, and 0 or below takes the next new number.
		var env = new Dictionary<string, string> { { "NORTATOR_MEMBER_NO", (member > 0 ? member : server.NewMember()).ToString() } };
		if (nickname != null) env["NORTATOR_NICKNAME"] = nickname;
		player = Start("Player.dll", "--server " + server.Url + " --data " + DataDir, env);
		// A null line marks the end of output, and CompleteAdding then lets Run's TryTake stop
		// waiting.
		player.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); else lines.CompleteAdding(); };
		player.BeginOutputReadLine();
	}

	public static Process Start(string dll, string args, Dictionary<string, string> env)
	{
		// DLLs are resolved from the test output directory, and both processes run in
		// GameData.Root.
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
		// "wait 0" is a marker: its echo ends this command's output. A cmd of "wait 0" itself
		// therefore returns an empty string.
		player.StandardInput.WriteLine("wait 0");
		StringBuilder sb = new StringBuilder();
		bool mine = false;
		string line;
		// If the player prints nothing for 120 seconds, whatever was gathered so far is returned.
		while (lines.TryTake(out line, TimeSpan.FromSeconds(120)))
		{
			if (line == "> wait 0") break;
			// Lines before this command's echo belong to earlier output and are dropped.
			if (line == "> " + cmd) mine = true;
			else if (mine) sb.AppendLine(line);
		}
		return sb.ToString();
	}

	// runs the command each second of game time until its output holds the text
	public string WaitFor(string cmd, string text, int seconds = 60)
	{
		string output = Run(cmd);
		// seconds is the number of retries, each one after a game second, so the command runs at
		// most seconds + 1 times. The last output is asserted, so a timeout fails the test.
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
		// patch_asked skips the patch dialog.
		if (!patch_asked)
		{
			WaitFor("screen", "dlg_confirm");
			Tap("dlg_confirm");	// once the dialog has opened (input on)
		}
		// 180 seconds to allow for the patch download.
		WaitFor("screen", "pnl_title", 180);
		// The title is clicked once a game second, up to 60 times, until the lobby shows.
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
		// Both dialogs are optional: each is tapped away only if it has opened within these
		// seconds.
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

	// a level-10 member's first lobby offers the merge tutorial, then the arena one: each is played; then the day's login event
	public void PlayLevelTenTutorials()
	{
		PlayMergeTutorial();
		PlayArenaTutorial();
		WaitFor("screen", "dlg_login_event");
		PassLoginEvent();
	}

	// a level tutorial offered on arrival in the lobby: the offer, then the tutorial's start panel
	void StartTutorial(string offer)
	{
		WaitFor("dump dlg_confirm", offer);
		Tap("dlg_confirm");
		WaitFor("dump pnl_start_tutorial", "GuiTutoStart");
		Tap("pnl_start_tutorial");
	}

	// taps, each once its screen shows the tutorial's pointer: pairs of that screen and the object tapped
	void GuidedTaps(params string[] screen_path)
	{
		// screen_path must have an even length, or screen_path[i + 1] goes out of range.
		for (int i = 0; i < screen_path.Length; i += 2)
		{
			WaitFor("dump " + screen_path[i] + "/ani_tutorial_effect", "ani_tutorial_effect(Clone)");
			Tap(screen_path[i + 1]);
		}
	}

	// a tutorial's result screen: its dump once shown, then a tap on it (or on its button)
	string ResultTap(string screen, string path)
	{
		string shown = WaitFor("dump " + screen, "GuiTuto");
		Run("wait 1");
		Tap(path);
		return shown;
	}

	// the tutorial's clear mark, then its reward dialog, back to the lobby
	void ClearTutorial()
	{
		WaitFor("dump pnl_request", "ani_touch_screen");
		Tap("pnl_request");
		WaitFor("screen", "dlg_request_clear");
		Tap("dlg_request_clear");
	}

	// the merge tutorial (10001): a swipe to the management page, its merge button; on the merge screen the base card and the
	// material picked from the tutorial's card list, the merge (its result returned); the recontract tab: the card, the
	// recontract, its result, the option tab; the upgrade tab
	public string PlayMergeTutorial()
	{
		StartTutorial("Tutorial merge start");
		WaitFor("dump pnl_main_slide_tuto", "ani_tutorial_effect_arrow_left");
		// Dragging right by 400 goes to the management page, as the left arrow shows; the arena
		// tutorial drags the other way.
		Run("drag pnl_main_slide_tuto/grid 400 0");
		const string list = "pnl_own_card_list/pnl_mid/grp_tuto/grp_card_front";
		GuidedTaps("pnl_main_slide_tuto", "btn_merge_devil", "pnl_devil_work", "grp_btn_left", "pnl_own_card_list", list,
			"pnl_devil_work", "grp_btn_right", "pnl_own_card_list", list, "pnl_devil_work", "grp_merge_devil_btn/grp_button/btn_decision");
		string merged = ResultTap("pnl_merge_devil_result", "pnl_merge_devil_result");
		GuidedTaps("pnl_devil_work", "grp_tap_btn/btn_recontract", "pnl_devil_work", "card_select_outline", "pnl_own_card_list", list,
			"pnl_devil_work", "grp_recontract_btn/grp_button/btn_recontract");
		ResultTap("pnl_recontract_result", "pnl_recontract_result");
		GuidedTaps("pnl_devil_work", "grp_tab_btn/btn_option_recontract", "pnl_devil_work", "grp_tap_btn/btn_upgrade");
		ClearTutorial();
		return merged;
	}

	// the arena tutorial (10002): a swipe to the community page, the arena button; the tutorial's arena screen (returned)
	public string PlayArenaTutorial()
	{
		StartTutorial("Tutorial arena start");
		WaitFor("dump pnl_main_slide_tuto", "ani_tutorial_effect_arrow_right");
		Run("drag pnl_main_slide_tuto/grid -400 0");
		GuidedTaps("pnl_main_slide_tuto", "btn_user_pvp");
		string arena = WaitFor("dump pnl_arena_main", "GuiTutoArena");
		ClearTutorial();
		return arena;
	}

	// the skill-swap tutorial (10003): a swipe to the management page, the merge button, the skill-swap tab; the base card and
	// the sub card picked from the tutorial's card list, the sub card's skill, the swap, the decision; its result (returned)
	public string PlaySkillSwapTutorial()
	{
		StartTutorial("Tutorial skillswap start");
		WaitFor("dump pnl_main_slide_tuto", "ani_tutorial_effect_arrow_left");
		Run("drag pnl_main_slide_tuto/grid 400 0");
		const string list = "pnl_own_card_list/pnl_mid/grp_tuto/grp_card_front";
		GuidedTaps("pnl_main_slide_tuto", "btn_merge_devil", "pnl_devil_work", "grp_tap_btn/btn_skill_swap",
			"pnl_devil_work", "btn_base_card_select", "pnl_own_card_list", list, "pnl_devil_work", "btn_victim_card_select",
			"pnl_own_card_list", list, "pnl_devil_work", "dlg_card_front_2/dspr_icon_skill_1", "pnl_devil_work", "btn_skill_select",
			"pnl_devil_work", "btn_skill_learn");
		string swapped = ResultTap("pnl_skill_swap_result", "pnl_skill_swap_result/pnl_mid/btn_ok");
		ClearTutorial();
		return swapped;
	}

	public void Dispose()
	{
		// The player is asked to quit first. An IOException means its input pipe is already
		// closed.
		try { player.StandardInput.WriteLine("quit"); player.WaitForExit(10000); } catch (IOException) { }
		if (!player.HasExited) player.Kill();
		// The directory is deleted only after the process has ended, so its files are no longer in
		// use.
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
	}
}
