// Stand-in for NGUI 2 (NGUITools): child making, parent search and destroying helpers.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds children, walks parents and destroys objects as NGUI's helpers do, except that Destroy
/// always uses Object.Destroy and DestroyImmediate always destroys at once, where NGUI chooses by
/// play mode or editor.
/// </summary>
public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	// the object itself or its nearest parent with a script declaring method `fn`
	internal static GameObject FindReceiver(GameObject go, string fn)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Transform t = go.transform; t != null; t = t.parent)
			foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
				for (System.Type ty = mb.GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
					if (ty.GetMethod(fn, flags | BindingFlags.DeclaredOnly) != null) return t.gameObject;
		return null;
	}
}
