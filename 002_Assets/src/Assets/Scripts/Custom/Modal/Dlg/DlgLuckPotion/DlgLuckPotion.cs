/*
 * Confirms using a luck potion on the card held in the top dialog's context. With no potions it
 * pops and asks whether to go to the shop. Otherwise it sends a use-item request for one potion on
 * that card. UseLuckPotion then refreshes the skill swap group on ScDevilWork and puts the skill
 * selection dialog in this one's place, handing over the same card.
 */
using System.Collections.Generic;
using UnityEngine;
public class DlgLuckPotion : DlgComp
{
	EUIImageButton btn_cancel;
	EUIImageButton btn_ok;

	UILabel lbl_sum;
	UISprite dspr_icon;

	int luck_potion;

	Card victim;

	public DlgLuckPotion()
	{
	}

	void Awake()
	{
		// The potion-use flag on the clock is reset each time this dialog opens.
		App.clock.use_potion = false;
		InitComponent();
	}

	void Start()
	{
		lbl_sum.SetText("X"+luck_potion);
	}


	private void InitComponent()
	{
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		lbl_sum = this.FGetComp<UILabel>(new string[]{"lbl_sum"});
		dspr_icon = this.FGetComp<UISprite>(new string[]{"dspr_icon"});
		// The count is read once on open; Start shows it as "X" plus the count, e.g. "X3".
		luck_potion = App.my.item_info.Get_item_count(Def.ITEM_ID._FORTUNE_POTION);

		AppTools.ChangeUISpriteAtlas(dspr_icon, "Gstar/UI/ui_2", Def.ITEM_ICON_FILE_NAME.icon_item_lucky_potion.ToString());

		this.FGetComp<UILabel>(new string[]{"lbl_text1"}).SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LUCK_POTION_MSG));
		this.FGetComp<UILabel>(new string[]{"lbl_text2"}).SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.POTION_COUNT));

	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}

	private void OnBtnOk()
	{
		if (luck_potion <= 0) {
			App.mdm.Pop();
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_GOTO_SHOP),
			                  GoShop);
		}
		else {
			Dictionary<string, object> c_ctx = App.mdm.PeekCTX();
			// The card is kept in a field because UseLuckPotion needs it after the request.
			victim = (Card)c_ctx["card"];
			App.lp.ReqUseItem("lpo", 1, victim.carduid);
			
		}
	}

	public void UseLuckPotion(Dictionary<string, object> dic)
	{
		var cpn = App.sm.PeekComp<ScDevilWork>();
		cpn.grp_skill_swap.InitInfo();

		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add("card", victim);
		// Popping before the push puts the selection dialog on top, where its Awake reads "card"
		// from this new context.
		App.mdm.Pop();

		App.mdm.Push ("dlg_skill_swap_potion_select", ctx);
	}


	private void GoShop() {
		App.mdm.Pop();
		App.sm.Push("pnl_shop");
	}


}
