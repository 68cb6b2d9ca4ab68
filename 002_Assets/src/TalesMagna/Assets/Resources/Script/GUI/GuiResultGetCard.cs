/*
 * Shows the card won after a battle and then moves the game on. Start plays the sound, picks a
 * background, and places the card from the scene context at 70% scale. A tap on the card opens a
 * detail dialog. Decision runs once, either from the button or automatically after one second when
 * the dungeon auto-progresses. It may first offer a feed post. Exit then either calls a callback
 * registered through AddEvent or navigates: back to the dungeon for evolution battles, otherwise
 * to the battle result screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiResultGetCard : MonoBehaviour {
	public delegate void VoidFn();

	EUIImageButton m_btn_decision;
	GameObject m_dlg_card_front;
	VoidFn ok_fn;
	/// <summary>
	/// Stops the auto-click and a button tap from both running Decision.
	/// </summary>
	bool m_decided = false;

	Card card;

	// Use this for initialization
	void Start () {
		App.sound.Play("bg_search");
		UISprite spr = this.FGetComp<UISprite>("pnl_mid/spr_sample_bg_image");

		// When the dungeon id is 0, the background is copied from the dspr_bg_1 sprite of the
		// scene currently on top instead of being chosen by dungeon id.
		if(IsRequesting()) {
			UISprite UI_base_image = App.sm.PeekGobj().FGetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_1");
			spr.atlas = UI_base_image.atlas;
			spr.spriteName = UI_base_image.spriteName;
		} else {
			AppTools.ChangeDungeonBG(spr, App.my.dungeon.dungeon_id);
		}
			
		m_btn_decision = m_btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "Decision");
		// Under auto-progress the button reference is dropped and Decision fires after one second.
		if(App.my.dungeon != null && (int)App.my.dungeon.auto_progress != 0) {
			m_btn_decision = null;
			StartCoroutine(AutoClick(1.0f));
		}

		Dictionary<string,object> ctx = App.sm.PeekCTX();
		card = (Card)ctx["card"];

		GameObject pnl_mid = transform.FindChild("pnl_mid").gameObject;

		m_dlg_card_front = App.prefab.InstantiatePrefab("Dial/dlg_card_front");
		m_dlg_card_front.GetComponent<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);
		pnl_mid.AddChild(m_dlg_card_front);

		// Shrinks the card to 0.7 in x and y, keeping z, and sets its local position to (0, 0,
		// -5).
		Vector3 ls = m_dlg_card_front.transform.localScale;
		ls.x = 0.7f;
		ls.y = 0.7f;
		m_dlg_card_front.transform.localPosition = new Vector3(0,0, -5);
		m_dlg_card_front.transform.localScale = ls;
		// This handler is added at runtime so that tapping the card calls ViewResult.
		UIButtonMessage msg = m_dlg_card_front.AddComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "ViewResult";

		App.sound.Play(Def.SOUND.se_card_get);

	}

	// 自動遷移
	IEnumerator AutoClick(float time) {
		yield return new WaitForSeconds(time);
		Decision();
		yield break;
	}

	/// <summary>
	/// Opens the detail dialog with the same card and the player's level as absorb_level.
	/// </summary>
	void ViewResult() {
		Dictionary<string,object> ctx = App.sm.PeekCTX();
		Dictionary<string,object> param = new Dictionary<string,object>(){
			{"card", (Card)ctx["card"]}, 
			{"absorb_level", App.my.user_info.Get_lvl()}};
		App.mdm.Push("dlg_card_detail",param);
	}

	void Decision() {
		if (m_decided) return;
		m_decided = true;

		// 韓国版以外の時だけメッセージを表示
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Korean){
			// Only unique cards of rank 5 or higher offer the post. The dialog calls Feed on one
			// answer and Exit on the other.
			if (card.rarity == Def.RARITY.unique && card.rank >= 5)
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_MSG), Feed, Exit);
			}
			else{
				Exit();		
			}
		}
		else{
			Exit();		
		}
	}
	/// <summary>
	/// A registered ok_fn takes over from the scene navigation below. Without it, the context must
	/// hold battle_mode, and in non-evolution modes also card, StepReward and dungeon_id, or the
	/// casts fail.
	/// </summary>
	void Exit() {
		App.mdm.Pop();
		this.GetGobj("star_loop").SetActiveR(false);
		
		if (ok_fn != null)
		{
			ok_fn();
			return;
		}

		Dictionary<string,object> ctx = App.sm.PeekCTX();
		
		// Evolution battles unwind the scene stack to the dungeon panel and attach a fresh
		// ScDungeon. Other modes replace this scene with the win screen and a new four-key
		// context.
		if((int)ctx["battle_mode"] == (int)Def.BATTLE_MODE.EVOLUTION) {
			App.sm.PopUntil("pnl_dungeon");
			App.sm.PeekGobj().AddComponent<ScDungeon>();

		} else {
			ctx = new Dictionary<string,object>(){
				{"card", (Card)ctx["card"]},
				{"StepReward", (StepReward)ctx["StepReward"]},
				{"battle_mode", (Def.BATTLE_MODE)((int)ctx["battle_mode"])},
				{"dungeon_id", (int)ctx["dungeon_id"]}};
			App.sm.ReplaceCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
		}
	}
	void Feed(){
		// Eight locale keys, in this order, are sent together with the won card for the post.
		List<object> message = new List<object>();
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_BOSS_MSG);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_NAME);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_LINK);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_CAPTION);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_BOSS_DESCRIPTION);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_PICTURE);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
		message.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_PROPERTIESLINK);

		App.fn.SendFaceBookFeed(NortatorSDK.NortatorFeedType.FEED_FACEBOOK_TO_ME, Def.FEED_TYPE.CARD_GET, message, card);
	}


	/// <summary>
	/// Registering a callback here replaces the scene navigation in Exit.
	/// </summary>
	public void AddEvent(VoidFn ok_fn) {
		this.ok_fn = ok_fn;
	}
	#region 疑似ダンジョン


	/// <summary>
	/// A dungeon id of 0 marks the pseudo-dungeon case that Start uses to pick the background.
	/// </summary>
	bool IsRequesting() {
		return App.my.dungeon.dungeon_id == 0;
	}

	void Update() {

	}
	#endregion
}
