/*
 * Shows one card's detail screen and lets the player flip it between front and back, open its
 * story panel, and close it. The card comes from the top scene context. Awake wires the buttons
 * and starts the pop-in tween, and Start fills the front, the back and the story texts. ani_t
 * works as a small state machine. PlayAnimation sets it to playing and records the target in
 * playing_ani_t, and the WaitShow or WaitRotateCard coroutine restores it once the tween or clip
 * length has passed. While it is playing, ShowBack and ShowStory match no branch and do nothing.
 * The back dialog is kept outside this object's hierarchy while the front is showing, which is why
 * OnDestroy destroys it by hand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoCardDetail : MonoBehaviour {

	private UISprite dspr_character_img;
	private UISprite dspr_illust_card_sample;

	private EUIImageButton btn_back;	
	private EUIImageButton btn_story;	
	private EUIImageButton btn_close;	

	private GameObject m_dlg_card_front;
	private GameObject m_dlg_card_back;

	private GameObject m_pnl_bottom;

	private GameObject m_grp_3d_card;
	
	private Animation m_ani_3d_card;
	private TweenScale twn_scale_mid;

	/// <summary>
	/// True while the story panel replaces the card. It turns ShowBack into "return from story" and
	/// makes Close pop at once.
	/// </summary>
	private bool is_history_on;
	/// <summary>
	/// Set by whichever path pops the scene first, so a WaitEnd that finishes later does not call
	/// Pop a second time.
	/// </summary>
	private bool is_end;
	private bool is_unique;

	enum ANIMATION_TYPE {
		show = 0,
		front_to_back,
		back_to_front,
		end_from_front,
		end_from_back,
		playing
	}
	/// <summary>
	/// The last finished animation (show, front_to_back or back_to_front), or playing while one
	/// runs. The button handlers branch on it to know which face is up.
	/// </summary>
	ANIMATION_TYPE ani_t;
	/// <summary>
	/// The animation in flight; the coroutines copy it back into ani_t when they finish.
	/// </summary>
	ANIMATION_TYPE playing_ani_t;

	
	// Use this for initialization
	void Awake() {
		dspr_character_img = this.FGetComp<UISprite>("pnl_mid/dlg_history/dspr_character_img");

		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "ShowBack");
		btn_story.AddEvent(this, "pnl_bottom/grp_button/btn_story", "ShowStory");
		btn_close.AddEvent(this, "pnl_bottom/grp_button/btn_close", "Close");

		m_dlg_card_front = this.GetGobj("pnl_mid/dlg_card_front");
		m_dlg_card_front.FGetComp<GoCard>();

		m_dlg_card_back = this.GetGobj("pnl_mid/dlg_card_back");
		m_dlg_card_back.FGetComp<GoCardBack>();
		// The back is reset to unit scale and unparented, so it is no longer a child of this
		// object until ShowDetail(1) reattaches it.
		m_dlg_card_back.transform.localScale = new Vector3(1, 1, 1);
		m_dlg_card_back.transform.parent = null;

		m_dlg_card_back.SetActiveR(false);

		GameObject pnl_mid = this.GetGobj("pnl_mid");
		twn_scale_mid = pnl_mid.FGetComp<TweenScale>();
		UIButtonMessage btn_pnl_mid = pnl_mid.FGetComp<UIButtonMessage>();
		// A tap on the middle panel closes the screen just like btn_close.
		btn_pnl_mid.AddEvent(gameObject, "Close");

		m_grp_3d_card = this.GetGobj("grp_3d_card");
		dspr_illust_card_sample = m_grp_3d_card.FGetComp<UISprite>("grp_card/dspr_illust_card_sample");
		m_ani_3d_card = m_grp_3d_card.FGetComp<Animation>("grp_card");
		m_grp_3d_card.SetActiveR(false);

		m_pnl_bottom = this.GetGobj("pnl_bottom");
		m_pnl_bottom.SetActiveR(false);

		// Mode 0 keeps the back detached and hidden, so the card opens face up.
		ShowDetail(0);

		PlayAnimation(ANIMATION_TYPE.show);

	}
	void Start() {

		// The story panel starts hidden; only ShowStory reveals it.
		App.hom.Hide(this.GetGobj("pnl_mid/dlg_history"));
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Card card = (Card)ctx["card"];

		is_unique = card.rarity == Def.RARITY.unique;

		m_dlg_card_front.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);

		this.m_dlg_card_back.FGetComp<GoCardBack>().SetCard(card, is_unique, true);

		int card_id = card.id;
		AppTools.ChangeCardSpriteAtlas(dspr_illust_card_sample, card_id, Def.SPRITE_SUBSET._card);
		AppTools.ChangeCardSpriteAtlas(dspr_character_img, card.id, Def.SPRITE_SUBSET._character_image);

		// カード名
		int card_name = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
		string desc = App.db.GetLocale(LOCALE_DB.LT.CARD_DESC_LOCALE, card_name);
		string name = App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, card_name);
		string history = App.db.GetLocale(LOCALE_DB.LT.CARD_STORY_LOCALE, card_name);

		int illust_name = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.illust_name, card_id);
		string illust_name_text = App.db.GetLocale(LOCALE_DB.LT.ILLUST_NAME_LOCALE, illust_name);
		UILabel lbl_name = this.FGetComp<UILabel>("pnl_mid/dlg_history/grp_bottom_msg/lbl_name");
		lbl_name.SetText(name);
		UILabel lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_history/grp_bottom_msg/lbl_message");
		lbl_message.SetText(desc);
		UILabel lbl_history = this.FGetComp<UILabel>("pnl_mid/dlg_history/lbl_history");
		lbl_history.SetText(history);
		UILabel lbl_artist = this.FGetComp<UILabel>("pnl_mid/dlg_history/lbl_arter_name");
		lbl_artist.SetText(illust_name_text);
	}

	/// <summary>
	/// Each case starts either the middle-panel tween or a 3D card clip, plus a coroutine timed to
	/// that tween's duration or clip's length. The three 3D cases hide both 2D dialogs while the 3D
	/// card group plays.
	/// </summary>
	void PlayAnimation(ANIMATION_TYPE type) {
	
		switch(type) {
		case ANIMATION_TYPE.show:
			{
				twn_scale_mid.method = UITweener.Method.EaseOut;
				twn_scale_mid.duration = 0.15f;
				// Pops the panel in from 70% to 100% scale over 0.15 s.
				twn_scale_mid.from = new Vector3(0.7f, 0.7f, 1.0f);
				twn_scale_mid.to = new Vector3(1.0f, 1.0f, 1.0f);
				twn_scale_mid.Reset();
				twn_scale_mid.Play(true);
				m_pnl_bottom.SetActiveR(false);
				StartCoroutine(WaitShow(twn_scale_mid.duration));
			}
			break;
		case ANIMATION_TYPE.end_from_front:
			// Playing the tween in reverse shrinks the panel back to 0.7 over the same duration
			// before the scene is popped.
			twn_scale_mid.Play(false);
			m_pnl_bottom.SetActiveR(false);
			StartCoroutine(WaitEnd(twn_scale_mid.duration));
			break;
		case ANIMATION_TYPE.end_from_back:
			m_dlg_card_front.SetActiveR(false);
			m_dlg_card_back.SetActiveR(false);
			m_grp_3d_card.SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateEndFromBackAnimation");
			StartCoroutine(WaitEnd(m_ani_3d_card.GetClip("Card3DRotateEndFromBackAnimation").length));
			break;
		case ANIMATION_TYPE.front_to_back:
			m_dlg_card_front.SetActiveR(false);
			m_dlg_card_back.SetActiveR(false);
			m_grp_3d_card.SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateAnimation");
			StartCoroutine(WaitRotateCard(m_ani_3d_card.GetClip("Card3DRotateAnimation").length));
			break;
		case ANIMATION_TYPE.back_to_front:
			m_dlg_card_front.SetActiveR(false);
			m_dlg_card_back.SetActiveR(false);
			m_grp_3d_card.SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateBackAnimation");
			StartCoroutine(WaitRotateCard(m_ani_3d_card.GetClip("Card3DRotateBackAnimation").length));
			break;

		}

		// This is set after the switch; the coroutines started above only run later, so it is
		// their job to replace playing with the finished type.
		this.ani_t = ANIMATION_TYPE.playing;
		playing_ani_t = type;
	}

	/// <summary>
	/// The bottom buttons appear only after the pop-in ends, and ani_t becomes show, which unlocks
	/// ShowBack and ShowStory.
	/// </summary>
	IEnumerator WaitShow(float time) {
		yield return new WaitForSeconds(time);
		m_pnl_bottom.SetActiveR(true);
		this.ani_t = playing_ani_t;
	}
	IEnumerator WaitEnd(float time) {
		yield return new WaitForSeconds(time);
		if(!is_end) {
			is_end = true;
			App.sm.Pop();
		}
	}
	IEnumerator WaitRotateCard(float time) {
		yield return new WaitForSeconds(time);
		this.ani_t = playing_ani_t;

		if(ani_t == ANIMATION_TYPE.front_to_back) {
			m_dlg_card_front.SetActiveR(true);
			m_dlg_card_back.SetActiveR(true);
			ShowDetail(1);
		} else if(ani_t == ANIMATION_TYPE.back_to_front) {
			m_dlg_card_front.SetActiveR(true);
			m_dlg_card_back.SetActiveR(false);
			ShowDetail(0);
		}
		m_ani_3d_card.Stop();
		m_grp_3d_card.SetActiveR(false);
	}

	/// <summary>
	/// Mode 0 detaches and hides the back. Mode 1 parents it under this object at unit scale and
	/// local z -20, keeping its x and y, then shows it. Mode 2 and any other value change nothing.
	/// </summary>
	void ShowDetail(int mode) {
		switch(mode) {
		// 表
		case 0:
			m_dlg_card_back.transform.parent = null;
			m_dlg_card_back.SetActiveR(false);
			break;
		// 裏
		case 1:
			m_dlg_card_back.transform.parent = this.transform;
			m_dlg_card_back.transform.localScale = new Vector3(1, 1, 1);
			
			Vector3 pos = m_dlg_card_back.transform.localPosition;
			pos.z = -20;
			
			m_dlg_card_back.transform.localPosition = pos;
			m_dlg_card_back.SetActiveR(true);
			break;
		// 説明
		case 2:
			break;
		}
	}


	//
	//===================================================================
	//
	void ShowBack() {
		// With the story hidden, this toggles the flip. From show or back_to_front it turns the
		// card to its back, and from front_to_back it turns it to the front.
		if(!is_history_on) {
			if(ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				PlayAnimation(ANIMATION_TYPE.front_to_back);
			} else if(ani_t == ANIMATION_TYPE.front_to_back) {
				PlayAnimation(ANIMATION_TYPE.back_to_front);
			}
		} else {
			// With the story showing, this only closes the story and re-shows the dialogs of
			// whichever face was up; no flip is played.
			is_history_on = false;
			App.hom.Hide(this.GetGobj("pnl_mid/dlg_history"));

			if(ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				App.hom.Show(this.GetGobj("pnl_mid/dlg_card_front"));
			} else if(ani_t == ANIMATION_TYPE.front_to_back) {
				App.hom.Show(this.GetGobj("dlg_card_back"));
				App.hom.Show(this.GetGobj("pnl_mid/dlg_card_front"));
			}
		}
	}
	void ShowStory() {
		
		// Swaps the current face's dialogs for the story panel, or back again. While ani_t is
		// playing, neither branch matches and nothing changes.
		if(!is_history_on) {
			
			if(ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				is_history_on = true;
				App.hom.Hide(this.GetGobj("pnl_mid/dlg_card_front"));
				App.hom.Show(this.GetGobj("pnl_mid/dlg_history"));
			} else if(ani_t == ANIMATION_TYPE.front_to_back) {
				is_history_on = true;
				App.hom.Hide(this.GetGobj("dlg_card_back"));
				App.hom.Hide(this.GetGobj("pnl_mid/dlg_card_front"));

				App.hom.Show(this.GetGobj("pnl_mid/dlg_history"));

			}
		} else {
			if(ani_t == ANIMATION_TYPE.back_to_front || ani_t == ANIMATION_TYPE.show) {
				is_history_on = false;
				App.hom.Hide(this.GetGobj("pnl_mid/dlg_history"));
				App.hom.Show(this.GetGobj("pnl_mid/dlg_card_front"));
			} else if(ani_t == ANIMATION_TYPE.front_to_back) {
				is_history_on = false;
				App.hom.Hide(this.GetGobj("pnl_mid/dlg_history"));
				App.hom.Show(this.GetGobj("dlg_card_back"));
				App.hom.Show(this.GetGobj("pnl_mid/dlg_card_front"));
			}
		}
		
	}
	/// <summary>
	/// From the story the scene is popped at once, with no animation. Otherwise the closing
	/// animation matches the face that is up.
	/// </summary>
	void Close() {
		if(is_history_on) {
			is_end = true;
			App.sm.Pop();
		} else {
			if(ani_t == ANIMATION_TYPE.front_to_back) {
				PlayAnimation(ANIMATION_TYPE.end_from_back);
			} else {
				PlayAnimation(ANIMATION_TYPE.end_from_front);
			}
		}
		

	}

	/// <summary>
	/// The back may be detached from this object at this point, so it would not be destroyed along
	/// with it.
	/// </summary>
	void OnDestroy() {
		if(m_dlg_card_back != null) {
			Destroy(m_dlg_card_back);
		}
	}


}
