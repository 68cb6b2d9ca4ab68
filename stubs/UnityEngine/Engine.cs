// Stand-in for the Unity engine (UnityEngine): the frame loop (Engine: our driver, not Unity API), messages, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;
		internal static float time;
		internal static KeyCode keyDown;
		static string resourcesRoot, persistentDataPath;

		internal class Invocation { public MonoBehaviour mb; public string name; public float at, rate; }

		// what a plug-in's own thread hands to the game (UnityPlayer.UnitySendMessage): one a frame, in order
		static readonly Queue<Action> posted = new Queue<Action>();
		internal static void Post(Action a) { lock (posted) posted.Enqueue(a); }

		public const float FrameTime = 1f / 30f;

		public static string ResourcesRoot
		{
			get
			{
				if (resourcesRoot == null)
				{
					foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
						for (var d = new DirectoryInfo(start); d != null && resourcesRoot == null; d = d.Parent)
							if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
								resourcesRoot = Path.Combine(d.FullName, "002_Assets", "src", "Assets", "Resources");
				}
				return resourcesRoot;
			}
			set { resourcesRoot = value; }
		}

		public static string PersistentDataPath
		{
			get
			{
				if (persistentDataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "unity_persistent");
				Directory.CreateDirectory(persistentDataPath);
				return persistentDataPath;
			}
			set { persistentDataPath = value; }
		}

		// one frame: Start of new behaviours, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, destroys
		public static void Frame()
		{
			Action handed = null;
			lock (posted) if (posted.Count > 0) handed = posted.Dequeue();
			if (handed != null) handed();
			for (int pass = 0; pass < 10; pass++)
			{
				var fresh = Live().Where(b => !b.started).ToList();
				if (fresh.Count == 0) break;
				foreach (var b in fresh)
					if (!b.started && b.live) { b.started = true; Message(b, "Start"); }
			}
			foreach (var b in Live()) if (b.started && b.live) Message(b, "Update");
			foreach (var inv in invokes.ToArray())
			{
				if (inv.at > time || !invokes.Contains(inv)) continue;
				if (inv.mb == null) { invokes.Remove(inv); continue; }
				if (inv.rate < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.rate, FrameTime);
				Message(inv.mb, inv.name);
			}
			Animation.Step();
			StepCoroutines(false);
			foreach (var b in Live()) if (b.started && b.live) Message(b, "LateUpdate");
			StepCoroutines(true);
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= time) { destroyQueue.Remove(d); d.Key.DoDestroy(); }
			keyDown = KeyCode.None;
			time += FrameTime;
			frameCount++;
		}

		// a key pressed for the next frame (Input.GetKeyDown answers true for it in that frame only)
		public static void PressKey(KeyCode key) { keyDown = key; }

		// what NGUI's camera does on a tap
		public static void Tap(GameObject go)
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}

		// the scene's root objects, active or not
		public static GameObject[] Roots() { return objects.Where(g => g.transform.parent == null).ToArray(); }

		public static void Reset()
		{
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) go.DoDestroy();
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); Animation.playing.Clear();
			Resources.cache.Clear();
			time = 0; frameCount = 0;
		}

		static List<MonoBehaviour> Live()
		{
			var res = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).live) res.Add((MonoBehaviour)c);
			return res;
		}

		// Awake / OnEnable / OnDisable for every behaviour under go after a change of active flags or parents
		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is Behaviour) Sync((Behaviour)c);
			foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Sync(Behaviour b)
		{
			var go = b.gameObject;
			if (go == null || go.isAsset || b.destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !b.awoken) { b.awoken = true; Message(b, "Awake"); }
			bool should = active && b.enabled && b.awoken && !b.destroyed;
			if (!active && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, null);
			if (should == b.live) return;
			b.live = should;
			Message(b, should ? "OnEnable" : "OnDisable");
			if (should && b is Animation) ((Animation)b).PlayAutomatically();
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { t = asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name); }
				catch (ReflectionTypeLoadException) { }
				if (t != null) break;
			}
			if (t != null) types[name] = t;
			else Debug.LogError("Can't add component because class '" + name + "' doesn't exist!");
			return t;
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo[] list;
			var key = new KeyValuePair<Type, string>(type, name);
			if (!methods.TryGetValue(key, out list))
			{
				var all = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
				methods[key] = list = all.ToArray();
			}
			if (value != null)
				foreach (var m in list)
					if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return m;
			foreach (var m in list)
				if (m.GetParameters().Length == 0) return m;
			if (value == null)
				foreach (var m in list)
					if (!m.GetParameters()[0].ParameterType.IsValueType) return m;
			return null;
		}

		internal static bool Message(Behaviour b, string name) { return b is MonoBehaviour && Message((MonoBehaviour)b, name, null, false); }
		internal static bool Message(MonoBehaviour b, string name, object value, bool withArg)
		{
			var m = FindMethod(b.GetType(), name, value);
			if (m == null || (!withArg && m.GetParameters().Length != 0)) return false;
			try
			{
				var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy || owner.gameObject.isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			Run(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		/// <summary>
		/// A string stops each coroutine of the owner whose iterator type's name contains it in
		/// angle brackets, however it was started, where Unity stops by name only those started
		/// with StartCoroutine(string); a null stops all of the owner's.
		/// </summary>
		internal static void StopCoroutines(MonoBehaviour owner, object which)
		{
			foreach (var c in coroutines)
				if (c.owner == (object)owner && (which == null || c.root == which || (which is string && c.root.GetType().Name.Contains("<" + which + ">"))))
					c.stopped = true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.stopped || c.done || c.owner == null) { coroutines.Remove(c); c.done = true; continue; }
				if (!Ready(c, endOfFrame)) continue;
				Run(c);
				if (c.done) coroutines.Remove(c);
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.wait is WaitForSeconds) return time >= c.until;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
			return frameCount > c.frame;
		}

		static void Run(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.stopped)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); break; }
				if (!moved) { c.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				c.frame = frameCount;
				if (y is WaitForSeconds) c.until = time + ((WaitForSeconds)y).seconds;
				return;
			}
			c.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool stopped, done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public static class Time
	{
		/// <summary>
		/// Always one frame of this clock, 1/30 s, where Unity gives the measured length of the
		/// last frame; Time.time likewise moves only by that step in each Engine.Frame, never with
		/// real time.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return Engine.time; } }
		/// <summary>
		/// The same clock as Time.time, which Engine.Reset sets back to zero, where Unity counts
		/// from the last level load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return Engine.time; } }
	}
}
