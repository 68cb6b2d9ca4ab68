/*
 * Shows the crew battle rewards in two tabs, personal rank rewards and crew rewards, each drawn
 * and received by its own panel. The tab buttons do not switch locally: they request reward data
 * for that type, and the reply is expected to call UpdateScrollList and StartTab. StartTab records
 * which tab the receive button acts on and hides the button of the tab already shown.
 */
using System.Collections.Generic;
using UnityEngine;

// 점령전 보상 (pnl_guild_pvp_reward): 개인 순위 보상 / 크루 보상 탭, 받기
public class ScGuildPvpReward : MonoBehaviour
{
	UITabControl2 tab_control = new UITabControl2();
	Def.CREW_RANK_REWARD_TYPE tab = Def.CREW_RANK_REWARD_TYPE.RANK;

	GuiGuildRankReward pnl_rank_reward;
	GuiGuildCrewReward pnl_crew_reward;
	EUIImageButton btn_rank_reward, btn_crew_reward, btn_receive, btn_back;

	void Awake()
	{
		pnl_rank_reward = this.FGetComp<GuiGuildRankReward>("pnl_mid/pnl_rank_reward");
		pnl_crew_reward = this.FGetComp<GuiGuildCrewReward>("pnl_mid/pnl_crew_reward");
		btn_rank_reward = btn_rank_reward.AddEvent(this, "pnl_mid/btn_rank_reward", "OnBtnRankReward");
		btn_crew_reward = btn_crew_reward.AddEvent(this, "pnl_mid/btn_crew_reward", "OnBtnCrewReward");
		btn_receive.AddEvent(this, "pnl_bottom/grp_button/btn_receive", "OnBtnReceive");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

		tab_control.JoinTab(Def.CREW_RANK_REWARD_TYPE.RANK, pnl_rank_reward.gameObject, this.GetGobj("pnl_mid/grp_rank_reward_select"));
		tab_control.JoinTab(Def.CREW_RANK_REWARD_TYPE.CREW, pnl_crew_reward.gameObject, this.GetGobj("pnl_mid/grp_crew_reward_select"));
	}

	// Rcrewpvpreward / Rcrewpvprewardreceive: 받을 수 있는 보상 id와 순위(천분율)
	public void UpdateScrollList(Dictionary<string, object> dic)
	{
		// Both panels are updated from one reply, whichever tab is showing.
		pnl_rank_reward.UpdateData(dic.TryGetValueEx<int>("rank_reward_id"), dic.TryGetValueEx<int>("user_rank"));
		pnl_crew_reward.UpdateData(dic.TryGetValueEx<int>("crew_reward_id"), dic.TryGetValueEx<int>("crew_rank"));
	}

	// 누적(ACCUMULATE)은 개인 순위 보상 탭으로 연다
	public void StartTab(Def.CREW_RANK_REWARD_TYPE type)
	{
		// Any type other than CREW becomes RANK.
		tab = type == Def.CREW_RANK_REWARD_TYPE.CREW ? type : Def.CREW_RANK_REWARD_TYPE.RANK;
		tab_control.SetTab(tab);
		// Only the other tab's button stays visible, so pressing it always requests the tab not
		// shown.
		App.hom.SetVisible(btn_rank_reward.gameObject, tab != Def.CREW_RANK_REWARD_TYPE.RANK);
		App.hom.SetVisible(btn_crew_reward.gameObject, tab != Def.CREW_RANK_REWARD_TYPE.CREW);
	}

	void OnBtnRankReward()
	{
		App.lp.ReqCrewPvpReward(Def.CREW_RANK_REWARD_TYPE.RANK);
	}

	void OnBtnCrewReward()
	{
		App.lp.ReqCrewPvpReward(Def.CREW_RANK_REWARD_TYPE.CREW);
	}

	void OnBtnReceive()
	{
		// Receiving goes to the panel of the tab last set by StartTab, which is RANK before any
		// StartTab call.
		if (tab == Def.CREW_RANK_REWARD_TYPE.CREW)
			pnl_crew_reward.OnBtnRewardReceive();
		else
			pnl_rank_reward.OnBtnRewardReceive();
	}

	void OnBtnBack()
	{
		App.sm.Pop();
	}
}
