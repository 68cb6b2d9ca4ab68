/*
 * Runs the scripted tutorial screens for the later battles, the gacha, party editing and card
 * merging. Each step puts a panel prefab into the shared `go` field, adds it to App.tr.t_res and
 * hands fixed tutorial data to a tutorial-specific GUI component, such as hand-built Card objects,
 * party HP values and dungeon settings. Steps chain through callbacks: Animan.AddCallBack after a
 * "dial_out" animation, GuiTutoResultWin.AddEvent lambdas, and method-name strings passed to
 * ExplorerExecute, CardGetPnl and BossBattleStartExecute. Methods named Tutorial_N set is_tutorial
 * true, and several screen-building or click handlers set it back to false. Because `go`, `modal`,
 * `temp` and `main_slide` are shared, each step relies on the one before it having left the right
 * object in them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GoRequestFuncMgr : MonoBehaviour
{
	/// <summary>
	/// 튜토리얼 첫번째 전투 끝나고 카드 리저본 시작.
	/// </summary>
	private void TutorialCardGetAniEnd2()
	{
		// Removes the panel the previous step left in `go` before the field is reused for the
		// result screen.
		if (go != null)
			Destroy(go);

		// Fixed tutorial drop card shown on this result screen; each reward step builds its own
		// Card with its own values.
		Card card = new Card(
				0,
				15,
				0,
				520,
				0,
				1220L,
				new int[3] { 04, 19, 49 },
				new int[4] { 0, 0, 0, 0 },
				Def.CARD_STATE.NORMAL,
				Def.POWER.D,
				null,
				null,
				null,
				Def.CARD_STATE_DETAIL.NONE,
				0U);

		// StartCoroutine runs PreLoading only up to its first yield, so InstantiatePrefab below
		// does not wait for preloading to finish.
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_battle_result_win"));
		//스크롤로 출력해야할 목록이 추가될 가능성 있으므로...
		go = App.prefab.InstantiatePrefab("Panels/pnl_battle_result_win");
		// Registered in App.tr.t_res like the other panels instantiated here.
		App.tr.t_res.Add(go);
		// These fixed values differ per battle: (475, 52, 0.52f) here, (250, 75, 0.75f) after the
		// second battle and (1500, 0, 0) after the boss.
		go.FGetComp<GuiTutoResultWin>().InvalidateTuto(200, 100, 475, 52, 0.52f, card);
		// When the result screen fires its event, TutorialResultCardGet2 destroys this panel and
		// moves on to the dungeon-clear screen.
		go.FGetComp<GuiTutoResultWin>().AddEvent(() =>
		{
			TutorialResultCardGet2();
		});
	}

	// 튜토리얼 드롭 카드가 결과창에만 등장
	private void TutorialResultCardGet2()
	{
		if (go != null)
			Destroy(go);

		// The same dungeon panel is shown after the boss in TutorialResultCardGet4, which passes 2
		// instead of 1.
		go = App.prefab.InstantiatePrefab("Panels/pnl_dungeon");
		App.tr.t_res.Add(go);
		go.FGetComp<ScRequestDungeon>().ShowAniClearDungeon(1);
	}

	// 던전 클리어
	public void TutorialDungeonClear()
	{
		UIPanelAlpha alpha = go.FGetComp<UIPanelAlpha>();
		Animan animan = go.FGetComp<Animan>();

		// The panel is not destroyed here; GoDestroy is registered to run once the "dial_out"
		// animation ends.
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(this.GoDestroy);
		
		// Restores the main slide to full opacity and unit scale so it becomes the visible screen
		// again.
		main_slide.FGetComp<UIPanelAlpha>().alpha = 1;
		main_slide.transform.localScale = Vector3.one;

		is_tutorial = false;
	}


	// 메인화면에서 유저가 가챠 버튼 누름
	private void Tutorial_22()
	{
		is_tutorial = true;

		// Opening the gacha is left to the button on the main slide; TutorialGachaShow builds the
		// screen afterwards.
		main_slide.FGetComp<GuiTutoMainSlide>().BtnGachaActive();
	}

	// 가챠 화면 출력
	public void TutorialGachaShow()
	{
		List<string> atlases = new List<string>();
		atlases.Add("Gstar/etc_image/etc_image");

		// Unlike the other panels here, this one is loaded through StartReqSwap with an explicit
		// atlas list.
		go = GoScreenManager.Inst.StartReqSwap("pnl_gacha", atlases);
		App.tr.t_res.Add(go);

		go.FGetComp<GuiTutoGacha>();

		// The modal sprite is parented to the panel, and its world z is then set to -20.
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		App.tr.t_res.Add(modal);
		modal.transform.parent = go.transform;
		modal.transform.position = new Vector3(0, 0, -20f);

		is_tutorial = false;
	}

	// 유저가 가챠 말풍선 누름
	private void Tutorial_23()
	{
		is_tutorial = true;

		// Removes the modal so that the button activated on the next line can be pressed.
		if (modal != null)
			Destroy(modal);

		go.FGetComp<GuiTutoGacha>().ButtonActive();
	}

	// 가챠 연출
	// 연출 시간동안 is_tutorial 을 true로 두고, 코루틴으로 일정 시간 후 false로 되돌림.
	private void Tutorial_56()
	{
		// Holds the sequence for the length of the effect; DelayEffect clears the flag after one
		// second. `temp` must hold the gacha animation object.
		is_tutorial = true;

		temp.FGetComp<GuiTutoGachaAni>().RankEffect();

		StartCoroutine(DelayEffect(1f));
	}

	/// <summary>
	/// Same pattern as Tutorial_56, using the rarity effect.
	/// </summary>
	private void Tutorial_57()
	{
		is_tutorial = true;

		temp.FGetComp<GuiTutoGachaAni>().RarityEffect();

		StartCoroutine(DelayEffect(1f));
	}

	/// <summary>
	/// Same pattern as Tutorial_56, using the power effect.
	/// </summary>
	private void Tutorial_58()
	{
		is_tutorial = true;

		temp.FGetComp<GuiTutoGachaAni>().PowerEffect();

		StartCoroutine(DelayEffect(1f));
	}

	/// <summary>
	/// Started at t = 0 with sec = 1f, this sets is_tutorial false about one second later in scaled
	/// game time.
	/// </summary>
	private IEnumerator DelayEffect(float sec)
	{
		yield return new WaitForSeconds(sec);

		is_tutorial = false;
	}

	// 가챠 연출이 끝나고 실행되는 함수라 등록된 callback 함수 실행.
	private void Tutorial_24()
	{
		is_tutorial = true;

		// DontRequireReceiver keeps SendMessage from raising an error if callback_obj has no
		// method named callback_func_str.
		callback_obj.SendMessage(callback_func_str, SendMessageOptions.DontRequireReceiver);
	}

	// 가챠 결과 화면에서 유저가 말풍선 누름
	public void ResultGachaClick()
	{
		main_slide.FGetComp<UIPanelAlpha>().alpha = 1f;
		main_slide.transform.localScale = Vector3.one;

		is_tutorial = false;
	}

	// 메인 화면에서 유저가 관리 버튼 누름
	private void Tutorial_25()
	{
		is_tutorial = true;

		main_slide.FGetComp<GuiTutoMainSlide>().MoveManagement2();
	}

	// 편성 버튼 강조
	private void Tutorial_26()
	{
		is_tutorial = true;

		main_slide.FGetComp<GuiTutoMainSlide>().BtnEditPartyActive();
	}

	// 편성 화면 출력
	public void TutorialEditShow()
	{
		// Same setup as TutorialGachaShow, but the panel is preloaded and instantiated directly
		// instead of being swapped in.
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_edit_party"));
		go = App.prefab.InstantiatePrefab("Panels/pnl_edit_party");
		App.tr.t_res.Add(go);

		go.FGetComp<GuiTutoEditParty>();

		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		App.tr.t_res.Add(modal);
		modal.transform.parent = go.transform;
		modal.transform.position = new Vector3(0, 0, -20f);

		is_tutorial = false;
	}

	// 유저가 편성 말풍선 누름
	private void Tutorial_27()
	{
		is_tutorial = true;

		if (modal != null)
			Destroy(modal);

		go.FGetComp<GuiTutoEditParty>().ButtonActive();
	}

	// 유저 편집 화면에서 카드 선택
	public void EditPartyCardSelect()
	{
		// Restores the edit panel itself rather than the main slide, and leaves is_tutorial as it
		// is.
		go.FGetComp<UIPanelAlpha>().alpha = 1f;
		go.transform.localScale = Vector3.one;

		go.FGetComp<GuiTutoEditParty>().PartyChange();
	}

	// 유저 편집 화면에서 카드 선택 후 뒤로가기 버튼 강조
	private void Tutorial_59()
	{
		is_tutorial = true;

		go.FGetComp<GuiTutoEditParty>().BackBtnActive();
	}

	// 유저 편집 화면 취소 눌렀을 때
	public void EditPartyBack()
	{
		// Leaving party editing destroys the edit panel and shows the main slide again.
		if (go != null)
			Destroy(go);

		main_slide.FGetComp<UIPanelAlpha>().alpha = 1f;
		main_slide.transform.localScale = Vector3.one;

		is_tutorial = false;
	}

	// 유저 메인 화면에서 소탕 버튼 누름
	private void Tutorial_28()
	{
		is_tutorial = true;
		main_slide.FGetComp<GuiTutoMainSlide>().MoveMainExplore3();
	}

	/// <summary>
	/// First cell of the second dungeon: a NOTHING step paying 25 exp and 25 coin. Each cell's
	/// TutorialSettingNext first argument becomes the next cell's TutorialSetting first argument
	/// (33, then 66).
	/// </summary>
	public void TutoExploreStart2()
	{
		StepReward st = new StepReward();
		st.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		st.goods.exp = 25;
		st.goods.coin = 25;

		// The string names the next step in the chain, which then sets up cell 2.
		ExplorerExecute(st, "Dungeon2Cell1End");

		// The party list is rebuilt for each cell, so changes made for one cell do not carry over.
		List<BattleCard> party = TutorialDungeon2Party();

		go.FGetComp<ScRequestDungeon>().TutorialPartySetting(party);
		go.FGetComp<ScRequestDungeon>().TutorialSetting(0, 475, 0, 0, 0);
		go.FGetComp<ScRequestDungeon>().TutorialSettingNext(33, 450, 0);
	}

	/// <summary>
	/// Second cell: a normal battle whose end leads to Dungeon2Cell2End.
	/// </summary>
	private void Dungeon2Cell1End()
	{
		StepReward st = new StepReward();
		st.step_type = DUNGEON.DUNGEON_STEP_TYPE.BATTLE;
		st.brt = Def.BATTLE_TYPE.NORMAL;

		ExplorerExecute(st, "Dungeon2Cell2End");

		List<BattleCard> party = TutorialDungeon2Party();

		go.FGetComp<ScRequestDungeon>().TutorialPartySetting(party);
		go.FGetComp<ScRequestDungeon>().TutorialSetting(33, 450, 0, 0, 0);
		go.FGetComp<ScRequestDungeon>().TutorialSettingNext(66, 450, 0);
	}

	private void Dungeon2Cell2End()
	{
		// Runs the third tutorial battle with its own atlas list.
		BattleExecuteSeq(TutorialBattle3(), 0, GetTutoBattle3Atlases(), false);
	}

	// 튜토리얼 두번째 전투 끝남. 카드 리저본 나옴.
	private void Tutorial_29()
	{
		is_tutorial = true;

		// Same card values as the one built again in TutorialCardGetAniEnd3 for the result screen.
		Card card = new Card(
				0,
				21,
				0,
				625,
				0,
				1000L,
				new int[3] { 7, 22, 10},
				new int[4] { 0, 0, 0, 0 },
				Def.CARD_STATE.NORMAL,
				Def.POWER.D,
				null,
				null,
				null,
				Def.CARD_STATE_DETAIL.NONE,
				0U);

		// "TutorialCardGet3" names the step to continue with once the card panel is dismissed.
		CardGetPnl(card, "TutorialCardGet3");
	}

	// 튜토리얼 드롭 카드가 결과창에만 등장
	private void TutorialCardGet3()
	{
		// Fades the card panel out and continues in TutorialCardGetAniEnd3 when the animation
		// ends.
		UIPanelAlpha alpha = go.FGetComp<UIPanelAlpha>();
		Animan animan = go.FGetComp<Animan>();
		
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(this.TutorialCardGetAniEnd3);
	}

	private void TutorialCardGetAniEnd3()
	{
		if (go != null)
			Destroy(go);

		Card card = new Card(
				0,
				21,
				0,
				625,
				0,
				1000L,
				new int[3] { 7, 22, 10 },
				new int[4] { 0, 0, 0, 0 },
				Def.CARD_STATE.NORMAL,
				Def.POWER.D,
				null,
				null,
				null,
				Def.CARD_STATE_DETAIL.NONE,
				0U);

		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_battle_result_win"));
		//스크롤로 출력해야할 목록이 추가될 가능성 있으므로...
		go = App.prefab.InstantiatePrefab("Panels/pnl_battle_result_win");
		App.tr.t_res.Add(go);
		go.FGetComp<GuiTutoResultWin>().InvalidateTuto(200, 100, 250, 75, 0.75f, card);
		go.FGetComp<GuiTutoResultWin>().AddEvent(() =>
			{
				TutorialResultCardGet3();
			});
	}

	// 튜토리얼 드롭 카드가 결과창에만 등장
	private void TutorialResultCardGet3()
	{
		// Boss cell of the second dungeon; the party is built fresh and then given fixed HP
		// values.
		StepReward st = new StepReward();
		st.step_type = DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE;
		st.brt = Def.BATTLE_TYPE.BOSS;

		ExplorerExecute(st, "Dungeon2Cell3End");

		List<BattleCard> party = TutorialDungeon2Party();
		// Writes party[0] and party[2], so TutorialDungeon2Party must return at least three cards.
		party[0].HP = 5815;
		// The Japan and Taiwan locales get 1395 HP for the third member; all others get 1045.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
			party[2].HP = 1395;
		else
			party[2].HP = 1045;

		go.FGetComp<ScRequestDungeon>().TutorialPartySetting(party);
		go.FGetComp<ScRequestDungeon>().TutorialSetting(66, 250, 0, 0, 0);
		go.FGetComp<ScRequestDungeon>().TutorialSettingNext(100, 250, 0);
	}

	private void Dungeon2Cell3End()
	{
		// Keeps the dungeon panel in `temp` so that LastBossBattle can destroy it after the
		// boss-support dialog.
		temp = go;
		BossBattleStartExecute("FinishTutoBoss", 432);
	}

	private void FinishTutoBoss()
	{
		is_tutorial = false;
	}

	private void Tutorial_30()
	{
		is_tutorial = true;
		// Peek is expected to return the dialog pushed on the line above; it is cast to
		// MonoBehaviour to reach its tutorial component.
		App.mdm.Push("dlg_boss_support", null, -40f, null);
		((MonoBehaviour)App.mdm.Peek()).FGetComp<GuiTutoDlgBossSupport>();
	}

	public void LastBossBattle()
	{
		if (temp != null)
			Destroy(temp);

		// Destroys the dungeon panel kept in `temp` before the boss battle starts.
		BossBattleSeq(TutorialBattle4(), 0, GetTutoBattle4Atlases());
	}

	// 튜토리얼 보스 전투 끝남. 카드 리저본 나옴.
	private void Tutorial_31()
	{
		is_tutorial = true;

		Card card = new Card(
				0,
				63,
				0,
				300,
				0,
				1700L,
				new int[3] { 12, 37, 57 },
				new int[4] { 0, 0, 0, 0 },
				Def.CARD_STATE.NORMAL,
				Def.POWER.D,
				null,
				null,
				null,
				Def.CARD_STATE_DETAIL.NONE,
				0U);

		CardGetPnl(card, "TutorialCardGet4");
	}

	// 튜토리얼 드롭 카드가 결과창에만 등장
	private void TutorialCardGet4()
	{
		UIPanelAlpha alpha = go.FGetComp<UIPanelAlpha>();
		Animan animan = go.FGetComp<Animan>();
		
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(this.TutorialCardGetAniEnd4);
	}

	private void TutorialCardGetAniEnd4()
	{
		if (go != null)
			Destroy(go);

		Card card = new Card(
				0,
				63,
				0,
				300,
				0,
				1700L,
				new int[3] { 12, 37, 57 },
				new int[4] { 0, 0, 0, 0 },
				Def.CARD_STATE.NORMAL,
				Def.POWER.D,
				null,
				null,
				null,
				Def.CARD_STATE_DETAIL.NONE,
				0U);

		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_battle_result_win"));
		//스크롤로 출력해야할 목록이 추가될 가능성 있으므로...
		go = App.prefab.InstantiatePrefab("Panels/pnl_battle_result_win");
		App.tr.t_res.Add(go);
		// No AddEvent here; AfterLevelUp attaches the continuation later, while `go` must still
		// hold this result panel.
		go.FGetComp<GuiTutoResultWin>().InvalidateTuto(250, 150, 1500, 0, 0, card);
		go.FGetComp<GuiTutoResultWin>().CheckLevelUp(1, 2);
	}

	public void AfterLevelUp()
	{
		go.FGetComp<GuiTutoResultWin>().AddEvent(() =>
		{
			TutorialResultCardGet4();
		});
	}

	// 튜토리얼 드롭 카드가 결과창에만 등장
	private void TutorialResultCardGet4()
	{
		if (go != null)
			Destroy(go);

		go = App.prefab.InstantiatePrefab("Panels/pnl_dungeon");
		App.tr.t_res.Add(go);
		go.FGetComp<ScRequestDungeon>().ShowAniClearDungeon(2);
	}

	// 던전 클리어
	public void TutorialDungeonClear2()
	{
		UIPanelAlpha alpha = go.FGetComp<UIPanelAlpha>();
		Animan animan = go.FGetComp<Animan>();

		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(this.GoDestroy);

		// Resets this object's own position, whereas TutorialDungeonClear restored the main slide.
		gameObject.transform.localPosition = Vector3.zero;

		is_tutorial = false;
	}

	// 던전 클리어 후 메인화면에서  진화 재계약 버튼 강조
	private void Tutorial_32()
	{
		is_tutorial = true;

		// Fades out this object's panel with no callback and builds a new tutorial main slide that
		// starts on the explore page.
		gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = gameObject.FGetComp<Animan>();

		animan.PlayAnimation("dial_out", false, false);

		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_main_slide_tuto"));
		main_slide = App.prefab.InstantiatePrefab("Panels/pnl_main_slide_tuto");
		main_slide.FGetComp<GuiTutoMainSlide>().StartPos("pnl_main_explore");
		App.tr.t_res.Add(main_slide);
		// Turns off quick mode on the ScRequest at the top of App.sm.
		App.sm.PeekComp<ScRequest>().SetQuick(false);

		is_tutorial = false;
	}

	private void Tutorial_33()
	{
		is_tutorial = true;

		main_slide.FGetComp<GuiTutoMainSlide>().Tuto2MoveManage();
	}

	// 각성 버튼 강조
	private void Tutorial_34()
	{
		is_tutorial = true;

		main_slide.FGetComp<GuiTutoMainSlide>().Tuto2DevilBtnActive();
	}

	/// <summary>
	/// Merge screen; its modal sits at z -45, not the -20 used for the gacha and edit screens.
	/// </summary>
	public void Tuto2Merge()
	{
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		go = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(go);

		go.FGetComp<GuiTutoDevilMerge>();

		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = go.transform;
		modal.transform.position = new Vector3(0, 0, -45f);

		is_tutorial = false;
	}

	// 백그라우드에서 카드 선택 했을 때
	private void Tutorial_35()
	{
		is_tutorial = true;

		// Removes the modal so the merge button activated below can be used.
		Destroy(modal);

		GuiTutoDevilMerge guiTutoDevilMerge = go.FGetComp<GuiTutoDevilMerge>();
		guiTutoDevilMerge.ButtonActive();
	}

	private void Tutorial_36()
	{
		is_tutorial = true;

		callback_obj.SendMessage(callback_func_str, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Same as Tutorial_36: it forwards to the registered callback.
	/// </summary>
	private void Tutorial_65()
	{
		is_tutorial = true;

		callback_obj.SendMessage(callback_func_str, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Only holds the sequence; nothing here clears is_tutorial again.
	/// </summary>
	private void Tutorial_37()
	{
		is_tutorial = true;
	}

	// 진화 완료
	public void MergeComplete()
	{
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		go = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(go);

		// Outside Japan and Taiwan the flow goes on to recontracting. Those two locales jump
		// straight to the upgrade screen, restore this object's panel and hide pnl_bottom.
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan)
			go.FGetComp<GuiTutoDevilMerge>().MoveRecontract();
		else
		{
			go.FGetComp<GuiTutoDevilMerge>().MoveUpgrade();
			gameObject.FGetComp<UIPanelAlpha>().alpha = 1f;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			App.hom.Hide(this.GetGobj("pnl_bottom"));
		}
	}

	// 진화 완료 후 진화재계약 이동
	public void MoveRecontract()
	{
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		go = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(go);

		go.FGetComp<GuiTutoRecontract>();

		// The modal is added only where recontracting is shown, and Tutorial_38 removes it.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan)
		{
			modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
			modal.transform.parent = go.transform;
			modal.transform.position = new Vector3(0, 0, -45f);
		}

		is_tutorial = false;
	}

	// 철회 버튼 강조
	private void Tutorial_38()
	{
		is_tutorial = true;

		Destroy(modal);

		GuiTutoRecontract guiTutoRecontract = go.FGetComp<GuiTutoRecontract>();
		guiTutoRecontract.ButtonActive();
	}

	// 결정 버튼 강조
	private void Tutorial_39()
	{
		is_tutorial = true;

		callback_obj.SendMessage(callback_func_str, SendMessageOptions.DontRequireReceiver);
	}

	public void RecontractEnd()
	{
		StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
		go = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(go);

		go.FGetComp<GuiTutoRecontract>().RecontractEnd();
	}

	private void Tutorial_66()
	{
		is_tutorial = true;

		go.FGetComp<GuiTutoRecontract>().MoveOptionRecontract();
	}

	/// <summary>
	/// Repeats the upgrade setup of MergeComplete's Japan/Taiwan branch after recontracting.
	/// </summary>
	private void Tutorial_64()
	{
		is_tutorial = true;

		go.FGetComp<GuiTutoRecontract>().MoveUpgrade();
		gameObject.FGetComp<UIPanelAlpha>().alpha = 1f;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		App.hom.Hide(this.GetGobj("pnl_bottom"));
	}

	// 진화재계약 후 각성화면 나옴(일본판)
	public void MoveUpgradeEnd()
	{
		// Does nothing outside the Japan and Taiwan locales.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			gameObject.FGetComp<UIPanelAlpha>().alpha = 1f;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			App.hom.Hide(this.GetGobj("pnl_bottom"));
		}
	}
}
