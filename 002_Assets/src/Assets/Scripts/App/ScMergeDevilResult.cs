/*
 * Shows the outcome of a merge. Start reads the merged card and its pre-merge copy from the scene
 * context and renders the card. SetCardInfo then fills in totals, level, experience and per-stat
 * differences, each with an up, unchanged or down marker. Tapping the panel calls Close once,
 * which pops the scene and passes the new card with MERGE_DEVIL as devil_work_state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScMergeDevilResult : MonoBehaviour 
{
	UILabel					lbl_ap_total;
	UILabel					lbl_dp_total;
	UILabel					lbl_hp_total;
	UILabel 				lbl_ap_after;
	UILabel					lbl_dp_after;
	UILabel					lbl_hp_after;
	UILabel					lbl_exp;
	UILabel					lbl_level_after;
	
	UISprite				spr_ap_down;
	UISprite				spr_dp_down;
	UISprite				spr_hp_down;
	UISprite				spr_ap_no_change;
	UISprite				spr_dp_no_change;
	UISprite				spr_hp_no_change;
	UISprite				spr_ap_up;
	UISprite				spr_dp_up;
	UISprite				spr_hp_up;
	
	UISprite				dspr_skill_icon_1_after;
	UISprite				dspr_skill_icon_2_after;
	
	UISlider 				pgb_exp;
	
	GoCard					gc;
	
	Card					new_card;
	Card					before_card;
	
	/// <summary>
	/// Guards Close so that repeated taps pop the scene only once.
	/// </summary>
	bool					is_click = false;

	void Awake()
	{
		InitComponent();
	}
	
	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// The context must hold Card values under "card" and "before_card"; a missing key makes
		// the dictionary indexer throw.
		new_card = (Card)ctx["card"];
		before_card = (Card)ctx["before_card"];
		
		gc.SetCard(new_card, Def.SPRITE_SUBSET._card, false);
		SetCardInfo();

		App.sound.Play(Def.SOUND.se_card_get);
	}
	
	void Close()
	{
		if(is_click)
		{
			return;
		}
		is_click = true;

		Dictionary<string, object> ctx = new Dictionary<string, object>();		
		ctx.Add("card", new_card);
		// victim_cards is passed as null alongside the merged card.
		ctx.Add("victim_cards", null);
		ctx.Add("devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL);

		App.sm.Pop(ctx);
	}
	
	#region InitComponent
	
	void InitComponent()
	{
		GameObject parent = this.GetGobj("pnl_mid");
		UIButtonMessage btn = parent.FGetComp<UIButtonMessage>();
		// The UIButtonMessage on pnl_mid sends "Close" to this object, so a tap on that panel
		// dismisses the result.
		btn.AddEvent(gameObject, "Close");

		gc = this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front");
	}
	
	#endregion
	
	#region SetCardInfo
	
	void SetCardInfo()
	{
		string path = "pnl_mid/grp_result";
		
		lbl_ap_total = this.FGetComp<UILabel>(path + "/lbl_ap_total");
		lbl_ap_total.SetText(new_card.ap);
		
		lbl_dp_total = this.FGetComp<UILabel>(path + "/lbl_dp_total");
		lbl_dp_total.SetText(new_card.dp);
		
		lbl_hp_total = this.FGetComp<UILabel>(path + "/lbl_hp_total");
		lbl_hp_total.SetText(new_card.hp);

		
		int exp = new_card.exp;
		int rank = new_card.rank;
		int lvl = new_card.level;
		// GetExpPerc returns a fraction used for both the bar and the label; for example, 0.457 is
		// shown as "45%" because the int cast truncates.
		float value = App.fm.GetExpPerc(lvl, rank, exp, false);

		lbl_level_after = this.FGetComp<UILabel>(path + "/lbl_level_after");
		lbl_level_after.SetText("Lv." + lvl);

		lbl_exp = this.FGetComp<UILabel>(path + "/lbl_exp");
		lbl_exp.SetText(string.Format("{0}%", (int)(value * 100)));
		
		pgb_exp = this.FGetComp<UISlider>(path + "/pgb_exp");
		pgb_exp.sliderValue = value;

		lbl_ap_after = this.FGetComp<UILabel>(path + "/lbl_ap_after");
		lbl_dp_after = this.FGetComp<UILabel>(path + "/lbl_dp_after");
		lbl_hp_after = this.FGetComp<UILabel>(path + "/lbl_hp_after");
		
		// Differences are new minus old; for example, AP of 1200 after and 1000 before shows 200
		// and the up marker.
		lbl_ap_after.SetText(new_card.ap - before_card.ap);
		lbl_dp_after.SetText(new_card.dp - before_card.dp);
		lbl_hp_after.SetText(new_card.hp - before_card.hp);
		
		// All nine markers are hidden first, so exactly one per stat is active after the checks
		// below.
		this.GetGobj(path + "/spr_ap_down").SetActiveR(false);
		this.GetGobj(path + "/spr_ap_no_change").SetActiveR(false);
		this.GetGobj(path + "/spr_ap_up").SetActiveR(false);

		this.GetGobj(path + "/spr_dp_down").SetActiveR(false);
		this.GetGobj(path + "/spr_dp_no_change").SetActiveR(false);
		this.GetGobj(path + "/spr_dp_up").SetActiveR(false);
		
		this.GetGobj(path + "/spr_hp_down").SetActiveR(false);
		this.GetGobj(path + "/spr_hp_no_change").SetActiveR(false);
		this.GetGobj(path + "/spr_hp_up").SetActiveR(false);
		
		// The sign is read back by parsing the label text set above, so that label must hold a
		// plain integer.
		int num = Convert.ToInt32(lbl_ap_after.text);
		if(num > 0)
		{
			this.GetGobj(path + "/spr_ap_up").SetActiveR(true);
		}
		else if(num == 0)
		{
			this.GetGobj(path + "/spr_ap_no_change").SetActiveR(true);
		}
		else if(num < 0)
		{
			this.GetGobj(path + "/spr_ap_down").SetActiveR(true);
		}
		
		num = Convert.ToInt32(lbl_dp_after.text);
		if(num > 0)
		{
			this.GetGobj(path + "/spr_dp_up").SetActiveR(true);
		}
		else if(num == 0)
		{
			this.GetGobj(path + "/spr_dp_no_change").SetActiveR(true);
		}
		else if(num < 0)
		{
			this.GetGobj(path + "/spr_dp_down").SetActiveR(true);
		}
		
		num = Convert.ToInt32(lbl_hp_after.text);
		if(num > 0)
		{
			this.GetGobj(path + "/spr_hp_up").SetActiveR(true);
		}
		else if(num == 0)
		{
			this.GetGobj(path + "/spr_hp_no_change").SetActiveR(true);
		}
		else if(num < 0)
		{
			this.GetGobj(path + "/spr_hp_down").SetActiveR(true);
		}

		dspr_skill_icon_1_after = this.FGetComp<UISprite>(path + "/dspr_skill_icon_1_after");
		dspr_skill_icon_2_after = this.FGetComp<UISprite>(path + "/dspr_skill_icon_2_after");

		// The second skill icon shows only from level 20 and the third only from level 40; below
		// those levels 0 is passed instead of the skill id.
		int skill_2 = (lvl >= 20) ? new_card.skills[1] : 0;
		int skill_3 = (lvl >= 40) ? new_card.skills[2] : 0;

		AppTools.ChangeSkillIconAtlas(dspr_skill_icon_1_after, skill_2,	true );
		AppTools.ChangeSkillIconAtlas(dspr_skill_icon_2_after, skill_3,	true );
	}
	

	#endregion
}
