using System.IO;
using UnityEngine;

// The game's log: each line to the Unity console (standard output) and to a file under Application.persistentDataPath.
// Nothing is logged when Init was called with on = false.
public static class DebugEmptyLogger
{
	static bool is_on = true;
	static StreamWriter writer;
	static readonly object lock_obj = new object();

	public static void Init(string file, bool on)
	{
		lock (lock_obj)
		{
			is_on = on;
			if (!on || writer != null) return;
			try
			{
				writer = new StreamWriter(Path.Combine(Application.persistentDataPath, file), true);
				writer.AutoFlush = true;
			}
			catch (IOException e)
			{
				Debug.LogWarning("DebugEmptyLogger : " + e.Message);
			}
		}
	}

	static void Write(string kind, object msg)
	{
		if (writer == null) return;
		lock (lock_obj)
		{
			if (writer != null) writer.WriteLine(System.DateTime.Now.ToString("HH:mm:ss.fff") + " " + kind + msg);
		}
	}

	public static void Log(object msg)
	{
		if (!is_on) return;
		Debug.Log(msg);
		Write("", msg);
	}

	public static void LogWarning(object msg, Object context = null)
	{
		if (!is_on) return;
		Debug.LogWarning(msg);
		Write("[W] ", msg);
	}

	public static void LogError(object msg)
	{
		if (!is_on) return;
		Debug.LogError(msg);
		Write("[E] ", msg);
	}

	public static void Close()
	{
		lock (lock_obj)
		{
			if (writer != null) writer.Close();
			writer = null;
		}
	}
}
