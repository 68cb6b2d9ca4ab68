/*
 * Shows the other party's side of a trade dialog as a view only: the card under the context's
 * "user_card" and the message under "user_msg". Start calls Invalidate, which hides the card
 * widgets and shows them again only when a card is present. There is no select button and no
 * message input handling; tapping the card opens dlg_card_detail.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoDlgTradeUserCard : MonoBehaviour 
{
	UILabel lbl_card_level;
	UILabel lbl_card_name;
	UILabel lbl_msg;
	
	GoCard 		crf;
	GameObject gcf;
	GameObject grp_card;
	
	/// <summary>
	/// Once true, the card widgets stay shown; UpdateInfo shows them only on its first call.
	/// </summary>
	bool card_selected = false;
	
	Card card;
	
	void Awake()
	{
		InitComponent();
	}
	
	void Start()
	{
		Invalidate();
	}
	
	void InitComponent()
	{
		lbl_card_level = this.FGetComp<UILabel>("lbl_card_level");
		Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_card_front"), gameObject, "OnBtnCardDetail");
		
		string path = "grp_card_name";
		lbl_card_name = this.FGetComp<UILabel>(path + "/lbl_card_name");
		path = "grp_msg";
		lbl_msg = this.FGetComp<UILabel>(path + "/lbl_msg");
		
		crf = this.FGetComp<GoCard>("grp_card_front");
		gcf = crf.gameObject;
		grp_card = this.GetGobj("grp_card_name");
	}
	
	void Invalidate()
	{
		App.hom.Hide(gcf);
		App.hom.Hide(lbl_card_level.gameObject);
		App.hom.Hide(grp_card);
		
		Dictionary<string, object> dic = App.sm.PeekCTX();
		// A missing or null "user_card" leaves the card widgets hidden and card null.
		if(dic.ContainsKey("user_card") && dic["user_card"] != null)
		{
			Card uidcard = (Card)dic["user_card"];
			UpdateInfo(uidcard);
		}
		
		// "user_msg" is read without a key check, so the context must contain it.
		string my_msg = (string)dic["user_msg"];
		lbl_msg.SetText(my_msg);
	}
	
	void UpdateInfo(Card cd)
	{
		card = cd;
		
		if(!card_selected)
		{
			App.hom.Show(gcf);
			App.hom.Show(lbl_card_level.gameObject);
			App.hom.Show(grp_card);
			card_selected = true;
		}
		
		BattleCard g_battle = new BattleCard(cd);
		//18.02.08 : 카드 NGUI 변경
		//style 과 set_lv 를 합침.
		crf.SetCard(cd, Def.SPRITE_SUBSET._card, false);
		lbl_card_level.SetText("Lv." + g_battle.level);
		lbl_card_name.SetText(g_battle.Name);
	}
	
	void OnBtnCardDetail()
	{
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		// card is null here if no user card was ever shown.
		ctx.Add("card", card);
		App.mdm.Push("dlg_card_detail", ctx);
	}
}
