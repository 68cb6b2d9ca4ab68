/*
 * Runs a story request screen. It pins itself to a fixed depth and wires up the background
 * sprites, a walk effect, a tap-blocking mask and the bottom buttons. It then offers commands that
 * spawn, animate and remove effect objects. Most effect commands set is_animating, and an Animan
 * or walk-effect callback (EndActiong, EndActiongDe, FinishWalk, EndFadeOut) clears it again, so
 * callers can poll IsAnimating to wait. Spawned effects are kept in req_objs and found again by
 * name when hidden, and Exit, ClearRequestObjs and OnDestroy destroy whatever is left.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ScRequest : MonoBehaviour {

	#region members
	/// <summary>
	/// Base depth of the screen. Effect prefabs are placed 0.1 below it (-20.1), and the white-out
	/// 20 below it (-40).
	/// </summary>
	public const int REQUEST_DEFAULT_POS_Z = -20;
	public RequestDlgManager request_dlg_mgr = new RequestDlgManager();

	private UISprite dspr_bg_1 = null;
	private UISprite dspr_bg_2 = null;
	private UISprite spr_modal = null;
	private EUIImageButton btn_exit = null;
	private EUIImageButton btn_quick = null;
	private UnityEngine.GameObject pnl_bottom = null;

	private RequestWalkEffect walk_effect = null;
	/// <summary>
	/// Set by the effect commands and cleared by their callbacks, by the hide paths, by
	/// AnimationSet or by CoShowing. OnExit ignores presses while it is true.
	/// </summary>
	private bool is_animating = false;

	private bool is_quick = false;	// 早送り

	/// <summary>
	/// Effects spawned by this screen. The hide paths match prefab instances with Contains on the
	/// effect name, and SetImage objects by their exact name.
	/// </summary>
	private List<GameObject> req_objs = new List<GameObject>();

	/// <summary>
	/// 0 means no background image: ShowBackGround clears the atlases, and RefreshBackGround and
	/// OnEnable skip relinking.
	/// </summary>
	public int background_id = 0;

	#endregion

	#region Unity interface

	void Awake() {

		// Sets the depth before the components are wired, so later children and effects are placed
		// relative to it.
		Vector3 pos = this.transform.position;
		pos.z = REQUEST_DEFAULT_POS_Z;
		this.transform.position = pos;

		InitComponent ();
		dspr_bg_1.FGetComp<BoxCollider>();
		// The backgrounds stay hidden until ShowBackGround turns them on.
		dspr_bg_1.gameObject.SetActive(false);
		dspr_bg_2.FGetComp<BoxCollider>();
		dspr_bg_2.gameObject.SetActive(false);
	}

	void InitComponent() {
		//埋め込みコンポーネントの初期化
		dspr_bg_1 = this.GetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_1");//探索の背景
		// With no atlas nothing is drawn until ShowBackGround or a refresh links a background.
		dspr_bg_1.atlas = null;
		dspr_bg_2 = this.GetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_2");//探索の背景
		dspr_bg_2.atlas = null;

		//walk_effectのコンポーネントとキーをいれる
		walk_effect=this.FGetComp<RequestWalkEffect>("pnl_mid/grp_bg");
		// The walk effect calls FinishWalk on this object when it ends, which clears the
		// is_animating flag that WorkEffect set.
		walk_effect.AddEvent(this.gameObject,"FinishWalk");

		//View探索のマスクのコンポーネントを入れ込む
		spr_modal = App.prefab.InstantiatePrefab<UISprite>("Etc/spr_modal");
		spr_modal.transform.parent = transform.FindChild("pnl_mid");
		spr_modal.transform.Translate(Vector3.forward*10.0f);
		spr_modal.FGetComp<BoxCollider>();//コライダーをつけて、タップできないようにする

		btn_exit.AddEvent(this,"pnl_bottom","btn_exit","OnExit");//探索もどるのボタン
		// The returned button is stored so that SetQuick can later reset its sprite and scale.
		btn_quick = btn_quick.AddEvent(this, "pnl_bottom/btn_quick", "OnQuick");	// 早送りボタン

		// 下のパネル
		pnl_bottom = this.GetGobj("pnl_bottom");
	}

	/** #OnExit:探索もどるボタン処理 */
	public void OnExit()
	{
		// チュートリアル中は戻る無効
		if (App.my.tutorial_playing) {
			return;
		}

		if (IsAnimating()) return;//移動中動作しないように

		// プロローグは見てなかったらダイアログ出して終わり
		int story_id = (int)App.sm.PeekCTX()["story_id"];
		// For story 0 or 1 whose request is not yet cleared, only a hint dialog is shown and the
		// exit is refused. Every other case reaches the confirm dialog below.
		if ((story_id == 0 && App.my.story_info.IsClearRequest(0) != true) ||
		(story_id == 1 && App.my.story_info.IsClearRequest(1) != true)){
			DlgConfirm dlg = App.mdm.Confirm(
				App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON),
				-40.0f);
				dlg.gameObject.transform.position = new Vector3(0,0,-170);	// Requestより手前に出す
			return;
		}

		//### 探索もどる確認ダイアログ
		App.mdm.SelectDlg(
			App.db.GetLocale(LOCALE_DB.UI_LOCALE.QUESTION_STORY_END),
			this.Exit,
			DlgCancel,
			-40.0f
		);
		// Marks the sequencer as showing a dialog. Exit pops the dialog, and DlgCancel resets the
		// mark.
		App.sm.PeekComp<GoRequestSequencer>().IsDlg(true);
	}

	/// <summary>
	/// Clears the dungeon data, pops the confirm dialog, resets the explorer, dialog manager and
	/// spawned effects, and only then pops the scene, so all cleanup runs while this screen is
	/// still on top.
	/// </summary>
	private void Exit() {
		// データ消去.
		App.my.dungeon = null;

		App.mdm.Pop();

		GoRequestFuncMgr req = gameObject.FGetComp<GoRequestFuncMgr>();
		req.ClearExplorer();


		request_dlg_mgr.Clear ();

		ClearRequestObjs();

		App.sm.Pop();

	}

	private void DlgCancel() {
		// Undoes the dialog mark that OnExit set, so the sequence carries on.
		App.sm.PeekComp<GoRequestSequencer>().IsDlg(false);
	}

	/** #OnQuick:早送りボタン処理 */
	private void OnQuick( bool is_pressed ) 
	{
		// is_quick takes the pressed value passed by the button event.
		is_quick = is_pressed;
	}

	//チュートリアル以外で参照される
	public void SetQuick(bool is_quick) {
		this.is_quick = is_quick;
		// When fast-forward is turned off, the button is put back to its normal sprite and scale 1
		// so it no longer looks pressed.
		if(this.is_quick == false && btn_quick != null) {
			btn_quick.target.spriteName = btn_quick.normalSprite;
			btn_quick.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		}
	}

	//チュートリアル以外で参照される
	public bool IsQuicking() {
		return is_quick;
	}

	//背景切り替え
	public void ShowBackGround( int background_id ) {
		this.background_id = background_id;
		dspr_bg_1.gameObject.SetActive(true);
		dspr_bg_2.gameObject.SetActive(true);
		App.hom.Show(dspr_bg_1.gameObject);
		App.hom.Show(dspr_bg_2.gameObject);
		// Id 0 clears both atlases and enables the mask. Any other id links both sprites to that
		// background and leaves the mask as it is.
		if(background_id == 0) {
			dspr_bg_1.atlas = null;
			dspr_bg_2.atlas = null;
			spr_modal.enabled = true;
		}
		else {
			App.am.Link_request_bg_N(dspr_bg_1, background_id);
			App.am.Link_request_bg_N(dspr_bg_2, background_id);
		}
	}
	
	//背景更新
	public void RefreshBackGround() {
		// Relinks the stored background, for example after an asset cleanup. Nothing happens when
		// no background is set.
		if(background_id == 0) {
			return;
		}
		App.am.Link_request_bg_N(dspr_bg_1, background_id);
		App.am.Link_request_bg_N(dspr_bg_2, background_id);
	}

	void OnEnable () {
		// A re-enabled screen links the stored background again in the same way as
		// RefreshBackGround.
		if (background_id != 0) {
			App.am.Link_request_bg_N(dspr_bg_1, background_id);
			App.am.Link_request_bg_N(dspr_bg_2, background_id);
		}
	}
	

	public void HideBackGround() {
		App.hom.Hide( dspr_bg_1.gameObject );
		App.hom.Hide( dspr_bg_2.gameObject );
	}

	/** #Sub*
	 * (功能: アニメーション中かを通知する) */
	public bool IsAnimating()
	{
		return is_animating;
	}

	/** #Sub*
	 * (功能: 演出中かどうか) */
	public bool IsActing() {
		return request_dlg_mgr.IsActing ();
	}

	public void QuickActEnd() {
		request_dlg_mgr.QuickActEnd ();
	}

	public void SoundPlay(string sound) {
		App.sound.Play(sound);
	}
	
	/** #Sub*
	 * (功能: ShakeScreen) */
	
	public void ShakeScreen()
	{
		is_animating = true;
		//※Aniは呼び出したインスタンス上で再生される。
		//カメラに登録されているのでカメラを参照して処理しておきます。
		GameObject camera = GameObject.Find("Camera");
		// Each call adds a new Animan to the camera. Its EndActiong callback clears is_animating
		// when the shake ends.
		Animan ani = camera.AddComponent<Animan>();
		ani.AddCallBack(this.gameObject, "EndActiong");
		ani.PlayAnimation("ShakeAnimation", false, false);
		
		return;
	}

	/** #Sub*
	 * (功能: 表示非表示) */
	
	public void DisPlay( bool is_show ,string ani_name)
	{
		if(is_show){
			is_animating = true;
			
			// The prefab path is "Motion/" plus the animation name, so ani_name "x" loads
			// "Motion/x". The same name is passed to EndActiongDe, which destroys the object when
			// its animation finishes.
			GameObject req_obj = App.prefab.InstantiatePrefab("Motion/" + ani_name);
			Vector3 old_req_pos = req_obj.transform.position;
			old_req_pos.z = REQUEST_DEFAULT_POS_Z - 0.1f;
			req_obj.transform.position = old_req_pos;
			
			//Animanのコンポーネントを入れて再生
			Animan ani = req_obj.AddComponent<Animan>();
			ani.AddCallBack(this.gameObject, "EndActiongDe",ani_name);
			ani.PlayAnimation(ani_name, false, false);

			//消すため一時保存する
			req_objs.Add(req_obj);
		}else{
			//エフェクトを消去する
			GameObject req = req_objs.Find(
				delegate(GameObject ani) {
					return ani.name.Contains( ani_name );
				}
			);
			if( req != null ) {
				UnityEngine.Object.Destroy(req);
				req_objs.Remove(req);
			}
			EndActiong();
		}
	}
	/** #Sub*
	 * (功能: WorkEffect) */
	
	public void WorkEffect()
	{
		is_animating = true;

		//背景の要素を入れる
		GameObject dspr_bg_1 = this.GetGobj("pnl_mid/grp_bg/dspr_bg_1");
		GameObject dspr_bg_2 = this.GetGobj("pnl_mid/grp_bg/dspr_bg_2");

		// Both backgrounds are handed to the walk effect by their GameObjects. FinishWalk later
		// clears the flag.
		walk_effect.NewBG("request",dspr_bg_1,dspr_bg_2);
		walk_effect.PlayWalkEffect();
		
		return;
	}
	
	/** #Sub*
	 * (功能: FadeOut) */
	
	public void FadeOut()
	{
		is_animating = true;
		
		//コンポーネントの追加
		this.gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = this.gameObject.FGetComp<Animan>();

		//FadeOutを再生します。
		ani.PlayAnimation("dial_out", false, false);
		// When the fade ends, EndFadeOut puts the panel alpha back to 1, so the screen is visible
		// again the next time it is used.
		ani.AddCallBack(this.gameObject,"EndFadeOut");

		return;
	}

	void EndFadeOut(){

		this.gameObject.FGetComp<UIPanelAlpha>().alpha = 1.0f;
		EndActiong ();
	}

	/** #Sub*
	 * (功能:アニメーション中かを外部からセットできるメソッド) */
	public void AnimationSet( bool is_ani )
	{
		// Lets outside code force the flag, for example to release a wait that no callback will
		// end.
		is_animating = is_ani;
	}

	/** #Sub*
	 * (功能: FinishWalk) */
	void FinishWalk(){
		
		is_animating = false;
		
		return;
	}

	public void DevilMove( bool is_show ){

		if(is_show) {

			is_animating = true;
			
			GameObject req_obj = App.prefab.InstantiatePrefab("Motion/ani_devil_move");
			Vector3 old_req_pos = req_obj.transform.position;
			//z座標を変更
			old_req_pos.z = REQUEST_DEFAULT_POS_Z - 0.1f;
			req_obj.transform.position = old_req_pos;
			
			//Animanのコンポーネントを入れて再生
			Animan ani = req_obj.AddComponent<Animan>();
			// Uses EndActiong rather than EndActiongDe, so the devil object stays on screen after
			// its in-animation until DevilMove(false) removes it.
			ani.AddCallBack(this.gameObject, "EndActiong");
			ani.PlayAnimation("ani_devil_move_in", false, false);
			//消すため一時保存する
			req_objs.Add(req_obj);

		} else {

			GameObject req = req_objs.Find(
				delegate(GameObject ani) {
					return ani.name.Contains( "ani_devil_move" );
				}
			);
			if( req != null ) {
				UnityEngine.Object.Destroy(req);
				req_objs.Remove(req);
			}
			EndActiong();
		}
	}

	public void BlackImage( bool is_show ){

		is_animating = true;
		
		if(is_show) {
			
			GameObject req_obj = App.prefab.InstantiatePrefab("Motion/ani_black_image");
			Vector3 old_req_pos = req_obj.transform.position;
			//z座標を変更
			old_req_pos.z = REQUEST_DEFAULT_POS_Z - 0.1f;
			req_obj.transform.position = old_req_pos;
			
			//Animanのコンポーネントを入れて再生
			Animan ani = req_obj.AddComponent<Animan>();
			ani.AddCallBack(this.gameObject, "EndActiong");
			ani.PlayAnimation("ani_black_image_in", false, false);
			//消すため一時保存する
			req_objs.Add(req_obj);
			
		} else {
			
			// The hide path plays the out-animation on the tracked object. EndActiongDe receives
			// its full name and destroys it when the animation ends.
			GameObject req = req_objs.Find(
				delegate(GameObject obj) {
					return obj.name.Contains( "ani_black_image" );
				}
			);

			Animan ani = req.AddComponent<Animan>();
			ani.AddCallBack(this.gameObject, "EndActiong",req.name);
			ani.PlayAnimation("ani_black_image_out", false, false);
		}
	}

	public void WhiteOut( bool is_show ){
		
		is_animating = true;
		
		if(is_show) {
			
			GameObject req_obj = App.prefab.InstantiatePrefab("Motion/ani_white_out");
			Vector3 old_req_pos = req_obj.transform.position;
			//z座標を変更
			old_req_pos.z = REQUEST_DEFAULT_POS_Z - 20f;
			req_obj.transform.position = old_req_pos;
			
			//Animanのコンポーネントを入れて再生
			Animan ani = req_obj.AddComponent<Animan>();
			ani.AddCallBack(this.gameObject, "EndActiongDe","ani_white_out");
			ani.PlayAnimation("ani_white_out", false, false);
			//消すため一時保存する
			req_objs.Add(req_obj);
		}
	}

	public void GachaSymbol( bool is_show ){
		
		is_animating = true;
		
		if(is_show) {
			
			GameObject req_obj = App.prefab.InstantiatePrefab("Motion/ani_gacha_symbol");
			Vector3 old_req_pos = req_obj.transform.position;
			//z座標を変更
			old_req_pos.z = REQUEST_DEFAULT_POS_Z - 0.1f;
			req_obj.transform.position = old_req_pos;
			
			//Animanのコンポーネントを入れて再生
			Animan ani = req_obj.AddComponent<Animan>();
			// As with DevilMove, the symbol stays on screen after its in-animation until
			// GachaSymbol(false) destroys it.
			ani.AddCallBack(this.gameObject, "EndActiong");
			ani.PlayAnimation("ani_gacha_symbol_in", false, false);
			//消すため一時保存する
			req_objs.Add(req_obj);
			
		} else {

			GameObject req = req_objs.Find(
				delegate(GameObject ani) {
					return ani.name.Contains( "ani_gacha_symbol" );
				}
			);
			if( req != null ) {
				UnityEngine.Object.Destroy(req);
				req_objs.Remove(req);
			}
			EndActiong();
		}
	}

	public void AnimationPlay(int td, RequestSequence.OP op)
	{
		// td 1 spawns a spark at z -130, td 2 forwards op to DevilMove, and td 3 spawns a tatoo
		// effect at z -100. Any other td does nothing.
		switch(td) {
			
		case 1:
			GameObject particle = App.prefab.InstantiatePrefab("Particle_fx/ani_fire_spark");
			Vector3 par_pos = particle.transform.position;
			par_pos.z = -130;
			particle.transform.position = par_pos;
			// The spark is parented to this screen rather than added to req_objs, so it goes away
			// with the screen and not through ClearRequestObjs.
			particle.transform.parent = this.gameObject.transform;
			break;

		case 2:

			switch(op) {

			case RequestSequence.OP.SHOW:
				DevilMove( true );
				break;
				
			case RequestSequence.OP.HIDE:
				DevilMove( false );
				break;
			}

			break;
			
		case 3:
			// This method never clears the flag it sets here.
			is_animating = true;
			GameObject tatoo = App.prefab.InstantiatePrefab("Particle_fx/ani_tatoo");
			tatoo.FGetComp<GoAniTatoo>();
			Vector3 tatoo_pos = tatoo.transform.position;
			tatoo_pos.z = -100;
			tatoo.transform.position = tatoo_pos;
			tatoo.transform.parent = this.gameObject.transform;
			break;
		}
		return;
	}

	void EndActiong()
	{
		is_animating = false;
	}
	
	void EndActiongDe(object args)
	{
		DebugEmptyLogger.Log (">EndActiong");
		
		//消すため一時保存する
		if( args != null) {
			GameObject req = req_objs.Find(
				delegate(GameObject ani) {
					return ani.name.Contains((string)args); 
				}
			);
			if( req != null ) {
				UnityEngine.Object.Destroy(req);
				req_objs.Remove(req);
			}
		}
		is_animating = false;
	}
	/** #Sub*
	 * (功能:セットするためのメソッド) */
	public void SetImage( int id, bool is_show )
	{
		// For example, id 3 gives "SetImage_3". Hiding looks for an exact name match, so only the
		// id 1 and id 3 objects added to req_objs can be removed this way.
		string name = "SetImage_"+id;
		if (is_show == false) {
			
			GameObject objs = req_objs.Find(
				delegate(GameObject o) {
					return o.name == (name);
				}
			);
			
			if (objs != null) {
				UnityEngine.Object.Destroy(objs);
				req_objs.Remove(objs);
			}
			return;
		}
		
		switch(id) {
			
		case 1:
			
			GameObject card = new GameObject(name);
			card.AddComponent<UIPanel>();
			
			GameObject card_object = App.prefab.InstantiatePrefab ("Dial/dlg_card_front");
			// Builds fixed card data for the id 1 display, placed at (0,220,-21) and scaled to
			// 0.7.
			Card card_data = new Card (1, 165, 0, 945, 0, 2140, new int[] { 4 ,12, 26 }, new int[] { 0, 0, 0,0 }, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, null, Def.CARD_STATE_DETAIL.NONE, 0u);
			card_object.GetComponent<GoCard>().SetCard(card_data, Def.SPRITE_SUBSET._card, false);
			card_object.transform.parent = card.transform;
			
			req_objs.Add(card);
			
			card.transform.position = new Vector3(0,220,-21);
			card.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			
			break;
			
			//カードスプライト
		case 2:
			
			// The id 2 image is not tracked in req_objs. CoShowing destroys it after 2 seconds.
			GameObject spr_488_panel = App.prefab.InstantiatePrefab ("Etc/spr_488_image");
			this.gameObject.AddChild(spr_488_panel);
			spr_488_panel.transform.localPosition = new Vector3(0,0,-55.0f);

			UISprite spr_card_image = spr_488_panel.FGetComp<UISprite> ("spr_488_character_image");
			AppTools.ChangeCardSpriteAtlas(spr_card_image,488,Def.SPRITE_SUBSET._character_image,true);
			StartCoroutine( this.CoShowing( name, 2.0f ));
			break;
			
		case 3:

			GameObject etc = new GameObject(name);
			etc.AddComponent<UIPanel>();
	
			GameObject spr_etc_panel = App.prefab.InstantiatePrefab ("Etc/spr_modal");
	
			UISprite spr_etc = spr_etc_panel.GetComponent<UISprite>();
			spr_etc.atlas = App.prefab.LoadPrefab<UIAtlas>("Gstar/etc_image/etc_image");
			spr_etc.spriteName = "neckless";
			spr_etc.MakePixelPerfect();
			spr_etc_panel.transform.parent = etc.transform;
			
			req_objs.Add(etc);
			
			etc.transform.position = new Vector3(0,-65,-21);
			break;
		}
	}
	
	IEnumerator CoShowing( string req_obj_name, float sec )
	{
		is_animating = true;
		
		yield return new WaitForSeconds(sec);

		// Finds the object by its fixed clone name under this screen and then releases the
		// animation flag.
		UnityEngine.Object.Destroy( this.GetGobj("spr_488_image(Clone)"));
		is_animating = false;
	}

	private Card _GetLoosalka() {
		Card card = new Card();
		card.ap = 1105;
		card.dp = 60;
		card.hp = 3050;
		card.skills = new int[3] { 18, 19, 17 };
		card.options = new int[4];
		return card;
	}

	/** #Sub*
	 * (功能: ClearRequestObjs) */
	public void ClearRequestObjs()
	{
		// Cleans up the assets and the explorer, then destroys every tracked effect. The list is
		// emptied so that the hide paths cannot find destroyed entries later.
		App.am.Cleanup();
		GoRequestFuncMgr req = gameObject.FGetComp<GoRequestFuncMgr>();
		req.ClearExplorer();
		req_objs.ForEach(
			delegate(GameObject ani) {
				UnityEngine.Object.Destroy(ani);
			}

		);
		req_objs.Clear();
	}
	/** #EndRequest*
	 * (功能:リクエスト終了する) */
	public void EndRequest( int story_id )
	{
		// Screen objects are cleared before the story clear request is sent for the given
		// story_id.
		ClearRequestObjs();

		App.lp.ReqClearStory(story_id);
	}

	/** パネルの表示などを元に戻す */
	public void SetBottomVisible( bool is_visible ) 
	{
		pnl_bottom.SetActive( is_visible );
		// Any change to the bottom panel also turns fast-forward off.
		this.SetQuick(false);
	}

	public void StartScene() 
	{
		this.SetQuick(false);
		// Starts a scene with fast-forward off and the bottom panel shown.
		this.SetBottomVisible(true);
	}

	void WriteFriendMailAniEnd(GameObject go)
	{
		GameObject.Destroy (go);
	}

	void OnDestroy()
	{
		// Does the same teardown as Exit, minus the data reset and the stack pops, for when the
		// screen object itself is destroyed.
		App.tr.Destroy();
		request_dlg_mgr.Clear();
		req_objs.ForEach(
			delegate(GameObject ani) {
				UnityEngine.Object.Destroy(ani);
			}
			
		);
		req_objs.Clear();
	}
	#endregion
}
