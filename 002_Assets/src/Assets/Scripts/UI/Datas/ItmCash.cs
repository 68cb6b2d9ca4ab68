/**
 * @brief 
 *  현금 구매 리스트 Item Script.
 */

using UnityEngine;

/// <summary>
/// A plain MonoBehaviour, not an NScrollItem, so it has no focus handling.
/// </summary>
public class ItmCash : MonoBehaviour
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	private UILabel lbl_level;		// 가격. 한국은 원으로
	private UILabel lbl_last_login;	// 다이야갯수.
	
	/////////////////////////////////////////////////////////////////////////////
	// member
	private int cash_amount;		// 지급되는 현금양.
	public string item_id; // product_id
	/////////////////////////////////////////////////////////////////////////////
	// functions
	void Awake()
	{
		InitComponent();
	}
	
	void InitComponent()
	{
		lbl_level = this.FGetComp<UILabel>("lbl_level");
		lbl_last_login = this.FGetComp<UILabel>("@lbl_last_login");
	}
	
	/// <summary>
	/// Following the field comments, level_text goes to the price label and cash_text to the amount
	/// label. The "@" in the child name must match the prefab.
	/// </summary>
	public void UpdateItm(string level_text, string cash_text, string _item_id)
	{
		lbl_level.SetText(level_text);
		lbl_last_login.SetText(cash_text);
		
		// product_id
		item_id = _item_id;
	}
}
