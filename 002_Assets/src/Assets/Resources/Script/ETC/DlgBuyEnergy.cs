/*
 * Runs the dialog for using an energy potion. Awake wires the OK, cancel and bonus gacha buttons,
 * shows the held potion count and fills the two message labels. OK pops and offers the shop when
 * no potion is held, and pops with a confirm when energy is already at its maximum. Otherwise it
 * sends a use-item request and leaves the dialog open, so UpdatePotionCount is the way to refresh
 * the count afterwards. Cancel runs the callback given to SetCancelFunc, if any, and then pops.
 */
using UnityEngine;


//----- 체력 포션 구매 대화상자 -----
public class DlgBuyEnergy :  DlgComp
{
	public delegate void VoidFn();
	//! components
	EUIImageButton	btn_ok;
	EUIImageButton  btn_cancel;
	//! store
	VoidFn			cancel_fn = null;
	UISprite		dspr_potion = null;	// 포션 스프라이트

	EUIImageButton	btn_bonus_item_gacha;
	// 수량 라벨.. 
	UILabel			lbl_sum = null;
	Def.ITEM_ID type;
	int potion_cnt;
	int card_uid;

	// Use this for initialization.. 컴포넌트 맵 구성 및 초기화.
	void Awake() 
	{
		// The count is read once here. The label only changes again through UpdatePotionCount.
		InitComponent( App.my.item_info.Get_item_count(Def.ITEM_ID._ENERGY_POTION) );
	}

	// 아이템 가챠 버튼을 받도록 한다. 
	void InitComponent( int _potion_cnt)
	{
		Extensions.AddEvent( btn_ok, this, "btn_ok", "OnBtnSet");
		Extensions.AddEvent( btn_cancel, this, "btn_cancel", "OnBtnCancel");
		Extensions.AddEvent( btn_bonus_item_gacha, this, "btn_bonus_item_gacha", "OnBtnItemGacha");

		lbl_sum = this.FGetComp<UILabel>("lbl_sum");
		lbl_sum.SetText ("X" + _potion_cnt.ToString ());

		dspr_potion = this.FGetComp<UISprite>("dspr_icon");
		dspr_potion.ChangeUISpriteAtlas ("Gstar/UI/ui_2", Def.ITEM_ICON_FILE_NAME.icon_item_energy_potion.ToString());

		this.FGetComp<UILabel>("lbl_text1").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_POTION_MSG));
		this.FGetComp<UILabel>("lbl_text2").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.POTION_COUNT));
	}

	// bank 가챠 dlg 호출. 
	void OnBtnItemGacha()
	{
		App.mdm.Pop();
		App.mdm.SelectBonusItemGachaDlg ();
	}

	void OnBtnSet()
	{
		//! 포션 보유량 체크.
		if (0 >= App.my.item_info.Get_item_count(Def.ITEM_ID._ENERGY_POTION))
		{
			App.mdm.Pop();
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_GOTO_SHOP), GoShop);
			return;
		}
		// Exact equality with the maximum is the only case treated as full. Any lower value goes
		// on to the request.
		if( App.my.energy_info.Get_energy_max() == App.my.energy_info.GetCurrEnerge())
		{
			App.mdm.Pop();
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_FULL), -40);
		}
		else {	
			// The dialog is not popped on this path.
			App.lp.ReqUseItem("epo", 1, 0);
		}
	}

	void GoShop()
	{
		// Clears every open dialog, not just the top one, before pushing the shop panel.
		App.mdm.PopAll();
		App.sm.Push("pnl_shop", null);
	}

	// 포션 보유량을 갱신한다. 
	public void UpdatePotionCount()
	{
		// 포션 수량 재설정.
		lbl_sum.SetText ("X" + App.my.item_info.Get_item_count (Def.ITEM_ID._ENERGY_POTION));
	}

	// 취소 이벤트 설정
	public void SetCancelFunc( VoidFn cancle_fn)
	{
		cancel_fn = cancle_fn;
	}

	void OnBtnCancel()
	{
		// The callback runs before the pop, while this dialog is still on the stack.
		if (cancel_fn != null) {
			cancel_fn();
		}
		App.mdm.Pop ();
	}
}
