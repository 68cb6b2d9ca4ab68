/*
 * Drives the scripted party-edit screen of the tutorial. It fills the card slots, labels and party
 * stats with fixed demo values, then leads the player through one card swap by moving a highlight
 * effect and re-pointing buttons step by step. Awake runs InitComponent, which points the ordinary
 * buttons at TutorialConfirm and shows the first demo deck. ButtonActive then arms card 2,
 * OnFocusCard opens the card action panel, and OnSelectCard plays the exit animation and loads the
 * card list panel through CoDelay. PartyChange, OnSelectDecition, ConfirmEnd and BackBtnActive
 * finish the flow, sharing the eff highlight and the modal object, while three flags let the
 * focus, swap and decision steps run at most once each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiTutoEditParty : MonoBehaviour
{
	/// <summary>
	/// Tutorial highlight effect. ButtonActive and PartyChange each create one, and OnSelectCard
	/// destroys it. Later steps hide, show or move it, so BackBtnActive relies on PartyChange
	/// having created it again.
	/// </summary>
	private GameObject	eff;
	/// <summary>
	/// Created by ConfirmEnd and destroyed by BackBtnActive.
	/// </summary>
	private GameObject	modal;

	/// <summary>
	/// One-shot guards for OnSelectCard, OnFocusCard and OnSelectDecition. Once a flag is set, its
	/// handler returns at once, so repeated taps cannot replay that step. Nothing in this class
	/// resets them.
	/// </summary>
	private bool	card_select;
	private bool	focus;
	private bool	on_decition;

	/// <summary>
	/// The six party slots, index 0 to 5 for card_1 to card_6. Index 1 is the slot the tutorial
	/// swaps.
	/// </summary>
	private List<GoCard>	edit_party_infos;

	// 카드 리더설정, 삭제, 빼기 버튼
	private EUIImageButton btn_auto_edit;

	// 덱 합성, 악마 버튼
	private EUIImageButton btn_merge_devil;

	// 결정 버튼
	private EUIImageButton btn_decision;

	// 뒤로가기 버튼
	private EUIImageButton btn_back;

	// 덱 버튼들
	private EUIImageButton btn_deck_1;
	private EUIImageButton btn_deck_2;
	private EUIImageButton btn_deck_3;
	private EUIImageButton btn_deck_4;
	private EUIImageButton btn_deck_5;

	// 도움말 버튼들
	private EUIImageButton btn_help;

	// 순위 표시 이미지
	private UISprite	dspr_rank;

	private void Awake()
	{
		// Building the slots in Awake means edit_party_infos is filled before Start runs.
		InitComponent();
	}

	// 컴포넌트를 초기화 시킴
	private void InitComponent()
	{
		dspr_rank = this.FGetComp <UISprite>("pnl_mid/pnl_party_info/grp_party_info/dspr_rank");

		// Hides the lock icons on all five deck buttons and the selection marks of decks 2 to 5,
		// so deck 1 looks like the open, chosen deck.
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_1/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_2/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_3/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_4/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_5/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_2").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_3").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_4").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_5").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_lock").SetActiveR(false);

		// The deck, help and bottom buttons all go to TutorialConfirm, which only shows a prompt,
		// so they cannot move the tutorial on. Later steps re-point selected buttons.
		btn_deck_1.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_1", "TutorialConfirm");
		btn_deck_2.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_2", "TutorialConfirm");
		btn_deck_3.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_3", "TutorialConfirm");
		btn_deck_4.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_4", "TutorialConfirm");
		btn_deck_5.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_5", "TutorialConfirm");
		btn_help.AddEvent(this, "pnl_mid/pnl_party_info/btn_help", "TutorialConfirm");
		btn_auto_edit.AddEvent(this, "pnl_bottom/grp_button/btn_auto_edit", "TutorialConfirm");
		btn_merge_devil.AddEvent(this, "pnl_bottom/grp_button/btn_merge_devil", "TutorialConfirm");
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		this.FGetComp<UILabel>("pnl_mid/pnl_card_select_action/btn_change_btn_1/lbl_change_option_1").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.REPLACE_LEADER));

		edit_party_infos = new List<GoCard>();

		// i runs from 1 to 6 to match the card_1 to card_6 names. Each slot is stored at i - 1 and
		// hidden until a SettingCard method fills it.
		for (int i = 1; i <= 6; i++)
		{
			edit_party_infos.Add(this.FGetComp<GoCard>("pnl_mid/grp_top/grp_card/card_" + i + "/grp_card"));
			edit_party_infos[i - 1].gameObject.SetActiveR(false);
		}

		// The card action panel stays hidden until OnFocusCard.
		this.GetComp<UIPanel>("pnl_mid/pnl_card_select_action").SetActiveR(false);
		SettingCard_first();
	}

	/// <summary>
	/// Handler for every button the tutorial does not want pressed yet. It only shows a localized
	/// confirm prompt and changes no state.
	/// </summary>
	private void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}

	private void Start()
	{
		// 순위 이미지 다시 설정
		AppTools.ChangeUISpriteAtlas(dspr_rank, "Gstar/text_image/text_party_rank_image_text", "text_image_rank_d");
	}

	/// <summary>
	/// Begins the interactive part. Card 2 is sent to OnFocusCard, and a new tutorial effect is
	/// attached to this object at a fixed local position.
	/// </summary>
	public void ButtonActive()
	{
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_top/grp_card/card_2").AddEvent(gameObject, "OnFocusCard");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject.AddChild(eff);
		eff.transform.localPosition = new Vector3(-162, 199, -30);
	}

	// 초기화 작업에 쓰이는 첫 화면에 보여질 카드
	private void SettingCard_first()
	{
		// Slots 0 and 1 get the same demo cards in every region. Slot 1's card is shown again in
		// the detail view by OnFocusCard.
		edit_party_infos[0].SetCard(new Card(0, 198, 21750, 2255, 0, 6295, new int[] { 15, 73, 38 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[1].SetCard(new Card(0, 3, 1125, 805, 0, 1635, new int[] { 8, 19, 10 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);

		// Japan and Taiwan get a different set of cards for slots 2 to 4. The first int array of
		// each of these slots is the same in both branches.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			edit_party_infos[2].SetCard(new Card(0, 39, 1125, 955, 0, 1785, new int[] { 4, 12, 14 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
			edit_party_infos[3].SetCard(new Card(0, 57, 1125, 980, 15, 1635, new int[] { 8, 37, 20 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
			edit_party_infos[4].SetCard(new Card(0, 96, 2250, 1640, 0, 2510, new int[] { 4, 25, 27 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		}
		else
		{
			edit_party_infos[2].SetCard(new Card(0, 6, 1125, 905, 0, 1435, new int[] { 4, 12, 14 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
			edit_party_infos[3].SetCard(new Card(0, 9, 1125, 780, 35, 1435, new int[] { 8, 37, 20 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
			edit_party_infos[4].SetCard(new Card(0, 18, 1125, 930, 35, 1385, new int[] { 4, 25, 27 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		}

		// Five cards are shown and slot 5 stays hidden.
		edit_party_infos[0].gameObject.SetActiveR(true);
		edit_party_infos[1].gameObject.SetActiveR(true);
		edit_party_infos[2].gameObject.SetActiveR(true);
		edit_party_infos[3].gameObject.SetActiveR(true);
		edit_party_infos[4].gameObject.SetActiveR(true);
		edit_party_infos[5].gameObject.SetActiveR(false);

		// 카드들의 Focus를 꺼줌
		for (int i = 1; i <= 6; i++)
		{
			this.GetGobj("pnl_mid/grp_top/grp_card/card_" + i + "/grp_card/card_selected").SetActiveR(false);
		}

		// PP를 설정
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_total").SetText("/70");
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now").SetText("60");

		// 파티 파워 설정
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_ap").SetText("5675");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_dp").SetText("35");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_hp").SetText("12185");
	}

	// Deck 2번 버튼을 눌렀을 경우 설정되어 질 덱을 다시 설정해 줌
	public void SettingCard_second()
	{
		// Unlike SettingCard_first, this fills and shows all six slots, setting each card before
		// its slot is activated.
		edit_party_infos[0].SetCard(new Card(0, 332, 200, 5325, 0, 14264, new int[] { 33, 98, 83 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[0].gameObject.SetActiveR(true);
		edit_party_infos[1].SetCard(new Card(0, 356, 100, 5590, 290, 12464, new int[] { 24, 116, 87 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[1].gameObject.SetActiveR(true);
		edit_party_infos[2].SetCard(new Card(0, 367, 100, 5940, 435, 9727, new int[] { 11, 47, 94 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[2].gameObject.SetActiveR(true);
		edit_party_infos[3].SetCard(new Card(0, 406, 100, 4330, 705, 7375, new int[] { 79, 66, 50 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[3].gameObject.SetActiveR(true);
		edit_party_infos[4].SetCard(new Card(0, 233, 100, 4545, 385, 8504, new int[] { 30, 40, 105 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[4].gameObject.SetActiveR(true);
		edit_party_infos[5].SetCard(new Card(0, 424, 100, 4925, 1135, 9865, new int[] { 65, 49, 110 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._battle_image, false);
		edit_party_infos[5].gameObject.SetActiveR(true);

		// 카드들의 Focus를 꺼줌
		for (int i = 1; i <= 6; i++)
		{
			this.GetGobj("pnl_mid/grp_top/grp_card/card_" + i + "/grp_card/card_selected").SetActiveR(false);
		}

		// PP를 설정
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_total").SetText("/30");
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now").SetText("28");
	}

	private void OnFocusCard()
	{
		if (focus == true)
			return;

		focus = true;

		// Moves the effect to a new fixed position for the card action step.
		eff.transform.localPosition = new Vector3(50, -340, -60);

		// The party info panel and the card action panel swap visibility here, and PartyChange
		// swaps them back.
		this.GetComp<UIPanel>("pnl_mid/pnl_party_info").SetActiveR(false);
		this.GetComp<UIPanel>("pnl_mid/pnl_card_select_action").SetActiveR(true);

		this.GetGobj("pnl_mid/grp_top/grp_card/card_2/grp_card/card_selected").SetActiveR(true);

		// The detail card repeats slot 1's card values but uses the _card sprite subset instead of
		// _battle_image.
		this.FGetComp<GoCard>("pnl_mid/pnl_card_select_action/dlg_card_front").SetCard(new Card(0, 3, 1125, 805, 0, 1635, new int[] { 8, 19, 10 }, new int[] { 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S), Def.SPRITE_SUBSET._card, false);

		// 교체 버튼
		EUIImageButton btn_change_2 = null;
		// Only change button 2 moves the tutorial on, to OnSelectCard. Buttons 1, 3 and 4 go to
		// TutorialConfirm.
		btn_change_2.AddEvent(this, "pnl_mid/pnl_card_select_action/btn_change_btn_2", "OnSelectCard");

		// 리더 버튼
		EUIImageButton btn_change_1 = null;
		btn_change_1.AddEvent(this, "pnl_mid/pnl_card_select_action/btn_change_btn_1", "TutorialConfirm");

		// 삭제 버튼
		EUIImageButton btn_change_3 = null;
		btn_change_3.AddEvent(this, "pnl_mid/pnl_card_select_action/btn_change_btn_3", "TutorialConfirm");

		// 뻬기 버튼
		EUIImageButton btn_change_4 = null;
		btn_change_4.AddEvent(this, "pnl_mid/pnl_card_select_action/btn_change_btn_4", "TutorialConfirm");
	}

	private void OnSelectCard()
	{
		if (card_select == true)
			return;

		card_select = true;

		// The effect is destroyed, not hidden, so PartyChange must create a new one.
		Destroy(eff);
		// 카드들의 Focus를 꺼줌
		this.GetGobj("pnl_mid/grp_top/grp_card/card_2/grp_card/card_selected").SetActiveR(false);

		gameObject.FGetComp<UIPanelAlpha>();
		Animan			animan		= gameObject.FGetComp<Animan>();

		// The exit animation is started and CoDelay begins right after it; this method does not
		// wait for the animation.
		animan.PlayAnimation("dial_out", false);

		StartCoroutine(CoDelay());
	}

	private IEnumerator CoDelay()
	{
		// Atlases handed to the preload together with the panel name.
		List<string>	atlas_lst = new List<string>();

		atlas_lst.Add("207_card");
		atlas_lst.Add("15_card");
		atlas_lst.Add("33_card");

		// 카드 리스트 패널 로딩
		yield return StartCoroutine(GoScreenManager.Inst.TutorialPreLoading("pnl_own_card_list", atlas_lst));

		// req_pnl is read only after the preload coroutine above has completed.
		GameObject		go			= GoScreenManager.Inst.req_pnl;
		App.tr.t_res.Add(go);
		GuiTutoCardList4Swap	gtr			= go.FGetComp<GuiTutoCardList4Swap>();

		// The loaded card list panel is then prepared for the swap step through its two tutorial
		// calls.
		gtr.SetEditPartyCardImage();
		gtr.SelectButtonActive();
	}

	// 결정 버튼을 눌렀을 때
	private void OnSelectDecition()
	{
		if (on_decition == true)
			return;

		on_decition = true;

		// ConfirmEnd is named as the callback of the save prompt. The effect is hidden right away
		// and shown again by BackBtnActive.
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SAVE_PARTY), gameObject, "ConfirmEnd");
		eff.SetActiveR(false);
	}

	private void ConfirmEnd()
	{
		// Turns the tutorial setting off on GoRequestFuncMgr. Then it puts the spr_modal prefab
		// under this object at world z -20, where it stays until BackBtnActive destroys it.
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);

		modal				= App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent	= transform;
		modal.transform.position = new Vector3(0, 0, -20);
	}

	/// <summary>
	/// Needs eff from PartyChange and modal from ConfirmEnd. The back button now goes to OnBtnBack,
	/// while the decision button goes back to TutorialConfirm.
	/// </summary>
	public void BackBtnActive()
	{
		Destroy(modal);

		eff.SetActiveR(true);
		eff.transform.localPosition = new Vector3(273, -552, -30);

		// 뒤로가기
		EUIImageButton	btn_back		= null;
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

		// 결정
		EUIImageButton	btn_decision		= null;
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
	}

	private void OnBtnBack()
	{
		// Leaving the screen is handed to GoRequestFuncMgr.
		App.sm.PeekComp<GoRequestFuncMgr>().EditPartyBack();
	}

	/// <summary>
	/// Runs after the swap. It puts the new card in slot 1, raises PP to 70 and the party power,
	/// and returns to the party info panel. It also creates a fresh effect and sends the decision
	/// button to OnSelectDecition.
	/// </summary>
	public void PartyChange()
	{
		DebugEmptyLogger.Log("asd");

		// PP 설정
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now").SetText("70");

		// 리더 주인공으로 바꾸욤
		edit_party_infos[1].SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[] { 2, 49, 3 }, new int[] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._battle_image, false);

		// 파티 보여질 패널과 교체 보여질 패널을 바꿔 줌
		this.GetComp<UIPanel>("pnl_mid/pnl_party_info").SetActiveR(true);
		this.GetComp<UIPanel>("pnl_mid/pnl_card_select_action").SetActiveR(false);

		// 파티 파워 설정
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_ap").SetText("6470");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_dp").SetText("35");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_hp").SetText("13950");

		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		gameObject.AddChild(eff);
		eff.transform.localPosition = new Vector3(-268, -552, -30);

		EUIImageButton	btn_decision		= null;
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnSelectDecition");
	}
}
