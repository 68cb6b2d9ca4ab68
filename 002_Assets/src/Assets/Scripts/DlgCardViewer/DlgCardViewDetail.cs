/*
 * Full card viewer that scales in, flips the card with a 3D rotation, toggles a story page and
 * plays a closing animation before popping itself. ani_t holds the last finished animation, or
 * playing while a clip runs; playing_ani_t holds the one in progress. Coroutines copy
 * playing_ani_t back into ani_t when a clip ends. The flip and story handlers branch on ani_t, so
 * requests made during a clip do nothing. Start reads the card from the dialog context, and
 * UpdateDetailInfo fills the sprites and texts.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgCardViewDetail : DlgComp {
	private UISprite dspr_character_img;
	private EUIImageButton btn_back, btn_story, btn_close;

	private GameObject m_dlg_card_viewer;
	private GameObject m_pnl_bottom;

	private GameObject m_grp_3d_card;
	private Animation  m_ani_3d_card;
	private TweenScale twn_scale_mid;

	private GameObject m_dlg_card_viewer_3d;

	/// <summary>
	/// True while the story page replaces the card; in that state Close pops at once without an end
	/// animation.
	/// </summary>
	public bool is_history_on = false;

	private enum ANIMATION_TYPE {
		show,
		front_to_back,
		back_to_front,
		end_from_front,
		end_from_back,
		playing,
	}

	private ANIMATION_TYPE ani_t;
	private ANIMATION_TYPE playing_ani_t;

	private void Awake() {
		dspr_character_img = this.FGetComp<UISprite>("pnl_mid/dlg_history/dspr_character_img");

		btn_back = btn_back.AddEvent(this,"pnl_bottom/grp_button/btn_normal", "ShowBack");
		btn_story.AddEvent(this,"pnl_bottom/btn_story", "ShowStory");
		btn_close.AddEvent(this,"pnl_bottom/btn_close", "Close");

		m_dlg_card_viewer = this.GetGobj("pnl_mid/dlg_card_viewer");
		m_dlg_card_viewer.FGetComp<GoCard>();

		GameObject mid = this.GetGobj("pnl_mid");
		twn_scale_mid = mid.FGetComp<TweenScale>();
		// A click on the middle panel closes the dialog, just like the close button.
		mid.FGetComp<UIButtonMessage>().AddEvent(this.gameObject,"Close");

		m_grp_3d_card     = this.GetGobj("grp_3d_card");
		m_dlg_card_viewer_3d = m_grp_3d_card.GetGobj("grp_card/dspr_illust_card_sample");
		m_ani_3d_card     = m_grp_3d_card.FGetComp<Animation>("grp_card");
		// The 3D camera stays off until the first front_to_back flip turns it on.
		m_grp_3d_card.GetGobj("cam_3d").SetActiveR(false);

		m_pnl_bottom      = this.GetGobj("pnl_bottom");
		// The bottom buttons stay hidden until WaitShow finishes the scale-in.
		m_pnl_bottom.SetActiveR(false);

		PlayAnimation(ANIMATION_TYPE.show);

		App.hom.Hide(btn_back.gameObject);
	}

	private void Start() {
		App.hom.Hide(this.GetGobj("pnl_mid/dlg_history"));

		Dictionary<string, object> ctx = App.mdm.PeekCTX();
		// The context may hold a Card under card or a BattleCard under battle_card. If both are
		// present, the battle card is applied last.
		if(ctx.ContainsKey("card")){
			Card card = (Card)ctx["card"];
			m_dlg_card_viewer.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card, false);
			UpdateDetailInfo(card.id);
		}

		if(ctx.ContainsKey("battle_card")){
			BattleCard bc = (BattleCard)ctx["battle_card"];
			m_dlg_card_viewer.FGetComp<GoCard>().SetBattleCard(bc,Def.SPRITE_SUBSET._card, false);
			UpdateDetailInfo(bc.id);
		}
		
	}

	void UpdateDetailInfo(int card_id){
		m_dlg_card_viewer_3d.GetComponent<UISprite>().ChangeCardSpriteAtlas(card_id, Def.SPRITE_SUBSET._card, true);
		dspr_character_img.ChangeCardSpriteAtlas(card_id, Def.SPRITE_SUBSET._character_image, true);

		// The CARD_BIRTH row for card_id supplies the locale keys. Its card_name column keys the
		// name, description and story, and its illust_name column keys the illustrator name.
		int card_birth = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
		string card_message = App.db.GetLocale(LOCALE_DB.LT.CARD_DESC_LOCALE, card_birth);
		string card_name = App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, card_birth);
		string card_story = App.db.GetLocale(LOCALE_DB.LT.CARD_STORY_LOCALE, card_birth);

		int illust_birth = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.illust_name, card_id);
		string illust_name = App.db.GetLocale(LOCALE_DB.LT.ILLUST_NAME_LOCALE, illust_birth);
		
		UILabel lbl_name = this.FGetComp<UILabel>("pnl_mid/dlg_history/grp_bottom_msg/lbl_name");
		lbl_name.SetText(card_name);
		UILabel lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_history/grp_bottom_msg/lbl_message");
		lbl_message.SetText(card_message);
		UILabel lbl_history = this.FGetComp<UILabel>("pnl_mid/dlg_history/lbl_history");
		lbl_history.SetText(card_story);
		UILabel lbl_arter_name = this.FGetComp<UILabel>("pnl_mid/dlg_history/lbl_arter_name");
		lbl_arter_name.SetText(illust_name);
	}

	private void PlayAnimation(ANIMATION_TYPE type) {
		// Scales in from 0.7 to 1 over 0.15 seconds with ease-out; the coroutine waits the same
		// duration before showing the buttons.
		if (type == ANIMATION_TYPE.show) {
			twn_scale_mid.method = UITweener.Method.EaseOut;
			twn_scale_mid.duration = 0.15f;
			twn_scale_mid.from = new Vector3(0.7f, 0.7f, 1f);
			twn_scale_mid.to = new Vector3(1f, 1f, 1f);
			twn_scale_mid.Reset ();
			twn_scale_mid.Play (true);
			m_pnl_bottom.SetActiveR(false);
			StartCoroutine (WaitShow(twn_scale_mid.duration));
		} else if (type == ANIMATION_TYPE.end_from_front) {
			// Playing the scale tween backwards shrinks the card, and WaitEnd pops the dialog
			// after the tween duration.
			twn_scale_mid.Play (false);
			m_pnl_bottom.SetActiveR(false);
			StartCoroutine (WaitEnd (twn_scale_mid.duration));
		} else if (type == ANIMATION_TYPE.end_from_back) {
			m_dlg_card_viewer.SetActiveR(false);
			m_grp_3d_card.FGetComp<UIPanelAlpha> ().alpha = 1f;
			m_ani_3d_card.Play("Card3DRotateEndFromBackAnimation");
			StartCoroutine (WaitEnd (m_ani_3d_card.GetClip("Card3DRotateEndFromBackAnimation").length));
		} else if (type == ANIMATION_TYPE.front_to_back) {
			m_dlg_card_viewer.SetActiveR(false);
			m_grp_3d_card.FGetComp<UIPanelAlpha> ().alpha = 1f;
			m_grp_3d_card.GetGobj("cam_3d").SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateAnimation");
			StartCoroutine (WaitRotateCard (m_ani_3d_card.GetClip ("Card3DRotateAnimation").length));
		} else if (type == ANIMATION_TYPE.back_to_front) {
			m_dlg_card_viewer.SetActiveR(false);
			m_grp_3d_card.FGetComp<UIPanelAlpha> ().alpha = 1f;
			m_ani_3d_card.Play("Card3DRotateBackAnimation");
			StartCoroutine (WaitRotateCard (m_ani_3d_card.GetClip ("Card3DRotateBackAnimation").length));
		}

		// Set after the branch for every type. For end types no coroutine restores ani_t, because
		// the dialog is popped instead.
		ani_t = ANIMATION_TYPE.playing;
		playing_ani_t = type;
	}

	private System.Collections.IEnumerator WaitShow(float time){
		yield return new WaitForSeconds (time);
		m_pnl_bottom.SetActiveR(true);
		ani_t = playing_ani_t;
	}

	private System.Collections.IEnumerator WaitEnd(float time){
		yield return new WaitForSeconds (time);
		App.mdm.Pop ();
	}

	/// <summary>
	/// Restores ani_t to the finished flip type, reactivates the flat card, stops the clip and sets
	/// the 3D group alpha to 0.
	/// </summary>
	private System.Collections.IEnumerator WaitRotateCard(float time){
		yield return new WaitForSeconds (time);
		ani_t = playing_ani_t;
		if (ani_t == ANIMATION_TYPE.front_to_back) {
			m_dlg_card_viewer.SetActiveR(true);
		} else if (ani_t == ANIMATION_TYPE.back_to_front) {
			m_dlg_card_viewer.SetActiveR(true);
		}
		m_ani_3d_card.Stop ();
		m_grp_3d_card.FGetComp<UIPanelAlpha> ().alpha = 0f;
	}

	private void ShowBack() {
		if (!is_history_on) {
			// Toggles the flip: after show or back_to_front the next flip is front_to_back, and
			// after front_to_back it is back_to_front.
			if (ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				PlayAnimation (ANIMATION_TYPE.front_to_back);
			} else if (ani_t == ANIMATION_TYPE.front_to_back) {
				PlayAnimation (ANIMATION_TYPE.back_to_front);
			}
		} else {
			// With the story page open, this button only closes it and shows the card viewer
			// again, without flipping.
			is_history_on = false;
			App.hom.Hide (this.GetGobj("pnl_mid/dlg_history"));
			if (ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				App.hom.Show (this.GetGobj("pnl_mid/dlg_card_viewer"));
			} else if (ani_t == ANIMATION_TYPE.front_to_back) {
				App.hom.Show (this.GetGobj("pnl_mid/dlg_card_viewer"));
			}
		}
	}

	private void ShowStory() {
		// The story page opens or closes only when no clip is running, and both branches of each
		// test do the same thing.
		if (!is_history_on) {
			if (ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				is_history_on = true;
				App.hom.Hide (this.GetGobj("pnl_mid/dlg_card_viewer"));
				App.hom.Show (this.GetGobj("pnl_mid/dlg_history"));
			} else if (ani_t == ANIMATION_TYPE.front_to_back) {
				is_history_on = true;
				App.hom.Hide (this.GetGobj("pnl_mid/dlg_card_viewer"));
				App.hom.Show (this.GetGobj("pnl_mid/dlg_history"));
			}
		} else {
			if (ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				is_history_on = false;
				App.hom.Hide (this.GetGobj("pnl_mid/dlg_history"));
				App.hom.Show (this.GetGobj("pnl_mid/dlg_card_viewer"));
			} else if (ani_t == ANIMATION_TYPE.front_to_back) {
				is_history_on = false;
				App.hom.Hide (this.GetGobj("pnl_mid/dlg_history"));
				App.hom.Show (this.GetGobj("pnl_mid/dlg_card_viewer"));
			}
		}
	}

	private void Close() {
		if (is_history_on) {
			App.mdm.Pop ();
		} else {
			// The end animation depends on the last flip. After front_to_back the 3D end-from-back
			// clip plays; otherwise, including during a clip, the scale tween reverses.
			if (ani_t == ANIMATION_TYPE.front_to_back) {
				PlayAnimation (ANIMATION_TYPE.end_from_back);
			} else {
				PlayAnimation (ANIMATION_TYPE.end_from_front);
			}
		}
	}

}
