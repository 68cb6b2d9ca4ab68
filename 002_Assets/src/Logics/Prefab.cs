/*
 * Instance wrapper that forwards every prefab load and instantiate call, typed or as a plain
 * GameObject, to the PrefabHelper method of the same name, adding no logic of its own.
 */
using UnityEngine;

public class Prefab
{	
	public T InstantiatePrefab<T>(string pref_name) where T : UnityEngine.Component
	{
		return PrefabHelper.InstantiatePrefab<T>(pref_name);
	}
	
	public T LoadPrefab<T>(string pref_name) where T : UnityEngine.Component
	{
		return PrefabHelper.LoadPrefab<T>(pref_name);
	}
	
	public GameObject InstantiatePrefab(string pref_name)
	{
		return PrefabHelper.InstantiatePrefab(pref_name);
	}
	
	public GameObject InstantiatePrefab(string pref_name, Vector3 p)
	{
		return PrefabHelper.InstantiatePrefab(pref_name, p);
	}
	
	public GameObject LoadPrefab(string pref_name)
	{
		return PrefabHelper.LoadPrefab(pref_name);
	}
}
