using System.Collections.Generic;
using UnityEngine;

// Side-by-side pages under this object (the lobby's "grid"): puts the named page in front. A swipe (OnPress, OnDrag,
// OnPress(false)) brings the next page in its direction to the front and sends receive_func(page) to receive_object.
public class FENVIVIAPanelControlSlide : MonoBehaviour
{
	const float PAGE_WIDTH = 640f;
	const float SWIPE = 50f;

	public GameObject receive_object;
	public string receive_func;

	Transform current;
	float drag_x;

	public void SetStartChildPanelName(string name)
	{
		Transform page = transform.Find(name);
		if (page == null) return;
		Pages();
		Show(page);
	}

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			drag_x = 0f;
			return;
		}
		List<Transform> pages = Pages();
		int idx = pages.IndexOf(current);
		if (idx < 0) return;
		int next = System.Math.Abs(drag_x) < SWIPE ? idx : System.Math.Max(0, System.Math.Min(idx + (drag_x < 0f ? 1 : -1), pages.Count - 1));
		Show(pages[next]);
		if (next != idx && receive_object != null)
			receive_object.SendMessage(receive_func, pages[next].gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void OnDrag(Vector2 delta)
	{
		drag_x += delta.x;
		Vector3 p = transform.localPosition;
		p.x += delta.x;
		transform.localPosition = p;
	}

	void Show(Transform page)
	{
		current = page;
		Vector3 p = transform.localPosition;
		p.x = -page.localPosition.x;
		transform.localPosition = p;
	}

	// the pages from left to right; blank art puts them all at one place: then they are set side by side in their order
	List<Transform> Pages()
	{
		List<Transform> pages = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) pages.Add(transform.GetChild(i));
		if (pages.TrueForAll(t => t.localPosition.x == pages[0].localPosition.x))
			for (int i = 0; i < pages.Count; i++)
				pages[i].localPosition = new Vector3(PAGE_WIDTH * i, pages[i].localPosition.y, pages[i].localPosition.z);
		pages.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		return pages;
	}
}
