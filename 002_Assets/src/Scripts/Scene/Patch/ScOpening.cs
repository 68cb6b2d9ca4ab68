/*
 * Opening screen showing a placeholder label; any click replaces it with the title panel.
 */
using UnityEngine;

public class ScOpening : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		UILabel lbl_opening = this.FGetComp<UILabel>("pnl_mid/lbl_opening");
		lbl_opening.SetText("Movie Playing");
	}
	
	void OnClick () 
	{
		App.sm.Replace("pnl_title", null);
	}
}
