using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// App and Patch hold static state: every test that touches them runs in this one collection, in turn
[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<GameData> { }

// The shipped game data (002_Assets/src/client_data), encrypted as the patch server does, loaded once by the client's own DB.Load
public class GameData : IDisposable
{
	public static readonly string Root = FindRoot();
	public static readonly string DataDir = Path.Combine(Root, "002_Assets", "src", "client_data");

	public GameData()
	{
		Engine.ResourcesRoot = Path.Combine(Root, "002_Assets", "src", "Assets", "Resources");
		// A fresh folder per run keeps files from another run away from DB.Load; Dispose deletes
		// it.
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rules_" + Guid.NewGuid().ToString("N"));
		// Both are initialised before any data is written or loaded.
		App.patch.Init();
		App.crypto.Init();
		// A null table name matches no file, so every table gets its shipped text.
		WriteClientData(Patch.PATCH_LOCAL, null, null);
		// DB.Load is a coroutine; Run drives it to its end before the constructor returns.
		Run(App.db.Load());

		// the first scene's managers that dialogs and battles look up, and the screen under the dialogs (DB.Load runs on pnl_md5_check)
		new GameObject("Manager", typeof(GoScreenManager), typeof(GoTextureLinker), typeof(GoAtlasManager), typeof(GuildManager));
		App.gm.SetGuildInfo(new GuildInfo());	// a player in no guild
		// The screen stack is private and reached by reflection. A renamed field makes GetField
		// return null, and this line then throws.
		Stack<ScreenItem> screens = (Stack<ScreenItem>)typeof(ScreenManager).GetField("m_screen_stack", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App.sm);
		screens.Push(new ScreenItem("pnl_md5_check", null));
	}

	public void Dispose()
	{
		Directory.Delete(Engine.PersistentDataPath, true);
	}

	// the texts of every label in the scene (an open dialog's message among them)
	public static List<string> Labels()
	{
		List<string> texts = new List<string>();
		foreach (GameObject go in Engine.Roots())
			foreach (UILabel l in go.GetComponentsInChildren<UILabel>(true)) texts.Add(l.text);
		return texts;
	}

	// client_data/<db|locale>/<TABLE>.bytes under dir; the table `bad` gets `bad_json` in place of its shipped text
	public static void WriteClientData(string dir, string bad, string bad_json)
	{
		foreach (string sub in new[] { "db", "locale" })
		{
			string to = Path.Combine(dir, "client_data", sub);
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(Path.Combine(DataDir, sub), "*.json"))
			{
				string name = Path.GetFileNameWithoutExtension(f);
				string json = name == bad ? bad_json : File.ReadAllText(f);
				// Each table is written as .bytes, encrypted, in the form the client's loader
				// reads.
				File.WriteAllBytes(Path.Combine(to, name + ".bytes"), Encrypt(Encoding.UTF8.GetBytes(json)));
			}
		}
	}

	// as the patch server: AES-256-CBC, key SHA-256("Norrovia.ClientData"), zero IV, PKCS7
	static byte[] Encrypt(byte[] plain)
	{
		using (SHA256 sha = SHA256.Create())
		using (Aes aes = Aes.Create())
		{
			aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("Norrovia.ClientData"));
			// The 16-byte IV is the AES block size that CBC needs.
			return aes.EncryptCbc(plain, new byte[16], PaddingMode.PKCS7);
		}
	}

	// a coroutine run to its end, each WWW awaited as the engine would
	public static void Run(IEnumerator co)
	{
		while (co.MoveNext())
		{
			WWW www = co.Current as WWW;
			while (www != null && !www.isDone) Thread.Sleep(1);
		}
	}

	// the folder holding Game.sln, above this source file (the build output may lie elsewhere)
	static string FindRoot([CallerFilePath] string here = "")
	{
		// CallerFilePath is fixed at compile time, so the search starts in the source tree, not
		// the build output.
		for (DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(here)); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
		// Root is static, so this throw fails every test that touches GameData.
		throw new InvalidOperationException("Game.sln not found");
	}
}
