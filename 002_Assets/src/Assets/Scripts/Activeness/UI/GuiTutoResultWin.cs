using UnityEngine;

// Battle-won screen of the tutorial (pnl_battle_result_win) with fixed rewards; OK runs the tutorial's next step.
public class GuiTutoResultWin : MonoBehaviour
{
	public delegate void VoidFn();

	private VoidFn ok_fn;

	void Awake()
	{
		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_bottom/grp_button/btn_ok", "OnBtnOk");
		foreach (string g in new string[] { "grp_battle_raid", "grp_battle_raid_boss", "grp_battle_guild_pvp" })
			this.GetGobj("pnl_mid/" + g).SetActiveR(false);
	}

	// exp and coin won, exp left to the next level and the progress (as % and as a slider value)
	public void InvalidateTuto(int exp, int coin, int next_exp, int percent, float progress, Card card)
	{
		string path = "pnl_mid/grp_battle_normal/";
		this.FGetComp<UILabel>(path + "grp_exp/lbl_exp").SetText(exp);
		this.FGetComp<UILabel>(path + "grp_coin/lbl_coin").SetText(coin);
		this.FGetComp<UILabel>(path + "grp_fp/lbl_fp").SetText(0);
		this.FGetComp<GoCard>(path + "dlg_card_front").SetCard(card, Def.SPRITE_SUBSET._card, false);
		this.FGetComp<UISlider>("pnl_mid/grp_detail_info_top/pgb_exp").sliderValue = progress;
		this.FGetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp_percent").SetText(percent + "%");
		this.FGetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp").SetText(next_exp);
	}

	public void AddEvent(VoidFn ok_fn)
	{
		this.ok_fn = ok_fn;
	}

	// level-up effect and dialog; when it closes the tutorial goes on (GoRequestFuncMgr.AfterLevelUp)
	public void CheckLevelUp(int lvl, int next_lvl)
	{
		Animan ani = App.prefab.InstantiatePrefab("Motion/ani_level_up").FGetComp<Animan>();
		ani.PlayAnimation("ani_level_up", true, false);
		ani.AddCallBack(() =>
		{
			App.sound.Play(Def.SOUND.se_levelup);
			DlgComp dlg = App.mdm.PushTouchScreen("dlg_level_up");
			dlg.gameObject.FGetComp<GoAniLevelUp>().Levelup(lvl, next_lvl);
			dlg.AddOutEndEvent(() => App.sm.PeekComp<GoRequestFuncMgr>().AfterLevelUp());
		});
	}

	void OnBtnOk()
	{
		if (ok_fn == null)
			return;
		VoidFn fn = ok_fn;
		ok_fn = null;
		fn();
	}
}
