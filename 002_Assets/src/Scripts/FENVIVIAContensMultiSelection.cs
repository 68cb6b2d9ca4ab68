using UnityEngine;

// A row of FENVIVIAGridMultiSelection: spr_selected lights the focused row, spr_select_mark a checked one; a tap tells the grid (its parent).
public class FENVIVIAContensMultiSelection : MonoBehaviour
{
	bool is_select;
	bool is_check;

	public bool ButtonSelect
	{
		get { return is_select; }
		set { is_select = value; ShowChild(transform, "spr_selected", value); }
	}

	public bool ButtonCheck
	{
		get { return is_check; }
		set { is_check = value; ShowChild(transform, "spr_select_mark", value); }
	}

	// flips the check and returns the new state
	public bool OnToggleCheck()
	{
		ButtonCheck = !is_check;
		return is_check;
	}

	void OnClick()
	{
		transform.parent.GetComponent<FENVIVIAGridMultiSelection>().OnItemClick(gameObject);
	}

	public static void ShowChild(Transform t, string name, bool is_visible)
	{
		Transform child = t.Find(name);
		if (child != null) child.gameObject.SetActive(is_visible);
	}
}
