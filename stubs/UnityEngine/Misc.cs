// Stand-in for the Unity engine (UnityEngine): log, application, screen, input, device calls, attributes and the plain components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		internal static Application.LogCallback callback;

		static void Write(object message, LogType type, string stack)
		{
			var text = message == null ? "Null" : message.ToString();
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			// Log, warning and error reach the callback with an empty stack trace, where Unity
			// passes the caller's stack.
			if (callback != null) callback(text, stack ?? "", type);
		}
		public static void Log(object message) { Write(message, LogType.Log, null); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, null); }
		public static void LogError(object message) { Write(message, LogType.Error, null); }
		public static void LogException(Exception e)
		{
			Console.WriteLine(e);
			if (callback != null) callback(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static void RegisterLogCallback(LogCallback handler) { Debug.callback = handler; }
		/// <summary>
		/// These only log; no page opens and the program keeps running.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 960 whatever the display, where Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27, A = 97, Q = 113 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		/// <summary>
		/// No touches ever and GetKey and GetKeyUp always false; GetKeyDown is true only for the
		/// key Engine.PressKey set, until that frame ends.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == Engine.keyDown; }
		public static bool GetKeyUp(KeyCode key) { return false; }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	public static class TouchScreenKeyboard
	{
		public static bool visible { get { return false; } }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex(Vector3 v) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Collider : Component
	{
		public bool enabled { get; set; }
		public Collider() { enabled = true; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; }
		public Vector3 center { get; set; }
		public BoxCollider() { size = Vector3.one; }
	}

	public class Renderer : Component
	{
		Material m_material;
		public Material material
		{
			get { return m_material ?? (m_material = new Material { name = name + " (Instance)" }); }
			set { m_material = value; }
		}
	}

	public class ParticleRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool IsAlive() { return false; }
		public new Renderer renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>(); } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; }
		public Camera() { orthographicSize = 1f; }
		public static Camera main
		{
			get
			{
				// Also takes the tag Camera or the name Camera and adds a Camera if missing, where
				// Unity takes only an enabled camera tagged MainCamera.
				var go = Engine.objects.FirstOrDefault(g => (g.tag == "MainCamera" || g.tag == "Camera") && g.activeInHierarchy)
					?? Engine.objects.FirstOrDefault(g => g.name == "Camera" && g.activeInHierarchy);
				return go == null ? null : go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
			}
		}
		public static Camera mainCamera { get { return main; } }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public AudioSource() { volume = 1f; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause instead of ending with the clip as in Unity; a
		/// missing or zero-length clip never plays.
		/// </summary>
		public void Play() { isPlaying = clip != null && clip.length > 0; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public sealed class AnimationState
	{
		internal float started;
		internal bool playing;
		internal int fired;
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float speed { get; set; }
		public float length { get { return clip.length; } }
		public AnimationState() { speed = 1f; }
	}

	// plays a clip over its length in game time and sends the clip's events to the object
	public class Animation : Behaviour, IEnumerable
	{
		internal static List<Animation> playing = new List<Animation>();
		[NonSerialized] List<AnimationState> states = new List<AnimationState>();
		AnimationClip default_clip;
		// blank art's animation has a (0 s) clip, as the real prefab's had
		public AnimationClip clip
		{
			get { if (default_clip == null && gameObject != null && gameObject.isPlaceholder) AddClip(null, name); return default_clip; }
			set { default_clip = value; }
		}

		public AnimationState this[string name] { get { return State(name, gameObject.isPlaceholder); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public AnimationClip GetClip(string name) { var s = State(name, gameObject.isPlaceholder); return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) clip = new AnimationClip { name = newName };
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName });
			if (default_clip == null) default_clip = clip;
		}
		public bool isPlaying { get { return states.Any(s => s.playing); } }

		AnimationState State(string name, bool make)
		{
			var st = states.FirstOrDefault(s => s.name == name);
			if (st == null && make) { AddClip(Resources.Blank(typeof(AnimationClip), name) as AnimationClip, name); st = states.Last(); }
			return st;
		}

		// as Unity's playAutomatically: an enabled animation plays its default clip
		internal void PlayAutomatically() { if (!isPlaying && clip != null) Play(); }

		public bool Play()
		{
			if (clip == null && gameObject.isPlaceholder) clip = new AnimationClip { name = name };
			if (clip == null) return false;
			if (states.All(s => s.clip != clip)) AddClip(clip, clip.name);
			return Play(states.First(s => s.clip == clip).name);
		}
		public bool Play(string animation)
		{
			var st = State(animation, gameObject.isPlaceholder);
			if (st == null) return false;
			foreach (var s in states) s.playing = false;
			st.playing = true; st.started = Time.time; st.fired = 0;
			if (!playing.Contains(this)) playing.Add(this);
			return true;
		}
		public void Stop() { foreach (var s in states) s.playing = false; }
		public void Stop(string animation) { var s = State(animation, false); if (s != null) s.playing = false; }
		public void Rewind() { foreach (var s in states) s.started = Time.time; }
		public void Rewind(string animation) { var s = State(animation, false); if (s != null) s.started = Time.time; }

		internal static void Step()
		{
			foreach (var a in playing.ToArray())
			{
				if (a.destroyed || !a.isActiveAndEnabled) { if (a.destroyed || !a.isPlaying) playing.Remove(a); continue; }
				foreach (var s in a.states.ToArray())
				{
					if (!s.playing) continue;
					float t = (Time.time - s.started) * (s.speed <= 0 ? 1f : s.speed);
					var events = s.clip.events.OrderBy(e => e.time).ToList();
					bool end = t >= s.clip.length;
					while (s.fired < events.Count && (end || events[s.fired].time <= t))
					{
						// Sends the string parameter whatever the method takes, where Unity passes
						// the event's float, int, string or object value to suit it.
						var e = events[s.fired++];
						a.gameObject.SendMessage(e.functionName, e.stringParameter, e.messageOptions);
					}
					if (end) s.playing = false;
				}
				if (!a.isPlaying) playing.Remove(a);
			}
		}
	}
}
