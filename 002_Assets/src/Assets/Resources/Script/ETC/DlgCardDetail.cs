/*
 * Shows a card's detail dialog. It has a 2D front, one of two back layouts chosen by rarity, a
 * story panel and a 3D card group used only while a flip plays. Awake takes the card from the
 * modal context and starts the opening scale tween. Start fills the front, the back and the
 * labels. ani_t holds the face at rest: show and back_to_front mean front, front_to_back means
 * back. PlayAnimation sets ani_t to playing, so ShowBack and ShowStory do nothing until a
 * coroutine restores it after the tween or clip time. is_history_on switches between the card and
 * the story panel. Close pops at once from the story, otherwise it plays an end animation whose
 * coroutine pops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DlgCardDetail : DlgComp
{
	/// <summary>
	/// end_from_front and end_from_back both end with a pop. playing is never passed to
	/// PlayAnimation; it only marks ani_t while something runs.
	/// </summary>
	enum ANIMATION_TYPE
	{
		show,
		front_to_back,
		back_to_front,
		end_from_front,
		end_from_back,
		playing
	}
    Card card;
    UISprite dspr_character_img = null;
    
	EUIImageButton 		btn_back	= null;
	EUIImageButton 		btn_story	= null;
	EUIImageButton 		btn_close	= null;

	public GameObject	m_dlg_card_front = null;	//!< 카드 앞면
	GameObject			m_dlg_card_back = null;		//!< 카드 뒷면(스킬, 애니메이션 프리뷰 관리)
    GameObject			m_pnl_bottom = null;		//!< 버튼 패널
	GameObject			m_grp_3d_card = null;	//!< 3d 그룹
	Animation			m_ani_3d_card;			//!< 3d 에니메이션
	TweenScale			twn_scale_mid;			//!< 애니메이션

    GameObject   m_dlg_card_front_3d = null;	//!< 3d 카드 앞면
	GameObject   back_modal;

	public	bool		is_history_on = false;

	bool is_unique = false;

	bool is_from_card_list = false;

	/// <summary>
	/// Resting state checked by the button handlers.
	/// </summary>
	ANIMATION_TYPE ani_t = ANIMATION_TYPE.show;
	/// <summary>
	/// The type last started. Coroutines copy it back into ani_t when they finish.
	/// </summary>
	ANIMATION_TYPE playing_ani_t = ANIMATION_TYPE.show;

	void Awake()
	{
		// 카드 정보
		var p_ctx = App.mdm.PeekCTX();
		if( p_ctx.ContainsKey( "card" ) ) {
			card = (Card)p_ctx["card"];
		}
		// Checked after "card", so "battle_card" wins when both keys are present. One of the two
		// keys must be there, because card is used on the next line.
		if( p_ctx.ContainsKey( "battle_card" ) ) {
			card = (Card)p_ctx["battle_card"];
		}

		is_unique = card.rarity == Def.RARITY.unique;
		dspr_character_img  = this.FGetComp<UISprite> ("pnl_mid/dlg_history/dspr_character_img");

		Extensions.AddEvent (btn_back, this, "pnl_bottom/grp_button/btn_back", "ShowBack");
		Extensions.AddEvent (btn_story, this, "pnl_bottom/grp_button/btn_story", "ShowStory");
		Extensions.AddEvent (btn_close, this, "pnl_bottom/grp_button/btn_close", "Close");

		m_dlg_card_front = this.GetGobj("pnl_mid/dlg_card_front");
		m_dlg_card_front.FGetComp<GoCard>();

		GameObject obj_pnl_mid = this.GetGobj ("pnl_mid");
		twn_scale_mid = obj_pnl_mid.FGetComp<TweenScale> ();
		m_grp_3d_card = this.GetGobj("grp_3d_card");
		m_dlg_card_front_3d = m_grp_3d_card.GetGobj("grp_card/dspr_illust_card");

		// Both back layouts are turned off first, and only the one chosen below is ever shown
		// again.
		this.GetGobj ("pnl_mid/grp_grid/drag_pnl/dlg_card_back_unique").SetActiveR(false);
		this.GetGobj ("pnl_mid/grp_grid/drag_pnl/dlg_card_back_normal").SetActiveR(false);
		back_modal = this.GetGobj ("pnl_mid/grp_grid/spr_bg");

		string back_uniqueness = is_unique ? "dlg_card_back_unique" : "dlg_card_back_normal";
		m_dlg_card_back = this.GetGobj("pnl_mid/grp_grid/drag_pnl/" + back_uniqueness);
		m_dlg_card_back.FGetComp<GoCardBack>();
		m_dlg_card_back.transform.localScale = new Vector3(1, 1, 1);

		DlgCardBackSetActive ( false);

		m_ani_3d_card = m_grp_3d_card.FGetComp<Animation>("grp_card");
		// The 3D group is invisible until a flip sets its alpha to 1.
		m_grp_3d_card.FGetComp<UIPanelAlpha>().alpha = 0;
		m_pnl_bottom = this.GetGobj ("pnl_bottom");
		// The buttons stay hidden until WaitShow turns them on after the opening tween.
		m_pnl_bottom.SetActiveR (false);

		ShowDetail(0);
		PlayAnimation(ANIMATION_TYPE.show);
	}

	/// <summary>
	/// The back and its background sprite are always switched together.
	/// </summary>
	void DlgCardBackSetActive(bool active)
	{
		m_dlg_card_back.SetActiveR(active);
		back_modal.SetActiveR (active);
	}

	void Start()
	{
		App.hom.Hide (this.GetGobj ("pnl_mid/dlg_history"));
		m_ani_3d_card.Stop();

		var p_ctx = App.mdm.PeekCTX();

		// Defaults when the context lacks the keys: options included and a luck potion value of 0.
		bool included_option = true;
		int luck_potion = 0;

		if( p_ctx.ContainsKey( "included_option" ) ) {
			included_option = (bool)p_ctx["included_option"];
		}
		if( p_ctx.ContainsKey( "luck_potion" ) ) {
			luck_potion = (int)p_ctx["luck_potion"];
		}

		if( p_ctx.ContainsKey( "card" ) ) {
			// 카드 정보
			m_dlg_card_front.FGetComp<GoCard>().SetCard( card
				,Def.SPRITE_SUBSET._card
				,false
				);
			m_dlg_card_back.FGetComp<GoCardBack>().SetCard(card, is_unique, included_option, luck_potion);
			UpdateDetailInfo(card.id);
		}
		if( p_ctx.ContainsKey( "battle_card" ) ) {
			BattleCard bCard = (BattleCard)p_ctx["battle_card"];
			m_dlg_card_front.FGetComp<GoCard>().SetBattleCard( bCard
				,Def.SPRITE_SUBSET._card
				,false
			);
			m_dlg_card_back.FGetComp<GoCardBack>().SetBattleCard(bCard, is_unique, included_option, luck_potion);
			UpdateDetailInfo(bCard.id);
		}
	}

	/// <summary>
	/// card_id is looked up in CARD_BIRTH twice. card_name gives one number that keys the
	/// description, name and story locale tables, and illust_name gives the key for the artist's
	/// name.
	/// </summary>
	void UpdateDetailInfo(int card_id)
	{

		m_dlg_card_front_3d.GetComponent<UISprite>().ChangeCardSpriteAtlas(card_id, Def.SPRITE_SUBSET._card, true);
		dspr_character_img.ChangeCardSpriteAtlas(card_id, Def.SPRITE_SUBSET._character_image, true);

		int card_number = App.db.Get<int> (DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
		string card_desc = App.db.GetLocale (LOCALE_DB.LT.CARD_DESC_LOCALE, card_number);
		string card_name = App.db.GetLocale (LOCALE_DB.LT.CARD_NAME_LOCALE, card_number);
		string card_story = App.db.GetLocale (LOCALE_DB.LT.CARD_STORY_LOCALE, card_number);

		int illust_number = App.db.Get<int> (DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.illust_name, card_id);
		string artist_name = App.db.GetLocale (LOCALE_DB.LT.ILLUST_NAME_LOCALE, illust_number);

		UILabel lbl_name = this.FGetComp<UILabel> ("pnl_mid/dlg_history/grp_bottom_msg/lbl_name");
		lbl_name.SetText (card_name);

		UILabel lbl_message = this.FGetComp<UILabel> ("pnl_mid/dlg_history/grp_bottom_msg/lbl_message");
		lbl_message.SetText (card_desc);

		UILabel lbl_history = this.FGetComp<UILabel> ("pnl_mid/dlg_history/lbl_history");
		lbl_history.SetText (card_story);

		UILabel lbl_arter_name = this.FGetComp<UILabel> ("pnl_mid/dlg_history/lbl_arter_name");
		lbl_arter_name.SetText (artist_name);
	}

	/// <summary>
	/// show tweens pnl_mid from 0.7 to 1 over 0.15 s. end_from_front plays that tween in reverse
	/// and pops after the same time. The three 3D cases hide both 2D faces, show the 3D group and
	/// play a clip, waiting for the clip's length.
	/// </summary>
	void PlayAnimation(ANIMATION_TYPE type)
	{
		switch (type) {
		case ANIMATION_TYPE.show:
			twn_scale_mid.method = UITweener.Method.EaseOut;
			twn_scale_mid.duration = 0.15f;
			twn_scale_mid.from = new Vector3(0.7f,0.7f,1f);
			twn_scale_mid.to = new Vector3(1,1,1);
			twn_scale_mid.Reset();
			twn_scale_mid.Play(true);
			m_pnl_bottom.SetActiveR (false);
			StartCoroutine(WaitShow(twn_scale_mid.duration));
			break;
		case ANIMATION_TYPE.end_from_front:
			twn_scale_mid.Play(false);
			m_pnl_bottom.SetActiveR (false);
			StartCoroutine(WaitEnd(twn_scale_mid.duration));
			break;
		case ANIMATION_TYPE.end_from_back:
			m_grp_3d_card.FGetComp<UIPanelAlpha>().alpha = 1;
			m_dlg_card_front.SetActiveR(false);
			DlgCardBackSetActive ( false);

			m_grp_3d_card.SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateEndFromBackAnimation");
			StartCoroutine(WaitEnd(m_ani_3d_card.GetClip("Card3DRotateEndFromBackAnimation").length));
			break;
		case ANIMATION_TYPE.front_to_back:
			m_grp_3d_card.FGetComp<UIPanelAlpha>().alpha = 1;
			m_dlg_card_front.SetActiveR(false);
			DlgCardBackSetActive ( false);

			m_grp_3d_card.SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateAnimation");
			StartCoroutine(WaitRotateCard(m_ani_3d_card.GetClip("Card3DRotateAnimation").length));
			break;
		case ANIMATION_TYPE.back_to_front:
			m_grp_3d_card.FGetComp<UIPanelAlpha>().alpha = 1;
			m_dlg_card_front.SetActiveR(false);
			DlgCardBackSetActive ( false);

			m_grp_3d_card.SetActiveR(true);
			m_ani_3d_card.Play("Card3DRotateBackAnimation");
			StartCoroutine(WaitRotateCard(m_ani_3d_card.GetClip("Card3DRotateBackAnimation").length));
			break;
		}
		// Set after the switch for every type, which blocks ShowBack and ShowStory until a
		// coroutine restores the state.
		ani_t = ANIMATION_TYPE.playing;
		playing_ani_t = type;
	}

	IEnumerator WaitShow (float time)
	{
		// Wait for time
		yield return new WaitForSeconds(time);
		// When ShowBackFromCardList ran during the tween, ani_t keeps its front_to_back value and
		// the buttons stay hidden.
		if (!is_from_card_list) 
		{
			m_pnl_bottom.SetActiveR (true);
			ani_t = playing_ani_t;
		}
	}

	IEnumerator WaitEnd (float time)
	{
		// Wait for time
		yield return new WaitForSeconds(time);
		App.mdm.Pop();
	}


	IEnumerator WaitRotateCard (float time)
	{
		// Wait for time
		yield return new WaitForSeconds(time);
		// Restores the target face, shows the matching 2D faces, then stops and hides the 3D group
		// the flip used.
		ani_t = playing_ani_t;
		if (ani_t == ANIMATION_TYPE.front_to_back) 
		{
			m_dlg_card_front.SetActiveR(true);

			DlgCardBackSetActive ( true);
			ShowDetail(1);
		} else if (ani_t == ANIMATION_TYPE.back_to_front) 
		{
			m_dlg_card_front.SetActiveR(true);

			DlgCardBackSetActive ( false);
			ShowDetail(0);
		}

		m_ani_3d_card.Stop();
		m_grp_3d_card.SetActiveR(false);
	}

	/// <summary>
	/// Mode 0 hides the back. Mode 1 resets the back's scale and sets its local z to -10 before
	/// showing it. Mode 2 and any other value change nothing.
	/// </summary>
	void ShowDetail ( int mode)
	{
		switch ( mode)
		{
		case 0:
			DlgCardBackSetActive ( false);
			break;
		case 1:
			m_dlg_card_back.transform.localScale = new Vector3(1, 1, 1);

			Vector3 localPosition = m_dlg_card_back.transform.localPosition;
			localPosition.z = -10;
			m_dlg_card_back.transform.localPosition = localPosition;

			DlgCardBackSetActive (true);
			break;
		case 2:
			break;
		}
	}

	/// <summary>
	/// With the story closed, the press flips to the other face. With it open, the press only
	/// closes the story and brings back the face at rest, with no animation.
	/// </summary>
	public void ShowBack()
	{
		DebugEmptyLogger.Log("ani_t"+ani_t);
		if (!is_history_on) 
		{
			if (ani_t == ANIMATION_TYPE.back_to_front||ani_t == ANIMATION_TYPE.show ) 
			{
				PlayAnimation (ANIMATION_TYPE.front_to_back);
			}
			else if (ani_t == ANIMATION_TYPE.front_to_back)
			{
				PlayAnimation (ANIMATION_TYPE.back_to_front);
			}
		}
		else
		{
			is_history_on = false;
			App.hom.Hide (this.GetGobj ("pnl_mid/dlg_history"));
			if (ani_t == ANIMATION_TYPE.back_to_front||ani_t == ANIMATION_TYPE.show ) 
			{
				App.hom.Show (this.GetGobj ("pnl_mid/dlg_card_front"));
			}
			else if (ani_t == ANIMATION_TYPE.front_to_back)
			{
				DlgCardBackSetActive (true);
				App.hom.Show (this.GetGobj ("pnl_mid/dlg_card_front"));
			}
		}
	}

	/// <summary>
	/// Toggles the story panel. When opening from the back face, the back is hidden too, and
	/// closing restores it.
	/// </summary>
	void ShowStory()
	{
		if (!is_history_on) 
		{
			if (ani_t == ANIMATION_TYPE.back_to_front||ani_t == ANIMATION_TYPE.show ) 
			{
				is_history_on = true;
				App.hom.Hide (this.GetGobj ("pnl_mid/dlg_card_front"));
				App.hom.Show (this.GetGobj ("pnl_mid/dlg_history"));
			}
			else if (ani_t == ANIMATION_TYPE.front_to_back)
			{
				is_history_on = true;
				DlgCardBackSetActive (false);
				App.hom.Hide (this.GetGobj ("pnl_mid/dlg_card_front"));
				App.hom.Show (this.GetGobj ("pnl_mid/dlg_history"));
			}
		}
		else
		{
			if (ani_t == ANIMATION_TYPE.back_to_front||ani_t == ANIMATION_TYPE.show ) 
			{
				is_history_on = false;
				App.hom.Hide (this.GetGobj ("pnl_mid/dlg_history"));
				App.hom.Show (this.GetGobj ("pnl_mid/dlg_card_front"));
			}
			else if (ani_t == ANIMATION_TYPE.front_to_back)
			{
				is_history_on = false;
				App.hom.Hide (this.GetGobj ("pnl_mid/dlg_history"));
				DlgCardBackSetActive (true);
				App.hom.Show (this.GetGobj ("pnl_mid/dlg_card_front"));
			}
		}
	}

	void Close()
	{
		// From the story panel the dialog pops with no end animation.
		if (is_history_on) 
		{
			App.mdm.Pop();
		}
		else 
		{
			if (ani_t == ANIMATION_TYPE.front_to_back) 
			{
				PlayAnimation (ANIMATION_TYPE.end_from_back);
			} 
			else 
			{
				// Also taken when ani_t is playing, since only front_to_back selects the back
				// path.
				PlayAnimation (ANIMATION_TYPE.end_from_front);
			}
		}
	}

	void OnDestroy () 
	{
		if (m_dlg_card_back != null) 
		{
			// The chosen back layout is destroyed here directly.
			Destroy(m_dlg_card_back);
		}
	}

	public void ItemDelete(Dictionary<string, object> dic)
	{
		m_dlg_card_back.FGetComp<GoCardBack> ().ItemDelete (dic);
	}

	/// <summary>
	/// Replaces the base modal: a child sprite at depth -1, moved 1 unit along forward and scaled
	/// 2000 in x and y.
	/// </summary>
	protected override void AddModal()
	{
		GameObject go = App.prefab.InstantiatePrefab("Etc/spr_modal_detail");
		gameObject.AddChild(go);
		go.FGetComp<UISprite>().depth = -1;
		go.transform.Translate(Vector3.forward * 1f);
		go.transform.localScale = new Vector3(2000, 2000);
	}
	
	/// <summary>
	/// Jumps straight to the back face with no flip. It sets is_from_card_list so that WaitShow
	/// leaves this state and the hidden buttons as they are.
	/// </summary>
	public void ShowBackFromCardList()
	{
		ani_t = ANIMATION_TYPE.front_to_back;
		is_from_card_list = true;

		m_dlg_card_front.SetActiveR(true);
		DlgCardBackSetActive ( true);
		ShowDetail(1);
	}
	
	public void ShowSkillPreview(int skill_id)
	{
		m_dlg_card_back.FGetComp<GoCardBack> ().ShowSkillPreview (skill_id);
	}
}
