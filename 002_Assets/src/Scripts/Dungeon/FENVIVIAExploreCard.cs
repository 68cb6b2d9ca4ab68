/*
 * Drives a three-card pick for a dungeon step: the card row slides up with a TweenPosition, the
 * player or auto mode picks one card, and each stage is reported by SendMessage to a receiver
 * registered through AddEvent. SetExploreCard decides what each card shows. It uses either the
 * current step reward, where the picked card gets the real result and the others get decoy faces
 * drawn from a weighted table, or explicit type lists passed in by the caller. Faces are only
 * staged on the card objects and become visible when a rotation reaches RotateFinishCard. Awake
 * must run first, since it builds card_list from child transforms and loads the decoy table.
 * SetExploreCard reads the index stored by SelectCard, so it must follow the selection for the
 * right card to get the real result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FENVIVIAExploreCard : MonoBehaviour {

	/// <summary>
	/// Chooses which receiver function SelectCard calls. It also decides whether RotateFinishCard
	/// turns the button off after the face is shown.
	/// </summary>
	public enum PRESENTATION_TYPE
	{
		NORMAL = 0,
		VIEW_AFTER_WARK,		//ウォークアニメーション後の図柄変化表示
	}

	public void SetPresentationType(PRESENTATION_TYPE type)
	{
		m_presentation = type;
	}
	public PRESENTATION_TYPE GetPresentationType(PRESENTATION_TYPE type)
	{
		return m_presentation;
	}

	/// <summary>
	/// Each value indexes both EVENT_ICON_FILENAME and locale_lst, so the arrays must keep this
	/// order. CARD_EVENT_MAX fixes their length, and an initializer with a different element count
	/// does not compile.
	/// </summary>
	public enum CARD_EVENT : int
	{
		NOTHING,
		LOOTING_COIN,
		LOOTING_EXP,
		LOOTING_CARD,
		EVENT_COIN,
		DISCOVERY_HEAL,
		DISCOVERY_WATCHPOINT,
		DISCOVERY_MOVE_CELL,
		DISCOVERY_BONUS_SILVER,
		DISCOVERY_BONUS_UPGRADE_POINT,
		DISCOVERY_BONUS_OPTION_POINT,
		DISCOVERY_BONUS_FAME_POINT,
		BATTLE_PVP,
		BATTLE_NORMAL,
		BATTLE_RARE,
		BATTLE_BOSS,
		BATTLE_RAID,
		NOTHING_FRIEND,
		DISCOVERY_KIND_OUTER,
		DISCOVERY_KIND_HEAVEN,
		DISCOVERY_KIND_DEVILDOM,
		DISCOVERY_KIND_CHAOS,
		LOOTING_HP_POTION,
		LOOTING_PARTY_HP_POTION,
		LOOTING_WATCH_POTION,
		LOOTING_ENERGY_POTION,
		LOOTING_TRANSFER_POTION,
		LOOTING_CASH,
		BATTLE_SUHO,
		BATTLE_MEMBER,
		CARD_EVENT_MAX,
	};

	/// <summary>
	/// Shared by the show and hide paths: playing forward slides the row up, and playing in reverse
	/// slides it down.
	/// </summary>
	private TweenPosition twn_pos;

	/// <summary>
	/// Receives the selected card index from SelectCard: receive_walk_effect_play_func in NORMAL
	/// mode, receive_walk_effect_play_func_view otherwise.
	/// </summary>
	public GameObject receive_walk_effect_class;
	public string receive_walk_effect_play_func;
	public string receive_walk_effect_play_func_view;

	/// <summary>
	/// Notified with no argument when the up tween and the down tween finish.
	/// </summary>
	public GameObject m_finish_card_up_receiver;
	public string m_finish_card_up_function;
	public GameObject m_finish_card_down_receiver;
	public string m_finish_card_down_function;

	/// <summary>
	/// Notified with no argument at the start of SelectCard, before m_select_card is updated.
	/// </summary>
	public GameObject m_select_card_receiver;
	public string m_select_card_function;

	/// <summary>
	/// Index of the picked card, 0 until a selection is made. SetExploreCard gives this card the
	/// real result.
	/// </summary>
	private int m_select_card = 0;

	// カードの種類
	private int m_type = 0;

	// カードの表示状態(1も2も同じですわ……。運営のノリでお願いしますわ……！）
	private PRESENTATION_TYPE m_presentation = PRESENTATION_TYPE.NORMAL;

	// カードの絵柄
	private readonly string[] EVENT_ICON_FILENAME = new string[(int)CARD_EVENT.CARD_EVENT_MAX]
	{
		"Icon_cardbtn_nothing",
		"Icon_cardbtn_looting_1",
		"Icon_cardbtn_looting_2",
		"Icon_cardbtn_looting_3",
		string.Empty,
		"Icon_cardbtn_discovery_1",
		"Icon_cardbtn_discovery_2",
		"Icon_cardbtn_discovery_3",
		"Icon_cardbtn_bonus_rocky",
		"Icon_cardbtn_bonus_abra",
		"Icon_cardbtn_bonus_agni",
		"Icon_cardbtn_bonus_fame",
		"Icon_cardbtn_pvp",
		"Icon_cardbtn_battle_normal",
		"Icon_cardbtn_battle_rare",
		"Icon_cardbtn_battle_boss",
		"Icon_cardbtn_battle_raid",
		"Icon_cardbtn_nothing",
		"Icon_cardbtn_discovery_4",
		"Icon_cardbtn_discovery_6",
		"Icon_cardbtn_discovery_5",
		"Icon_cardbtn_discovery_7",
		"icon_cardbtn_looting_4",
		"icon_cardbtn_looting_5",
		"icon_cardbtn_looting_6",
		"icon_cardbtn_looting_7",

		"icon_cardbtn_looting_8",
		"icon_cardbtn_looting_9",
		"icon_cardbtn_crew_guardian",
		"icon_cardbtn_crew"
	};

	// カードの文章
	private LOCALE_DB.UI_LOCALE[] locale_lst = new LOCALE_DB.UI_LOCALE[(int)CARD_EVENT.CARD_EVENT_MAX]
	{
		LOCALE_DB.UI_LOCALE.CARD_FRONT_NONE,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_SILVER,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_EXP,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_CARD,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_EVENT,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_HP,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_WATCH,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_LOAD,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_BONUS_EVENT,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_BONUS_EVENT,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_BONUS_EVENT,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_BONUS_EVENT,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_PVP,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_BATTLE,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_RARE_BATTLE,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_BOSS_BATTLE,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_RAID,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_NONE,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_OUTER,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_HEAVEN,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_DEVILDOM,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_CHAOS,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_GET_ITEM,
		LOCALE_DB.UI_LOCALE.CARD_FRONT_CASH,
		LOCALE_DB.UI_LOCALE.SUHO_DEVIL,
		LOCALE_DB.UI_LOCALE.CREW_MEMBER,
	};

	/// <summary>
	/// Wraps one child card and caches its sprites, label, button and collider by relative path.
	/// SetCardInfo stages the name_spr_event, name_text and is_event_icon values, and
	/// RotateFinishCard applies them.
	/// </summary>
	private class ExpCardObject{
		public GameObject go;
		public UIButtonMessage btn_msg;
		public UISprite spr_back;
		public UISprite spr_back_cover;
		public UISprite spr_back_selected;	//選択した場合の模様かかったフレームです
		public UISprite spr_front_event;
		public UISprite spr_front_back;
		public Animan rotate_ani;
		public string name_spr_event = null;
		public string name_text = null;
		public bool is_event_icon;
		/// <summary>
		/// Only forward rotations reveal the front face in RotateFinishCard. ResetData sets it back
		/// to true.
		/// </summary>
		public bool is_rotate_forward = true;
		/// <summary>
		/// Enabled once the row finishes sliding up and disabled as soon as a card is selected, so
		/// clicks land only while a pick is possible.
		/// </summary>
		public BoxCollider bc;
		public UILabel lbl_card_name;

		public ExpCardObject(GameObject go){
			this.go = go;
			rotate_ani = go.FGetComp<Animan>();
			btn_msg = go.FGetComp<UIButtonMessage>();
			spr_back_selected = go.FGetComp<UISprite>(new[]{"grp_z/spr_btn_card_selected"});
			spr_back = go.FGetComp<UISprite>(new[]{"spr_btn_card_back"});
			spr_back_cover = go.FGetComp<UISprite>(new[]{"spr_btn_card_cover"});

			var grp_front = go.GetGobj(new[]{"grp_card_front"});
			spr_front_event = grp_front.FGetComp<UISprite>(new[]{"dspr_icon"});
			spr_front_back = grp_front.FGetComp<UISprite>(new[]{"spr_btn_card_front"});
			lbl_card_name = grp_front.FGetComp<UILabel>(new[]{"lbl_card_name"});
			bc = go.FGetComp<BoxCollider>();
		}

		/// <summary>
		/// With callback true, RotateFinish on the given object is registered for the animation's
		/// end, which leads to WaitHide and the row sliding down. Otherwise no receiver is passed.
		/// Both paths turn the button off so the card cannot be clicked mid-turn.
		/// </summary>
		public void PlayRotate(GameObject gameObject, bool forward, bool callback = true){//カードが裏返る時に再生される物
			is_rotate_forward = forward;
			if(callback){
				rotate_ani.AddCallBack(gameObject, "RotateFinish", null);
				btn_msg.enabled = false;
			}
			else{
				rotate_ani.AddCallBack(null, string.Empty, null);
				btn_msg.enabled = false;
			}
			rotate_ani.PlayAnimation("ani_dungeon_grp_card_btn", false, true);
		}
		/// <summary>
		/// Returns the card to its back view by hiding the face, cover, selected frame and name.
		/// Staged names are left as they are and are overwritten by the next SetCardInfo.
		/// </summary>
		public void ResetData(){
			spr_front_event.SetActiveR(false);
			spr_front_back.SetActiveR(false);
			spr_back_cover.SetActiveR(false);
			spr_back_selected.SetActiveR(false);
			lbl_card_name.SetActiveR(false);
			is_rotate_forward = true;
		}
	}
	/// <summary>
	/// One entry per child transform, in hierarchy order; entry i is wired to SelectCard{i}.
	/// Several methods address indices 0 to 2 directly, so exactly three children are expected.
	/// </summary>
	private List<ExpCardObject> card_list = new List<ExpCardObject> ();
	/// <summary>
	/// Decoy weights where position i belongs to CARD_EVENT value i, after Awake drops the row's
	/// first entry.
	/// </summary>
	private List<object> m_chance_table = new List<object>();

	/// <summary>
	/// Cached once in Awake; GetSprName uses it to pick the EVENT_COIN icon.
	/// </summary>
	private bool is_dun_event;

	private void Awake(){
		is_dun_event = App.em.Is_Dun_Event();
		var i = 0;
		foreach(Transform child in transform){
			var new_data = new ExpCardObject(child.gameObject);
			// The handler name is built from the index, e.g. child 2 sends SelectCard2. Only
			// SelectCard0 to SelectCard2 are defined here.
			new_data.btn_msg.AddEvent(gameObject, "SelectCard" + i);

			card_list.Add(new_data);
			var localScale = child.gameObject.transform.localScale;
			localScale.Set(1f,1f,1f);
			++i;
		}
		twn_pos = gameObject.FGetComp<TweenPosition> ();
		// The tween runs from y=-800 up to y=-15 in 0.25 seconds. It stays disabled until a show
		// or hide call plays it.
		twn_pos.eventReceiver = gameObject;
		twn_pos.from = new Vector3 (0f, -800f, -2f);
		twn_pos.to = new Vector3 (0f, -15f, -2f);
		twn_pos.enabled = false;
		twn_pos.duration = 0.25f;
		var pos = transform.localPosition;
		pos.Set(0f, -800f, -2f);

		// Dungeon id 0 falls back to table row "1".
		if(App.my.dungeon.dungeon_id != 0){
			m_chance_table = App.db.GetRow(DATA_DB.DT.DUNGEON_ANOTHER_EVENTVIEW, App.my.dungeon.dungeon_id.ToString());
		}else{
			m_chance_table = App.db.GetRow(DATA_DB.DT.DUNGEON_ANOTHER_EVENTVIEW, "1");
		}
		// Drops the first entry so that the remaining positions line up with CARD_EVENT values for
		// GetEventImgIndex.
		m_chance_table.RemoveAt(0);
		App.rand.ResetSeed_Time();
	}

	/// <summary>カード再生処理</summary>
	public void ShowExploreCard()
	{
		App.sound.Play(Def.SOUND.se_cardcome);// カード出現SE

		foreach (var c in card_list){
			c.ResetData();		//一応カードデータを初期化

			c.btn_msg.enabled = true;
			// In any auto-progress mode the buttons stay off, so only AutoSelectCard makes the
			// pick.
			if((App.my.dungeon != null) && (App.my.dungeon.auto_progress != Def.DUNGEON_AUTO.MANUAL)){
				//[ACT]遊びに行く時のオートや魔法カードのオートの時はやらないで、お願い！ select_force_all からAutoSelectCardに変更
				c.btn_msg.enabled = false;
			}
		}
		twn_pos.enabled = true;
		twn_pos.Play (true);
		// Names the method the tween calls on finishing; OnFinishCardUp then enables the
		// colliders.
		twn_pos.callWhenFinished = "OnFinishCardUp";
	}
	/// <summary>
	/// Only resets the faces; there is no tween, sound or button change.
	/// </summary>
	public void ShowExploreCard4View(){
		//現在は冒険の書のみのカード演出
		foreach (var c in card_list){
			c.ResetData();		//一応カードデータを初期化
		}
	}
	/// <summary>
	/// Unlike ShowExploreCard, this does not reset faces and enables buttons regardless of auto
	/// mode.
	/// </summary>
	public void WalkEndShowCard()
	{
		App.sound.Play(Def.SOUND.se_cardcome); // カード出現SE
		foreach (var c in card_list){
			c.btn_msg.enabled = true;
		}
		twn_pos.enabled = true;
		twn_pos.Play (true);
		twn_pos.callWhenFinished = "OnFinishCardUp";
	}

	// バック画像の演出後にアトラスの情報を載せます
	public void SetExploreCard()
	{
		// m_type is the real result for this step and is always placed on the selected card.
		StepReward sr = App.my.dungeon.step_reward;
		m_type = ConvertType(sr);

		// The re-draw that avoids repeating the real result runs only for the first decoy that is
		// not BATTLE_RARE. For example, with card 1 picked, card 0 is redrawn until it differs
		// from m_type, but card 2 is drawn once and may match it.
		bool is_get_value; //カード重複回避
		is_get_value = false;

		// In a CREW_PVP dungeon the condition below is false for every card, so all three cards
		// receive m_type.
		for (var i=0; i<card_list.Count; ++i) 
		{
			// 選ばれたカード以外を処理する
			if (i != m_select_card && (App.my.dungeon.dun_type != DUNGEON.DUN_TYPE.CREW_PVP || App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.EVENT))
			{
				// When the boss tile is reached or SELECT_FORCE_ALL is set, every decoy shows a
				// boss battle. SELECT_FORCE makes every decoy show the real result.
				if ((CheckBossEvent() == true) ||((sr.jackpot_type & DUNGEON.DUNGEON_JACKPOT.SELECT_FORCE_ALL) != 0))
				{
					// ボス戦確定と3つ出現の時はボス戦のカードを出す
					SetCardInfo (i, (int)CARD_EVENT.BATTLE_BOSS);
				}
				else if ((sr.jackpot_type & DUNGEON.DUNGEON_JACKPOT.SELECT_FORCE) != 0)
				{
					// 当たりカードを出す 運良く同じ種類のカードがある場合は残念抽選に公開される
					SetCardInfo(i, m_type);
				}
				else
				{
					// 外れカード抽選
					var evt_index = GetEventImgIndex();
					// A rare-battle decoy is kept as drawn and does not use up the single re-draw.
					if(evt_index != (int)CARD_EVENT.BATTLE_RARE)
					{
						if(is_get_value == false)
						{
							while(evt_index == m_type)
							{
								//本当に当たりと一致していたら新規図柄で引き直し
								evt_index = GetEventImgIndex();
							}
							is_get_value = true;
						}
					}
					SetCardInfo(i, evt_index);
				}
			}
			else
			{
				//選ばれたカードには当たりを設定する
				SetCardInfo(i, m_type);
			}
		}
	}
	
	/// <summary>
	/// Entry i of each list describes card i, converted through ConvertType(string, int). The
	/// method returns early only when both lists are empty.
	/// </summary>
	public void SetExploreCard(List<object> type, List<object> type_ids)
	{
		if (type == null || type_ids == null) return;
		if (type.Count <= 0 && type_ids.Count <= 0)
		{
			return;
		}
		
		for(var i = 0; i < card_list.Count; ++i)
		{
			var cardType = type.Get<string>(i);		//カードタイプ
			var cardTypeId = type_ids.Get<int>(i);	//カードのタイプID

			SetCardInfo(i, ConvertType( cardType, cardTypeId ));
		}
	}

	// 外れカードのインデックス取得
	private int GetEventImgIndex()
	{
		// Weighted pick: weights are added in order until the sum reaches a uniform draw. With
		// weights 0.5, 0.3, 0.2 and a draw of 0.6, the sum is 0.5 (too small) and then 0.8, so 1
		// (LOOTING_COIN) is returned. If the weights never reach the draw, 0 (NOTHING) is
		// returned.
		float acc = 0f;//積算
		var rand = App.rand.Range(0f,1f);
		var i = 0;//一致数カウント
		
		foreach (var m_chance in m_chance_table)
		{
			acc += System.Convert.ToSingle(m_chance);
			
			if (acc >= rand)
			{
				return i;
			}
			++i;
		}
		
		return 0;
	}
	
	//残り移動回数最大時のインデックス取得用
	private int GetEventImgIndex4MaxWatch()
	{
		// Same weighted pick as GetEventImgIndex, but it reads table row "0" on each call instead
		// of the cached table.
		float acc = 0f;//積算
		var rand = App.rand.Range(0f,1f);
		var i = 0;//一致数カウント

		var evt_list = App.db.GetRow (DATA_DB.DT.DUNGEON_ANOTHER_EVENTVIEW, "0");
		if (evt_list == null) {
			// With no row, a coin flip picks rare battle for draws below 0.5 and boss battle
			// otherwise.
			return rand < 0.5f ? (int)CARD_EVENT.BATTLE_RARE : (int)CARD_EVENT.BATTLE_BOSS;
		}
		// Drops the first entry as in Awake, so that positions match CARD_EVENT values.
		evt_list.RemoveAt (0);

		foreach (var m_chance in evt_list)
		{
			acc += System.Convert.ToSingle(m_chance);
			
			if (acc >= rand)
			{
				return i;
			}
			++i;
		}
		
		return 0;
	}

	
	//ボス戦イベントだったらtrue
	private bool CheckBossEvent()
	{
		// Returns true only when the current position equals the maximum, the dungeon id is not 0
		// and the dungeon type is not DARK_ROOT.
		var bossEvent = (App.my.dungeon.cur_p == App.my.dungeon.max_p);		//最大タイルに止まったらtrue
		var tutorial150 = (App.my.dungeon.dungeon_id != 0);					//チュートリアルの150面は連続ボスはない
		var darkRoot = (App.my.dungeon.dun_type != DUNGEON.DUN_TYPE.DARK_ROOT);	//闇領域AIは連続ボスはない（デバッグダンジョンで確認しましたわ……）

		return (tutorial150 && bossEvent && darkRoot);
	}

	/// <summary>カード消えます</summary>
	private void HideExploreCard()
	{
		// Reached through RotateFinish and WaitHide. The reverse tween ends in OnFinishCardDown.
		App.sound.Play(Def.SOUND.se_cardcome);// カード出現SE
		twn_pos.enabled = true;
		twn_pos.Play (false);
		twn_pos.callWhenFinished = "OnFinishCardDown";
	}

	/// <summary>
	/// Plays the reverse tween without setting callWhenFinished, so the tween calls whichever
	/// handler was assigned last.
	/// </summary>
	public void HideCard()
	{
		App.sound.Play(Def.SOUND.se_cardcome);// カード出現SE
		twn_pos.enabled = true;
		twn_pos.Play(false);
	}

	private void OnFinishCardUp()
	{
		// Clicks become possible only here, after the slide-up has finished.
		card_list.ForEach(c => c.bc.enabled = true);
		if(m_finish_card_up_receiver != null)
		{
			m_finish_card_up_receiver.SendMessage(m_finish_card_up_function, SendMessageOptions.DontRequireReceiver);
		}
		// Disabling the tween stops it from running further after it reaches its end.
		twn_pos.enabled = false;
	}

	private void OnFinishCardDown()
	{
		if(m_finish_card_down_receiver != null)
		{
			m_finish_card_down_receiver.SendMessage(m_finish_card_down_function, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>オートが選んだカード</summary>
	public void AutoSelectCard()
	{
		// The pick is made for the player, so the scene's can_select is cleared first. The drawn
		// index is used directly to index card_list and must fall within 0 to 2.
		App.sm.PeekComp<ScDungeon>().can_select = false;//カード選択し終わったでボタンの以上処理とか走らない・・・へー
		App.rand.ResetSeed_Time();
		var rand = App.rand.Range(0, 3);
		SelectCard(rand);
	}

	//以下ボタン呼び出し関数
	void SelectCard0()
	{
		SelectCard(0);
	}
	void SelectCard1()
	{
		SelectCard(1);
	}
	void SelectCard2()
	{
		SelectCard(2);
	}

	/// <summary>カードを選択したよ</summary><param name="i_select">数値</param>
	private void SelectCard(int i_select)
	{
		// Colliders go off before anything else so that a second click cannot start another
		// selection.
		card_list.ForEach(c => c.bc.enabled = false);//選択した後はクリツク不可にしておわないとアカンヨ

		if(m_select_card_receiver != null)
		{
			// SendMessage runs synchronously, so code triggered here still sees the previous
			// m_select_card.
			m_select_card_receiver.SendMessage(m_select_card_function, SendMessageOptions.DontRequireReceiver);
		}

		m_select_card = i_select;// 選んだカード処理
		// The picked card gets the selected frame, and every other card gets the cover sprite.
		card_list[i_select].spr_back_selected.gameObject.SetActive(true);

		for (var i = 0; i < card_list.Count; ++i)
		{
			if(i != i_select)
			{
				card_list[i].spr_back_cover.gameObject.SetActive(true);
			}
			card_list[i].btn_msg.enabled = false;
		}
		// カード消えますSE
		App.sound.Play(Def.SOUND.se_walk);
		// カード処理
		if (m_presentation == PRESENTATION_TYPE.NORMAL){
			// The chosen index is passed as the message argument.
			receive_walk_effect_class.SendMessage(receive_walk_effect_play_func, i_select, SendMessageOptions.DontRequireReceiver);
		}else{
			receive_walk_effect_class.SendMessage(receive_walk_effect_play_func_view, i_select, SendMessageOptions.DontRequireReceiver);
		}
	}

	#region カード決定

	/// <summary>カードの当たりとなるEventを設定</summary>
	private int ConvertType(StepReward sr)
	{
		// Maps the step reward to a CARD_EVENT value. A battle type other than NORMAL or RARE, an
		// unlisted loot or discovery type, or bonus_evt_type outside 1 to 4 all break out and end
		// at NOTHING.
		switch(sr.step_type)
		{
		case DUNGEON.DUNGEON_STEP_TYPE.BATTLE:						// 戦闘
			if(sr.brt == Def.BATTLE_TYPE.NORMAL)
			{
				return (int)CARD_EVENT.BATTLE_NORMAL;	// 戦闘
			}
			else if(sr.brt == Def.BATTLE_TYPE.RARE)
			{
				return (int)CARD_EVENT.BATTLE_RARE;	// レア戦闘
			}
			break;
		case DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE:					// ボス戦
			return (int)CARD_EVENT.BATTLE_BOSS;
			
		case DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE:					// RB戦闘
			return (int)CARD_EVENT.BATTLE_RAID;
			
		case DUNGEON.DUNGEON_STEP_TYPE.PVP_BATTLE:					// PVP戦闘
			return (int)CARD_EVENT.BATTLE_PVP;

		case DUNGEON.DUNGEON_STEP_TYPE.FRIEND:						// フレンド
			return (int)CARD_EVENT.NOTHING_FRIEND;

		case DUNGEON.DUNGEON_STEP_TYPE.NOTHING:					// なし
			return (int)CARD_EVENT.NOTHING;
			
		case DUNGEON.DUNGEON_STEP_TYPE.GUILD_PVP_SUHO:
			return (int)CARD_EVENT.BATTLE_SUHO;
			
		case DUNGEON.DUNGEON_STEP_TYPE.GUILD_PVP_MEMBER:
			return (int)CARD_EVENT.BATTLE_MEMBER;

		case DUNGEON.DUNGEON_STEP_TYPE.LOOTING:
			switch(sr.lrt){
			case Def.LOOTING_TYPE.coin:
				return (int)CARD_EVENT.LOOTING_COIN;
			case Def.LOOTING_TYPE.user_exp:
				return (int)CARD_EVENT.LOOTING_EXP;
			case Def.LOOTING_TYPE.card:
				return (int)CARD_EVENT.LOOTING_CARD;
			case Def.LOOTING_TYPE.event_coin:
				return (int)CARD_EVENT.EVENT_COIN;
			case Def.LOOTING_TYPE.hp_potion:
				return (int)CARD_EVENT.LOOTING_HP_POTION;
			case Def.LOOTING_TYPE.party_hp_potion:
				return (int)CARD_EVENT.LOOTING_PARTY_HP_POTION;
			case Def.LOOTING_TYPE.watch_potion:
				return (int)CARD_EVENT.LOOTING_WATCH_POTION;
			case Def.LOOTING_TYPE.energy_potion:
				return (int)CARD_EVENT.LOOTING_ENERGY_POTION;
			case Def.LOOTING_TYPE.transfer_potion:
				return (int)CARD_EVENT.LOOTING_TRANSFER_POTION;
			case Def.LOOTING_TYPE.cash:
				return (int)CARD_EVENT.LOOTING_CASH;
			}
			break;
		case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER:					// 発見
			switch(sr.drt){
			case Def.DISCOVERY_TYPE.hp_heal_without_death:
			case Def.DISCOVERY_TYPE.hp_heal_all:
			case Def.DISCOVERY_TYPE.hp_heal_all_max:
				return (int)CARD_EVENT.DISCOVERY_HEAL;
				
			case Def.DISCOVERY_TYPE.watchpoint:
			case Def.DISCOVERY_TYPE.watchpoint_max:
				return (int)CARD_EVENT.DISCOVERY_WATCHPOINT;
				
			case Def.DISCOVERY_TYPE.pos:	// 現状使用していない
				return (int)CARD_EVENT.DISCOVERY_MOVE_CELL;
				
			case Def.DISCOVERY_TYPE.bonus_discovery:
				switch(App.my.dungeon.bonus_evt_type)
				{
				case 1:
					return (int)CARD_EVENT.DISCOVERY_BONUS_SILVER;
				case 2:
					return (int)CARD_EVENT.DISCOVERY_BONUS_UPGRADE_POINT;	// 現状未実装
				case 3:
					return (int)CARD_EVENT.DISCOVERY_BONUS_OPTION_POINT;	// 現状未実装
				case 4:
					return (int)CARD_EVENT.DISCOVERY_BONUS_FAME_POINT;		// 現状未実装
				default:
					break;
				}
				break;

			case Def.DISCOVERY_TYPE.hp_by_kind_outer:
				return (int)CARD_EVENT.DISCOVERY_KIND_OUTER;
			case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
				return (int)CARD_EVENT.DISCOVERY_KIND_HEAVEN;
			case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
				return (int)CARD_EVENT.DISCOVERY_KIND_DEVILDOM;
			case Def.DISCOVERY_TYPE.hp_by_kind_chaos:
				return (int)CARD_EVENT.DISCOVERY_KIND_CHAOS;
			}
			break;
		}
		
		return (int)CARD_EVENT.NOTHING;						// 何もならない
	}

	// 個別カードに必要：Scripts/Dungeon/ScDungeon.cs
	/// <summary>カードの当たりとなるEventを設定</summary>
	private int ConvertType(string type, int id)
	{
		// Maps a short type code to a CARD_EVENT value. id is read as a LOOTING_TYPE for "l" and
		// as a DISCOVERY_TYPE for "d", and is ignored for the other codes. Unknown codes or ids
		// give NOTHING.
		switch (type)
		{
			case "n"		:return (int)CARD_EVENT.BATTLE_NORMAL;	//戦闘
			case "r"		:return (int)CARD_EVENT.BATTLE_RARE;	//レア戦闘
			case "b"		:return (int)CARD_EVENT.BATTLE_BOSS;	//ボス戦
			case "RB"		:return (int)CARD_EVENT.BATTLE_RAID;	//RB戦闘
			case "p"		:return (int)CARD_EVENT.BATTLE_PVP;		//PVP戦闘
			case "f"		:return (int)CARD_EVENT.NOTHING_FRIEND;	//フレンド
			case "x"		:return (int)CARD_EVENT.NOTHING;		//なし
			case "cp_suho"	:return (int)CARD_EVENT.BATTLE_SUHO;	//スーホ戦闘
			case "cp_member":return (int)CARD_EVENT.BATTLE_MEMBER;	//ギルドメンバー戦闘
			case "l":
				switch((Def.LOOTING_TYPE)id){
				case Def.LOOTING_TYPE.coin:				return (int)CARD_EVENT.LOOTING_COIN;
				case Def.LOOTING_TYPE.user_exp:			return (int)CARD_EVENT.LOOTING_EXP;
				case Def.LOOTING_TYPE.card:				return (int)CARD_EVENT.LOOTING_CARD;
				case Def.LOOTING_TYPE.event_coin:		return (int)CARD_EVENT.EVENT_COIN;
				case Def.LOOTING_TYPE.hp_potion:		return (int)CARD_EVENT.LOOTING_HP_POTION;
				case Def.LOOTING_TYPE.party_hp_potion:	return (int)CARD_EVENT.LOOTING_PARTY_HP_POTION;
				case Def.LOOTING_TYPE.watch_potion:		return (int)CARD_EVENT.LOOTING_WATCH_POTION;
				case Def.LOOTING_TYPE.energy_potion:	return (int)CARD_EVENT.LOOTING_ENERGY_POTION;
				case Def.LOOTING_TYPE.transfer_potion:	return (int)CARD_EVENT.LOOTING_TRANSFER_POTION;
				case Def.LOOTING_TYPE.cash:				return (int)CARD_EVENT.LOOTING_CASH;
				}
				break;
			case "d":
				switch((Def.DISCOVERY_TYPE)id){
				case Def.DISCOVERY_TYPE.hp_heal_without_death:
				case Def.DISCOVERY_TYPE.hp_heal_all:
				case Def.DISCOVERY_TYPE.hp_heal_all_max:
					return (int)CARD_EVENT.DISCOVERY_HEAL;

				case Def.DISCOVERY_TYPE.watchpoint:
				case Def.DISCOVERY_TYPE.watchpoint_max:
					return (int)CARD_EVENT.DISCOVERY_WATCHPOINT;
					
				case Def.DISCOVERY_TYPE.pos:							// 現状使用していない
					return (int)CARD_EVENT.DISCOVERY_MOVE_CELL;
					
				case Def.DISCOVERY_TYPE.bonus_discovery:
					switch(App.my.dungeon.bonus_evt_type)
					{
					case 1:
						return (int)CARD_EVENT.DISCOVERY_BONUS_SILVER;
					case 2:
						return (int)CARD_EVENT.DISCOVERY_BONUS_UPGRADE_POINT;	// 現状未実装
					case 3:
						return (int)CARD_EVENT.DISCOVERY_BONUS_OPTION_POINT;	// 現状未実装
					case 4:
						return (int)CARD_EVENT.DISCOVERY_BONUS_FAME_POINT;		// 現状未実装
					}
					break;

				case Def.DISCOVERY_TYPE.hp_by_kind_outer:
					return (int)CARD_EVENT.DISCOVERY_KIND_OUTER;
				case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
					return (int)CARD_EVENT.DISCOVERY_KIND_HEAVEN;
				case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
					return (int)CARD_EVENT.DISCOVERY_KIND_DEVILDOM;
				case Def.DISCOVERY_TYPE.hp_by_kind_chaos:
					return (int)CARD_EVENT.DISCOVERY_KIND_CHAOS;
				}
				break;
		}
		return (int)CARD_EVENT.NOTHING;
	}
	#endregion

	/// <summary>
	/// type indexes locale_lst and is used by GetSprName, so it must be within 0 to CARD_EVENT_MAX
	/// - 1. Nothing becomes visible until RotateFinishCard runs for this card.
	/// </summary>
	private void SetCardInfo(int index, int type)
	{
		//配置を受け渡しタイミングを変えてみましたわ
		card_list[index].name_spr_event = GetSprName(type);
		card_list[index].name_text = App.db.GetLocale(locale_lst[type]);
		// Marks the card for the event atlas in RotateFinishCard.
		card_list[index].is_event_icon = type == (int)CARD_EVENT.EVENT_COIN;
	}
	//名前を貰ったら配置するが安全かしらね＞＜
	private string GetSprName(int type){
		// EVENT_COIN never reads its table slot. It shows the event icon only while a dungeon
		// event is active, and the nothing icon otherwise.
		return type == (int)CARD_EVENT.EVENT_COIN
			? is_dun_event ? "Icon_cardbtn_event" : "Icon_cardbtn_nothing"
			: EVENT_ICON_FILENAME[type];
	}

// カードの回転処理	
	/// <summary>全てのカード回転</summary>
	public void PlayRotateAllCards()
	{
		// All cards rotate at once with the callback, so each registers RotateFinish. The faces
		// are swapped by a fixed 0.325 second timer, not by the animation's end.
		App.sound.Play(Def.SOUND.se_cardobversion);
		card_list.ForEach(c => c.PlayRotate(gameObject, c.is_rotate_forward));
		StartCoroutine(SpriteChange(0.325f));
	}
	/// <summary>
	/// Reveals cards 0, 1 and 2 together after the delay.
	/// </summary>
	private IEnumerator SpriteChange(float sec)
	{
		yield return new WaitForSeconds(sec);
		RotateFinishCard(0);
		RotateFinishCard(1);
		RotateFinishCard(2);
	}

	/// <summary>各カード回転</summary>
	public void PlayRotateEachCards()
	{
		// The cards are staggered: card 0 turns at 0 s and shows its face at 0.325 s, card 1 at
		// 0.325 s and 0.650 s, and card 2 at 0.650 s and 0.975 s. No rotation here registers
		// RotateFinish, so the row does not hide itself.
		App.sound.Play(Def.SOUND.se_cardobversion);
		card_list[0].PlayRotate(gameObject, card_list[0].is_rotate_forward, false);
		StartCoroutine(SpriteChange(0.325f, 0));
		StartCoroutine(DelayRotate(0.325f, gameObject, card_list[1], false));
		StartCoroutine(SpriteChange(0.650f, 1));
		StartCoroutine(DelayRotate(0.650f, gameObject, card_list[2], false));
		StartCoroutine(SpriteChange(0.975f, 2));
	}
	/// <summary>
	/// Starts one card's rotation after a delay, using the card's own is_rotate_forward.
	/// </summary>
	private IEnumerator DelayRotate(float sec, GameObject go, ExpCardObject card, bool callback)
	{
		yield return new WaitForSeconds(sec);
		card.PlayRotate(go, card.is_rotate_forward, callback);
	}
	private IEnumerator SpriteChange(float sec, int index)
	{
		yield return new WaitForSeconds(sec);
		RotateFinishCard(index);
		// Once the last card's face is shown, the buttons are turned back on.
		if(index == 2)
		{
			BtnEnable();
		}
	}
	/// <summary>
	/// Fixed-index wrappers around RotateFinishCard.
	/// </summary>
	private void RotateFinishCard0()
	{
		RotateFinishCard(0);
	}
	private void RotateFinishCard1()
	{
		RotateFinishCard(1);
	}
	private void RotateFinishCard2()
	{
		RotateFinishCard(2);
	}
	/// <summary>カードがクルクルし終わった時に呼ばれる関数い</summary><param name="i">0~2</param>
	private void RotateFinishCard(int i)
	{
		//ふんぎゅるふんきゅるしたあとはーとへんかちようね
		if(card_list[i].is_rotate_forward)
		{
			// Backward rotations leave the card unchanged. The forward case picks the event atlas
			// or the normal dungeon atlas depending on is_event_icon.
			card_list[i].spr_front_back.SetActiveR(true);

			var atlSnAtl = card_list[i].is_event_icon
					? "Gstar/event/event_dungeon_explore"
					: "Gstar/UI/dungeon_event";
			AppTools.ChangeUISpriteAtlas(card_list[i].spr_front_event, atlSnAtl, card_list[i].name_spr_event);

			card_list[i].spr_front_event.SetActiveR(true);
			card_list[i].lbl_card_name.SetActiveR(true);
			card_list[i].lbl_card_name.SetText(card_list[i].name_text);
			// In VIEW_AFTER_WARK mode the button keeps its current state after the face is shown.
			if(m_presentation == PRESENTATION_TYPE.NORMAL)
				card_list[i].btn_msg.enabled = false;
		}
	}
	
	/// <summary>
	/// Called by name as the rotation animation's callback. It waits 0.65 seconds, then slides the
	/// row down.
	/// </summary>
	public void RotateFinish()
	{
		StartCoroutine(WaitHide());
	}

	private IEnumerator WaitHide()
	{
		yield return new WaitForSeconds(0.65f);
		HideExploreCard();
	}

	/// <summary>カード演出時に参照されるオブジェクトを登録</summary>
	public void AddEvent(
		GameObject reciever,
		string receive_walk_effect_play_func,
		string receive_walk_effect_play_func_view,
		string m_finish_card_down_function,
		string m_finish_card_up_function,
		string m_select_card_function)
	{
		// One object takes all four receiver roles. SelectCard calls receive_walk_effect_class
		// without a null check, so this call or an inspector assignment must happen before a
		// selection.
		receive_walk_effect_class = m_finish_card_down_receiver = m_finish_card_up_receiver = m_select_card_receiver = reciever;
		this.receive_walk_effect_play_func = receive_walk_effect_play_func;
		this.receive_walk_effect_play_func_view = receive_walk_effect_play_func_view;
		this.m_finish_card_down_function = m_finish_card_down_function;
		this.m_finish_card_up_function = m_finish_card_up_function;
		this.m_select_card_function = m_select_card_function;
	}
	
	public void BtnDisable()
	{
		// Addresses indices 0 to 2 directly, so card_list must hold at least three cards.
		card_list[0].btn_msg.enabled = false;
		card_list[1].btn_msg.enabled = false;
		card_list[2].btn_msg.enabled = false;
	}

	public void BtnEnable()
	{
		// Also called by SpriteChange after the last staggered reveal.
		card_list[0].btn_msg.enabled = true;
		card_list[1].btn_msg.enabled = true;
		card_list[2].btn_msg.enabled = true;
	}
}
