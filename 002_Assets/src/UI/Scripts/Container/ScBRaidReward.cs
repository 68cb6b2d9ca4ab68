/*
 * Raid reward screen with three panels (try, damage rank, season rank) that tab buttons switch
 * between. Awake binds the buttons and registers each panel with the tab control under its REWARD
 * value, and Start opens the try panel. Every tab change goes through StartSubTab, which shows the
 * chosen panel and hides that panel's own button while showing the other two.
 */
using UnityEngine;
public class ScBRaidReward : MonoBehaviour
{
	enum REWARD : int
	{
		TRY = 0,
		DAMAGE,
		SEASON,
	}

	private EUIImageButton btn_back;

	private EUIImageButton[] tab_btns;
	private EUIImageButton btn_try;
	private EUIImageButton btn_damage;
	private EUIImageButton btn_season;

	private UnityEngine.GameObject pnl_try_reward;
	private UnityEngine.GameObject pnl_damage_reward;
	private UnityEngine.GameObject pnl_season_reward;

	private UITabControl2 tab_control = new UITabControl2();

	private void Awake()
	{
		this.InitComponent();
	}

	// Use this for initialization
	private void Start()
	{
		this.StartSubTab(REWARD.TRY);
	}

	private void InitComponent()
	{
		this.btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBack");
		this.btn_try = this.btn_try.AddEvent(this, "pnl_mid/btn_raid_try_reward", "OnTryR");
		this.btn_damage = this.btn_damage.AddEvent(this, "pnl_mid/btn_raid_damagerank_reward", "OnDamageR");
		this.btn_season = this.btn_season.AddEvent(this, "pnl_mid/btn_raid_seasonrank_reward", "OnSeasonR");

		// The order must stay TRY, DAMAGE, SEASON, because BtnShowHide uses the REWARD values as
		// indices into this array.
		this.tab_btns = new EUIImageButton[] { this.btn_try, this.btn_damage, this.btn_season };

		this.FGetComp<GoPnlTryReward>("pnl_mid/pnl_raid_try_reward");
		this.FGetComp<GoPnlDmgReward>("pnl_mid/pnl_raid_damagerank_reward");
		this.FGetComp<GoPnlSeasonReward>("pnl_mid/pnl_raid_seasonrank_reward");

		this.pnl_try_reward = this.GetGobj("pnl_mid/pnl_raid_try_reward");
		this.pnl_damage_reward = this.GetGobj("pnl_mid/pnl_raid_damagerank_reward");
		this.pnl_season_reward = this.GetGobj("pnl_mid/pnl_raid_seasonrank_reward");


		this.tab_control.JoinTab((object)REWARD.TRY, pnl_try_reward);

		this.tab_control.JoinTab((object)REWARD.DAMAGE, pnl_damage_reward);

		this.tab_control.JoinTab((object)REWARD.SEASON, pnl_season_reward);
	}


	private void OnTryR()
	{
		StartSubTab(REWARD.TRY);
	}
	private void OnDamageR()
	{
		StartSubTab(REWARD.DAMAGE);
	}
	private void OnSeasonR()
	{
		StartSubTab(REWARD.SEASON);
	}

	private void OnBack()
	{
		App.sm.Pop();
	}


	/// <summary>
	/// Only the open tab's button is hidden. For DAMAGE the index is 1, so btn_damage is hidden
	/// while btn_try and btn_season stay visible.
	/// </summary>
	private void BtnShowHide(REWARD stat)
	{
		int index = (int)stat;
		for (int i = 0; i < this.tab_btns.Length; i++)
			App.hom.SetVisible(this.tab_btns[i].gameObject, i != index);
	}
	private void StartSubTab(REWARD stat)
	{
		this.tab_control.SetTab((object)stat);
		BtnShowHide(stat);
	}
}
