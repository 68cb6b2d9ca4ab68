using System.Collections.Generic;
using UnityEngine;

// Tabs keyed by an int state: SetState shows the objects of that state, hides the others and disables its own tab button.
public class UITabControl : MonoBehaviour
{
	Dictionary<int, EUIImageButton> buttons = new Dictionary<int, EUIImageButton>();
	Dictionary<int, List<GameObject>> objects = new Dictionary<int, List<GameObject>>();

	public void AddTabButton(int state, EUIImageButton btn)
	{
		buttons[state] = btn;
	}

	public void AddTabObject(int state, GameObject go)
	{
		if (!objects.ContainsKey(state)) objects[state] = new List<GameObject>();
		objects[state].Add(go);
	}

	// no tab is shown until SetState
	public void CompleteAdding()
	{
		SetState(int.MinValue);
	}

	public void SetState(int state)
	{
		foreach (KeyValuePair<int, List<GameObject>> kv in objects)
			if (kv.Key != state) foreach (GameObject go in kv.Value) go.SetActive(false);
		if (objects.ContainsKey(state))
			foreach (GameObject go in objects[state]) go.SetActive(true);
		foreach (KeyValuePair<int, EUIImageButton> kv in buttons)
			kv.Value.isEnabled = kv.Key != state;
	}
}
