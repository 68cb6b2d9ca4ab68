/*
 * Lets the player level the guild's leader guardian card with guild exp. SetData, run from Start
 * and public for reuse, computes the exp the next level costs, previews the attack and health
 * gain, and draws the current and next level numbers, adding an extra digit sprite for two-digit
 * levels. InitComponent must run first because SetData relies on the cached widgets and the saved
 * starting position of the current level sprite. Pressing level up checks the cost against the
 * guild's exp and sends the request.
 */
using UnityEngine;

public class DlgGuardianLevelUp : DlgComp {
	EUIImageButton btn_ok;
	EUIImageButton btn_cancel;
	UISprite dspr_level_next;
	UISprite dspr_level_now;
	UILabel lbl_need_exp;
	UILabel lbl_guild_exp;
	UILabel lbl_locale_tip;
	UILabel lbl_ap;
	UILabel lbl_hp;
	GoCard grp_card;

	int m_need_exp;
	long m_guild_exp;
	GuardianCard card;

	GameObject temp_obj_1;
	GameObject temp_obj_2;
	/// <summary>
	/// Starting position of the current level sprite, restored before each redraw because two-digit
	/// levels shift it left.
	/// </summary>
	Vector3 ori_pos;

	void Awake() {
		InitComponent();
	}

	void Start() {
		SetData();
	}

	void Update() {
	}

	void InitComponent() {
		this.btn_ok = this.btn_ok.AddEvent(this, "btn_guardian_level_up", "BtnLevelUp");
		this.btn_cancel = this.btn_cancel.AddEvent(this, "btn_cancel", "BtnCancel");
		this.dspr_level_next = this.GetComp<UISprite>("grp_level/dspr_level_next");
		this.dspr_level_now = this.GetComp<UISprite>("grp_level/dspr_level_now");
		this.lbl_need_exp = this.GetComp<UILabel>("grp_point_1/lbl_point");
		this.lbl_guild_exp = this.GetComp<UILabel>("grp_point_2/lbl_point");
		this.lbl_locale_tip = this.GetComp<UILabel>("lbl_msg_1");
		this.lbl_ap = this.GetComp<UILabel>("grp_result/lbl_ap");
		this.lbl_hp = this.GetComp<UILabel>("grp_result/lbl_hp");
		this.grp_card = this.FGetComp<GoCard>("grp_card");
		
		this.ori_pos = new Vector3(dspr_level_now.transform.localPosition.x, dspr_level_now.transform.localPosition.y, dspr_level_now.transform.localPosition.z);
	}

	void BtnLevelUp() {
		// Short on exp, the player gets a confirm message and no request is sent.
		if(m_need_exp > m_guild_exp) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_GUILD_EXP), -40.0f );
			return;
		}	
		
		App.lp.ReqCrewCardLevelUp(this.card.carduid, this.m_need_exp, this.card.level + 1);
	}

	void BtnCancel() {
		App.mdm.Pop();
	}

	/// <summary>
	/// For levels below 10 only base_sprite changes and null is returned. Otherwise base_sprite
	/// shows the first digit and a new sprite for the second digit is added beside it and returned
	/// so it can be destroyed later; with right false, e.g. level 12, the 2 takes the base's old
	/// place and the base moves left by the new sprite's scale x.
	/// </summary>
	GameObject SetLevelSprite(int level, UISprite base_sprite, bool right) {
		if(level < 10) {
			base_sprite.spriteName = "white_number_" + level.ToString();
			base_sprite.MakePixelPerfect();
		} else {
			string str = level.ToString();
			for(int i = 0; i < str.Length; i++) {
				if(i == 0) {
					base_sprite.spriteName = "white_number_" + str[i].ToString();
					base_sprite.MakePixelPerfect();
				} else {
					GameObject go = new GameObject();
					base_sprite.transform.parent.gameObject.AddChild(go);
					UISprite sprite = go.AddComponent<UISprite>();
					AppTools.ChangeUISpriteAtlas(sprite, "Gstar/UI/ui_battle_1", "white_number_" + str[i].ToString());
					sprite.MakePixelPerfect();
					go.name = "spr_number_" + str[i];
					Vector3 v = base_sprite.transform.localPosition;

					if(right) {
						v.x += base_sprite.transform.localScale.x;
						go.transform.localPosition = v;
					} else {
						go.transform.localPosition = v;
						v.x -= go.transform.localScale.x;
						base_sprite.transform.localPosition = v;
					}
					return go;
				}
			}
		}
		return null;
	}

	public void SetData() {
		TempObjectRemove();

		this.card = App.gm.m_GuildInfo.leader_guardian;
		this.grp_card.SetCard(card, Def.SPRITE_SUBSET._card);

		int cur_level = this.card.level;
		int next_level = cur_level + 1;
		// Rank 1 maps to enum value 0, so the exp column index is one below the rank.
		DATA_DB.CREW_CARD_EXP card_rank = (DATA_DB.CREW_CARD_EXP)(this.card.rank - 1);
		int cur_level_exp = App.db.Get<int>(DATA_DB.DT.CREW_CARD_EXP, card_rank, cur_level);
		int next_level_exp;
		// Past level 40 the next cost equals the current one, so m_need_exp becomes 0.
		if(next_level > 40) {
			next_level_exp = cur_level_exp;
		} else {
			next_level_exp = App.db.Get<int>(DATA_DB.DT.CREW_CARD_EXP, card_rank, next_level);
		}
		this.m_need_exp = next_level_exp - cur_level_exp;
		this.m_guild_exp = App.gm.m_GuildInfo.Wallet.c_exp;

		lbl_need_exp.SetText(m_need_exp);
		lbl_guild_exp.SetText(m_guild_exp);
		lbl_locale_tip.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_CARD_LEVEL_UP_TIP));

		// A card built from the leader takes the needed exp, and its ap and hp minus the leader's
		// are shown as the gain.
		GuardianCard c = new GuardianCard(this.card);
		c.ApplyExp(this.m_need_exp);

		int ap = c.ap - this.card.ap;
		long hp = c.hp - this.card.hp;

		lbl_ap.SetText(ap);
		lbl_hp.SetText(hp);

		UISprite dspr_ap = this.FGetComp<UISprite>("grp_result/dspr_ap");
		UISprite dspr_hp = this.FGetComp<UISprite>("grp_result/dspr_hp");

		string text_rank = App.fn.GetIconRank(card.rank);
		AppTools.ChangeUISpriteAtlas(dspr_ap, "Gstar/UI/text_dspr_image_text", "text_image_ap_" + text_rank);
		AppTools.ChangeUISpriteAtlas(dspr_hp, "Gstar/UI/text_dspr_image_text", "text_image_hp_" + text_rank);
		
		dspr_level_now.spriteName = "white_number_" + cur_level.ToString();
		dspr_level_now.MakePixelPerfect();

		this.temp_obj_1 = SetLevelSprite(cur_level, this.dspr_level_now, false);
		this.temp_obj_2 = SetLevelSprite(next_level, this.dspr_level_next, true);
	}

	void TempObjectRemove() {
		dspr_level_now.transform.localPosition = ori_pos;
		if(temp_obj_1 != null) {
			GameObject.Destroy(temp_obj_1);
		}
		if(temp_obj_2 != null) {
			GameObject.Destroy(temp_obj_2);
		}
	}
}
