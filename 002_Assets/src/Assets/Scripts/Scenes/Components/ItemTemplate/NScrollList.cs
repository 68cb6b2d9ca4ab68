/*
 * Rows are made from the prefab, and Itm hooks each one so that a tap runs CanSelect and then
 * OnItemSelected. Those two keep `selected` and `focused` up to date and report through
 * SendMessage to the receivers registered with Add*Evt. AligningItems lays the rows out downward
 * from start_p, drag_amount apart. Every LateUpdate reloads rows; with lazy load on, only the
 * window load_start..load_start+load_cnt-1 is loaded, and OnDrag and Focus move that window. Init
 * must run before Add, because Add instantiates the prefab.
 */
using System.Collections.Generic;
using UnityEngine;

// A scrolling list of rows made from a row prefab, placed under this object.
// Single select (select_max 1): the focused row is the selected one, a tap on it again confirms.
// Multi select: a tap toggles the row (up to select_max) and focuses it.
public class NScrollList : MonoBehaviour
{
	/// <summary>
	/// Row i is placed at (start_p.x, start_p.y - drag_amount * i).
	/// </summary>
	public Vector2 start_p = Vector2.zero;
	/// <summary>
	/// When focus leaves the load window, the window restarts this many rows above the focused row.
	/// </summary>
	public int standard_slot = 0;

	GameObject prefab;
	int select_max = 1;
	/// <summary>
	/// When false, every row is loaded on every LateUpdate.
	/// </summary>
	bool is_lazy_load;
	/// <summary>
	/// Serves as both the row spacing and the scroll distance of one row.
	/// </summary>
	float drag_amount = 100f;

	// the rows; a blank row's component is the caller's row class, made on the caller's first ask
	List<GameObject> items = new List<GameObject>();
	/// <summary>
	/// Kept in selection order, so the latest selection is last.
	/// </summary>
	List<NScrollItem> selected = new List<NScrollItem>();
	NScrollItem focused;

	int load_start;
	int load_cnt = 10;
	float scroll_y;

	GameObject select_obj, confirm_obj, focus_obj;
	string select_fn, confirm_fn, focus_fn;

	public int Count { get { return items.Count; } }

	public void Init(GameObject prefab, int select_max = 1, bool is_lazy_load = false)
	{
		this.prefab = prefab;
		this.select_max = select_max;
		this.is_lazy_load = is_lazy_load;
		gameObject.SetActive(true);	// a list set up shows
	}

	public bool IsSingleSelect()
	{
		return select_max <= 1;
	}

	public void SetDragAmount(float amount)
	{
		drag_amount = amount;
	}

	public void AddSelectEvt(GameObject obj, string fn) { select_obj = obj; select_fn = fn; }
	public void AddConfirmEvt(GameObject obj, string fn) { confirm_obj = obj; confirm_fn = fn; }
	public void AddFocusEvt(GameObject obj, string fn) { focus_obj = obj; focus_fn = fn; }

	/// <summary>
	/// Adds an NScrollItem if the row has none, and re-hooks it to this list on every call.
	/// </summary>
	NScrollItem Itm(GameObject go)
	{
		NScrollItem itm = go.GetComponent<NScrollItem>();
		if (itm == null) itm = go.AddComponent<NScrollItem>();
		itm.select_pred = CanSelect;
		itm.select_cb = OnItemSelected;
		return itm;
	}

	static void Send(GameObject obj, string fn, NScrollItem itm)
	{
		if (obj != null && !string.IsNullOrEmpty(fn))
			obj.SendMessage(fn, itm, SendMessageOptions.DontRequireReceiver);
	}

