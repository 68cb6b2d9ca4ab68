// Stand-in for the game's server and patch server: JSON text <-> Dictionary<string, object> / List<object> / int, long, double, string, bool, and typed reads.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class Json
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static object Parse(string text)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
				return Convert(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
			return d;
		case JsonValueKind.Array:
			List<object> l = new List<object>();
			foreach (JsonElement x in e.EnumerateArray()) l.Add(Convert(x));
			return l;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number:
			int i;
			long n;
			if (e.TryGetInt32(out i)) return i;
			if (e.TryGetInt64(out n)) return n;
			return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}

	public static string Serialize(object o)
	{
		return JsonSerializer.Serialize(o, options);
	}

	public static List<object> List(params object[] items)
	{
		return new List<object>(items);
	}

	public static object Get(object o, string key)
	{
		Dictionary<string, object> d = o as Dictionary<string, object>;
		object v;
		return d != null && d.TryGetValue(key, out v) ? v : null;
	}

	public static int I(object o, string key, int def = 0)
	{
		object v = Get(o, key);
		if (v is bool) return (bool)v ? 1 : 0;
		try { return v == null ? def : System.Convert.ToInt32(v); }
		catch (FormatException) { return def; }
	}

	public static long L(object o, string key)
	{
		object v = Get(o, key);
		try { return v == null ? 0 : System.Convert.ToInt64(v); }
		catch (FormatException) { return 0; }
	}

	public static string S(object o, string key)
	{
		object v = Get(o, key);
		return v == null ? null : v.ToString();
	}

	public static bool B(object o, string key)
	{
		return I(o, key) != 0;
	}

	public static List<object> Lst(object o, string key)
	{
		return Get(o, key) as List<object> ?? new List<object>();
	}

	public static Dictionary<string, object> Dic(object o, string key)
	{
		return Get(o, key) as Dictionary<string, object> ?? new Dictionary<string, object>();
	}

	public static List<int> Ints(object o, string key)
	{
		List<int> r = new List<int>();
		foreach (object x in Lst(o, key))
			if (x != null && !(x is List<object>) && !(x is Dictionary<string, object>)) r.Add(System.Convert.ToInt32(x));
		return r;
	}
}
