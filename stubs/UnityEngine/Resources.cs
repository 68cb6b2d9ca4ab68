// Stand-in for the Unity engine (UnityEngine): Resources (text assets, plain-text prefab files, blank art) and asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExt = { ".json", ".txt", ".bytes" };

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			bool untyped = type == null || type == typeof(Object);
			if (untyped || type == typeof(TextAsset))
			{
				var ta = LoadText(path);
				if (ta != null || !untyped) return ta;
				if (path.StartsWith("Animations/")) type = typeof(AnimationClip);
				else if (File.Exists(FilePath(path) + ".prefab") || path.StartsWith("Prefabs/")) type = typeof(GameObject);
				else return null;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = LoadPrefab(path);
				return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			// Other asset types get a blank instance named after the path in this stub, where
			// Unity returns null for a path with no asset.
			return Cached(path + "|" + type.Name, () => Blank(type, path));
		}

		internal static Object Blank(Type type, string path)
		{
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			return o;
		}

		static string FilePath(string path) { return Path.Combine(Engine.ResourcesRoot ?? ".", path); }

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (!cache.TryGetValue(key, out o) || o == null) cache[key] = o = make();
			return o;
		}

		static TextAsset LoadText(string path)
		{
			foreach (var ext in textExt)
			{
				var file = FilePath(path) + ext;
				if (File.Exists(file)) return (TextAsset)Cached(path + "|TextAsset", () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) });
			}
			return null;
		}

		// a prefab file: lines "objectpath: ComponentClass ComponentClass" ('' = the root, '#' = comment); else a blank placeholder
		static GameObject LoadPrefab(string path)
		{
			return (GameObject)Cached(path + "|GameObject", () =>
			{
				var root = new GameObject(Path.GetFileName(path), true) { placeholder = true };
				var file = FilePath(path) + ".prefab";
				// A missing prefab file still gives an empty placeholder GameObject in this stub,
				// where Unity's Resources.Load returns null.
				if (!File.Exists(file)) return root;
				foreach (var raw in File.ReadAllLines(file))
				{
					var line = raw.Trim();
					int colon = line.IndexOf(':');
					if (line.Length == 0 || line.StartsWith("#") || colon < 0) continue;
					var go = root.transform.FindPath(line.Substring(0, colon).Trim(), true).gameObject;
					foreach (var cls in line.Substring(colon + 1).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
						go.AddComponent(cls);
				}
				return root;
			});
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var found = new List<Object>();
			var gos = Engine.objects.Concat(cache.Values.OfType<GameObject>().SelectMany(g => AllUnder(g)));
			foreach (var go in gos.Distinct())
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			foreach (var o in cache.Values) if (!(o is GameObject) && type.IsInstanceOfType(o)) found.Add(o);
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		static IEnumerable<GameObject> AllUnder(GameObject go)
		{
			yield return go;
			foreach (var t in go.transform.children) foreach (var g in AllUnder(t.gameObject)) yield return g;
		}

		/// <summary>
		/// Nothing is unloaded and the operation is already done in this stub, unlike Unity's
		/// asynchronous unload.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	public class TextAsset : Object
	{
		byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader in this stub; Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public bool SetPass(int pass) { return true; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always zero in this stub, where Unity gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class AnimationClip : Object
	{
		internal List<AnimationEvent> added_events = new List<AnimationEvent>();
		public float length { get; set; }
		public AnimationEvent[] events { get { return added_events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { added_events.Add(evt); }
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public SendMessageOptions messageOptions;
	}
}
