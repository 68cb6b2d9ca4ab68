using System.Collections.Generic;
using UnityEngine;

// Tabs keyed by any value (an enum mostly): SetTab shows the objects joined to that key and hides the others.
public class UITabControl2
{
	Dictionary<object, List<GameObject>> tabs = new Dictionary<object, List<GameObject>>();

	public void JoinTab(object key, params GameObject[] objs)
	{
		if (!tabs.ContainsKey(key)) tabs[key] = new List<GameObject>();
		tabs[key].AddRange(objs);
	}

	public void SetTab(object key)
	{
		foreach (KeyValuePair<object, List<GameObject>> kv in tabs)
			if (!kv.Key.Equals(key)) foreach (GameObject go in kv.Value) go.SetActive(false);
		if (tabs.ContainsKey(key))
			foreach (GameObject go in tabs[key]) go.SetActive(true);
	}
}
