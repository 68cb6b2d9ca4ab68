/*
 * Runs the player's own side of a card trade dialog: it shows the card offered and a message, and
 * reads its starting state from the dictionary returned by App.sm.PeekCTX(). Awake wires the
 * buttons and caches the UI nodes, then Start calls Invalidate, which hides the card widgets and
 * fills them again from the context's "card", "my_msg" and "token_me" entries. Tapping the select
 * button opens ScPnlOwnCardList with a new context that keeps the current one under "ctx".
 * OnSubmit filters the message and writes it back into the context.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoDlgTradeMyCard : MonoBehaviour 
{
	EUIImageButton btn_basic_card_select;
	
	UILabel lbl_card_level;
	UILabel lbl_card_name;
	UILabel lbl_msg;
	
	public Card card;
	GoCard crf;
	GameObject gcf;
	
	GameObject grp_card;
	
	/// <summary>
	/// Set on the first UpdateInfo call, so the card widgets are shown only once and stay shown
	/// after that.
	/// </summary>
	bool card_selected = false;
	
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
		// The handler is named by a string, so renaming OnCardSelect also means changing this
		// string.
		btn_basic_card_select = Extensions.AddEvent(btn_basic_card_select, this, "btn_basic_card_select", "OnCardSelect");
		
		lbl_card_level = this.FGetComp<UILabel>("lbl_card_level");
		Extensions.AddEvent(this.FGetComp<UIButtonMessage>("grp_card_front"), gameObject, "OnBtnCardDetail");
		
		string path = "grp_card";
		lbl_card_name = this.FGetComp<UILabel>(path + "/lbl_card");
		path = "grp_msg/ipt_msg";
		lbl_msg = this.FGetComp<UILabel>(path + "/lbl_msg");
		
		crf = this.FGetComp<GoCard>("grp_card_front");
		gcf = crf.gameObject;
		grp_card = this.GetGobj("grp_card");
	}
	
	public string GetMessage()
	{
		return lbl_msg.text;
	}
	
	public int GetCardId()
	{
		// -1 means no card has been chosen yet.
		if(card == null) return -1;
		return card.carduid;
	}
	
	void Invalidate()
	{
		// Every card widget starts hidden and is shown again only if the context holds a non-null
		// "card".
		App.hom.Hide(gcf);
		App.hom.Hide(btn_basic_card_select.gameObject);
		App.hom.Hide(lbl_card_level.gameObject);
		App.hom.Hide(grp_card);
		
		Dictionary<string, object> dic = App.sm.PeekCTX();
		
		if(dic.ContainsKey("card") && dic["card"] != null)
		{
			Card uidcard = (Card)dic["card"];
			UpdateInfo(uidcard);
		}
		
		// "my_msg" and "token_me" are read without ContainsKey, so the context must hold both keys
		// or a KeyNotFoundException is thrown.
		string my_msg = (string)dic["my_msg"];
		lbl_msg.SetText(my_msg);
		
		bool is_token_me = (bool)dic["token_me"];
		// When token_me is false, the select button and the message input are disabled, so this
		// side can only be viewed.
		if(is_token_me == false)
		{
			btn_basic_card_select.isEnabled = false;
			this.FGetComp<UIInput>("grp_msg/ipt_msg").enabled = false;
		}
	}
	
	public void UpdateInfo(Card cd)
	{
		card = cd;
		
		if(!card_selected)
		{
			App.hom.Show(gcf);
			App.hom.Show(lbl_card_level.gameObject);
			App.hom.Show(grp_card);
			App.hom.Show(btn_basic_card_select.gameObject);
			card_selected = true;
		}
		
		// The BattleCard built from the card supplies the level and name text.
		BattleCard g_battle = new BattleCard(cd);
		//18.02.08 : 카드 NGUI 변경
		//style 과 set_lv 를 합침.
		crf.SetCard(cd, Def.SPRITE_SUBSET._card, false);
		lbl_card_level.SetText("Lv. " + g_battle.level);
		lbl_card_name.SetText(g_battle.Name);
	}
	
	void OnCardSelect()
	{
		// Flags are OR-combined, so cards in any of these four states are left out of the pick
		// list.
		Def.EXCEPTUID_STATE ext_state = Def.EXCEPTUID_STATE.MEMBER | Def.EXCEPTUID_STATE.DARKEXPLORE | Def.EXCEPTUID_STATE.LOCK | Def.EXCEPTUID_STATE.SUPPORT;
		List<int> ext_uid = App.fn.GetExceptUid(ext_state);
		
		//예외처리
		if(ext_uid.Count == App.my.GetCardCountWithoutTrade())
		{
			// If the excluded count equals the number of tradable cards, nothing is left to pick:
			// a confirm shows the empty-list message and no panel opens.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY));
			return;
		}
		
		// "card" passes the current selection, which may be null, and "ctx" keeps the dialog's own
		// context so it is not lost.
		Dictionary<string, object> dic = new Dictionary<string, object>
		{
			{"layout", 			ScPnlOwnCardList.LAYOUT.SINGLE},
			{"except_uids", 	ext_uid},
			{"card", 			card},
			{"card_trade", 		true},
			{"ctx", 			App.sm.PeekCTX()},
		};
		
		// The new dictionary becomes the current context and is also passed to the pushed panel.
		App.sm.SetCTX(dic);
		
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", dic);
	}
	
	void OnBtnCardDetail()
	{
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add("card", card);
		App.mdm.Push("dlg_card_detail", ctx);
	}

	void OnSubmit()
	{
		// The slang-checked text is written to the label, then copied to the input so both match,
		// then stored as "my_msg" so a later Invalidate shows the filtered text.
		lbl_msg.text = App.sp.CheckSlang(lbl_msg.text);

		UIInput msg = this.FGetComp<UIInput>("grp_msg/ipt_msg");
		msg.text = lbl_msg.text;

		Dictionary<string, object> ctx = App.sm.PeekCTX();
		ctx["my_msg"] = lbl_msg.text;
	}
}
