// Stand-in for the publisher SDK's C# helper (NortatorHelper): version, log, callback objects kept by key for the native answers.
using System.Collections.Generic;
using UnityEngine;

public static class NortatorHelper
{
	public static readonly string Version = "local stand-in";

	private static int next_key = 0;
	private static Dictionary<int, object> callbacks = new Dictionary<int, object>();

	public static void Log(string code, string method, string message)
	{
		Debug.Log("[NortatorSDK " + code + "] " + method + ": " + message);
	}

	public static int PutCallbackObject(object callback)
	{
		if (callback == null)
			return -1;
		callbacks[++next_key] = callback;
		return next_key;
	}

	public static object TakeCallbackObject(int key)
	{
		object callback;
		if (!callbacks.TryGetValue(key, out callback))
			return null;
		callbacks.Remove(key);
		return callback;
	}
}
