/*
 * Shared extension methods. They cover path lookups of children and components, recursive
 * activation, child attachment, label text, button wiring, and typed reads from MiniJSON lists and
 * dictionaries, plus small numeric, list and writer helpers. Path lookups join their segments with
 * "/" and go through Child, so an empty path means the object itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

// Extension methods used all over the project: child/component lookup by path, labels, buttons, typed reads of MiniJSON values.
public static class Extensions
{
#region GameObject / Component
	static Transform Child(Transform t, string path)
	{
		// An empty or null path returns t; otherwise Transform.Find is used, which gives null when
		// no child matches.
		return string.IsNullOrEmpty(path) ? t : t.Find(path);
	}

	// component at a child path (or on the object itself), added when missing
	public static T FGetComp<T>(this GameObject go, params string[] path) where T : Component
	{
		// Segments are joined, so ("pnl_mid", "btn_ok") looks up "pnl_mid/btn_ok"; passing no
		// segments targets the object itself.
		Transform t = Child(go.transform, string.Join("/", path));
		// Null comes back only for a missing path. A missing component is added instead, so an
		// existing path always yields a component.
		if (t == null) return null;
		T c = t.GetComponent<T>();
		return c != null ? c : t.gameObject.AddComponent<T>();
	}

	public static T FGetComp<T>(this Component comp, params string[] path) where T : Component
	{
		return comp.gameObject.FGetComp<T>(path);
	}

	public static T FGetComp<T>(this Component comp, GameObject target) where T : Component
	{
		return target.FGetComp<T>();
	}

	public static T FGetComp<T>(this Component comp, Component target) where T : Component
	{
		return target.gameObject.FGetComp<T>();
	}

	// component at a child path (or on the object itself), null when missing
	public static T GetComp<T>(this GameObject go, params string[] path) where T : Component
	{
		Transform t = Child(go.transform, string.Join("/", path));
		// Unlike FGetComp, nothing is added: a missing path or a missing component gives null.
		return t == null ? null : t.GetComponent<T>();
	}

	public static T GetComp<T>(this Component comp, params string[] path) where T : Component
	{
		return comp.gameObject.GetComp<T>(path);
	}

	public static GameObject GetGobj(this GameObject go, params string[] path)
	{
		Transform t = Child(go.transform, string.Join("/", path));
		return t == null ? null : t.gameObject;
	}

	public static GameObject GetGobj(this Component comp, params string[] path)
	{
		return comp.gameObject.GetGobj(path);
	}

	// sets the active flag of the object and of everything under it
	public static void SetActiveR(this GameObject go, bool is_visible)
	{
		// Every descendant's own flag is set as well, so a child that was inactive turns on
		// together with its parent.
		go.SetActive(is_visible);
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActiveR(is_visible);
	}

	public static void SetActiveR<T>(this T comp, bool is_visible) where T : Component
	{
		comp.gameObject.SetActiveR(is_visible);
	}

	public static void SetActiveR(this Component self, GameObject go, bool is_visible)
	{
		go.SetActiveR(is_visible);
	}

	public static void SetActiveR(this Component self, Component comp, bool is_visible)
	{
		comp.gameObject.SetActiveR(is_visible);
	}

	// puts child under parent, keeping its local placement as NGUI does
	public static GameObject AddChild(this GameObject parent, GameObject child)
	{
		// The child's local position, rotation and scale are reset rather than kept, and it takes
		// the parent's layer.
		Transform t = child.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		child.layer = parent.layer;
		return child;
	}

	public static GameObject AddChild(this Component comp, GameObject child)
	{
		return comp.gameObject.AddChild(child);
	}
#endregion

#region UI
	public static void SetText(this UILabel lbl, object text)
	{
		// Null gives an empty label; any other value goes through ToString, so numbers can be
		// passed in directly.
		lbl.text = text == null ? string.Empty : text.ToString();
	}

	public static void SetText(this UILabel lbl, string format, params object[] args)
	{
		// With no args the format string is used verbatim, so braces in it are never parsed.
		lbl.text = args.Length == 0 ? format : string.Format(format, args);
	}

	// sets the text, cut with "..." so that it fits in width (pixels)
	public static void SetTextWithDots(this UILabel lbl, float width, string text)
	{
		lbl.text = text;
		float scale = lbl.transform.localScale.x;
		// Trims one character per pass while the measured width (relativeSize.x times the x scale)
		// exceeds width. A too-wide 10-character text becomes 9 characters plus "...", then 8 plus
		// "...", and so on. It stops at 1 character even if still too wide.
		for (int len = text.Length - 1; len > 0 && lbl.relativeSize.x * scale > width; len--)
			lbl.text = text.Substring(0, len) + "...";
	}

	// finds the button at path under caller and routes its click to caller's method fn
	public static EUIImageButton AddEvent(this EUIImageButton btn, Component caller, string path, string fn)
	{
		// The receiver btn is unused. The button is found, or added, at path under caller, and its
		// click goes to caller's GameObject, so fn must be a method there.
		EUIImageButton b = caller.FGetComp<EUIImageButton>(path);
		if (b != null) b.AddClickEvent(caller.gameObject, fn);
		return b;
	}

	public static EUIImageButton AddEvent(this EUIImageButton btn, Component caller, string path, string name, string fn)
	{
		return btn.AddEvent(caller, path + "/" + name, fn);
	}

	public static EUIImageButton AddEvent(this Component self, EUIImageButton btn, Component caller, string path, string fn)
	{
		return btn.AddEvent(caller, path, fn);
	}

	public static EUIImageButton AddEvent(this Component self, EUIImageButton btn, string path, string fn)
	{
		return btn.AddEvent(self, path, fn);
	}

	public static UIButtonMessage AddEvent(this UIButtonMessage btn, GameObject target, string fn)
	{
		btn.target = target;
		btn.functionName = fn;
		return btn;
	}

	public static UIButtonMessage AddEvent(this Component self, UIButtonMessage btn, GameObject target, string fn)
	{
		return btn.AddEvent(target, fn);
	}
#endregion

#region MiniJSON values
	static T Conv<T>(object v)
	{
		// Order of handling: null gives default, and a value already of type T is cast. Enums
		// parse a name or take a number through Int64. Anything else goes through
		// Convert.ChangeType with the invariant culture, so a MiniJSON long 5 read as int gives 5.
		// An unconvertible value throws.
		if (v == null) return default(T);
		if (v is T) return (T)v;
		Type t = typeof(T);
		if (t.IsEnum)
			return (T)(v is string ? Enum.Parse(t, (string)v) : Enum.ToObject(t, Convert.ToInt64(v, CultureInfo.InvariantCulture)));
		return (T)Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
	}

	public static T Get<T>(this List<object> lst, int idx)
	{
		// The list indexer throws when idx is out of range.
		return Conv<T>(lst[idx]);
	}

	public static T Get<T>(this List<object> lst, Enum idx)
	{
		// The enum's numeric value is the index. An index at or past Count gives default instead
		// of throwing.
		int i = Convert.ToInt32(idx);
		return i < lst.Count ? Conv<T>(lst[i]) : default(T);
	}

	public static T Get<T>(this Dictionary<string, object> dic, string key)
	{
		object v;
		// A missing key gives default(T).
		return dic.TryGetValue(key, out v) ? Conv<T>(v) : default(T);
	}

	public static T GetEnum<T>(this List<object> row, Enum col)
	{
		// There is no range check here; an index past the end throws.
		return Conv<T>(row[Convert.ToInt32(col)]);
	}

	public static T TryGetValueEx<T>(this Dictionary<string, object> dic, string key)
	{
		object v;
		// A null dictionary also gives default, not an exception.
		return dic != null && dic.TryGetValue(key, out v) ? Conv<T>(v) : default(T);
	}
#endregion

#region misc
	public static int Multi(this int v, float rate)
	{
		// Truncates toward zero: 7.Multi(0.5f) gives 3, and -7.Multi(0.5f) gives -3.
		return (int)(v * rate);
	}

	public static long Multi(this long v, float rate)
	{
		// The product is taken in double so large longs keep more precision; it then truncates
		// like the int version.
		return (long)(v * (double)rate);
	}

	public static void Swap<T>(this List<T> lst, int a, int b)
	{
		T tmp = lst[a];
		lst[a] = lst[b];
		lst[b] = tmp;
	}

	public static string F(this string fmt, params object[] args)
	{
		return string.Format(fmt, args);
	}

	public static void Append(this BinaryWriter w, byte[] buf, int count)
	{
		// Writes only the first count bytes of buf.
		w.Write(buf, 0, count);
	}
#endregion
}
