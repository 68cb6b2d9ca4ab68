// Stand-in for the Unity engine (UnityEngine): WWW over file:// and http:// (for real), WWWForm, the Java side (AndroidJava*).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly string url;
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Task.Run(() =>
			{
				try { data = Fetch(url, form); }
				catch (Exception e) { err = e is AggregateException ? e.InnerException.Message : e.Message; }
				done = true;
			});
		}

		internal static byte[] Fetch(string url, WWWForm form)
		{
			if (url.StartsWith("file://"))
			{
				var path = Uri.UnescapeDataString(url.Substring(7));
				if (!File.Exists(path)) throw new IOException("Couldn't open file " + path);
				return File.ReadAllBytes(path);
			}
			var resp = form == null ? http.GetAsync(url).Result
				: http.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
			var body = resp.Content.ReadAsByteArrayAsync().Result;
			if (!resp.IsSuccessStatusCode) throw new HttpRequestException((int)resp.StatusCode + " " + resp.ReasonPhrase);
			return body;
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// This stub reports only 0 or 1, whereas Unity reports fractional progress while the
		/// download runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && err == null ? data : new byte[0]; } }
		public string text
		{
			get
			{
				var b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		/// <summary>
		/// The fetched bytes are ignored in this stub, which always returns a blank texture named
		/// after the file, whereas Unity decodes the downloaded image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D { name = Path.GetFileNameWithoutExtension(url) }; } }
		// art is not shipped: a blank bundle whose main asset is a blank sound (snd_*) or texture
		public AssetBundle assetBundle
		{
			get
			{
				var name = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
				var main = name.StartsWith("snd_") ? (Object)new AudioClip { name = name } : new Texture2D { name = name };
				return new AssetBundle { name = name, mainAsset = main };
			}
		}
	}

	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// The phone's Java side. Only the background patch download plugin does work; any other call answers default values.
	public class AndroidJavaObject
	{
		const string Download = "com.nortator.background_download.AsyncTaskActivity";
		static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();
		static readonly List<string> fileList = new List<string>();
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			if (className == Download && methodName == "ExecuteAsyncTask") Task.Run(() => DownloadAll());
		}
		public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
		T Default<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T); }

		public void CallStatic(string methodName, params object[] args)
		{
			if (className == Download && methodName == "AddFilelist") lock (fileList) fileList.Add((string)args[0]);
		}
		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Default<T>();
		}
		public void SetStatic<T>(string fieldName, T val)
		{
			lock (statics)
			{
				if (!statics.ContainsKey(className)) statics[className] = new Dictionary<string, object>();
				statics[className][fieldName] = val;
			}
		}
		public T GetStatic<T>(string fieldName)
		{
			lock (statics)
			{
				Dictionary<string, object> fields;
				object v;
				return statics.TryGetValue(className, out fields) && fields.TryGetValue(fieldName, out v) ? (T)v : Default<T>();
			}
		}

		// patch_server/patch_dir/file -> local_dir/file, then isComplite = true; after each file its bytes
		// (SetPatch2_SlideValue [received, size]) and the files done (UpdatePatchStatus [done, count]: GoAndroidManager hands
		// the first to PnlPatchDownload.UpdatePatchStatus_and as cur) go to the scene's Manager object, as the plug-in sends them
		void DownloadAll()
		{
			string[] files;
			lock (fileList) { files = fileList.ToArray(); fileList.Clear(); }
			string server = GetStatic<string>("patch_server"), dir = GetStatic<string>("patch_dir"), local = GetStatic<string>("local_dir");
			UnitySendMessage("UpdatePatchStatus", 0, files.Length);
			for (int i = 0; i < files.Length; i++)
			{
				try
				{
					var bytes = WWW.Fetch(string.Format("{0}/{1}/{2}", server, dir, files[i]), null);
					var path = Path.Combine(local, files[i]);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, bytes);
					UnitySendMessage("SetPatch2_SlideValue", bytes.Length, bytes.Length);
				}
				catch (Exception e) { Console.WriteLine("Error: background download " + files[i] + ": " + e.Message); }
				UnitySendMessage("UpdatePatchStatus", i + 1, files.Length);
			}
			Engine.Post(() => SetStatic("isComplite", true));
		}

		static void UnitySendMessage(string method, int a, int b)
		{
			string arg = "[" + a + "," + b + "]";
			Debug.Log("[background download] " + method + " " + arg);
			Engine.Post(() =>
			{
				GameObject go = GameObject.Find("Manager");
				if (go != null) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			});
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
