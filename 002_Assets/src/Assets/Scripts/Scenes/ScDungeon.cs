/*
 * Runs the dungeon exploration screen: it hands the party to the battle logic, binds the UI, and
 * then drives one step at a time through a loop of showing explore cards, walking, asking for the
 * next cell, playing that cell's event, and reporting the result. Event, walk and card objects
 * call back into this script through handler names given as strings, so each step moves from
 * handler to handler, not through direct calls. Start begins a check chain: mission dialog, then
 * level-up, then the clear check, which shows either new explore cards or the clear sequence.
 * Resultcell applies a result dictionary to App.my and then opens a battle result panel or reruns
 * that chain. State is shared through App.my.dungeon (is_stepable, auto_progress, is_clear,
 * is_levelup, step_reward) and through this object's preview fields use_card_view, type_list and
 * sel_item_index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DUNGEON;

public class ScDungeon : MonoBehaviour {
	public const string PNL_NAME = "pnl_dungeon";

	/// <summary>
	/// Passed unchanged as the enemy side's guild_bonus when InitDungeon builds a battle.
	/// </summary>
	public Dictionary<int,int> enemy_guild_bonus = new Dictionary<int, int>();
	/// <summary>
	/// False only for DARK_ROOT dungeons (set in Awake). It picks which progress bar is visible and
	/// which branch UpdateProgress takes.
	/// </summary>
	private bool is_normal_dungeon = true;
	private EUIImageButton btn_exit;
	private EUIImageButton btn_mission_view;
	private EUIImageButton btn_preview;
	private EUIImageButton btn_auto_progress;
	private EUIImageButton btn_auto_cancel;
	public List<Mercenary> supporter_list = new List<Mercenary>();
	public List<Mercenary> mercenary_list = new List<Mercenary>();
	public List<Mercenary> crew_list = new List<Mercenary>();
	private UISlider pgb_gaze;
	private UISlider pgb_dungeon_progress;
	private UISlider pgb_devil_dungeon_progress;
	private UILabel lbl_progress;
	private UILabel lbl_devil_dungeon_progress;
	private UILabel lbl_auto_progress_ongoing;
	private UISprite devil_dungeon_spr_icon_bg;
	private UISprite normal_dungeon_spr_icon_bg;
	private UISlider pgb_exp;
	private UILabel lbl_exp;
	private UILabel lbl_exp_percent;
	private UILabel lbl_potion_ea;
	private UILabel lbl_p_potion_ea;
	private EUIImageButton btn_gaze;
	private EUIImageButton btn_party_potion;
	private EUIImageButton btn_potion;
	private EUIImageButton btn_reward;
	private UILabel lbl_ec_now;
	private UILabel lbl_ec_sum;
	/// <summary>
	/// Explore-card presenter; it calls back PlayWalkEffect, PlayWalkEffect4CardView,
	/// FinishExploreCard, FinishCardUp and SelectCard by name, as registered in InitEffects.
	/// </summary>
	private FENVIVIAExploreCard card_effect;
	private FENVIVIAWalkEffect walk_effect;
	/// <summary>
	/// Six party slots fetched in InitComponent; the potion and HP loops index 0 to 5 directly, so
	/// they rely on all six being present.
	/// </summary>
	private GoGrpBattleCardParty[] party_view;
	private GameObject ani_container;
	private GameObject dungeon_full_charge;
	private GameObject grp_auto_progress;
	/// <summary>
	/// Reward of the current step; step_type and jackpot_type choose the event in
	/// FinishExploreCard, and brt selects the battle path.
	/// </summary>
	public StepReward step_reward;
	/// <summary>
	/// Enemy cards placed on the enemy side of the battle in InitDungeon.
	/// </summary>
	public List<BattleCard> enemy_list;
	/// <summary>
	/// Only passed to InitBattle for BOSS and GUILD_PVP_MEMBER battles.
	/// </summary>
	public List<BattleCard> supporters;
	public string enemy_guild_name;
	/// <summary>
	/// Created empty in Awake; EvtMeetFriend reads the friend's uid and user_info from it.
	/// </summary>
	public User meet_friend_info;
	/// <summary>
	/// Set in OnAniDungeonTouched to the same dictionary object as App.my.dungeon.clear_point, so
	/// the key removals in DlgClearPointConfirm also change the dungeon's copy. Each call consumes
	/// entries until none remain.
	/// </summary>
	private Dictionary<string,object> clear_point;
	/// <summary>
	/// Reset and then set by InitDungeon from StepAll; forwarded as "is_win" to the result panels
	/// in Resultcell and FinishBattleRaidStart.
	/// </summary>
	private bool is_win = false;
	/// <summary>
	/// Mirror of the dungeon's watch point; the gaze bar shows it as a fraction of 100.
	/// </summary>
	public int watchpoint = 0;
	/// <summary>
	/// Set true whenever explore cards are shown and false after the first FinishCardUp, so auto
	/// selection is scheduled at most once per card display.
	/// </summary>
	public bool can_select = true;
	/// <summary>
	/// The dungeon item last entered through EnterDungeon.
	/// </summary>
	public ItmDungeon ent_info;

	private void Awake () {
		List<BattleCard> bc = new List<BattleCard>();
		// CREW_PVP fights with the P deck and every other type with the normal party. The cards go
		// to battle_logic before any UI is built.
		if(App.my.dungeon.dun_type == DUN_TYPE.CREW_PVP) {
			bc = App.my.GetPDeckBattleCards ();
		}
		else{
			bc = App.my.GetPartyBattleCards();
		}
		App.my.dungeon.battle_logic.SetParty(bc);
		meet_friend_info = new User ();
		// Only DARK_ROOT keeps the reward button and uses the dark music; every other type hides
		// the reward button here.
		if (App.my.dungeon.dun_type == DUN_TYPE.DARK_ROOT) {
			App.sound.Play ("bg_darkdungeon");
			is_normal_dungeon = false;
		} else {
			App.hom.Hide (gameObject.GetGobj (new string[] { "pnl_bottom/grp_button/btn_reward" }));
			App.sound.Play ("bg_search");
		}
		// InitComponent must come before the enable toggles below, because the sliders, labels and
		// sprites stay null until it fetches them. UpdateDungeon needs card_effect from
		// InitEffects.
		InitComponent ();
		InitEffects ();
		// Only the progress widgets of the current mode stay enabled; the other bar, label and
		// icon are disabled.
		if (is_normal_dungeon) {
			pgb_devil_dungeon_progress.enabled = false;
			lbl_devil_dungeon_progress.enabled = false;
			devil_dungeon_spr_icon_bg.enabled = false;
		} else {
			pgb_dungeon_progress.enabled = false;
			lbl_progress.enabled = false;
			normal_dungeon_spr_icon_bg.enabled = false;
		}
		UpdateDungeon ();
	}

	private void InitComponent()
	{
		pgb_dungeon_progress = this.GetComp<UISlider> (new string[]{ "pnl_mid/pgb_dungeon_progress" });
		pgb_devil_dungeon_progress = this.GetComp<UISlider> (new string[]{ "pnl_mid/pgb_devil_dungeon_progress" });
		lbl_progress = this.GetComp<UILabel>(new string[]{ "pnl_mid/pgb_dungeon_progress/lbl_progress"});
		lbl_devil_dungeon_progress = this.GetComp<UILabel>(new string[]{ "pnl_mid/pgb_devil_dungeon_progress/lbl_progress"});
		devil_dungeon_spr_icon_bg = this.GetComp<UISprite>(new string[]{ "pnl_mid/pgb_devil_dungeon_progress/spr_icon_bg"});
		normal_dungeon_spr_icon_bg = this.GetComp<UISprite>(new string[]{ "pnl_mid/pgb_dungeon_progress/spr_icon_bg"});
		pgb_gaze = this.GetComp<UISlider> (new string[]{ "pnl_mid/pgb_gaze" });
		string pnl_bottom_btn = "pnl_bottom/grp_button";
		// Handlers are given as method-name strings, so these strings must match the On* method
		// names below. The returned button is stored wherever it is toggled later.
		btn_exit = btn_exit.AddEvent (this,pnl_bottom_btn, "btn_exit", "OnBtnExit");
		btn_mission_view.AddEvent (this,pnl_bottom_btn, "btn_mission_view", "OnBtnMissionView");
		btn_preview = btn_preview.AddEvent (this,pnl_bottom_btn, "btn_card_preview", "OnBtnPreView");
		btn_reward.AddEvent (this,pnl_bottom_btn, "btn_reward", "OnBtnReward");
		btn_auto_progress = btn_auto_progress.AddEvent (this,pnl_bottom_btn, "btn_auto_progress", "OnBtnAutoProgress");
		btn_auto_cancel = btn_auto_cancel.AddEvent (this,pnl_bottom_btn, "btn_auto_cancel", "OnBtnAutoCancel");
		// Exactly one of the two auto buttons is active: progress when auto_progress is 0, cancel
		// otherwise.
		btn_auto_progress.SetActiveR(App.my.dungeon.auto_progress == 0);
		btn_auto_cancel.SetActiveR(App.my.dungeon.auto_progress != 0);
		// Potion buttons are hidden in DARK_ROOT. The lookups below still bind them.
		if (App.my.dungeon.dun_type == DUN_TYPE.DARK_ROOT) {
			App.hom.Hide (gameObject.GetGobj (new string[]{ "pnl_mid/btn_party_potion" }));
			App.hom.Hide (gameObject.GetGobj (new string[]{ "pnl_mid/btn_potion" }));
		}
		btn_gaze = btn_gaze.AddEvent (this,"pnl_mid/btn_gaze", "OnGaze");
		btn_party_potion = btn_party_potion.AddEvent (this,"pnl_mid/btn_party_potion", "OnPartyPotion");
		btn_potion = btn_potion.AddEvent (this,"pnl_mid/btn_potion", "OnPotion");
		lbl_potion_ea = this.FGetComp<UILabel> (new string[]{ "pnl_mid/btn_potion/lbl_ea"});
		lbl_p_potion_ea = this.FGetComp<UILabel> (new string[]{ "pnl_mid/btn_party_potion/lbl_ea"});
		InvalidatePotionLabel ();
		List<GoGrpBattleCardParty> gbl = new List<GoGrpBattleCardParty>(); 
		// Slots are named 1 to 6 in the prefab and stored at indices 0 to 5.
		for(int i =1 ; i <= 6; i++) {
			gbl.Add(this.FGetComp<GoGrpBattleCardParty> (new string[]{ "pnl_mid/pnl_party_view/grp_card_party_image_" + i}));
		}
		party_view = gbl.ToArray();
		pgb_exp = this.GetComp<UISlider> (new string[]{ "pnl_mid/grp_detail_info_top/pgb_exp" });
		lbl_exp = this.GetComp<UILabel> (new string[]{ "pnl_mid/grp_detail_info_top/lbl_exp" });
		lbl_exp_percent = this.GetComp<UILabel> (new string[]{ "pnl_mid/grp_detail_info_top/lbl_exp_percent" });
		grp_auto_progress = gameObject.GetGobj (new string[]{ "pnl_mid/grp_auto_progress_ongoing" });
		// The "auto running" indicator starts hidden; AutoSelectCard shows it and OnBtnAutoCancel
		// hides it.
		grp_auto_progress.SetActiveR (false);
		lbl_auto_progress_ongoing = this.GetComp<UILabel> (new string[]{ "pnl_mid/grp_auto_progress_ongoing/lbl_auto_progress_ongoing" });
		lbl_auto_progress_ongoing.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.AUTO_PROGRESS_INFO_ING));
		// The event coin labels are only fetched when the looting coin event is active.
		// UpdateDungeonStatus checks the same condition before Update_event_coin touches them.
		if(App.em.LootingEventCoinGet ()) {
			UIPanel pnl_evt = this.GetComp<UIPanel> (new string[]{ "pnl_mid/grp_event" });
			lbl_ec_now = pnl_evt.GetComp<UILabel> (new string[]{ "lbl_now" });
			lbl_ec_sum = pnl_evt.GetComp<UILabel> (new string[]{ "lbl_sum" });
			pnl_evt.SetActiveR (true);
			lbl_ec_now.SetText(App.my.wallet_info.Get_event_coin ());
			lbl_ec_sum.SetText("/"+App.my.wallet_info.Get_event_coin_max());
		}
			
		// The gaze bar and gaze button are hidden in CREW_PVP.
		bool isPvp = App.my.dungeon.dun_type == DUN_TYPE.CREW_PVP; 
		App.hom.SetVisible(pgb_gaze.gameObject, !isPvp);
		App.hom.SetVisible(btn_gaze.gameObject, !isPvp);
	}
	/// <summary>
	/// Switches the buttons to the cancel state without changing auto_progress; ReadyDungeon calls
	/// it when auto mode is already on.
	/// </summary>
	public void AutoBtnSet()
	{
		btn_auto_progress.SetActiveR(false);
		btn_auto_cancel.SetActiveR(true);
	}
	/// <summary>
	/// Does nothing in manual mode. Otherwise it shows the indicator and lets card_effect pick a
	/// card. It is reached from ReadyDungeon and, after a delay, from FinishCardUp.
	/// </summary>
	public void AutoSelectCard()
	{
		if (App.my.dungeon.auto_progress != AutoProgress.NONE)
		{
			grp_auto_progress.SetActiveR (true);
			card_effect.AutoSelectCard ();
		}
	}
	/// <summary>
	/// Returns to manual mode: clears auto_progress, swaps the buttons back, and turns party slot
	/// clicks and card buttons back on, which FinishCardUp and SelectCard had turned off.
	/// </summary>
	private void OnBtnAutoCancel()
	{
		if (App.my.dungeon.auto_progress != AutoProgress.NONE) {

			App.my.dungeon.auto_progress = AutoProgress.NONE;
			grp_auto_progress.SetActiveR (false);
			btn_auto_progress.SetActiveR(true);
			btn_auto_cancel.SetActiveR(false);
			Array.ForEach(party_view, itm => itm.m_enable_click = true);
			card_effect.BtnEnable();
		}
	}
	private void OnBtnAutoProgress()
	{
		// Ignored while a step is in progress (is_stepable false); the mode is chosen in the
		// pushed dialog.
		if (App.my.dungeon.is_stepable == false) {
			return;
		}
		App.mdm.Push("dlg_auto_progress_select", null, -40f);
	}
	private void OnBtnReward()
	{
		// Same guard pattern as the other bottom buttons: blocked during a step and while auto
		// mode is on.
		if (App.my.dungeon.is_stepable == false) {
			return;
		}

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}
		App.mdm.Push("dlg_darkness_cell_reward", null, -40f);
	}

	/// <summary>
	/// True from UseCardViewItem until the preview walk ends. It makes EndWorkEvent send the chosen
	/// card, makes EndWalking finish the rotation instead of dealing new cards, and blocks the
	/// preview and gaze buttons.
	/// </summary>
	private bool use_card_view = false;
	/// <summary>
	/// Card types given to UseCardViewItem; EndWorkEvent reads the entry at sel_item_index.
	/// </summary>
	private List<object> type_list = new List<object>();

	/// <summary>
	/// Clears the preview state once the preview walk has ended, so the next step uses the normal
	/// flow.
	/// </summary>
	private void InitPreviewItem() {
		use_card_view = false;
		type_list.Clear();
	}

	/// <summary>
	/// -1 means no previewed card has been chosen; set by PlayWalkEffect4CardView or
	/// SetSelCardIndex.
	/// </summary>
	private int sel_item_index = -1;

	public void SetSelCardIndex(int i) {
		sel_item_index = i;
	}

	/// <summary>
	/// Only valid when InitComponent fetched the event labels.
	/// </summary>
	private void Update_event_coin()
	{
		lbl_ec_now.SetText(App.my.wallet_info.Get_event_coin ());
		lbl_ec_sum.SetText("/"+App.my.wallet_info.Get_event_coin_max());
	}

	/// <summary>
	/// Shows counts as "X" plus the number, e.g. 3 potions become "X3".
	/// </summary>
	public void InvalidatePotionLabel(){
		lbl_potion_ea.SetText (string.Format("X{0}",App.my.item_info.Get_item_count(Def.ITEM_ID._HEALTH_POTION)));
		lbl_p_potion_ea.SetText(string.Format ("X{0}",App.my.item_info.Get_item_count (Def.ITEM_ID._P_HEALTH_POTION)));
	}

	/// <summary>
	/// Exp bar within the current level. The level is recomputed from exp, then progress is (exp -
	/// level min) / (level max - level min). Example: min 100, max 300, exp 150 gives 50/200 =
	/// 0.25, a "25%" label and 150 still needed.
	/// </summary>
	private void update_exp()
	{
		UserInfo user_info = App.my.user_info;
		int lvl = user_info.Get_lvl();
		int curr_exp = user_info.Get_exp ();
		lvl = App.fn.GetLevelFromExp (lvl, curr_exp);
		int min_exp = App.fn.GetMinExp (lvl);
		int max_exp = App.fn.GetMaxExp (lvl);
		int max_exp_diff = max_exp - min_exp;
		int curr_exp_diff = curr_exp - min_exp;
		float exp_per = (float)curr_exp_diff / (float)max_exp_diff;
		pgb_exp.sliderValue = exp_per;
		// Truncate rounds down, so 0.999 shows "99%", never 100% before the level is reached.
		lbl_exp_percent.SetText(string.Format ("{0}%",Math.Truncate(exp_per * 100)));
		int next_exp = max_exp_diff - curr_exp_diff;
		// The remaining exp is shown, right-aligned to width 3, only below max level and while
		// some is left; otherwise the label shows 0.
		if (lvl < App.my.user_info.Get_MAX_LEVEL () && next_exp > 0) {
			lbl_exp.SetText (string.Format ("{0,3}", next_exp));
		} else {
			lbl_exp.SetText (0);
		}
	}

	private void InitEffects() {
		walk_effect = this.FGetComp<FENVIVIAWalkEffect> (new string[]{ "pnl_mid/grp_bg" });
		// The walk effect calls EndWorkEvent by name when its walk animation ends, which sends the
		// next-cell request.
		walk_effect.AddEvent (gameObject, "EndWorkEvent");
		card_effect = this.FGetComp<FENVIVIAExploreCard> (new string[]{ "pnl_mid/pnl_card_btn" });
		card_effect.AddEvent (gameObject, "PlayWalkEffect", "PlayWalkEffect4CardView", "FinishExploreCard","FinishCardUp","SelectCard");
		// NORMAL is the default presentation; UseCardViewItem switches it and EndWorkEvent
		// switches it back.
		card_effect.SetPresentationType (FENVIVIAExploreCard.PRESENTATION_TYPE.NORMAL);
	}
		
	/// <summary>
	/// Start runs after Awake has built the UI. SetAutoProcess runs only after CheckingProcess
	/// returns, so any part of the check chain that runs synchronously sees the auto_progress value
	/// from before it.
	/// </summary>
	private void Start() {
		CheckingProcess ();
		SetAutoProcess ();
	}
		
	/// <summary>
	/// Resizes this object's BoxCollider to 2000 by 2000 by 100 centred at z 1.
	/// </summary>
	public void CardDisable()
	{
		BoxCollider box = gameObject.FGetComp<BoxCollider> ();
		box.center = new Vector3 (0, 0, 1);
		box.size = new Vector3 (2000, 2000, 100);
	}
		
	/// <summary>
	/// Walk for a normal step: the cards are hidden while walking, and the end of the walk leads to
	/// EndWorkEvent.
	/// </summary>
	private void PlayWalkEffect() {
		walk_effect.PlayWalkEffect();
		card_effect.HideCard();
	}
		
	/// <summary>
	/// Walk after a preview pick: obj must be a boxed int index, and the cards stay on screen.
	/// </summary>
	private void PlayWalkEffect4CardView(object obj) {
		sel_item_index = (int)obj;
		walk_effect.PlayWalkEffect();
	}


	/// <summary>
	/// Refreshes the info panel if one is on the stack, redraws all status widgets, and hides the
	/// card area until ShowExploreCards or EndWalking shows it again.
	/// </summary>
	public void UpdateDungeon() {
		// 현재 상태 업데이트
		if (App.sm.PeekComp<ScPnlInfo> () != null) {
			App.sm.PeekComp<ScPnlInfo> ().UpdateMyInfo (App.my);
		}

		UpdateDungeonStatus ();
		App.hom.Hide (card_effect.gameObject);
	}

	/// <summary>
	/// Request body for the next cell. After a preview pick it is [type_list[i], i]; with
	/// sel_item_index 2 it holds type_list's third entry and 2. Otherwise it is null.
	/// </summary>
	public void EndWorkEvent() {
		List<object> sel_next_cell_info = new List<object>();
		if (use_card_view && sel_item_index != -1) {
			sel_next_cell_info.Add(type_list.Get<string>(sel_item_index));
			sel_next_cell_info.Add(sel_item_index);
		} else {
			sel_next_cell_info = null;
		}
		App.lp.ReqNextCell (sel_next_cell_info);
		// Presentation goes back to NORMAL so the next step's cards use the default flow.
		card_effect.SetPresentationType (FENVIVIAExploreCard.PRESENTATION_TYPE.NORMAL);
	}

	/// <summary>
	/// End event of a bonus_discovery dialog: closes it and opens the bonus dialog.
	/// </summary>
	public void BonusEvent()
	{
		App.mdm.Pop ();
		App.mdm.PushComp<DlgDungeonBonus>("dlg_dungeon_bonus", null, -40f);
	}
	/// <summary>
	/// End event of the jackpot dialog: closes it and sends the same step_reward through
	/// FinishExploreCard.
	/// </summary>
	public void JackPotEvent()
	{
		App.mdm.Pop ();

		FinishExploreCard ();
	}

	public void ShowBonusResult( int r_type, string b_type, int reward_point, bool is_gift) 
	{
		// The reward fields are only applied when the push returned a dialog component.
		DlgDungeonBonusReward dlg = App.mdm.PushComp<DlgDungeonBonusReward>("dlg_dungeon_bonus_reward", null, -40f);
		if (dlg != null) {
			dlg.UpdateData (r_type, b_type, reward_point, is_gift);
		}
	}

	/// <summary>
	/// Reports a step that had no battle, keyed by the step's type_string. It is the end event of
	/// the looting, fruitless and meet-friend dialogs.
	/// </summary>
	public void SendResultCellMsg_NotBattle()
	{
		//서버로 보낸다..
		App.lp.ReqResultCell_NotBattle (App.my.dungeon.step_reward.type_string);
	}
	/// <summary>
	/// Builds the battle report, a list of [id, value] pairs. A win reports the party as [carduid,
	/// HP]; a loss reports the enemies as [id, HP]. SUHO battles also send an enemy list whose
	/// value is the total damage, and they use the Suho request.
	/// </summary>
	public void SendResultCellMsg()
	{
		//서버로 보낸다..
		if (App.my.dungeon != null && App.my.dungeon.battle_logic != null) {
			bool win = BATTLE_WINNER.PLAYER == App.my.dungeon.battle_logic.Winner;
			string result_str = (win) ? "win" : "lose";

			List<List<long>> hp_list = new List<List<long>>();
			if (win) {
				
				List<BattleCard> party = App.my.GetPartyBattleCards ();

				// After a win at least one party card must be alive. If every card has 0 HP, the
				// first card is raised to 1, e.g. HP {0,0,0} is reported as {1,0,0}.
				List<BattleCard> count_aliv = party.FindAll (c => c.HP != 0);
				if (count_aliv.Count == 0) {
					party [0].HP = 1;
				}
				
				// In guild PvP battles every fallen party card is reported with 1 HP after a win.
				if (step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO || App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_MEMBER) {
					foreach (BattleCard bc in party) {
						if (bc.HP == 0) {
							bc.HP = 1;
						}
					}
				}

				foreach (BattleCard bc in party) {
					List<long> hp_info = new List<long> ();
					hp_info.Add ((long)bc.carduid);
					hp_info.Add(Convert.ToInt64(bc.HP));
					hp_list.Add (hp_info);
				}
				
			} else {
				List<BattleCard> enemy = App.my.dungeon.battle_logic.EnemyCards;
				foreach(BattleCard bc in enemy) {
					List<long> hp_info = new List<long>();
					hp_info.Add((long)bc.id);
					hp_info.Add(Convert.ToInt64(bc.HP));
					hp_list.Add (hp_info);
				}
			}

			if (step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO) {
				
				List<List<long>> enemy_hp_list = new List<List<long>>();

				if (step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO) {
					List<BattleCard> enemy = App.my.dungeon.battle_logic.EnemyCards;
					foreach (BattleCard bc in enemy) {
						List<long> hp_info = new List<long> ();
						hp_info.Add ((long)bc.id);
						
						// Every enemy entry carries the same value, the battle's total damage, not
						// that enemy's HP.
						hp_info.Add(Convert.ToInt64(App.my.dungeon.battle_logic.GetTotalDamge()));

						enemy_hp_list.Add (hp_info);
					}	
				}
				App.lp.ReqResultCell_Suho (App.my.dungeon.step_reward.type_string, result_str, hp_list, enemy_hp_list);

			} else {
				App.lp.ReqResultCell_Battle (App.my.dungeon.step_reward.type_string, result_str, hp_list);
			}
		}
	}

	/// <summary>
	/// Normal walk: refresh status unless a jump is pending (SelectCard handles that), deal and
	/// flip new cards, and end the step animation. Preview walk: end the step, stop the rotation,
	/// and clear the preview state.
	/// </summary>
	public void EndWalking() {
		if (use_card_view == false) {
			if (App.my.dungeon.is_jump == false) {
				UpdateDungeon ();
			}
			card_effect.WalkEndShowCard ();
			card_effect.SetExploreCard ();
			card_effect.PlayRotateAllCards ();
			walk_effect.FinishStep ();
		} else {
			walk_effect.FinishStep ();
			card_effect.RotateFinish ();
			InitPreviewItem ();
		}
		// Removes the full-gauge particle, so UpdateWatchPoint can spawn it again the next time
		// the gauge reaches 100.
		if (dungeon_full_charge != null) {
			Destroy (dungeon_full_charge);
		}
	}

	/// <summary>
	/// Starts a preview: card buttons are disabled, the given types are kept for EndWorkEvent, and
	/// each card flips one by one in the after-walk presentation.
	/// </summary>
	public void UseCardViewItem(List<object> type, List<object> type_ids) {
		use_card_view = true;
		card_effect.BtnDisable();
		type_list = type;
		card_effect.SetPresentationType (FENVIVIAExploreCard.PRESENTATION_TYPE.VIEW_AFTER_WARK);
		card_effect.SetExploreCard (type, type_ids);
		card_effect.PlayRotateEachCards ();
	}
		

	/// <summary>
	/// Runs the whole battle synchronously and sends the result. It does nothing when the step's
	/// brt is NONE. The struct locals get every field assigned before use, which C# requires before
	/// the struct is passed.
	/// </summary>
	public void InitDungeon() {
		is_win = false;
		Dungeon current_dungeon = App.my.dungeon;	// elapsed는 저장
		if (current_dungeon.step_reward.brt != Def.BATTLE_TYPE.NONE) {
			List<BattleCard> user_bcs = App.my.GetPartyBattleCards();
			BattleLogic.BATTLE_USER_INFO user_info;
			user_info.cards = user_bcs;
			user_info.title_id = App.my.user_info.Get_Title();
			user_info.guild_bonus = App.gm.GetGuildBonus (true);
			user_info.guild_name = App.gm.m_GuildInfo.guildName;

			BattleLogic.BATTLE_USER_INFO enemy_info;
			enemy_info.cards = enemy_list;
			enemy_info.title_id = App.my.dst_title;
			enemy_info.guild_bonus = enemy_guild_bonus;
			enemy_info.guild_name = enemy_guild_name;
			// brt picks the InitBattle overload: BOSS and GUILD_PVP_MEMBER add supporters, DPVP
			// and SUHO pass their own flags, and every other type uses the plain form.
			if (current_dungeon.step_reward.brt == Def.BATTLE_TYPE.BOSS || current_dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_MEMBER) {
				current_dungeon.battle_logic.InitBattle (user_info, enemy_info, supporters, current_dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_MEMBER);
			} else if (current_dungeon.step_reward.brt == Def.BATTLE_TYPE.DPVP) {
				current_dungeon.battle_logic.InitBattle (user_info, enemy_info, false, false,true);
			} else if (current_dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO) {
				// SUHO resets the hit and total-damage counters first. They feed the loss report
				// below and the "all_hits" and "total_damage" arguments of Resultcell.
				current_dungeon.battle_logic.InitHit ();
				current_dungeon.battle_logic.InitTotalDamge ();

				current_dungeon.battle_logic.InitBattle (user_info, enemy_info, false, true);	
			} else {
				current_dungeon.battle_logic.InitBattle (user_info, enemy_info, false);
			}

			// StepAll returns true on a win. RAID wins use the raid request, and all other wins
			// build their report in SendResultCellMsg.
			is_win = current_dungeon.battle_logic.StepAll ();
			if (is_win) {	
				if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.RAID) {
					App.lp.ReqRaidBossResult_Win(false);
				} else {
					SendResultCellMsg ();
				}
			} else {	
				List<List<long>> hp_list = new List<List<long>> ();
				List<BattleCard> enemy = App.my.dungeon.battle_logic.EnemyCards;
				foreach (BattleCard bc in enemy) {
					List<long> hp_info = new List<long> ();
					hp_info.Add ((long)bc.id);
					// A guild PvP loss leaves every party card at 1 HP and reports total damage
					// per enemy. The party is fetched and set again for each enemy, with the same
					// result.
					if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO || App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_MEMBER) {
						List<BattleCard> party = App.my.GetPartyBattleCards ();
						foreach (BattleCard bcc in party) {
							bcc.HP = 1;
						}
						hp_info.Add(Convert.ToInt64(current_dungeon.battle_logic.GetTotalDamge()));
					} else {
						hp_info.Add(Convert.ToInt64(bc.HP));
					}
					hp_list.Add (hp_info);
				}
				// A RAID loss uses the raid request; every other loss is reported as "lose" with
				// the enemy list.
				if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.RAID) {
					App.lp.ReqRaidBossResult_Lose (hp_list, false);
				} else {
					App.lp.ReqResultCell_Battle (App.my.dungeon.step_reward.type_string, "lose", hp_list);
				}
			}
		}
	}

	/// <summary>
	/// Intro for a normal or RARE battle. The start panel's collider sits at z -100 over a 2000 by
	/// 2000 area, and the panel's end callback FinishBattleStart runs InitDungeon.
	/// </summary>
	private void EvtBattle()
	{
		// Despite the variable name, only a RARE battle gets the raid-style encounter intro.
		bool isRaid = step_reward.brt == Def.BATTLE_TYPE.RARE;
		App.mdm.PopAll ();
		btn_exit.SetActiveR (false);

		StartCoroutine (GoScreenManager.Inst.CoBattleAtlasLoding ());

		GameObject go_dlg =  App.prefab.InstantiatePrefab("Panels/pnl_battle_start");
		BoxCollider box = go_dlg.FGetComp<BoxCollider >();
		box.center = new Vector3 (0, 0, -100);
		box.size = new Vector3 (2000, 2000, 1);
		GoBattleStart script=go_dlg.FGetComp <GoBattleStart >();
		script.ShowEncounterDirecting(isRaid);
		script.AddEvent(gameObject,"FinishBattleStart");
		gameObject.AddChild (go_dlg);
	}

	/// <summary>
	/// PvP intro. In guild mode it shows the P-deck leader and sends the player to the support
	/// dialog; otherwise it goes straight to FinishBattleStart.
	/// </summary>
	private void EvtBattlePvp(bool guild_pvp = false)
	{
		App.mdm.PopAll ();
		btn_exit.SetActiveR (false);

		PvpUserInfo opp_user = App.my.dungeon.pvp_user_info;

		List<string> atlasNameList = new List<string>();
		int leader_card_id = guild_pvp ? App.my.GetMyPLeaderCard () : App.my.GetMyLeaderCard();
		// Atlas names follow "<card id>_character_image", e.g. leader 1203 becomes
		// "1203_character_image". Both leaders' atlases are loaded.
		atlasNameList.Add (string.Format("{0}_character_image", leader_card_id));
		atlasNameList.Add (string.Format ("{0}_character_image", opp_user.Get_party_leader ()));
		StartCoroutine (GoScreenManager.Inst.SingleAtlasLoding (atlasNameList));

		StartCoroutine (GoScreenManager.Inst.CoBattleAtlasLoding ());

		DebugEmptyLogger.Log ("111111111111111111111111111111111111111111111111111111111111111111111");	
		GameObject go_dlg =  App.prefab.InstantiatePrefab("Panels/pnl_battle_start_arena_replay");
		BoxCollider box = go_dlg.FGetComp<BoxCollider >();
		box.center = new Vector3 (0, 0, -100);
		box.size = new Vector3 (2000, 2000, 1);
		GoArenaBattleStart script=go_dlg.FGetComp <GoArenaBattleStart >();

		script.InvalidateData(leader_card_id,opp_user.Get_party_leader(),opp_user.Get_nickname(),opp_user.Get_lvl(),opp_user.Get_greeting(),
			App.my.dst_title,opp_user.Get_crewname(),guild_pvp,opp_user.Get_crew_enemy_pvp_rate(),opp_user.Get_crew_enemy_pvp_tier (),
			opp_user.Get_crew_my_pvp_rate(),opp_user.Get_crew_my_pvp_tier(),opp_user.Get_is_crew_pvp_rate_show());

		string targetString = guild_pvp ? "FinishBattleMemberStart" : "FinishBattleStart";

		script.AddArenaBattleEvent(gameObject,targetString);
		gameObject.AddChild (go_dlg);
	}


	/// <summary>
	/// Boss intro. The gaze and potion buttons are disabled, and the end callback is
	/// FinishBattleSuhoStart for guild SUHO battles and FinishBattleBossStart otherwise.
	/// </summary>
	private void EvtBattleBoss(bool suho_battle = false)
	{
		App.mdm.PopAll ();
		btn_gaze.isEnabled = false;
		btn_potion.isEnabled = false;
		btn_party_potion.isEnabled = false;
		btn_exit.SetActiveR(false);

		StartCoroutine (GoScreenManager.Inst.CoBattleAtlasLoding ());

		GameObject go_dlg =  App.prefab.InstantiatePrefab("Panels/pnl_battle_start_boss");
		BoxCollider box = go_dlg.FGetComp<BoxCollider >();
		box.center = new Vector3 (0, 0, -100);
		box.size = new Vector3 (2000, 2000, 1);
		GoBattleStartBoss script=go_dlg.FGetComp <GoBattleStartBoss >();
		string targetString = suho_battle ? "FinishBattleSuhoStart" : "FinishBattleBossStart";
		script.AddEvent(gameObject,targetString);
		script.Play(App.my.dungeon.step_reward.boss_id);
	}

	/// <summary>
	/// Raid intro; its end callback FinishBattleRaidStart opens the raid battle panel.
	/// </summary>
	public void EvtBattleRaidBoss()
	{
		App.mdm.PopAll ();
		btn_exit.SetActiveR(false);
		GameObject go_dlg =  App.prefab.InstantiatePrefab("Panels/pnl_battle_start_raid");
		BoxCollider box = go_dlg.FGetComp<BoxCollider >();
		box.center = new Vector3 (0, 0, -100);
		box.size = new Vector3 (2000, 2000, 1);
		GoBattleStartRaid script=go_dlg.FGetComp <GoBattleStartRaid >();
		script.AddEvent(gameObject,"FinishBattleRaidStart");
		
		App.sound.Play (Def.SOUND.se_raid_battle_start);
	}

	/// <summary>
	/// Meeting a friend first shows the fruitless text with the step's exp and coin; the end of
	/// that text opens EvtMeetFriend.
	/// </summary>
	private void EvtMeetFriend_Before()
	{
		GameObject go_dlg = App.prefab.InstantiatePrefab("Dial/dlg_fruitless_evt");
		DlgVain script = go_dlg.FGetComp<DlgVain>();
		script.AddEndEvent(gameObject,"EvtMeetFriend");
		script.PlayVainText(step_reward.goods.exp, step_reward.goods.coin);
	}
	/// <summary>
	/// The friend dialog's end event sends the non-battle result.
	/// </summary>
	private void EvtMeetFriend()
	{
		DlgMeetFriendEvt dlg = App.mdm.PushComp<DlgMeetFriendEvt>("dlg_meet_friend", null, -40f);
		dlg.AddEndEvent (gameObject, "EndEvtMeetFriend");
		UserInfo user_info = meet_friend_info.user_info;
		dlg.PlayMeetFriend(meet_friend_info.Get_useruid(), user_info.Get_nickname(), user_info.Get_lvl(), user_info.Get_UserProfileuID(), user_info.Get_greeting(), user_info.Get_friend_cnt(), user_info.Get_friend_len(), false);
	}
	/// <summary>
	/// Shared dialog for looting and discovery. A type_string of "d" selects the darkness variant.
	/// bonus_discovery continues to the bonus dialog; every other type reports the result directly.
	/// </summary>
	private void EvtLootingOrDiscovery(Def.DISCOVERY_TYPE drt)
	{
		DlgItemGetEvt dlg = App.mdm.PushComp<DlgItemGetEvt>("dlg_dungeon_event", null, -40f);

		bool isDarkNess = step_reward.type_string.Equals ("d");
		dlg.PlayMeetEvent (step_reward, 2, isDarkNess);
		if(drt == Def.DISCOVERY_TYPE.bonus_discovery) {
			dlg.AddEndEvent(gameObject, "BonusEvent");	
		}
		else{
			dlg.AddEndEvent(gameObject, "SendResultCellMsg_NotBattle");
		}
	}

	/// <summary>
	/// Shows the step's exp and coin text, then reports the result.
	/// </summary>
	private void EvtFruitless()
	{
		GameObject go_dlg = App.prefab.InstantiatePrefab("Dial/dlg_fruitless_evt");
		DlgVain script = go_dlg.FGetComp<DlgVain>();
		script.AddEndEvent(gameObject,"SendResultCellMsg_NotBattle");
		script.PlayVainText(step_reward.goods.exp, step_reward.goods.coin);
	}

	/// <summary>
	/// Same dialog as looting, but its end goes to JackPotEvent instead of sending a result.
	/// </summary>
	private void EvtJackPot()
	{
		DlgItemGetEvt dlg = App.mdm.PushComp<DlgItemGetEvt>("dlg_dungeon_event", null, -40f);

		bool isDarkNess = step_reward.type_string.Equals ("d");
		dlg.PlayMeetEvent (step_reward, 2, isDarkNess);
		dlg.AddEndEvent (gameObject, "JackPotEvent");
	}

	private void EndEvtMeetFriend() {
		SendResultCellMsg_NotBattle();
	}

	/// <summary>
	/// Offers the raid choice using the two card ids in raid_reward_cards ([0] and [1]). The field
	/// is cleared before the dialog opens; yes and no send ReqSelectRaidBoss(true) and
	/// ReqSelectRaidBoss(false).
	/// </summary>
	private void CopBattlePropose() {

		List<object> param = App.my.dungeon.raid_reward_cards;
		int rcid = param.Get<int> (0);
		int lcid = param.Get<int> (1);
		App.my.dungeon.raid_reward_cards = null;
		App.mdm.SelectRaidDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DISCOVER_THE_SOURCE_OF_THE_DARKNESS),1, rcid, lcid, 
			delegate {
					App.lp.ReqSelectRaidBoss (true);
				}, delegate {
					App.lp.ReqSelectRaidBoss (false);
				});
	}

	/// <summary>
	/// Every non-boss intro ends here, so the battle is only simulated after its intro animation.
	/// </summary>
	private void FinishBattleStart()
	{
		InitDungeon ();
	}
	/// <summary>
	/// A boss intro waits for a tap before opening the boss support dialog.
	/// </summary>
	private void FinishBattleBossStart(GameObject go)
	{
		GoBattleStartBoss script = go.FGetComp<GoBattleStartBoss>();
		script.AddClickEvent(gameObject,"ClickBattleBossStart");
	}
	/// <summary>
	/// A SUHO intro starts the battle on tap, with no support dialog.
	/// </summary>
	private void FinishBattleSuhoStart(GameObject go)
	{ 
		GoBattleStartBoss script = go.FGetComp<GoBattleStartBoss>();
		script.AddClickEvent(gameObject,"FinishBattleStart");
	}
	/// <summary>
	/// A guild PvP member intro opens the support dialog instead of starting the battle.
	/// </summary>
	private void FinishBattleMemberStart()
	{
		App.mdm.Push("dlg_guild_support", null, -40f);
	}
	private void ClickBattleBossStart()
	{
		DlgPnlBossBattleEvt dlg = App.mdm.PushComp<DlgPnlBossBattleEvt>("dlg_boss_support", null, -40f);
	}

	/// <summary>
	/// Opens the raid battle panel with the literal dungeon_id 5 and the current is_win value.
	/// </summary>
	private void FinishBattleRaidStart()
	{
		Dictionary<string, object> dic = new Dictionary<string, object> () {
			{ Def.UI_ARGUMENT.battle_mode, Def.BATTLE_MODE.BATTLE },
			{ Def.UI_ARGUMENT.dungeon_id, 5 },
			{ "is_win", is_win }
		};

		App.sm.Push ("pnl_battle_raid_boss", dic);
	}

	/// <summary>
	/// Entry of the check chain: mission dialog (if not yet seen), then ReadyDungeon or
	/// CheckLevelUp, then CheckClearDungeon, then explore cards or the clear sequence. Open dialogs
	/// are closed first.
	/// </summary>
	public void CheckingProcess() {
		App.mdm.PopAll ();
		CheckMissionDlg ();
	}

	private void CheckMissionDlg() {
		if (App.my.dungeon.mission.is_checked == false) {
			DlgComp dlg = ShowMissionDlg ();
			dlg.AddEvent (gameObject, "ReadyDungeon");
		} else {
			CheckLevelUp ();
		}
	}

	/// <summary>
	/// At the first position (cur_p 0), auto mode is loaded from the saved "auto_type" option,
	/// defaulting to 0; later steps keep the current value.
	/// </summary>
	void SetAutoProcess()
	{
		if(App.my.dungeon.cur_p == 0)
		{
			App.my.dungeon.auto_progress = (AutoProgress)Option.GetInt ("auto_type",0);
		}
	}

	/// <summary>
	/// Reached after the mission dialog closes. Besides the level-up check, it starts auto
	/// selection when the dungeon is not cleared and auto mode is on.
	/// </summary>
	private void ReadyDungeon() {
		CheckLevelUp ();

		if (App.my.dungeon.is_clear == false)
		{
			if (App.my.dungeon.auto_progress != AutoProgress.NONE) 
			{
				AutoBtnSet();
				AutoSelectCard();
			}
		}
	}

	/// <summary>
	/// Counts how many table thresholds the current exp passes. Example: level 10, exp 5000,
	/// table[11] 4000 and table[12] 6000 give next_lvl 11. lvl is incremented even on the failing
	/// test, but only passes count, and MAX_LEVEL caps the loop.
	/// </summary>
	private void CheckLevelUp() {
		int lvl = App.my.user_info.Get_lvl ();
		int prev_lvl = lvl;
		int curr_exp = App.my.user_info.Get_exp ();
		int next_lvl = lvl;
		while (lvl < App.my.user_info.Get_MAX_LEVEL() && curr_exp >= App.db.Get<int> (DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, ++lvl)) {
			next_lvl ++;
		}
		// The level-up only shows when the server set is_levelup. The callback applies the new
		// level, redraws exp, clears the flag, and continues to CheckClearDungeon when the dialog
		// closes.
		if (App.my.dungeon.is_levelup == true) {
			App.acm.CheckAchieve (Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV, -1, 1, false);
			GameObject go_ani = App.prefab.InstantiatePrefab ("Motion/ani_level_up");
			Animan ani = go_ani.FGetComp<Animan> ();

			ani.PlayAnimation ("ani_level_up", false, false);		
			Animan.VoidFn vfn = delegate {
				App.sound.Play (Def.SOUND.se_levelup);
				Vector3 localPosition = ani.transform.localPosition;
				// Moves the animation to z -110 before the level-up dialog is pushed.
				localPosition.z = -110;
				ani.transform.localPosition = localPosition;
				DlgComp dlg = App.mdm.PushTouchScreen ("dlg_level_up", null, -40f);
				dlg.AddEvent (gameObject, "CheckClearDungeon");
				GoAniLevelUp levelUpAni = dlg.gameObject.FGetComp<GoAniLevelUp>();
				levelUpAni.Levelup(prev_lvl,next_lvl);
				App.my.ApplyLevelUp (next_lvl);
				update_exp ();
				App.my.dungeon.is_levelup = false;
			};
			ani.AddCallBack(vfn);
		} else {
			CheckClearDungeon ();
		}
	}

	/// <summary>
	/// Dungeon not cleared: show any boost notice, allow stepping again, and deal cards. Dungeon
	/// cleared: play the clear sequence.
	/// </summary>
	private void CheckClearDungeon() {
		
		if (App.my.dungeon.is_clear == false) {
			
			if (App.my.dungeon.boost_item.Count != 0) 
			{
				// boost_item is [type, value, time], with value scaled by 0.01 for display, e.g.
				// 150 becomes 1.5.
				List<object> item = App.my.dungeon.boost_item;
				Def.BOOST_ITEM_TYPE type = (Def.BOOST_ITEM_TYPE)item.Get<int>(0);
				float val = item.Get<int> (1) * 0.01f;
				int time = item.Get<int> (2);
				string type_info = null;
				switch (type) {
				case Def.BOOST_ITEM_TYPE.SILVER_BOOST:
					type_info = string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.BOOST_BUFF_SILVER), val);
					break;
				case Def.BOOST_ITEM_TYPE.EXP_BOOST:
					type_info = string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.BOOST_BUFF_EXP), val);
					break;
				case Def.BOOST_ITEM_TYPE.BOSS_DROP_BOOST:
					type_info = string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.BOOST_BUFF_BOSS_DROP), val);
					break;	
				}
				App.mdm.AuraConfirm (string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.LV_UP_DESC_PART_TIME_ITEM), type_info, time), -40f);
			}

			// Re-enables the bottom buttons, potions and gaze, which SelectCard blocked during the
			// step.
			App.my.dungeon.is_stepable = true;
		
			ShowExploreCards ();
		} else {
			ShowAniClearDungeon ();
		}
	}

	/// <summary>
	/// Re-arms can_select so the next FinishCardUp may schedule an auto pick.
	/// </summary>
	void ShowExploreCards()
	{
		can_select = true;
		card_effect.ShowExploreCard ();
	}



	/// <summary>
	/// Destroys the object passed to it.
	/// </summary>
	private void WriteFriendMailAniEnd(GameObject go) {
		Destroy (go);
	}

	/// <summary>
	/// Clear sequence: a container at z -50 holds the clear animation and a 2000 by 2000 modal at z
	/// 30. The background layers reset to the origin, and the animation's callback is
	/// OnAniDungeonCleared.
	/// </summary>
	private void ShowAniClearDungeon() {
		App.sound.Play (Def.SOUND.se_story_clear);
		btn_exit.SetActiveR(false);
		ani_container = new GameObject ("ani_container");
		gameObject.AddChild (ani_container);
		ani_container.transform.localPosition = Vector3.forward * -50f;
		GameObject go_ani = App.prefab.InstantiatePrefab ("Motion/ani_dungeon_clear");
		GameObject go_modal = App.prefab.InstantiatePrefab ("Panels/pnl_modal");
		ani_container.AddChild (go_ani);
		ani_container.AddChild (go_modal);
		go_modal.transform.localPosition = Vector3.forward * 30f;
		go_modal.transform.localScale = new Vector3 (2000, 2000, 0f);
		Animan ani = go_ani.AddComponent<Animan> ();
		ani.AddCallBack (gameObject, "OnAniDungeonCleared");
		ani.PlayAnimation ("ani_request_clear", false, false);	

		GameObject grp_bg = gameObject.GetGobj(new string[]{"pnl_mid/grp_bg"});
		grp_bg.transform.localPosition = Vector3.forward * -15f;
		grp_bg.GetGobj (new string[]{ "dspr_bg_dungeon_1" }).transform.localPosition = Vector3.zero;
		grp_bg.GetGobj (new string[]{ "dspr_bg_dungeon_2" }).transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// After the clear animation, a touch prompt appears and a tap on the enlarged container
	/// collider calls OnAniDungeonTouched.
	/// </summary>
	private void OnAniDungeonCleared() {

		GameObject go_touch = App.prefab.InstantiatePrefab ("Motion/ani_touch_screen");
		gameObject.AddChild (go_touch);
		go_touch.transform.localPosition = new Vector3 (0, -580, -20);
		ani_container.FGetComp<BoxCollider> ().size = new Vector3 (2000, 2000, 1);
		UIButtonMessage btn_msg = ani_container.FGetComp<UIButtonMessage> ();
		btn_msg.AddEvent (gameObject, "OnAniDungeonTouched");
		// When the condition holds, an extra select dialog is offered whose confirm calls
		// OpenReviewEventUrl.
		if (IsReviewEventCondition () == true) 
		{
			App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.REVIEW_EVENT_MSG),  OpenReviewEventUrl);		
		}
	}
	/// <summary>
	/// Without a first-clear reward it goes straight to the clear points or the retry prompt; with
	/// one, dlg_dungeon_clear shows first and its close continues the same way. The first key's
	/// value decides: 0 goes to CheckRetry, anything else to DlgClearPointConfirm, e.g. {"fm": 20}
	/// shows the fame confirm.
	/// </summary>
	private void OnAniDungeonTouched() {
		Destroy (ani_container);
		if (App.my.dungeon.clear_reward == null) {
			clear_point = App.my.dungeon.clear_point;
			if(clear_point == null || (clear_point != null && clear_point.Keys.Count == 0)) 
			{
				CheckRetry ();
			}
			else
			{
				string key = clear_point.Keys.First();
				int val = clear_point.Get<int>(key);
				if (val == 0) {
					CheckRetry ();
				} else
				{
					DlgClearPointConfirm ();
				}
			}
		} else {
			clear_point = App.my.dungeon.clear_point;
			if(clear_point == null || (clear_point != null && clear_point.Keys.Count == 0)) 
			{
				App.mdm.PushTouchScreen ("dlg_dungeon_clear", null, -40f).AddEvent (gameObject, "CheckRetry");
			}
			else
			{
				string key = clear_point.Keys.First();
				int val = clear_point.Get<int>(key);
				if (val == 0) {
					App.mdm.PushTouchScreen ("dlg_dungeon_clear", null, -40f).AddEvent (gameObject, "CheckRetry");
				} else
				{
					App.mdm.PushTouchScreen ("dlg_dungeon_clear", null, -40f).AddEvent (gameObject, "DlgClearPointConfirm");
				}
			}
			App.mdm.Peek ().FGetComp<DlgDungeonClear> ();
		}
	}

	/// <summary>
	/// Handles clear_point one entry per call. Each dialog's close calls this method again, and the
	/// first line pops the dialog that just closed. When nothing is left, CheckRetry runs.
	/// </summary>
	private void DlgClearPointConfirm() {
		App.mdm.Pop ();
		if(clear_point == null || (clear_point != null && clear_point.Keys.Count == 0)) 
		{
			CheckRetry ();
		} else {
			long u1 = 0;
			long u2 = 0;
			long u3 = 0;
			long u4 = 0;
			string key = "";
			// All "c_" keys are collected into one guild reward dialog, with missing ones sent as
			// 0. They are removed first so the next call skips them. Example: {"c_coin": 50, "fm":
			// 10} shows the guild dialog with c_coin 50, then the fame confirm, then the retry
			// prompt.
			if (clear_point.ContainsKey ("c_fm")) {
				u1 = clear_point.Get<long> ("c_fm");
				clear_point.Remove ("c_fm");
				key = "crew_point";
			}
			if (clear_point.ContainsKey ("c_coin")) {
				u2 = clear_point.Get<long> ("c_coin");
				clear_point.Remove ("c_coin");
				key = "crew_point";
			}
			if (clear_point.ContainsKey ("c_up")) {
				u3 = clear_point.Get<long> ("c_up");
				clear_point.Remove ("c_up");
				key = "crew_point";
			}
			if (clear_point.ContainsKey ("c_exp")) {
				u4 = clear_point.Get<long> ("c_exp");
				clear_point.Remove ("c_exp");
				key = "crew_point";
			}
			if (key == "crew_point") {
				Dictionary<string, object> dic = new Dictionary<string, object> ();
				dic.Add ("c_fm", u1);
				dic.Add ("c_coin", u2);
				dic.Add ("c_up", u3);
				dic.Add ("c_exp", u4);
				App.mdm.Push ("dlg_guild_dungeon_reward", dic, 0, null).AddOutEndEvent (delegate {
					DlgClearPointConfirm ();
				});
			} else {
				// Other keys are handled one at a time, first key first. "orp" and "fm" each show
				// a confirm that removes the key and calls this method again; a value of 0 ends in
				// CheckRetry.
				key = clear_point.Keys.First ();
				int val = clear_point.Get<int> (key);
				if (val == 0) {
					CheckRetry ();
				} else {
					switch (key) {
					case "orp":
						App.mdm.Confirm (string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OP_GET_FROM_DUNGEON), val), -40f).AddOutEndEvent (delegate {
							clear_point.Remove (key);
							DlgClearPointConfirm ();
						});
						break;
					case "fm":
						App.mdm.Confirm (string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CLAER_FAME_POINT_MSG), val), -40f).AddOutEndEvent (delegate {
							clear_point.Remove (key);
							DlgClearPointConfirm ();
						});
						break;
					}
				}
			}
		}
	}


	/// <summary>
	/// True only for dungeon_id 4, once cleared, while its admission record still has clear_count
	/// 0.
	/// </summary>
	private bool IsReviewEventCondition()
	{

		if (   (App.my.dungeon.dungeon_id == 4) 
			&& App.my.dungeon.is_clear 
			&& App.my.dungeon_admition_info.GetData_from_DunID(4).clear_count == 0 )
		{
			return true;
		}

		return false;

	}

	/// <summary>
	/// Clears the stored entry, leaves the dungeon, and asks for the dungeon list of this world
	/// map.
	/// </summary>
	public void Exit()
	{
		App.my.dungeon.ent_info = null;
		App.lp.ReqExitDun ();
		App.lp.ReqDungunList (App.my.dungeon.world_map_id, 0);
	}

	/// <summary>
	/// Offers a retry only when both server time readings fall on the same day and the type is not
	/// DARK_ROOT, CREW or CRACK; otherwise it exits. Yes re-enters through CheckEnterDungeon and no
	/// calls Exit.
	/// </summary>
	void CheckRetry()
	{
		DateTime st1 = App.clock.GetServerLocalTime();
		DateTime st2 = App.clock.GetServerLocalTime(App.clock.GetSyncUtcTime());
		if(st1.Day == st2.Day && App.my.dungeon.dun_type != DUNGEON.DUN_TYPE.DARK_ROOT && App.my.dungeon.dun_type != DUNGEON.DUN_TYPE.CREW && App.my.dungeon.dun_type != DUNGEON.DUN_TYPE.CRACK)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_RETRY_NOTICE), CheckEnterDungeon,true,Exit);
		} else 
		{
			Exit ();
		}
	}

	/// <summary>
	/// Closes the prompt and sends the reward request.
	/// </summary>
	private void OpenReviewEventUrl() {
		App.mdm.Pop ();
		App.lp.ReqReviewReward ();
	}

	/// <summary>
	/// Checks entry conditions in order, stopping at the first failure: level, admission count,
	/// energy, card cap, then the card warning. When obj is true (is_cancel), each failure message
	/// ends in Exit, so the player leaves the cleared screen.
	/// </summary>
	public void CheckEnterDungeon(object obj) {
		bool is_cancel = false;
		if (obj != null) {
			is_cancel = (bool)obj;
		}
		ItmDungeon ent_info = App.my.dungeon.ent_info;
		int maxownCardCnt = App.my.user_info.GetMaxOwnCardCnt ();
		int cardCnt = App.my.GetCardCountWithoutTrade ();

		if (ent_info.CheckLimitedlvl (App.my.user_info.Get_lvl ())) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL), -40f);
		} else if (ent_info.admission_cnt_limit != 0 && ent_info.cur_admission_cnt >= ent_info.admission_cnt_limit && App.my.dungeon.occupied_dungeon == false) {
			if (ent_info.dun_type == DUN_TYPE.CRACK && !App.sv.CheckControlFlag (Def.CONTROL_FLAG.CRACK_DUNGEON_RETRY)) {
				if (is_cancel) {
					App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), gameObject, "Exit");
				} else {
					App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40f);
				}
			} else {
				if (is_cancel) {
					App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT), gameObject, "Exit");
				} else {
					App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT), -40f);
				}
			}
		} else if (App.my.energy_info.GetCurrEnerge () < ent_info.energy) {

			if (is_cancel) {
				DlgBuyEnergy dlg = App.mdm.PushComp<DlgBuyEnergy> ("dlg_select_yuki", null, -40f);
				dlg.SetCancelFunc (Exit);
			} else {
				App.mdm.PushComp<DlgBuyEnergy> ("dlg_select_yuki", null, -40f);
			}
		} else if (cardCnt >= maxownCardCnt) {
			if (is_cancel) {
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT), gameObject, "Exit");
			} else {
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT), -40f);
			}
		} else if (cardCnt >= maxownCardCnt - 10 && App.my.dungeon.occupied_dungeon == false) {
			if (is_cancel) {
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT), gameObject, "Exit");
			} else {
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT), -40f);
			}
		} else {
			// If the first clear point is non-zero "orp" and the wallet already holds at least
			// 30000, the player must confirm before EnterDungeon runs.
			if(ent_info.clear_point != null && ent_info.clear_point.Keys.Count != 0) 
			{
				string key = ent_info.clear_point.Keys.First();
				int val = ent_info.clear_point.Get<int>(key);
				if (key.Equals ("orp") && val != 0 && App.my.wallet_info.Get_op () >= 30000) {
					if (is_cancel) {
						App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OP_FULL), EnterDungeon, ent_info, Exit);
					} else {
						App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OP_FULL), EnterDungeon, ent_info,null);
					}
				} else 
				{
					EnterDungeon (ent_info);
				}
			} else {
				EnterDungeon (ent_info);
			}
		}
	}

	/// <summary>
	/// Same point check as the end of CheckEnterDungeon, after closing all dialogs; obj must be an
	/// ItmDungeon.
	/// </summary>
	private void CheckOptionPoint(object obj) {
		App.mdm.PopAll ();
		ItmDungeon data = obj as ItmDungeon;
		if(data.clear_point != null && data.clear_point.Keys.Count != 0) 
		{
			string key = data.clear_point.Keys.First();
			int val = data.clear_point.Get<int>(key);
			if (key.Equals ("orp") && val != 0 && App.my.wallet_info.Get_op () >= 30000) {
				App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OP_FULL),EnterDungeon, data,null);
			} else 
			{
				EnterDungeon (data);
			}
		} else 
		{
			EnterDungeon (data);
		}
	}

	/// <summary>
	/// Builds world_map_info as [id, area, length, world_id from DUNGEON_DATA, 1]. It exits the
	/// current dungeon before requesting entry, and passes the item's silver as the upper-limit
	/// parameter.
	/// </summary>
	private void EnterDungeon(object obj) {
		ItmDungeon ent_info = obj as ItmDungeon;
		int _d_id = ent_info.id;
		int use_fp = ent_info.fp;
		int use_coin = ent_info.coin;
		int ent_energy = ent_info.energy;
		int _area_id = ent_info.area_id;
		int _length = ent_info.length;
		int param_enter_upper_limit_checked = ent_info.silver;

		int _world_id = 1;
	
		List<object> world_map_info = new List<object> () {
			_d_id,
			_area_id,
			_length,
			App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA,DATA_DB.DUNGEON_DATA.world_id, _d_id),
			_world_id
		};
		this.ent_info = ent_info;
		App.lp.ReqExitDun ();
		App.lp.ReqEntDun (_d_id, use_fp, use_coin,ent_energy,param_enter_upper_limit_checked, world_map_info, 0);
		App.mdm.PopAll ();
	}

	/// <summary>
	/// Party slot clicks are disabled while cards settle. In auto mode with a fresh display, a pick
	/// follows after 0.65 s; otherwise clicks are re-enabled. can_select is then cleared.
	/// </summary>
	private void FinishCardUp()
	{
		Array.ForEach(party_view, itm => itm.m_enable_click = false);
		if(App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE && can_select)
		{
			StartCoroutine (waitSecounds (0.65f));
		}
		else
		{
			Array.ForEach(party_view, itm => itm.m_enable_click = true);
		}
		can_select = false;
	}

	/// <summary>
	/// AutoSelectCard checks auto_progress again, so a cancel during the wait stops the pick.
	/// </summary>
	IEnumerator waitSecounds(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		AutoSelectCard();
	}

	/// <summary>
	/// A pending jump is refreshed once here and cleared. is_stepable stays false, which blocks the
	/// buttons until CheckClearDungeon sets it again.
	/// </summary>
	private void SelectCard()
	{
		if (App.my.dungeon.is_jump) 
		{
			UpdateDungeon();
			App.my.dungeon.is_jump = false;
		}
		
		App.my.dungeon.is_stepable = false;
		foreach (GoGrpBattleCardParty card in party_view) 
		{
			card.m_enable_click = false;
		}
	}
	/// <summary>
	/// The JACKPOT bit is tested with &amp;, so it wins over step_type even when other bits are
	/// set.
	/// </summary>
	public void FinishExploreCard() {
		if((step_reward.jackpot_type & STEP_JACKPOT_TYPE.JACKPOT) != 0)
		{
			EvtJackPot();
		}
		else
		{
			switch (step_reward.step_type) {
				case DUNGEON_STEP_TYPE.BATTLE:
					EvtBattle();
					break;
				case DUNGEON_STEP_TYPE.BOSS_BATTLE:
					EvtBattleBoss();
				break;
				case DUNGEON_STEP_TYPE.FRIEND:
					EvtMeetFriend_Before();
					break;
				case DUNGEON_STEP_TYPE.DISCOVER: 
				case DUNGEON_STEP_TYPE.LOOTING:
					EvtLootingOrDiscovery(step_reward.drt);
					break;
				case DUNGEON_STEP_TYPE.NOTHING:
					EvtFruitless();
					break;
				case DUNGEON_STEP_TYPE.COP_BATTLE:
					CopBattlePropose();
					break;
				case DUNGEON_STEP_TYPE.PVP_BATTLE:
					EvtBattlePvp();
					break;
				case DUNGEON_STEP_TYPE.GUILD_PVP_SUHO:
					EvtBattleBoss(true);
					break;
				case DUNGEON_STEP_TYPE.GUILD_PVP_MEMBER:
					EvtBattlePvp(true);
					break;
				// Unknown step types deal fresh cards. The sound below plays for every branch.
				default:
					ShowExploreCards();	
					break;
			}
		}
		
		PlaySound(App.my.dungeon.step_reward);
	}
	

	/// <summary>
	/// Redraws every status widget from App.my; event coins only when the event is active.
	/// </summary>
	public void UpdateDungeonStatus() {
		update_exp ();
		UpdateProgress ();
		UpdateWatchPoint (App.my.dungeon.watch_point);
		UpdatePartyStatus ();
		InvalidatePotionLabel ();
		if (App.em.LootingEventCoinGet ()) {
			Update_event_coin ();
		}
	}

	private void UpdateProgress() {
		if (is_normal_dungeon) {
			int curr_p = App.my.dungeon.cur_p;
			int max_p = App.my.dungeon.max_p;
			// Progress is rounded to two decimals, e.g. 1 of 4 gives 0.25 and "25%". At cur_p 0 it
			// shows 0 without dividing.
			float progress = (curr_p == 0) ? 0 : (float)System.Math.Round ((float)curr_p / (float)max_p, 2);

			pgb_dungeon_progress.sliderValue = progress;
			lbl_progress.SetText (string.Format ("{0}%",(progress * 100)));
		} else {
			// DARK_ROOT shows distance instead, e.g. 120 becomes "120M".
			lbl_devil_dungeon_progress.SetText(string.Format("{0}M",App.my.dungeon.cur_meter));
		}
	}

	private void UpdateWatchPoint(int _watchpoint) {
		watchpoint = _watchpoint;
		// The gauge maps 0 to 100 onto 0 to 1, e.g. 45 becomes 0.45. At 100 or more, one particle
		// is spawned on the gaze button until EndWalking destroys it.
		pgb_gaze.sliderValue = (float)watchpoint/100f;
		if (watchpoint >= 100) {
			if (dungeon_full_charge == null) {
				dungeon_full_charge = App.prefab.InstantiatePrefab ("Particle_fx/dungeon_full_charge");
				gameObject.AddChild (dungeon_full_charge);
				dungeon_full_charge.transform.position = btn_gaze.gameObject.transform.position;
			} 

		}
	}

	/// <summary>
	/// uid 0 targets every filled slot; otherwise only the slot whose card has that carduid. One
	/// sound plays if any slot changed, and then all dialogs are closed.
	/// </summary>
	public void ApplyPotion(int uid) {
		bool isChanged = false; 		
		for (int i = 0; i < 6; i++) {
			if (party_view [i].GetBC () != null) {
				if (uid == 0 || uid == party_view [i].GetBC ().carduid) {
					party_view [i].ApplyPotion (false);
					isChanged = true; 
				}
			}
		}
		if (isChanged) {
			App.sound.Play (Def.SOUND.se_potion);	
		}
		App.mdm.PopAll ();
	}

	/// <summary>
	/// Same targeting as ApplyPotion, but calls the slot's ApplyPotion with true.
	/// </summary>
	public void ApplyPotion_Without_Death(int uid) {
		bool isChanged = false; 		
		for (int i = 0; i < 6; i++) {
			if (party_view [i].GetBC () != null) {
				if (uid == 0 || uid == party_view [i].GetBC ().carduid) {
					party_view [i].ApplyPotion (true);
					isChanged = true;
				}
			}
		}
		if (isChanged) {
			App.sound.Play (Def.SOUND.se_potion);	
		}
		App.mdm.PopAll ();
	}


	/// <summary>
	/// Uses the step's kind_amount for each card's kind: positive heals, negative damages, zero
	/// changes nothing. Dialogs stay open.
	/// </summary>
	public void ApplyKindPotion (int uid)
	{
		bool isChanged = false;
		for (int i = 0; i < 6; i++) 
		{
			if (party_view [i].GetBC () != null) 
			{
				if (uid == 0 || uid == party_view [i].GetBC ().carduid) 
				{
					BattleCard card = party_view [i].GetBC ();
					int hp = step_reward.kind_amount [(int)card.kind];
					if (0 < hp) 
					{
						party_view [i].ApplyPotion (true);
						isChanged = true;
					} 
					else if( 0 > hp) 
					{
						party_view [i].ApplyDamage ();
						isChanged = true;
					}
				}
			}
		}
		if (isChanged) 
		{
			App.sound.Play (Def.SOUND.se_potion);	
		}
	}

	/// <summary>
	/// Every filled slot changes: cards at or above the rank are healed and lower ranks take
	/// damage.
	/// </summary>
	public void ApplyRankPotion(int rank) 
	{
		bool isChanged = false; 		
		for (int i = 0; i < 6; i++) 
		{
			if (party_view [i].GetBC () != null) 
			{
				BattleCard card = party_view [i].GetBC ();
				int card_rank = card.rank;
				if (card_rank >= rank) 
				{
				party_view [i].ApplyPotion (true);
				isChanged = true;
				} 
				else 
				{
					party_view [i].ApplyDamage ();
					isChanged = true;
				}
			}
		}
		if (isChanged) {
			App.sound.Play (Def.SOUND.se_potion);	
		}
	}

	/// <summary>
	/// False as soon as a filled, living slot is not at full HP; empty slots and dead cards are
	/// ignored.
	/// </summary>
	public bool Check_Party_Hp_Full() {
		for (var i = 0; i < 6; i++) {
			if (party_view[i].GetBC() != null && !party_view[i].GetBC().isDeath && !party_view[i].Check_Hp_Full() && !party_view[i].GetBC().isDeath) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Fills slots in party order starting at slot 0; slots past the party's length keep their old
	/// card.
	/// </summary>
	public void UpdatePartyStatus() {
		DebugEmptyLogger.Log ("UpdatePartyStatus");
		List<BattleCard> party = App.my.GetPartyBattleCards ();
		int i = 0;
		party.ForEach(bc => party_view[i++].UpdateCard(bc));
	}
	/// <summary>
	/// The bottom buttons share the same guards: blocked during a step and while auto mode is on.
	/// </summary>
	private void OnBtnExit()
	{
		if (App.my.dungeon.is_stepable == false) {
			return;
		}

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}
		App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.QUESTION_DUNGEON_END), Exit);
	}
	private void OnBtnMissionView()
	{
		if (App.my.dungeon.is_stepable == false) {
			return;
		}

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}
		ShowMissionDlg ();
	}
	private void OnBtnPreView()
	{
		if (App.my.dungeon.is_stepable == false) {
			return;
		}


		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}

		// Only one preview per step is allowed.
		if (this.use_card_view) 
		{
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ALREADY_USED_ITEM), -40f);
		}
		else App.mdm.PushComp<DlgCardPreView> ("dlg_retry", null, -40f);
	}
	/// <summary>
	/// True only in a DARK_ROOT dungeon with a non-zero id, at its last position.
	/// </summary>
	private bool EnableUseViewItem()
	{
		DUNGEON.Dungeon dungeon = App.my.dungeon;
		if (dungeon == null) {
			return false;
		}
		bool is_last_p = dungeon.cur_p == App.my.dungeon.max_p;
		bool invalidDun = dungeon.dungeon_id == 0;
		bool isDarkness = App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.DARK_ROOT;

		return !invalidDun && is_last_p && isDarkness;
	}

	/// <summary>
	/// Marks the mission as seen before showing it, so CheckMissionDlg does not repeat it.
	/// Resultcell clears the mark when the mission first completes, so the dialog shows again.
	/// </summary>
	private DlgComp ShowMissionDlg() {
		App.my.dungeon.mission.is_checked = true;
		DlgComp dlg = App.mdm.PushTouchScreen ("dlg_dungeon_mission", null, -40f);
		dlg.gameObject.FGetComp<DlgDungeonMission> ().UpdateDungeonMission (App.my.dungeon);
		return dlg;
	}

	/// <summary>
	/// The potion dialog receives the item type and the current count.
	/// </summary>
	private void OnPotion() {
		if (App.my.dungeon.is_stepable == false) {
			return;
		}

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}
		Dictionary<string, object> dic = new Dictionary<string, object> ();
		dic.Add ("type", Def.ITEM_ID._HEALTH_POTION);
		dic.Add ("potion", App.my.item_info.Get_item_count(Def.ITEM_ID._HEALTH_POTION));
		App.mdm.PushComp<DlgPotion> ("dlg_select_yuki", dic, -40f);
	}
	private void OnPartyPotion() {
		if (App.my.dungeon.is_stepable == false) {
			return;
		}

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}

		Dictionary<string, object> dic = new Dictionary<string, object> ();
		dic.Add ("type", Def.ITEM_ID._P_HEALTH_POTION);
		dic.Add ("potion", App.my.item_info.Get_item_count(Def.ITEM_ID._P_HEALTH_POTION));
		App.mdm.PushComp<DlgPotion> ("dlg_select_yuki", dic, -40f);
	}
	private void OnGaze() {

		if (App.my.dungeon.is_stepable == false) {
			return;
		}

		if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) {
			return;
		}

		// The gaze purchase is blocked once the explorer's gauge is full, and also after a
		// preview.
		if (App.my.dungeon.explorer.watchpoint >= 100) {
			return;
		}

		if (this.use_card_view) 
		{
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANNOT_USE_DEMONPERFUME), -40f);
		}
		else App.mdm.PushComp<DlgPurchageGaze> ("dlg_select_yuki", null, -40f);

	}

	private void PlaySound(StepReward sr) {
		Def.SOUND se = GetSoundStr(sr);
		App.sound.Play(se);
	}

	/// <summary>
	/// Looting and discovery choose a sound from their sub-type; friend and nothing have fixed
	/// sounds, and any other step is silent.
	/// </summary>
	private Def.SOUND GetSoundStr(StepReward sr) {
		switch (sr.step_type) {
		case DUNGEON.DUNGEON_STEP_TYPE.FRIEND: return Def.SOUND.se_meet_friend;
		case DUNGEON.DUNGEON_STEP_TYPE.LOOTING: return GetSoundStr(sr.lrt);
		case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER: return GetSoundStr(sr.drt);
		case DUNGEON.DUNGEON_STEP_TYPE.NOTHING: return Def.SOUND.se_nothing;
		}
		return Def.SOUND.se_none;
	}

	/// <summary>
	/// Movement, watch-point and the various heal discoveries map to three sounds; other types are
	/// silent.
	/// </summary>
	private Def.SOUND GetSoundStr(Def.DISCOVERY_TYPE dt) {
		switch (dt) {
		case Def.DISCOVERY_TYPE.pos:  return Def.SOUND.se_run;
		case Def.DISCOVERY_TYPE.watchpoint: case Def.DISCOVERY_TYPE.watchpoint_max: return Def.SOUND.se_point;
		
		case Def.DISCOVERY_TYPE.hp_heal_without_death:
		case Def.DISCOVERY_TYPE.hp_heal_all: case Def.DISCOVERY_TYPE.hp_heal_all_max:
		case Def.DISCOVERY_TYPE.hp_by_kind_outer:case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
		case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
			return Def.SOUND.se_recovery;
		}
		return Def.SOUND.se_none;
	}

	private Def.SOUND GetSoundStr(Def.LOOTING_TYPE lt) {
		switch (lt) {
		case Def.LOOTING_TYPE.card: return Def.SOUND.se_none;
		case Def.LOOTING_TYPE.coin: return Def.SOUND.se_coinbag;
		case Def.LOOTING_TYPE.user_exp: return Def.SOUND.se_book;
		case Def.LOOTING_TYPE.event_coin: return Def.SOUND.se_coinbag;		
		}
		return Def.SOUND.se_none;
	}

	/// <summary>
	/// Applies a cell result in this order: wallet, mission, clear and level-up flags, boost
	/// notice, clear points, first-clear reward, party updates. Then it either pushes a battle
	/// result panel or, for non-battle steps, applies heals and reruns the check chain.
	/// </summary>
	public void Resultcell(Dictionary<string,object> dic) { 
		Dictionary<string,object> wallet = dic.Get<Dictionary<string,object>>("wallet");
		if (wallet != null) {
			App.my.SetWallet (wallet);
		}

		bool missionclear = dic.Get<bool>("missionclear");
		// Only a newly cleared mission resets is_checked, so the mission dialog shows again in the
		// next CheckingProcess.
		if (App.my.dungeon.mission.is_clear == false && missionclear == true) {
			App.my.dungeon.mission.is_clear = true;
			App.my.dungeon.mission.is_checked = false;
		}
		bool clear = dic.Get<bool> ("clear");
		App.my.dungeon.is_clear = clear;
		App.my.dungeon.is_levelup = dic.Get<bool> ("levelup");
		App.my.dungeon.boost_item = dic.Get<List<object>>("boost_item");
		// Clear points are stored only on a clear, for OnAniDungeonTouched to use.
		if (clear == true) {
			App.acm.CheckAchieve (Def.ACHIEVE_CLEAR_TYPE.DUNGEON_CLEAR, App.my.dungeon.dungeon_id, 1, false);
			App.acm.CheckAchieve (Def.ACHIEVE_CLEAR_TYPE.RANDOM_DUNGEON_CLEAR, -1, 1, false);
			Dictionary<string,object> _clear_point = dic.Get<Dictionary<string,object>>("clear_point");
			App.my.dungeon.clear_point = _clear_point;
		}

		// clear_reward is non-null only on a first clear; OnAniDungeonTouched uses that to decide
		// whether to show dlg_dungeon_clear.
		bool first_clear = dic.Get<bool>("first_clear");
		if (first_clear == true) {
			List<object> reward = dic.Get<List<object>> ("clear_reward");
			App.my.dungeon.clear_reward = reward;
		} else {
			App.my.dungeon.clear_reward = null;
		}
		//내 파티정보를 변경시킨다 card_uid정보로 hp, xp를 업데이트
		List<object> party_info =  dic.Get<List<object>>("src_party");
		if (party_info != null) {
			foreach (object obj in party_info) {
				List<object> info_item = obj as List<object>;
				int idx = 0;
				// Each src_party entry is [carduid, hp, xp, lvl, hp_max, xp_max], read in that
				// order.
				int carduid = info_item.Get<int>(idx++);
				int hp = info_item.Get<int>(idx++);
				int xp = info_item.Get<int>(idx++);
				int lvl = info_item.Get<int>(idx++);
				int hp_max = info_item.Get<int>(idx++);
				int xp_max = info_item.Get<int>(idx++);
				App.my.UpdatePartyCard (carduid, hp, xp, lvl, hp_max, xp_max);
			}
		}

		switch (App.my.dungeon.step_reward.brt) {
		case Def.BATTLE_TYPE.NORMAL:
		case Def.BATTLE_TYPE.RARE:
		case Def.BATTLE_TYPE.DPVP:
		case Def.BATTLE_TYPE.GUILD_PVP_MEMBER:
			Dictionary<string, object> dic_1 = new Dictionary<string, object> () {
				{ Def.UI_ARGUMENT.battle_mode, Def.BATTLE_MODE.BATTLE },
				{ Def.UI_ARGUMENT.battle_type, App.my.dungeon.step_reward.brt },
				{ Def.UI_ARGUMENT.dungeon_id, App.my.dungeon.dungeon_id },
				{ "is_win", is_win }
			};
			App.sm.Push ("pnl_battle_normal", dic_1);
			break;
		case Def.BATTLE_TYPE.BOSS:
			Dictionary<string, object> dic_2 = new Dictionary<string, object> () {
				{ Def.UI_ARGUMENT.battle_mode, Def.BATTLE_MODE.BATTLE },
				{ Def.UI_ARGUMENT.dungeon_id, App.my.dungeon.dungeon_id },
				{ "is_win", is_win }
			};
			App.sm.Push ("pnl_battle_boss", dic_2);
			break;

		case Def.BATTLE_TYPE.RAID:
			Dictionary<string, object> dic_3 = new Dictionary<string, object> () {
				{ Def.UI_ARGUMENT.battle_mode, Def.BATTLE_MODE.BATTLE },
				{ Def.UI_ARGUMENT.dungeon_id, App.my.dungeon.dungeon_id },
				{ "is_win", is_win }
			};
			App.sm.Push ("pnl_battle_raid_boss", dic_3);
			break;

		// SUHO passes the hit count and total damage from this battle, with the other piece fields
		// set to 0.
		case Def.BATTLE_TYPE.GUILD_PVP_SUHO:
			Dictionary<string, object> dic_4 = new Dictionary<string, object> () {
				{ Def.UI_ARGUMENT.battle_mode, Def.BATTLE_MODE.BATTLE },
				{ Def.UI_ARGUMENT.dungeon_id, App.my.dungeon.dungeon_id },
				{ "hit", 0 },
				{ "all_hits", App.my.dungeon.battle_logic.GetHitCount()},
				{ "total_damage", App.my.dungeon.battle_logic.GetTotalDamge()},
				{ "piece_id", 0 },
				{ "event_raid_reward", 0 },
				{ "complete_piece", 0 },
				{ "is_win", is_win }
			};
			App.sm.Push ("pnl_battle_raid_boss_big", dic_4);
			break;	
		// Non-battle steps apply their heal here, then redraw and restart the check chain, which
		// deals the next cards.
		case Def.BATTLE_TYPE.NONE:
			if (App.my.dungeon.step_reward.drt != Def.DISCOVERY_TYPE.none) {
				if(App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_heal_all || App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_heal_all_max)
				{
					ApplyPotion(0);	
				}else if( App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_heal_without_death)
				{
					ApplyPotion_Without_Death(0);	
				}	
				else if( App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_outer || App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_heaven || App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_devildom)
				{
					ApplyKindPotion(0);
				}	
				else if( App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_chaos)
				{
					// The threshold rank is the first key of rank_heal_info.
					ApplyRankPotion(App.my.dungeon.step_reward.rank_heal_info.First().Key);		
				}
			}
			UpdateDungeon();
			CheckingProcess ();
			break;
		}
		App.my.InvalidateInfoPanel ();	// 변경된 정보를 보여줌.
	}
}
