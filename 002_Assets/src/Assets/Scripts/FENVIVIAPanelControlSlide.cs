using UnityEngine;

// Side-by-side pages under this object (the lobby's "grid"): puts the named page in front.
// receive_func(page) on receive_object is for a drag ending on another page; the program has no drags, so it is never sent.
public class FENVIVIAPanelControlSlide : MonoBehaviour
{
	public GameObject receive_object;
	public string receive_func;

	public void SetStartChildPanelName(string name)
	{
		Transform page = transform.Find(name);
		if (page == null) return;
		Vector3 p = transform.localPosition;
		p.x = -page.localPosition.x;
		transform.localPosition = p;
	}
}
