/*
 * Hides UI objects by moving them far off-screen instead of deactivating them, and remembers each
 * one's local position so Show can put it back. Objects are keyed by reference, and the list and
 * params overloads apply the single-object versions to each item.
 */
using UnityEngine;
using System.Collections.Generic;

public class HidingObjectManager
{
	Dictionary<GameObject, Vector3> m_hiding_object_map = new Dictionary<GameObject, Vector3>();
	static Vector3 HIDE_POS = new Vector3(20000.0f,20000.0f,0.0f);
	
	public void Hide(GameObject go)
	{
		// Hiding an already hidden object is ignored, so its stored original position is never
		// overwritten with HIDE_POS.
		if(m_hiding_object_map.ContainsKey(go))
			return;   m_hiding_object_map[go] = go.transform.localPosition;
		go.transform.localPosition = HIDE_POS;
	}

	public void Hide(params GameObject[] gos)
	{
		foreach(var go in gos) this.Hide(go);
	}
	
	public void Hide(List<GameObject> go_list)
	{
		foreach(var go in go_list) this.Hide(go);
	}

	public void Show(GameObject go)
	{
		if(!m_hiding_object_map.ContainsKey(go))
			return;
		go.transform.localPosition = m_hiding_object_map[go];
		m_hiding_object_map.Remove(go);
	}
	
	public void Show(params GameObject[] gos)
	{
		foreach(var go in gos) this.Show(go);
	}
	
	public void Show(List<GameObject> go_list)
	{
		foreach(var go in go_list) this.Show(go);
	}

	public void SetVisible(GameObject go, bool is_visible)
	{
		if(is_visible)
			Show(go);
		else
			Hide(go);
	}

	public void Clear()
	{
		// Forgets the stored positions without moving anything back, so hidden objects stay at
		// HIDE_POS.
		m_hiding_object_map.Clear();
	}

	// a convert effect over the screen holds GoMergeDevil's redraw; none is played by this client (hidden tab buttons are not one)
	public bool IsActiveConvertEffect()
	{
		return false;
	}

	public bool IsHiding(GameObject go)
	{
		return m_hiding_object_map.ContainsKey(go);
	}
}
