using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

// The game-server stand-in on a free port of this machine, shared by the job tests; each test signs in as its own member
public sealed class ServerFixture : IDisposable
{
	public readonly string Url;
	readonly Process server;
	static int next_member = 2000;

	public ServerFixture()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = PlayerSession.Start("GameServer.dll", "--port " + port, null);
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("game server on")) { }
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

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }

// A Player process, driven by the typed commands a person would type; each command's output comes back as text
public sealed class PlayerSession : IDisposable
{
	readonly Process player;
	readonly BlockingCollection<string> lines = new BlockingCollection<string>();
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "job_" + Guid.NewGuid().ToString("N"));

	public PlayerSession(ServerFixture server)
	{
		var env = new Dictionary<string, string> { { "NORTATOR_MEMBER_NO", server.NewMember().ToString() } };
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

	// a new member's start-up: splash, patch download, title, sign-in, login, lobby
	public void StartToLobby(bool patch_asked = false)
	{
		if (!patch_asked)
		{
			WaitFor("screen", "dlg_confirm");
			Run("click dlg_confirm");
		}
		WaitFor("screen", "pnl_title");
		for (int i = 0; i < 60 && !Run("screen").Contains("pnl_main_explore"); i++)
		{
			Run("click pnl_title");
			Run("wait 1");
		}
		WaitFor("screen", "pnl_main_explore");
	}

	public void Dispose()
	{
		try { player.StandardInput.WriteLine("quit"); player.WaitForExit(10000); } catch (IOException) { }
		if (!player.HasExited) player.Kill();
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
	}
}