	public GameObject Add()
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		// A row without an NScrollItem is left unhooked here; the next Itm call on it, as in
		// LateUpdate's UpdateLoad, adds one.
		if (go.GetComponents<NScrollItem>().Length > 0) Itm(go);
		items.Add(go);
		AligningItems();
		return go;
	}

	public void Remove(GameObject go)
	{
		Remove(go == null ? null : go.GetComponent<NScrollItem>());
	}

	public void Remove(NScrollItem itm)
	{
		int idx = itm == null ? -1 : items.IndexOf(itm.gameObject);
		if (idx < 0) return;
		items.RemoveAt(idx);
		selected.Remove(itm);
		if (focused == itm) focused = null;
		// Detaching takes the row out from under the list at once, while Destroy only removes it
		// at the end of the frame.
		itm.transform.parent = null;
		Destroy(itm.gameObject);
		AligningItems();
	}

	public void Clear()
	{
		foreach (GameObject go in items)
		{
			Itm(go).ItmDestroy();
			go.transform.parent = null;
			Destroy(go);
		}
		items.Clear();
		selected.Clear();
		focused = null;
		load_start = 0;
	}

	public void AligningItems()
	{
		for (int i = 0; i < items.Count; i++)
		{
			// Names become prefab_0, prefab_1 and so on, and they are renumbered after every Add
			// and Remove.
			items[i].name = prefab.name + "_" + i;
			items[i].transform.localPosition = new Vector3(start_p.x, start_p.y - drag_amount * i, 0f);
		}
	}

	public List<NScrollItem> GetAllItems()
	{
		return items.ConvertAll(Itm);
	}

	public List<T> GetItems<T>() where T : Component
	{
		return items.Count == 0 ? null : items.ConvertAll(go => go.GetComponent<T>());	// null when empty, as GoMergeDevil/ScMiniAlbum test
	}

	public int GetItmIdx(NScrollItem itm)
	{
		return itm == null ? -1 : items.IndexOf(itm.gameObject);
	}

	public int GetSelectedCount()
	{
		return selected.Count;
	}

	// null when nothing is selected
	public List<T> GetSelectedItems<T>() where T : Component
	{
		return selected.Count == 0 ? null : selected.ConvertAll(itm => itm.GetComponent<T>());
	}

	public List<GameObject> GetSelectedItems()
	{
		return selected.Count == 0 ? null : selected.ConvertAll(itm => itm.gameObject);
	}

	public GameObject GetLatestSelectedItem()
	{
		return selected.Count == 0 ? null : selected[selected.Count - 1].gameObject;
	}

	public T GetLatestSelectedItem<T>() where T : Component
	{
		return selected.Count == 0 ? null : selected[selected.Count - 1].GetComponent<T>();
	}

	public void DeselectAllItmes()
	{
		foreach (NScrollItem itm in selected) itm.SetSelected(false);
		selected.Clear();
	}

	bool CanSelect(NScrollItem itm)
	{
		// In single select a tap always sets is_selected to true. In multi select a tap on a
		// selected row deselects it, and an unselected row becomes selected only while fewer than
		// select_max rows are. With select_max 2 and two rows selected, a third row stays
		// unselected.
		if (IsSingleSelect()) return true;
		return !itm.is_selected && selected.Count < select_max;
	}

	// a row was tapped (after its is_selected was set through CanSelect)
	void OnItemSelected(NScrollItem itm)
	{
		// A second tap on the row that is both focused and selected confirms it; any other tap
		// focuses the row.
		if (IsSingleSelect())
		{
			if (focused == itm && selected.Contains(itm))
				Send(confirm_obj, confirm_fn, itm);
			else
				Focus(itm);
			return;
		}
		// Removing and then re-adding keeps duplicates out and moves a newly selected row to the
		// end.
		selected.Remove(itm);
		if (itm.is_selected) selected.Add(itm);
		Send(select_obj, select_fn, itm);
		// In multi select a tap on the focused row confirms it, whether the tap selected or
		// deselected it.
		if (focused == itm)
			Send(confirm_obj, confirm_fn, itm);
		else
			Focus(itm);
	}

	void Focus(NScrollItem itm)
	{
		if (focused != null && focused != itm) focused.OnFocused(false);
		focused = itm;
		if (IsSingleSelect())
		{
			foreach (NScrollItem s in selected) if (s != itm) s.SetSelected(false);
			selected.Clear();
			selected.Add(itm);
			itm.SetSelected(true);
		}
		itm.OnFocused(true);
		int idx = items.IndexOf(itm.gameObject);
		// With load_start 0, load_cnt 10 and standard_slot 2, focusing row 15 moves load_start to
		// 13. Focusing row 5 leaves the window where it is.
		if (idx < load_start || idx >= load_start + load_cnt) load_start = System.Math.Max(0, idx - standard_slot);
		Send(focus_obj, focus_fn, itm);
	}

	public void MoveTo(int idx)
	{
		if (items.Count == 0) return;
		// The index is clamped to the rows: -3 gives row 0, and 99 with 5 rows gives row 4.
		Focus(Itm(items[System.Math.Max(0, System.Math.Min(idx, items.Count - 1))]));
	}

	public void Move(int amount)
	{
		// With nothing focused the move counts from row 0.
		MoveTo((focused != null ? items.IndexOf(focused.gameObject) : 0) + amount);
	}

	public void MoveFront()
	{
		MoveTo(0);
	}

	public void MoveLast()
	{
		MoveTo(items.Count - 1);
	}

	// loads the rows start .. start+cnt-1 now (all rows when cnt < 0)
	public void PreOnLoad(int start = 0, int cnt = -1)
	{
		load_start = start;
		if (cnt >= 0) load_cnt = cnt;
		// A negative cnt loads every row for this call only and keeps load_cnt. With lazy load on,
		// the next LateUpdate applies the window again.
		UpdateLoad(cnt < 0);
	}

	void UpdateLoad(bool all)
	{
		for (int i = 0; i < items.Count; i++)
			Itm(items[i]).Load(all || !is_lazy_load || (i >= load_start && i < load_start + load_cnt));
	}

	// a drag up scrolls the rows up: the rows from the one now at the top load
	void OnDrag(Vector2 delta)
	{
		// With 25 rows, load_cnt 10 and drag_amount 100, scroll_y stays within 0..1500, and a
		// scroll_y of 350 gives load_start 3.
		scroll_y = System.Math.Max(0f, System.Math.Min(scroll_y + delta.y, System.Math.Max(0, items.Count - load_cnt) * drag_amount));
		load_start = (int)(scroll_y / drag_amount);
	}

	void LateUpdate()
	{
		UpdateLoad(false);
	}
}
