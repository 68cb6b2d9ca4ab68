// The start: does what the engine does with the first scene (data folders, root objects, frames) and plays a person's taps typed on standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

static class Program
{
	static readonly Queue<string> lines = new Queue<string>();
	static bool input_ended;
	static bool fast;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double next_frame_ms;

	static int Main(string[] args)
	{
		string server = null, data = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--fast") fast = true;
			else { Console.Error.WriteLine("unknown argument: " + args[i]); return 2; }
		}
		if (server == null)
		{
			Console.Error.WriteLine("usage: Player --server URL [--data DIR] [--fast]");
			return 2;
		}

		string root = FindRoot();
		if (root != null) Engine.ResourcesRoot = Path.Combine(root, "002_Assets", "src", "Assets", "Resources");
		Engine.PersistentDataPath = data ?? Path.Combine(Path.GetTempPath(), "player_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.PersistentDataPath);

		// as on the engine's runtime, an exception on another thread (a socket callback) is logged and the game goes on
		System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Console.WriteLine(e); return true; });
		PointAt(server.TrimEnd('/'));
		MakeScene();

		var reader = new Thread(ReadInput) { IsBackground = true };
		reader.Start();

		next_frame_ms = clock.Elapsed.TotalMilliseconds;
		while (true)
		{
			string cmd;
			bool ended;
			lock (lines)
			{
				cmd = lines.Count > 0 ? lines.Dequeue() : null;
				ended = input_ended && cmd == null;
			}
			if (ended) break;
			if (cmd != null)
			{
				if (cmd.Trim().Length == 0) continue;
				Console.WriteLine("> " + cmd);
				if (!Run(cmd.Trim())) break;
				continue;
			}
			Step();
		}

		foreach (var go in Engine.Roots())
			if (go.activeInHierarchy) go.BroadcastMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		return 0;
	}

	// the folder holding Game.sln, from here or from the program's folder upwards
	static string FindRoot()
	{
		foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
		return null;
	}

	// App's static constructor reads Define.json into GS (internal: set by reflection); the --server address replaces each one's scheme and host
	static void PointAt(string server)
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(App).TypeHandle);
		var origin = new Regex("^[a-zA-Z]+://[^/]*");
		var gs = typeof(App).Assembly.GetType("GS");
		foreach (var name in new[] { "TALLENO_SERVER_URL", "S_TALLENO_SERVER_URL", "DORLEVIO_SERVER_URL", "S_DORLEVIO_SERVER_URL", "PATCH_SERVER_CDN", "PATCH_SERVER_DORLEVIO" })
		{
			var f = gs.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			f.SetValue(null, origin.Replace((string)f.GetValue(null), server));
		}
		App.lp.server_url = (string)gs.GetField("TALLENO_SERVER_URL").GetValue(null);
		App.lp.s_server_url = (string)gs.GetField("S_TALLENO_SERVER_URL").GetValue(null);
		Console.WriteLine("server " + App.lp.server_url + ", patch " + gs.GetField("PATCH_SERVER_CDN").GetValue(null) + ", data " + Engine.PersistentDataPath);
	}

	// the first scene's root objects: what GameObject.Find and the managers' singletons expect
	static void MakeScene()
	{
		Root("Camera", typeof(Camera)).tag = "MainCamera";
		Root("Manager",
			typeof(GoScreenManager), typeof(GoTextureLinker), typeof(GoAtlasManager), typeof(GoSoundManager),
			typeof(GoTimer), typeof(GoHttpUpdater), typeof(GoRollingNoticeManager), typeof(GoAndroidManager),
			typeof(GuildManager), typeof(NortatorContainer), typeof(PostOfficeTest));
		Root("ReceiverObject", typeof(NortatorController));
		Root("GuiEntryPoint", typeof(GuiEntryPoint));
	}

	// as loading a scene does: all the components made (their serialized fields filled by the engine), then Awake
	static GameObject Root(string name, params System.Type[] types)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		foreach (var t in types)
			go.AddComponent(t);
		go.SetActive(true);
		return go;
	}

	static void ReadInput()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null)
			lock (lines) lines.Enqueue(line);
		lock (lines) input_ended = true;
	}

	// one frame of 1/30 s game time, kept to real time unless --fast
	static void Step()
	{
		Engine.Frame();
		if (fast) return;
		next_frame_ms += 1000.0 / 30.0;
		double wait = next_frame_ms - clock.Elapsed.TotalMilliseconds;
		if (wait > 0) Thread.Sleep((int)Math.Ceiling(wait));
		else next_frame_ms = clock.Elapsed.TotalMilliseconds;
	}

	static bool Run(string line)
	{
		var parts = line.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		try
		{
			switch (parts[0])
			{
				case "click": Click(arg); break;
				case "type": TypeText(arg); break;
				case "drag": Drag(arg); break;
				case "wait": Wait(arg); break;
				case "back": Engine.PressKey(KeyCode.Escape); Step(); Console.WriteLine("pressed back"); break;
				case "dump": Dump(arg); break;
				case "screen": ShowScreens(); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + parts[0] + " (click, type, drag, back, wait, dump, screen, quit)"); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("failed: " + e);
		}
		return true;
	}

	static void Click(string path)
	{
		GameObject go = Target(path);
		if (go == null) return;
		Engine.Tap(go);
		Step();
		Console.WriteLine("clicked " + PathOf(go));
	}

	static void TypeText(string arg)
	{
		var parts = arg.Split(new[] { ' ' }, 2);
		GameObject go = Target(parts[0]);
		if (go == null) return;
		var input = go.GetComponent<UIInput>();
		if (input == null) { Console.WriteLine("no UIInput at " + PathOf(go)); return; }
		input.text = parts.Length > 1 ? parts[1] : "";
		input.Submit();
		Step();
		Console.WriteLine("typed \"" + input.text + "\" into " + PathOf(go));
	}

	// a finger pressed on the object, moved by DX DY pixels over a few frames (right and up are positive), lifted: no click
	static void Drag(string arg)
	{
		var parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float dx, dy;
		var inv = System.Globalization.CultureInfo.InvariantCulture;
		if (parts.Length != 3 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, inv, out dx)
			|| !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, inv, out dy))
		{
			Console.WriteLine("drag needs a path and pixels, e.g. drag pnl_main_slide/grid -400 0");
			return;
		}
		GameObject go = Target(parts[0]);
		if (go == null) return;
		const int moves = 5;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Step();
		for (int i = 0; i < moves && go != null; i++)
		{
			go.SendMessage("OnDrag", new Vector2(dx / moves, dy / moves), SendMessageOptions.DontRequireReceiver);
			Step();
		}
		if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Step();
		Console.WriteLine("dragged " + parts[0] + " by " + parts[1] + " " + parts[2]);
	}

	static void Wait(string arg)
	{
		float seconds;
		if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) || seconds < 0)
		{
			Console.WriteLine("wait needs seconds, e.g. wait 2.5");
			return;
		}
		int frames = (int)Math.Ceiling(seconds * 30 - 0.001);
		for (int i = 0; i < frames; i++) Step();
		Console.WriteLine("waited " + arg + " s");
	}

	// the active object a tap can reach: full path from a root, or a unique object (or path end) anywhere
	static GameObject Target(string path)
	{
		if (path.Length == 0) { Console.WriteLine("which object? give a path"); return null; }
		var found = Find(path);
		if (found.Count == 0) { Console.WriteLine("no such object: " + path); return null; }
		if (found.Count > 1)
		{
			Console.WriteLine("ambiguous: " + path + " is " + string.Join(", ", found.Select(PathOf)));
			return null;
		}
		if (!App.input.IsOn) { Console.WriteLine("input blocked (App.input is off): " + path); return null; }
		if (HiddenUp(found[0])) { Console.WriteLine("input blocked (moved away by App.hom.Hide): " + path); return null; }
		GameObject dlg = TopDialog();
		if (dlg != null && !Under(found[0].transform, dlg.transform))
		{
			Console.WriteLine("input blocked (under the dialog " + dlg.name + "): " + path);
			return null;
		}
		return found[0];
	}

	// moved away by App.hom.Hide and still there (a tween may have brought it back); one with an animation is taken as brought
	// back by its clips (blank art: they move nothing here)
	static readonly Vector3 hide_pos = (Vector3)typeof(HidingObjectManager).GetField("HIDE_POS", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

	static bool Hidden(GameObject go)
	{
		return App.hom.IsHiding(go) && go.transform.localPosition == hide_pos && go.GetComponents<Animation>().Length == 0;
	}

	static bool HiddenUp(GameObject go)
	{
		for (var t = go.transform; t != null; t = t.parent)
			if (Hidden(t.gameObject)) return true;
		return false;
	}

	// the open dialog on top of App.mdm's stack: its full-screen collider takes every touch outside it
	static GameObject TopDialog()
	{
		foreach (DlgItem di in StackOf(App.mdm, "m_dlg_stack"))
			return di.m_dlg_comp != null ? di.m_dlg_comp.gameObject : null;
		return null;
	}

	static bool Under(Transform t, Transform top)
	{
		for (; t != null; t = t.parent)
			if (t == top) return true;
		return false;
	}

	static List<GameObject> Find(string path)
	{
		var all = new List<GameObject>();
		foreach (var r in Engine.Roots()) Collect(r, all);
		var segs = path.Trim('/').Split('/');
		var exact = all.Where(g => Matches(g, segs, true)).ToList();
		return exact.Count > 0 ? exact : all.Where(g => Matches(g, segs, false)).ToList();
	}

	static void Collect(GameObject go, List<GameObject> all)
	{
		if (!go.activeInHierarchy) return;
		all.Add(go);
		for (int i = 0; i < go.transform.childCount; i++) Collect(go.transform.GetChild(i).gameObject, all);
	}

	// the object's path ends with segs (and starts at a root when from_root); "(Clone)" may be left out; "name[N]" is the
	// Nth (from 1) of the active siblings of that name
	static bool Matches(GameObject go, string[] segs, bool from_root)
	{
		Transform t = go.transform;
		for (int i = segs.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null) return false;
			var m = Regex.Match(segs[i], @"^(.*)\[(\d+)\]$");
			string name = m.Success ? m.Groups[1].Value : segs[i];
			if (t.name != name && t.name != name + "(Clone)") return false;
			if (m.Success && NthOfName(t) != int.Parse(m.Groups[2].Value)) return false;
		}
		return !from_root || t == null;
	}

	static int NthOfName(Transform t)
	{
		int n = 0;
		foreach (var s in t.parent == null ? Engine.Roots().Select(g => g.transform) : t.parent.Cast<Transform>())
		{
			if (s.name == t.name && s.gameObject.activeInHierarchy) n++;
			if (s == t) return n;
		}
		return n;
	}

	// the path, with [N] where active siblings share a name
	static string PathOf(GameObject go)
	{
		string p = null;
		for (var t = go.transform; t != null; t = t.parent)
		{
			int n = NthOfName(t);
			bool shared = n > 1 || (t.parent != null && t.parent.Cast<Transform>().Count(s => s != t && s.name == t.name && s.gameObject.activeInHierarchy) > 0);
			p = t.name + (shared ? "[" + n + "]" : "") + (p == null ? "" : "/" + p);
		}
		return p;
	}

	static void Dump(string path)
	{
		List<GameObject> tops;
		if (path.Length == 0) tops = Engine.Roots().Where(g => g.activeInHierarchy).ToList();
		else
		{
			tops = Find(path);
			if (tops.Count == 0) { Console.WriteLine("no such object: " + path); return; }
		}
		foreach (var go in tops)
			if (HiddenUp(go)) Console.WriteLine(PathOf(go) + ": moved away (App.hom.Hide)");
			else DumpTree(go, 0);
	}

	static void DumpTree(GameObject go, int depth)
	{
		if (!go.activeInHierarchy || Hidden(go)) return;
		var line = new string(' ', depth * 2) + go.name;
		var comps = go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray();
		if (comps.Length > 0) line += " [" + string.Join(" ", comps) + "]";
		foreach (var lbl in go.GetComponents<UILabel>()) line += " \"" + lbl.text.Replace("\n", "\\n") + "\"";
		foreach (var spr in go.GetComponents<UISprite>()) line += " (" + spr.spriteName + ")";
		foreach (var sl in go.GetComponents<UISlider>()) line += " =" + sl.sliderValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		foreach (var sb in go.GetComponents<UIScrollBar>()) line += " =" + sb.scrollValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		Console.WriteLine(line);
		for (int i = 0; i < go.transform.childCount; i++) DumpTree(go.transform.GetChild(i).gameObject, depth + 1);
	}

	// the screen stack of App.sm and the dialog stack of App.mdm, top first (both stacks are private: read by reflection)
	static void ShowScreens()
	{
		Console.WriteLine("screens:");
		foreach (ScreenItem si in StackOf(App.sm, "m_screen_stack"))
			Console.WriteLine("  " + si.pnl_name + (si.comp_name.Length > 0 ? " [" + si.comp_name + "]" : "") + (si.is_hover ? " hover" : "")
				+ (si.pnl_main == null ? " (no panel object)" : ""));
		Console.WriteLine("dialogs:");
		foreach (DlgItem di in StackOf(App.mdm, "m_dlg_stack"))
			Console.WriteLine("  " + di.m_dlg_name + (di.m_dlg_comp != null ? " [" + di.m_dlg_comp.GetType().Name + "]" : ""));
		Console.WriteLine("input " + (App.input.IsOn ? "on" : "off"));
	}

	static IEnumerable StackOf(object owner, string field)
	{
		var f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		return (f == null ? null : f.GetValue(owner) as IEnumerable) ?? new object[0];
	}
}
