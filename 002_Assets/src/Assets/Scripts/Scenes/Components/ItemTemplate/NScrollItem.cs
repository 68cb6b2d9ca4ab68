using System;
using UnityEngine;

// Base of a row of an NScrollList: a tap selects it through the list's select_pred/select_cb; heavy content loads in onLoaded.
public class NScrollItem : MonoBehaviour
{
	[NonSerialized] public bool is_selected;
	[NonSerialized] public bool is_loaded;
	public Action<bool> onLoaded;
	public Func<NScrollItem, bool> select_pred;
	public Action<NScrollItem> select_cb;

	// a row's GameObject stands for its row component (NScrollList.Add returns the GameObject)
	public static implicit operator NScrollItem(GameObject go)
	{
		return go == null ? null : go.GetComponent<NScrollItem>();
	}

	void OnClick()
	{
		FixedOnClick();
	}

	// a drag on a row scrolls its list
	void OnDrag(Vector2 delta)
	{
		transform.parent.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void FixedOnClick()
	{
		is_selected = select_pred != null ? select_pred(this) : !is_selected;
		if (select_cb != null) select_cb(this);
	}

	public virtual void SetSelected(bool is_selected)
	{
		this.is_selected = is_selected;
	}

	public virtual void OnFocused(bool is_focused)
	{
	}

	public virtual void ItmDestroy()
	{
	}

	public void Load(bool load)
	{
		if (is_loaded == load) return;
		is_loaded = load;
		if (onLoaded != null) onLoaded(load);
	}

	protected void AddChild(GameObject parent, GameObject child)
	{
		parent.AddChild(child);
	}
}
