using UnityEngine;

// Picker footer for moving cards to the storage: focused card and selected count against the free room.
public class GoOwnCardListSub4 : MonoBehaviour
{
	public void SetCard(Card c)
	{
		this.FGetComp<UILabel>("lbl_card_name").SetText(App.fn.GetCardName(c.id));
	}

	public void UpdateCost(int cnt)
	{
		this.FGetComp<UILabel>("lbl_select_cnt").SetText(cnt);
		this.FGetComp<UILabel>("lbl_storage_free").SetText("/" + (App.my.user_info.Get_MAX_STORAGE() - App.my.storage_cnt));
	}
}
