using UnityEngine;

// A row of FENVIVIAGridSelection: lights spr_selected while selected; a tap tells the grid (its parent).
public class FENVIVIAContensSelection : MonoBehaviour
{
	bool is_select;

	public bool ButtonSelect
	{
		get { return is_select; }
		set { is_select = value; FENVIVIAContensMultiSelection.ShowChild(transform, "spr_selected", value); }
	}

	void OnClick()
	{
		transform.parent.GetComponent<FENVIVIAGridSelection>().OnItemClick(gameObject);
	}
}
