/*
 * Shows one dungeon mission: its condition text, a clear mark, and a single reward group chosen
 * from the mission table. Awake hides all four reward groups, since an empty name matches none,
 * and starts a one-second auto close when the dungeon auto-progresses. UpdateDungeonMission,
 * called by other code, fills the text and reveals at most one group.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

public class DlgDungeonMission : DlgComp {

	void Awake() {
		HideGrpRewardGameObjectExceptThis(string.Empty);

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != 0) {
			this.StartCoroutine(this.AutoClick(1.0f));
		}
	}

	IEnumerator AutoClick(float time) {
		yield return new WaitForSeconds(time);
		OnClick();
	}

	/// <summary>
	/// Shows only the reward group whose suffix equals reward and hides the other three.
	/// </summary>
	void HideGrpRewardGameObjectExceptThis(string reward) {
		foreach(var reward_type in new List<string>{"card", "coin", "eventcoin", "item"}){
			App.hom.SetVisible(this.GetGobj("grp_reward_"+reward_type), reward_type == reward);
		}
	}

	void OnClick() {
		App.mdm.Pop();
	}

	public enum MISSION_REWARD_TYPE {
		coin,
		getcard,
		item,
		eventcoin,
	}

	public void UpdateDungeonMission(DUNGEON.Dungeon dungeon) {
		this.UpdateDungeonMission(dungeon.dungeon_id, dungeon.mission);
	}

	void UpdateDungeonMission(int dungeon_id, DUNGEON.Mission mission) {
		this.GetComp<UILabel>("lbl_condition_text").SetText(GetMissionCondition(mission.id));

		UpdateDungeonReward(dungeon_id, mission.id);

		App.hom.SetVisible(this.GetGobj("spr_clear_mark"), mission.is_clear);
	}

	void UpdateDungeonReward(int dungeon_id, int mission_id) {
		var dungeon_group_id = App.db.Get<string>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.m_group, dungeon_id);
		// The mission table id is the dungeon's group id without its first character.
		var db_id = dungeon_group_id.Substring(1);

		// Rewards are checked in the order coin, card, item, event coin; the first entry found is
		// shown and the rest are skipped, and if none is found every group stays hidden.
		var coin = App.db.Get<Dictionary<string,object>>(db_id, DATA_DB.DUNGEON_MISSION.reward_coin, mission_id.ToString());
		if (coin != null) {
			this.FGetComp<UILabel>("grp_reward_coin/lbl_price").SetText(coin.Get<int>("coin"));
			HideGrpRewardGameObjectExceptThis("coin");	
			return;
		}

		var getcard = App.db.Get<string>(db_id, DATA_DB.DUNGEON_MISSION.reward_getcard, mission_id.ToString());
		if (getcard != null) {
			HideGrpRewardGameObjectExceptThis("card");
			return;
		}

		var item = App.db.Get<Dictionary<string,object>>(db_id, DATA_DB.DUNGEON_MISSION.reward_item, mission_id.ToString());
		if (item != null) {
			var spr = this.FGetComp<UISprite>("grp_reward_item/dspr_item");
			var lbl = this.FGetComp<UILabel>("grp_reward_item/lbl_item_name");
			App.fn.InvalidateItemIconByType(item, spr, null, lbl);
			HideGrpRewardGameObjectExceptThis("item");
			return;
		}
		
		var events = App.db.Get<Dictionary<string,object>>(db_id, DATA_DB.DUNGEON_MISSION.reward_eventcoin, mission_id.ToString());
		if(events != null) {
			this.FGetComp<UILabel>("grp_reward_eventcoin/lbl_price").SetText(events.Get<int>("ec"));
			HideGrpRewardGameObjectExceptThis("eventcoin");
			return;
		}
	}

	string GetMissionCondition(int mid) {
		// The dungeon id comes from App.my.dungeon, so the current dungeon must be set even though
		// UpdateDungeonMission receives one.
		var dungeon_group_id = App.db.Get<string>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.m_group, App.my.dungeon.dungeon_id);
		var db_id = dungeon_group_id.Substring(1);

		var row = App.db.GetRow( db_id, mid.ToString() );
		var format_text = App.db.GetLocale(LOCALE_DB.LT.MISSION_LOCALE, row.Get<int>(DATA_DB.DUNGEON_MISSION.mission_desc));

		var args0 = row.Get<int>(DATA_DB.DUNGEON_MISSION.args0);
		var args1 = row.Get<int>(DATA_DB.DUNGEON_MISSION.args1);
		var args2 = row.Get<int>(DATA_DB.DUNGEON_MISSION.args2);

		// special case for DUNGEON MISSION
		if(args2 == -1) {
			// An args2 of -1 means the text has only two placeholders; otherwise the third is
			// filled with a colored rarity name.
			return string.Format(format_text, args0, args1);
		} else {
			return string.Format(format_text, args0, args1, GetMissionCondRarityColoredStr(args2));
		}
	}

	/// <summary>
	/// Builds an NGUI color tag from the rarity color, e.g. r=255, g=128, b=0 gives [FF8000], then
	/// the upper-case rarity name, then [ffffff] to return to white.
	/// </summary>
	string GetMissionCondRarityColoredStr( int rarity ) {
		Def.RARITY r = (Def.RARITY)rarity;
		Color32 color_rarity = App.fn.GetRarityColor(r);
		var color_str = string.Format("[{0:X2}{1:X2}{2:X2}]",  color_rarity.r, color_rarity.g, color_rarity.b);
		return string.Format( "{0}{1}[ffffff]", color_str, r.ToString().ToUpper() );
	}

}
