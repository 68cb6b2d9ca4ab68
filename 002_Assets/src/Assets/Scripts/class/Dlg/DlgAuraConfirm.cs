/*
 * Caches a child label in Awake so UpdateContent can set its text later.
 */
using UnityEngine;

public class DlgAuraConfirm : DlgComp
{
    UILabel lbl_item_name;
	void Awake () {

        lbl_item_name = transform.FindChild("lbl_item_name").GetComponent<UILabel>();
	}

    public void UpdateContent(string content)
    {
        lbl_item_name.SetText( content );
    }
}
