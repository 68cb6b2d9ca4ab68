/*
 * Runs one story request: it reads the story id from the current scene context, looks up that
 * story's first and last scene numbers, and plays each scene in order through the sibling
 * sequencer component, which calls back when each scene ends. After the last scene it either hands
 * off to the request screen's end logic or, for a story already cleared, plays a clear animation,
 * waits for a tap and opens the clear dialog. Tutorial and explorer steps are started by name
 * through SendMessage, and each step sets up a dungeon step, battle or boss battle with its enemy
 * lineup built here. The flags below carry state between the end animation, the tap handler and
 * the dialog handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public partial class GoRequestFuncMgr : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently woken instance, so other code can reach the active request
	/// screen without a reference.
	/// </summary>
	public static GoRequestFuncMgr s_inst;
	/// <summary>
	/// Both managers are fetched from components on this same GameObject in Awake, so those
	/// components must already be attached when it runs.
	/// </summary>
	private GoRequestSequencer rseq_mgr;
	private RequestDlgManager rdlg_mgr;

	/// <summary>
	/// Set by BeginRequest and read again by CallBackEndScene, EndRequest, OnClick and
	/// ClearDlgClick, so it must stay unchanged while a request plays.
	/// </summary>
	private int story_id;

	/// <summary>
	/// Becomes true only once the clear or fail animation has finished and the touch prompt is
	/// shown; OnClick ignores taps until then.
	/// </summary>
	private bool is_shown_clear;
	private bool is_tutorial;
	/// <summary>
	/// Written as a side effect of AlreadyClear during EndRequest; when true, the next tap closes
	/// the screen instead of opening the clear dialog.
	/// </summary>
	private bool is_cleared;
	private bool reward_gift;
	/// <summary>
	/// Set by EndRequestFail so that a tap closes the screen.
	/// </summary>
	private bool request_failed;

	/// <summary>
	/// The panel or prefab currently shown for a tutorial or explorer step; StartScene,
	/// ClearExplorer and ClearDlgClick destroy it so that only one exists at a time.
	/// </summary>
	public GameObject go;
	private GameObject temp;
	private GameObject spr_modal;
	private GameObject go_touch_screen;
	private GameObject main_slide;
	private GameObject callback_obj;
	private string callback_func_str;
	private GameObject modal;





	//オブジェクト初期化スタート
	void Awake(){
		App.sound.StopBgm();
		s_inst = this;
		rseq_mgr = GetComponent<GoRequestSequencer>();
		rdlg_mgr = GetComponent<ScRequest>().request_dlg_mgr;
	}

	void Start(){
		// The scene context must hold an int under "story_id"; a missing key or a boxed value of
		// another type throws here before any scene starts.
		BeginRequest((int)App.sm.PeekCTX()["story_id"]);
	}

	public void ClearExplorer(){
		if(go){
			Destroy(go);
			go = null;
		}
	}

	/// <summary>
	/// Switches on the tutorial flag for the four ids 10000 to 10003, reads the scene range and
	/// starts the first scene; later scenes are chained by CallBackEndScene.
	/// </summary>
	public void BeginRequest(int story_id){

		this.story_id = story_id;

		if(story_id == 10000
		|| story_id == 10001
		|| story_id == 10003
		|| story_id == 10002)
		{
			App.my.tutorial_playing=true;
		}

		// The STORY_SEQ entry for "story"+id holds one or two ints, a start scene and an optional
		// end scene; a single value means the story has just that one scene.
		List<object> a = App.db.Get<List<object>>(DATA_DB.DT.STORY_SEQ, DATA_DB.STORY_SEQ.args, "story"+story_id);
		int s = a.Get<int>(0);
		int e = (a.Count==1) ? s : a.Get<int>(1);

		DebugEmptyLogger.Log(s + "," + e);

		// Only the start scene is played here; the end value is logged and then computed again
		// when each scene finishes.
		StartScene(s);
	}

	/// <summary>
	/// Reached from CallBackEndScene after the last scene; the dialog manager is cleared first so
	/// that no story dialog stays over the end screen.
	/// </summary>
	public void EndRequest(){
		rdlg_mgr.Clear();

		if(!AlreadyClear()){
			GetComponent<ScRequest>().EndRequest(story_id);
		}else{
			GetComponent<ScRequest>().ClearRequestObjs();
			ClearAni();
		}
		// The dungeon reference is dropped on both paths, including one created by an explorer
		// step.
		App.my.dungeon=null;
	}



	/// <summary>
	/// Builds the clear animation inside a new container so that OnClick can later remove it by
	/// finding "ani_container"; the full-screen modal is added as a sibling of that container.
	/// </summary>
	private void ClearAni(){
		transform.FindChild("pnl_bottom").gameObject.SetActive(false);
		GameObject container = new GameObject("ani_container");
		GameObject anim = App.prefab.InstantiatePrefab("Motion/ani_request_clear");
		spr_modal = App.prefab.InstantiatePrefab("Panels/pnl_modal");

		container.AddChild(anim);
		gameObject.AddChild(container);
		gameObject.AddChild(spr_modal);

		// The container is moved 50 units toward the camera while the modal moves only 1, so the
		// animation draws in front of the modal, which is scaled to 2000 to cover the screen.
		container.transform.localPosition = Vector3.forward * -50;
		spr_modal.transform.Translate(Vector3.forward * -1);
		spr_modal.transform.localScale = new Vector3(2000, 2000, 0);

		Animan anm = anim.AddComponent<Animan>();
		// When the animation ends, Animan calls ShowClearMark on this object, which turns on tap
		// handling.
		anm.AddCallBack(gameObject, "ShowClearMark", null);
		anm.PlayAnimation("ani_request_clear", false, false);

		//SE再生
		App.sound.Play(Def.SOUND.se_story_clear);
	}

	/// <summary>
	/// Builds the same container-and-modal layout as ClearAni, but first resets this panel's alpha
	/// to 1 and its scale to 1 and hides the bottom panel through App.hom.
	/// </summary>
	public void EndRequestFail(){
		request_failed = true;
		App.hom.Hide(this.GetGobj(new string[]{"pnl_bottom"}));
		gameObject.FGetComp<UIPanelAlpha>().alpha = 1f;
		gameObject.transform.localScale = Vector3.one;


		GameObject container = new GameObject("ani_container");
		GameObject anim = App.prefab.InstantiatePrefab("Motion/ani_request_failed");
		spr_modal = App.prefab.InstantiatePrefab("Panels/pnl_modal");

		container.AddChild(anim);
		gameObject.AddChild(container);
		gameObject.AddChild(spr_modal);

		container.transform.localPosition = Vector3.forward * -50;
		// Unlike ClearAni, the modal moves one unit forward here, while the container stays at
		// -50.
		spr_modal.transform.Translate(Vector3.forward * 1);
		spr_modal.transform.localScale = new Vector3(2000, 2000, 0);

		Animan anm = anim.AddComponent<Animan>();
		anm.AddCallBack(gameObject, "ShowClearMark", null);
		anm.PlayAnimation("ani_request_clear", false, false);
	}

	/// <summary>
	/// Has a side effect: it refreshes is_cleared from the player's story info, so OnClick depends
	/// on this having run during EndRequest.
	/// </summary>
	private bool AlreadyClear(){
		is_cleared = App.my.story_info.IsClearRequest(story_id);
		return is_cleared;
	}





	/// <summary>
	/// Runs as the animation callback; besides the touch prompt it grows this object's BoxCollider
	/// to 1500 by 1500 so that a tap almost anywhere on screen reaches OnClick.
	/// </summary>
	private void ShowClearMark(){
		is_shown_clear = true;
		// The prompt is created at z 1000 and then shifted 580 units down and 2 toward the camera.
		go_touch_screen = App.prefab.InstantiatePrefab("Motion/ani_touch_screen", new Vector3(0, 0, 1000));
		gameObject.AddChild(go_touch_screen);
		go_touch_screen.transform.Translate(Vector3.up * -580);
		go_touch_screen.transform.Translate(Vector3.forward * -2);
		this.FGetComp<BoxCollider>().size = new Vector3(1500, 1500, 100);
	}




	/// <summary>
	/// Called when the clear dialog is dismissed; stories 0 and 1 go through a confirm whose named
	/// callback replaces this screen with the next story, giving the chain 0, then 1, then 10000.
	/// </summary>
	public void ClearDlgClick(){
		switch(story_id){
			case 0:
				App.mdm.Pop();
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTOTIAL_CLAER_CONFIRM), App.sm.PeekGobj(), "Story0ConfirmEnd");
				break;
			case 1:
				App.mdm.Pop();
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.STORY_1_CLEAR_CONFIRM), App.sm.PeekGobj(), "Story1ConfirmEnd");
				break;
			case 10000:
			case 10001:
			case 10002:
			case 10003:
				// The tutorial stories 10000 to 10003 tear down their own step objects before the
				// story list is requested, so no tutorial panel is left behind.
				if(go != null)Destroy(go);
				if(main_slide != null)Destroy(main_slide);
				App.mdm.Pop();
				App.lp.ReqStoryList(story_id);
				break;
			default:
				// Any other story pops the scene first and then the modal dialog.
				App.sm.Pop(null);
				App.mdm.Pop();
				break;
		}
	}



	private void Story0ConfirmEnd(){
		// Replace reloads pnl_request, whose Start reads this context, so the next story begins
		// with story_id 1.
		App.sm.Replace("pnl_request", new Dictionary<string, object>(){{"story_id", 1}});
	}

	private void Story1ConfirmEnd(){
		App.sm.Replace("pnl_request", new Dictionary<string, object>(){{"story_id", 10000}});
	}





	//クリア直後にタッチしたら
	private void OnClick(){		
		// Once the story was already cleared or the request failed, a tap goes back to the
		// previous scene at once, even before the animation has finished.
		if(is_cleared || request_failed){
			App.sm.Pop(null);
			return;
		}

		if(!is_shown_clear) return;

		//アニメーション消す
		GameObject container = this.GetGobj(new string[]{"ani_container"});
		// Removing the container removes the animation but leaves the modal panel and touch prompt
		// in place.
		Destroy(container);

		Dictionary<string, object> ctx = new Dictionary<string, object>(){
			{"story_id", story_id},
			{"gift", reward_gift}
		};

		// The dialog receives the story id and the gift flag in its context, with -40 passed as
		// the last argument.
		App.mdm.PushTouchScreen("dlg_request_clear", ctx, -40);
	}





	/// <summary>
	/// The previous step object is destroyed before the request screen and sequencer are reset for
	/// the new scene.
	/// </summary>
	private void StartScene(int scene_id){
		if(go != null){
			Destroy(go);
			go = null;
		}

		GetComponent<ScRequest>().StartScene();
		rseq_mgr.BeginScene(scene_id);
		// The callback is registered after BeginScene, and scene_id is passed back later, so the
		// handler knows which scene ended.
		rseq_mgr.RegisterCallBack(gameObject, "CallBackEndScene", scene_id);
	}



	/// <summary>
	/// Example: with a range of [3, 5], scenes 3, 4 and 5 play in turn and EndRequest runs when
	/// scene 5 reports its end; with a single entry [7], EndRequest runs after scene 7.
	/// </summary>
	private void CallBackEndScene(int end_scene_id){
		List<object> a = App.db.Get<List<object>>(DATA_DB.DT.STORY_SEQ, DATA_DB.STORY_SEQ.args, "story"+story_id);
		int s = a.Get<int>(0);
		int e = (a.Count==1) ? s : a.Get<int>(1);

		if(end_scene_id == e){ EndRequest(); return; }

		StartScene(end_scene_id+1);
	}





	private void SetBottomVisible(bool is_show){
		GetComponent<ScRequest>().SetBottomVisible(is_show);
	}






	/// <summary>
	/// Returns a fresh battle context fixed to request mode, dungeon 5 and a normal battle, with no
	/// values taken from the current story.
	/// </summary>
	private Dictionary<string, object> GetRequestCtx(){
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx["battle_mode"] = Def.BATTLE_MODE.REQUEST;
		ctx["dungeon_id"]  = 5;
		ctx["battle_type"] = Def.BATTLE_TYPE.NORMAL;
		
		return ctx;
	}

	public bool IsTutorial(){
		return is_tutorial;
	}

	public void IsTutorialSet(bool is_tu){
		is_tutorial = is_tu;
	}

	/// <summary>
	/// Only stores the target and method name; in the code shown here they are used only in the log
	/// line of Tutorial_0.
	/// </summary>
	public void TutorialCallBack(GameObject callback_obj, string callback_func_str){
		this.callback_obj = callback_obj;
		this.callback_func_str = callback_func_str;
	}

	/// <summary>
	/// Dispatches by name to a Tutorial_N method on any component of this GameObject; with Unity's
	/// default options, a number with no matching method logs an error instead of failing silently.
	/// </summary>
	public void StartTutorial(int tutorial_num){
		gameObject.SendMessage("Tutorial_"+tutorial_num);
	}

	public void StartExplorer(int explorer_num){
		gameObject.SendMessage("Explorer_"+explorer_num);
	}

	/// <summary>
	/// Keeps is_tutorial true for the given number of seconds; if a second delay overlaps, the
	/// earlier coroutine still clears the flag when its own time runs out.
	/// </summary>
	public void StartDelay(float delay){
		is_tutorial = true;
		StartCoroutine(DelayEnd(delay));
	}

	private IEnumerator DelayEnd(float delay){
		yield return new WaitForSeconds(delay);
		is_tutorial = false;
	}

	public void ModalSet(GameObject mo){
		modal = mo;
	}

	private void GoDestroy(){
		Destroy(go);
	}







	/// <summary>
	/// Hides the bottom panel at once and brings it back only after the tutorial start panel has
	/// been created half a second later.
	/// </summary>
	private void Tutorial_0(){
		DebugEmptyLogger.Log(callback_obj + ", " + callback_func_str + ", " + modal);
		is_tutorial = true;
		this.GetGobj(new string[]{"pnl_bottom"}).SetActiveR(false);
		StartCoroutine(Wait(0.5f));
	}

	private IEnumerator Wait(float seconds){
		yield return new WaitForSeconds(seconds);
		go = App.prefab.InstantiatePrefab("Panels/pnl_start_tutorial");
		// The panel is also added to App.tr.t_res, so it is tracked there as well as in go.
		App.tr.t_res.Add(go);
		go.transform.position = new Vector3(0, 0, -140);
		go.FGetComp<GuiTutoStart>();
		go.SetActive(true);
		this.GetGobj(new string[]{"pnl_bottom"}).SetActiveR(true);
	}




	private void Tutorial_50(){
		BossBattleSeq(PrologSeq(), 0, GetTutoPrologBattleAtlases() );
	}





	/// <summary>
	/// Unlike Tutorial_0, this leaves is_tutorial set until Tutorial_next is called.
	/// </summary>
	private void Tutorial_200(){
		is_tutorial = true;
		StartCoroutine(WaitStroy(0.5f));
	}

	private IEnumerator WaitStroy(float seconds){
		yield return new WaitForSeconds(seconds);
		go = App.prefab.InstantiatePrefab("Panels/pnl_start_story");
		App.tr.t_res.Add(go);
		go.transform.position = new Vector3(0, 0, -140);
		go.FGetComp<GuiTutoStart>();
	}

	/// <summary>
	/// Clears the flag that Tutorial_0, Tutorial_200 and StartDelay set.
	/// </summary>
	public void Tutorial_next(){
		is_tutorial = false;
	}





	/// <summary>
	/// Installs a new dungeon on the player data before the battle starts; EndRequest later sets it
	/// back to null.
	/// </summary>
	private void Explorer_1(){
		var rnd_dungeon = new DUNGEON.Dungeon();
		App.my.dungeon = rnd_dungeon;
		BattleStartExecute("FinishExplorer_1", false);
	}

	/// <summary>
	/// Called by name when the battle start sequence finishes, with a single-card enemy lineup.
	/// </summary>
	private void FinishExplorer_1()
	{
		var cards = new List<Card>();
		cards.Add(new Card(1, 165, 0, 945, 0, 2140, new int[]{4,12,26}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));

		var enemies = new List<BattleCard>();

		foreach(Card card in cards){
			enemies.Add(new BattleCard(card));
		}

		BattleExecute(enemies, 0, false);
	}



	/// <summary>
	/// An empty dungeon step with zero exp and zero coin; Explorer_8 to Explorer_12 build the same
	/// step.
	/// </summary>
	private void Explorer_2(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		sr.goods.exp = 0;
		sr.goods.coin = 0;
		ExplorerExecute(sr, "ReturnRequest");
	}

	/// <summary>
	/// A discovery step that heals all HP by 10, then returns to the request through
	/// "ReturnRequest".
	/// </summary>
	private void Explorer_3(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.DISCOVER;
		sr.type_string = "d";
		sr.drt = Def.DISCOVERY_TYPE.hp_heal_all;
		sr.hp_heal = 10;
		ExplorerExecute(sr, "ReturnRequest");
	}

	/// <summary>
	/// A normal battle step; the named callback FinishExplorer_4 then supplies the four enemies.
	/// </summary>
	private void Explorer_4(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.BATTLE;
		sr.brt = Def.BATTLE_TYPE.NORMAL;
		ExplorerExecute(sr, "FinishExplorer_4");
	}

	private void FinishExplorer_4()
	{
		var cards = new List<Card>();
		cards.Add(new Card(1, 63 , 250, 330, 0, 1710, new int[]{1,13,12}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(2, 42 , 250, 730, 0, 1060, new int[]{48,42,57}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(3, 45 , 250, 905, 0, 560,  new int[]{78,20,21}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(4, 36 , 250, 530, 0, 1460, new int[]{7,35,37}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));

		var enemies = new List<BattleCard>();

		foreach(Card card in cards){
			enemies.Add(new BattleCard(card));
		}

		BattleExecute(enemies, 0, false);
	}



	private void Explorer_5(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE;
		ExplorerExecute(sr, "ReturnRequest");
	}

	/// <summary>
	/// The number passed with the callback name matches the second constructor argument of the
	/// index-2 boss card in the lineup built in Explorer_7, as it does for the ids used in
	/// Explorer_13, Explorer_15 and Explorer_16.
	/// </summary>
	private void Explorer_6(){
		BossBattleStartExecute("ReturnRequest", 450);
	}

	private void Explorer_7()
	{
		var cards1 = new List<Card>();
		cards1.Add(new Card(1, 9, 250, 555, 35, 1010, new int[]{5,12,21}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(2, 12, 250, 445, 35, 1210, new int[]{22,10,31}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(3, 450, 6750, 5000, 0,   300000, new int[]{3,49,65}, new int[]{137,47,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(4, 6, 250, 680, 0, 1010, new int[]{23,2,34}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(5, 18, 250, 705, 0, 960,  new int[]{26,27,22}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		// Marks the third card, the boss built with the largest stats, with classfiy 1; every boss
		// lineup in this file does the same at index 2.
		cards1[2].classfiy = 1;

		var enemies = new List<BattleCard>();

		foreach(Card card in cards1){
			enemies.Add(new BattleCard(card));
		}

		// This boss battle is passed 1 where Explorer_14 and FinishExplorer_16 pass 0, and it has
		// no tag list.
		BossBattleExecute(enemies, 1, null);
	}



	private void Explorer_8(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		sr.goods.exp = 0;
		sr.goods.coin = 0;
		ExplorerExecute(sr, "ReturnRequest");
	}

	private void Explorer_9(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		sr.goods.exp = 0;
		sr.goods.coin = 0;
		ExplorerExecute(sr, "ReturnRequest");
	}

	private void Explorer_10(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		sr.goods.exp = 0;
		sr.goods.coin = 0;
		ExplorerExecute(sr, "ReturnRequest");
	}

	private void Explorer_11(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		sr.goods.exp = 0;
		sr.goods.coin = 0;
		ExplorerExecute(sr, "ReturnRequest");
	}

	private void Explorer_12(){
		StepReward sr = new StepReward();
		sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
		sr.goods.exp = 0;
		sr.goods.coin = 0;
		ExplorerExecute(sr, "ReturnRequest");
	}




	private void Explorer_13(){
		BossBattleStartExecute("ReturnRequest", 444);
	}

	private void Explorer_14()
	{
		var cards1 = new List<Card>();
		cards1.Add(new Card(1, 87 , 500, 670, 45,  2545, new int[]{4,5,78}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(2, 99 , 500, 960, 0,   2400, new int[]{51,22,7}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(3, 444,   1, 2240, 75, 5535, new int[]{1,3,48}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(4, 105, 500, 1305, 0,  1910, new int[]{75,23,2}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(5, 117, 500, 1265, 0,  1790, new int[]{9,26,4}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1[2].classfiy = 1;

		var enemies = new List<BattleCard>();

		foreach(Card card in cards1){
			enemies.Add(new BattleCard(card));
		}

		BossBattleExecute(enemies, 0, null);
	}



	private void Explorer_15(){
		BossBattleStartExecute("FinishExplorer_15", 466);
	}

	private void FinishExplorer_15()
	{
		var cards1 = new List<Card>();
		cards1.Add(new Card(1, 3,  37750, 2155,  0, 3485,   new int[]{19,48,1}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(2, 6,  37750, 2255,  0, 3285,   new int[]{2,78,25}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(3, 466, 192500, 9000, 0, 1000000, new int[]{3,106,108}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(4, 9,  37750, 2130,  65, 3285,  new int[]{3,7,22}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(5, 18, 37750, 2280,  0,  3235,  new int[]{96,2,4}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1[2].classfiy = 1;

		var enemies = new List<BattleCard>();

		foreach(Card card in cards1){
			enemies.Add(new BattleCard(card));
		}

		BossBattleExecute(enemies, 1, null);
	}



	private void Explorer_16(){
		BossBattleStartExecute("FinishExplorer_16", 450);
	}

	private void FinishExplorer_16()
	{
		var cards1 = new List<Card>();
		cards1.Add(new Card(1, 75,   2250,  1740,   0, 2030, new int[]{7,1,5}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(2, 96,   2250,  1570,   0, 2380, new int[]{1,25,9}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(3, 450, 6750,  2000,    0, 10000, new int[]{3,49,65}, new int[]{137,47,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(4, 129,  2250,  1600,  65, 1920, new int[]{10,22,5}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1.Add(new Card(5, 482,  2250,  1305,   0, 2510, new int[]{19,4,3}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards1[2].classfiy = 1;

		var enemies = new List<BattleCard>();

		foreach(Card card in cards1){
			enemies.Add(new BattleCard(card));
		}
		// Adds a single extra card, built apart from the main enemy list, which is passed to the
		// boss battle as its tag list.
		var cards2 = new List<Card>();
		cards2.Add(new Card(6, 198, 114500, 3825, 0, 8595, new int[]{98,98,98}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		var tag_card = new BattleCard(cards2[0]);

		var tag = new List<BattleCard>();
		tag.Add(tag_card);

		BossBattleExecute(enemies, 0, tag);
	}




	/// <summary>
	/// Sets up a fresh dungeon and a normal battle in the same way as Explorer_1, with a four-card
	/// enemy list.
	/// </summary>
	private void Explorer_17(){
		var rnd_dungeon = new DUNGEON.Dungeon();
		App.my.dungeon = rnd_dungeon;
		BattleStartExecute("FinishExplorer_17", false);

	}

	private void FinishExplorer_17()
	{
		var cards = new List<Card>();
		cards.Add(new Card(1, 162, 4500, 2025, 0, 4135, new int[]{2,27,6}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(1, 141, 4500, 2115, 0, 4205, new int[]{1,10,5}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(1, 174, 4500, 2440, 0, 3305, new int[]{4,19,8}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(1, 222, 4500, 2095, 0, 3370, new int[]{7,10,9}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));

		var enemies = new List<BattleCard>();

		foreach(Card card in cards){
			enemies.Add(new BattleCard(card));
		}

		BattleExecute(enemies, 0, false);
	}




	private void Explorer_18(){
		var rnd_dungeon = new DUNGEON.Dungeon();
		App.my.dungeon = rnd_dungeon;
		// The same flow as Explorer_17, but true is passed both here and to BattleExecute in
		// FinishExplorer_18.
		BattleStartExecute("FinishExplorer_18", true);
	}

	private void FinishExplorer_18()
	{
		var cards = new List<Card>();
		// These enemies, unlike the others in this file, have nonzero values in the second int
		// array.
		cards.Add(new Card(1, 182, 1000, 3160, 0, 4780, new int[]{5,19,3}, new int[]{1004,1009,134,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(1, 152, 1000, 2685, 0, 5980, new int[]{22,7,9}, new int[]{119,14,2,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(1, 215, 1000, 3415, 0, 4020, new int[]{25,4,10}, new int[]{2,33,108,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));
		cards.Add(new Card(1, 206, 1000, 3335, 0, 4220, new int[]{10,1,11}, new int[]{128,129,130,0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0));

		var enemies = new List<BattleCard>();

		foreach(Card card in cards){
			enemies.Add(new BattleCard(card));
		}

		BattleExecute(enemies, 0, true);
	}




	/// <summary>
	/// Starts a boss battle for id 450 that continues in FinishExplorer_19.
	/// </summary>
	private void Explorer_19(){
		BossBattleStartExecute("FinishExplorer_19", 450);
	}
}
