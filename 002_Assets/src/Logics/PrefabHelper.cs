using UnityEngine;

// Loads prefabs from Resources/Prefabs/<name> and makes copies of them.
public static class PrefabHelper
{
	const string ROOT = "Prefabs/";

	/// <summary>
	/// Every other method loads through here, so a missing prefab is logged and comes back as null;
	/// e.g. "ScrollList/itm_dungeon" loads "Prefabs/ScrollList/itm_dungeon".
	/// </summary>
	public static GameObject LoadPrefab(string pref_name)
	{
		GameObject go = Resources.Load(ROOT + pref_name, typeof(GameObject)) as GameObject;
		if (go == null) DebugEmptyLogger.LogError("PrefabHelper : no prefab " + pref_name);
		return go;
	}

	public static T LoadPrefab<T>(string pref_name) where T : Component
	{
		GameObject go = LoadPrefab(pref_name);
		return go == null ? null : go.GetComponent<T>();
	}

	public static GameObject InstantiatePrefab(string pref_name)
	{
		GameObject go = LoadPrefab(pref_name);
		return go == null ? null : (GameObject)Object.Instantiate(go);
	}

	public static GameObject InstantiatePrefab(string pref_name, Vector3 p)
	{
		GameObject go = LoadPrefab(pref_name);
		// The copy is placed at p with no rotation.
		return go == null ? null : (GameObject)Object.Instantiate(go, p, Quaternion.identity);
	}

	public static T InstantiatePrefab<T>(string pref_name) where T : Component
	{
		GameObject go = InstantiatePrefab(pref_name);
		// Returns the T component of the new copy, or null when the prefab is missing.
		return go == null ? null : go.FGetComp<T>();
	}
}
