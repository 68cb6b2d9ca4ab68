/*
 * Drives a four-tab screen (merge, skill swap, recontract, upgrade). Awake looks up each tab's
 * button, highlight group, content panel and bottom button group by hierarchy path and registers
 * them with a UITabControl2. Start reopens the tab saved in App.um. Every later switch runs
 * InitInfo to clear the other tabs' card data, then StartTab, which updates the tab strip, stores
 * the new state and starts the chosen panel. Bottom buttons forward to the active panel's own
 * action. Two instances of an effect prefab are shown over the recontract and upgrade controls,
 * depending on App.em.event_notice entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScDevilWork : MonoBehaviour
{
	/// <summary>
	/// Created in InitElements, parented to this object only when shown, and destroyed in
	/// OnDestroy; tab_recon_effect is also reused by InvalidateUpgradeEffect.
	/// </summary>
	private GameObject btn_recon_effect;
	private GameObject tab_recon_effect;
	public GoMergeDevil		grp_merge_devil;
	public GuiSkillSwap		grp_skill_swap;
	public GuiRecontract	grp_recontract;
	public GuiUpgrade 		grp_upgrade;

	EUIImageButton btn_merge_devil;
	EUIImageButton btn_skill_swap;
	EUIImageButton btn_recontract;
	EUIImageButton btn_upgrade;

	GameObject		btn_option_recontract;

	EUIImageButton[] tab_btns;
	UITabControl2 tab_control = new UITabControl2();

	EUIImageButton btn_decision;
	EUIImageButton btn_skill_learn;
	EUIImageButton btn_recharter;
	EUIImageButton btn_back;

	void Awake()
	{
		// The upgrade panel starts hidden; StartTab activates it again only when the UPGRADE tab
		// opens.
		this.GetGobj("pnl_mid/grp_merge_devil/grp_tuto").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(false);
		// InitElements must run before the two Invalidate calls because it creates the effect
		// objects they move and activate.
		InitElements();
		CheckFlag2JpnVersion();
		InvalidateRecontractEffect();
		InvalidateUpgradeEffect();
	}

	void Start()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Def.DEVIL_WORK_STATE stat = App.um.GetDevilWorkState();
		// A stored state of NONE falls back to the merge tab; otherwise the last tab used is
		// reopened with the scene's current context.
		Def.DEVIL_WORK_STATE tab_open = stat == Def.DEVIL_WORK_STATE.NONE ? Def.DEVIL_WORK_STATE.MERGE_DEVIL : stat;
		StartTab(tab_open, ctx);
	}

	void CheckFlag2JpnVersion()
	{
		// For Japan and Taiwan the recontract tab and its highlight stay hidden unless the server
		// sets the ORPVIEW control flag; other countries are unaffected.
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
		   App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.ORPVIEW))
			{
				this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(false);
				this.GetGobj("pnl_mid/grp_tap_btn/grp_recontract_select").SetActiveR(false);
			}
		}
	}

	#region InitElements

	void InitElements()
	{
		string path = "pnl_mid/";
		grp_merge_devil = this.FGetComp<GoMergeDevil>(path + "grp_merge_devil");
		grp_skill_swap = this.FGetComp<GuiSkillSwap>(path + "grp_skill_swap");
		grp_recontract = this.FGetComp<GuiRecontract>(path + "grp_recontract");
		grp_upgrade = this.FGetComp<GuiUpgrade>(path + "grp_upgrade");

		path = "pnl_mid/grp_tap_btn/";
		// AddEvent is called on the still-null field and its return value is stored back, binding
		// each button to the named handler method.
		btn_merge_devil = btn_merge_devil.AddEvent(this, path + "btn_merge_devil", "OnBtnMergeDevil");
		btn_skill_swap = btn_skill_swap.AddEvent(this, path + "btn_skill_swap", "OnBtnSkillSwap");
		btn_recontract = btn_recontract.AddEvent(this, path + "btn_recontract", "OnBtnRecontract");
		btn_upgrade = btn_upgrade.AddEvent(this, path + "btn_upgrade", "OnBtnUpgrade");

		// The array order must match the integer values of Def.DEVIL_WORK_STATE, since BtnShowHide
		// hides the button at index (int)state.
		tab_btns = new EUIImageButton[]{btn_merge_devil,btn_skill_swap,btn_recontract,btn_upgrade};

		path = "pnl_mid/grp_tap_btn/";
		GameObject s_merge = this.GetGobj(path + "grp_merge_devil_select");
		GameObject s_swap = this.GetGobj(path + "grp_skill_swap_select");
		GameObject s_recontract = this.GetGobj(path + "grp_recontract_select");
		GameObject s_upgrade = this.GetGobj(path + "grp_upgrade_select");

		path = "pnl_bottom/";
		GameObject b_merge = this.GetGobj(path + "grp_merge_devil_btn");
		GameObject b_swap = this.GetGobj(path + "grp_skill_swap_btn");
		GameObject b_recontract = this.GetGobj(path + "grp_recontract_btn");

		path = "pnl_mid/grp_recontract/grp_tab_btn/";
		btn_option_recontract = this.GetGobj(path + "btn_option_recontract");

		path = "pnl_bottom/grp_merge_devil_btn/grp_button/";
		btn_decision = btn_decision.AddEvent(this, path + "btn_decision", "OnBtnDecision");

		path = "pnl_bottom/grp_skill_swap_btn/grp_button/";
		btn_skill_learn = btn_skill_learn.AddEvent(this, path + "btn_skill_learn", "OnBtnSkillLearn");

		path = "pnl_bottom/grp_recontract_btn/grp_button/";
		btn_recharter = btn_recharter.AddEvent(this, path + "btn_recontract", "OnBtnRecharter");

		path = "pnl_bottom/";
		btn_back = btn_back.AddEvent(this, path + "btn_back", "OnBtnBack");

		// Each tab joins its state to a highlight group, a content panel and a bottom button
		// group; the upgrade tab has no bottom group.
		tab_control.JoinTab(Def.DEVIL_WORK_STATE.MERGE_DEVIL, s_merge, grp_merge_devil.gameObject, b_merge);
		tab_control.JoinTab(Def.DEVIL_WORK_STATE.SKILL_SWAP, s_swap, grp_skill_swap.gameObject, b_swap);
		tab_control.JoinTab(Def.DEVIL_WORK_STATE.RECONTRACT, s_recontract, grp_recontract.gameObject, b_recontract);
		tab_control.JoinTab(Def.DEVIL_WORK_STATE.UPGRADE, s_upgrade, grp_upgrade.gameObject);

		btn_recon_effect = App.prefab.InstantiatePrefab("Motion/ani_event_sign");
		btn_recon_effect.SetActiveR(false);
		tab_recon_effect = App.prefab.InstantiatePrefab("Motion/ani_event_sign");
		tab_recon_effect.SetActiveR(false);
	}

	#endregion

	#region OnBtnDecision ( Mergedevil btn )

	void OnBtnDecision()
	{
		grp_merge_devil.OnCardCombine();
	}

	#endregion

	#region OnBtnSkillLearn ( skillswap btn )

	void OnBtnSkillLearn()
	{
		grp_skill_swap.SkillSwap();
	}

	#endregion

	#region OnBtnRecharter ( recontract btn )

	void OnBtnRecharter()
	{
		grp_recontract.OnRecontract();
	}

	#endregion

	#region OnBtnBack ( back btn )

	void OnBtnBack()
	{
		// If a luck potion is in use on the skill-swap panel, the user must confirm before
		// leaving.
		if(grp_skill_swap.Is_UseLuckPotion())
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_LUCK_POTION_BACK),
			                  delegate()
			{
				BackOk();
			});
		}
		else
		{
			BackOk();
		}
	}

	void BackOk()
	{
		// Pops the top dialog first, which closes the confirmation prompt when BackOk runs from
		// its callback.
		App.mdm.Pop();
		
		// With two or fewer scenes on the stack, the main explore screen is requested instead of
		// popping a scene; either way the unit data is reset afterwards.
		if(App.sm.Count <= 2)
		{
			App.lp.ReqMainExplore(0);
		}
		else
		{
			App.sm.Pop();
		}
		App.um.InitData();
	}

	#endregion

	#region InvalidateRecontractEffect

	void InvalidateRecontractEffect()
	{
		// Either notice slot being 0 or more shows both effects, placed at fixed local offsets
		// under this object.
		if(App.em.event_notice[9] >= 0 ||
		 	App.em.event_notice[10] >= 0)
		{
			gameObject.AddChild(tab_recon_effect);
			gameObject.AddChild(btn_recon_effect);
			tab_recon_effect.transform.position = btn_recontract.gameObject.transform.position;
			btn_recon_effect.transform.position = btn_option_recontract.gameObject.transform.position;
			
			tab_recon_effect.transform.localPosition = new Vector3(85, 420, -20);
			btn_recon_effect.transform.localPosition = new Vector3(165, -325, -20);
			
			tab_recon_effect.SetActiveR(true);
			btn_recon_effect.SetActiveR(true);
		}
	}

	#endregion

	#region InvalidateUpgradeEffect

	void InvalidateUpgradeEffect()
	{
		if(App.em.event_notice[0] >=0 )
		{
			// Moves the same tab effect used for recontract, so when both notices apply only one
			// tab shows it, at the upgrade offset, because this runs last in Awake.
			gameObject.AddChild(tab_recon_effect);
			tab_recon_effect.transform.position = btn_upgrade.gameObject.transform.position;
			tab_recon_effect.transform.localPosition = new Vector3(260, 420, -20);
			tab_recon_effect.SetActiveR(true);
		}
	}

	#endregion
	
	#region InitInfo / InitUpgradeData
	
	void InitInfo(Def.DEVIL_WORK_STATE state)
	{
		// Clears card selections on every panel except the target, so switching tabs drops picks
		// made elsewhere; upgrade and fusion data are reset unless the target is the upgrade tab.
		if(state != Def.DEVIL_WORK_STATE.MERGE_DEVIL)
			grp_merge_devil.DeleteCardInfo();
		if(state != Def.DEVIL_WORK_STATE.SKILL_SWAP)
			grp_skill_swap.DeleteCardInfo();
		if(state != Def.DEVIL_WORK_STATE.RECONTRACT)
			grp_recontract.DeleteCardInfo();
		if(state != Def.DEVIL_WORK_STATE.UPGRADE)
		{
			App.um.InitUpgradeData();
			App.um.InitFusionData();
		}
	}
	
	#endregion
	
	#region Onclick
	
	void OnBtnMergeDevil()
	{
		// Each tab handler first checks a server control flag and shows a server-off notice if the
		// feature is disabled.
		if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.COMBINE))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}
		// Leaving with a luck potion in use needs confirmation, and the callback closes the dialog
		// before switching; this handler also clears the scene context, so the merge panel starts
		// with null ctx.
		if(grp_skill_swap.Is_UseLuckPotion())
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_LUCK_POTION_BACK),
			                  delegate()
			{
				App.mdm.Pop();
				App.sm.SetCTX(null);
				InitInfo(Def.DEVIL_WORK_STATE.MERGE_DEVIL);
				StartTab(Def.DEVIL_WORK_STATE.MERGE_DEVIL, null);
			});
		}
		else
		{
			App.sm.SetCTX(null);
			InitInfo(Def.DEVIL_WORK_STATE.MERGE_DEVIL);
			StartTab(Def.DEVIL_WORK_STATE.MERGE_DEVIL, null);
		}

	}
	
	void OnBtnSkillSwap()
	{
		if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.SKILLSWAP))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}
		// Outside Japan and Taiwan, the skill-swap tab is locked below user level 15 and a help
		// dialog is shown instead; this handler has no luck potion prompt.
		if( (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan) &&
		    App.my.user_info.Get_lvl() < 15)
		{
			App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.SKILLSWAP_LOCK_HELP_TITLE),
			             App.db.GetLocale(LOCALE_DB.UI_LOCALE.SKILLSWAP_LOCK_HELP_CONTENTS));
			return;
		}
		InitInfo(Def.DEVIL_WORK_STATE.SKILL_SWAP);
		StartTab(Def.DEVIL_WORK_STATE.SKILL_SWAP, null);
	}
	
	void OnBtnRecontract()
	{
		if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.RECONTRACT))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}
		if(grp_skill_swap.Is_UseLuckPotion())
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_LUCK_POTION_BACK),
			                  delegate()
			{
				App.mdm.Pop();
				InitInfo(Def.DEVIL_WORK_STATE.RECONTRACT);
				StartTab(Def.DEVIL_WORK_STATE.RECONTRACT, null);
			});
		}
		else
		{
			InitInfo(Def.DEVIL_WORK_STATE.RECONTRACT);
			StartTab(Def.DEVIL_WORK_STATE.RECONTRACT, null);
		}
	}


	void OnBtnUpgrade()
	{
		if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.DEVILUPGRADE))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}
		if(grp_skill_swap.Is_UseLuckPotion())
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_LUCK_POTION_BACK),
			                  delegate()
			{
				App.mdm.Pop();
				InitInfo(Def.DEVIL_WORK_STATE.UPGRADE);
				StartTab(Def.DEVIL_WORK_STATE.UPGRADE, null);
			});
		}
		else
		{
			InitInfo(Def.DEVIL_WORK_STATE.UPGRADE);
			StartTab(Def.DEVIL_WORK_STATE.UPGRADE, null);
		}
	}
	
	#endregion

	#region BtnShowHide / StartTab

	void BtnShowHide ( Def.DEVIL_WORK_STATE stat )
	{
		// Example: if stat casts to 2, the button at index 2 (btn_recontract) is hidden and the
		// other three are shown.
		int idx = (int)stat;
		for ( int i = 0 ; i < tab_btns.Length ; ++i )
		{
			App.hom.SetVisible( tab_btns[i].gameObject , i != idx );
		}
	}

	void StartTab(Def.DEVIL_WORK_STATE stat, Dictionary<string, object> ctx )
	{
		// The tab strip and panel switch happen before the state is saved to App.um and before the
		// panel's own StartTab receives ctx.
		BtnShowHide(stat);
		tab_control.SetTab(stat);
		App.um.SetDevilWorkState(stat);

		switch(stat)
		{
		case Def.DEVIL_WORK_STATE.MERGE_DEVIL :
			btn_recon_effect.SetActiveR(false);
			grp_merge_devil.StartTab(ctx);
			break;
			
		case Def.DEVIL_WORK_STATE.SKILL_SWAP :
			btn_recon_effect.SetActiveR(false);
			grp_skill_swap.StartTab(ctx);
			break;

		// Only the recontract tab re-runs the notice check, which can reactivate the option-button
		// effect; the other tabs hide that effect.
		case Def.DEVIL_WORK_STATE.RECONTRACT :
			InvalidateRecontractEffect();
			grp_recontract.StartTab(ctx);
			break;

		case Def.DEVIL_WORK_STATE.UPGRADE :
			btn_recon_effect.SetActiveR(false);
			// The upgrade panel was deactivated in Awake, so it is activated before its StartTab,
			// which takes no context.
			grp_upgrade.SetActiveR<GuiUpgrade>(true);
			grp_upgrade.StartTab();
			App.um.SetListLayout(true);
			break;
		}
	}

	void OnDestroy()
	{
		// The effects are separate prefab instances, so they are destroyed explicitly together
		// with this screen.
		Destroy(btn_recon_effect);
		Destroy(tab_recon_effect);
	}
	#endregion
}
