/*
 * Fills a card widget from one card's data by finding named child widgets under this object and
 * setting whichever ones exist. SetGuardian and SetCard wrap their input in a BattleCard and hand
 * off to SetBattleCard, which does all the work. Each display part (stats, power, cost, art,
 * level, name, rarity, exp, rank, kind, skills and status icons) is looked up separately and
 * skipped when absent, so one method serves many layouts. When a layout holds nested Korean and
 * Japanese sub-groups, the matching one is filled by a call on its own GoCard and the other is
 * hidden.
 */
using UnityEngine;
using System;

public class GoCard : MonoBehaviour 
{
	/// <summary>
	/// Passes guardian as true, which in this class only changes how the exp percentage is
	/// computed.
	/// </summary>
	public virtual void SetGuardian( GuardianCard guardian, Def.SPRITE_SUBSET subset = Def.SPRITE_SUBSET._card )
	{
		SetBattleCard( new BattleCard(guardian), subset, true );
	}

	public virtual void SetCard( Card cd, Def.SPRITE_SUBSET subset = Def.SPRITE_SUBSET._card, bool guardian = false )
	{
		// A null card returns early and leaves the widget showing whatever it had before.
		if ( cd == null ) return;

		SetBattleCard( new BattleCard(cd), subset, guardian );
	}

	public virtual void SetBattleCard( BattleCard bc, Def.SPRITE_SUBSET subset = Def.SPRITE_SUBSET._card, bool guardian = false )
	{	
		// All lookups below are made from this component's own GameObject, so the same code fills
		// any prefab that uses these child names.
		if ( bc == null ) return;

		GameObject grp_card = gameObject;

        // 카드 교체 패치 : 일본 버전에서 ap,dp,hp의 위치
        GameObject grp_kor = this.GetGobj("grp_kor");
        // Only grp_kor is checked, so a layout with grp_kor must also contain grp_jpn and a GoCard
        // on both groups. The chosen group is filled by that GoCard, with guardian forced to
        // false.
        if (grp_kor)
        {
            GameObject grp_jpn = this.GetGobj("grp_jpn");
           
            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan)
            {                           
                grp_kor.SetActiveR(false);
                grp_jpn.FGetComp<GoCard>().SetCard(bc,subset,false);
                    
            }
            else
            {                          
                grp_jpn.SetActiveR(false);
                grp_kor.FGetComp<GoCard>().SetCard(bc, subset, false);
            }
        }

        //ap
		UILabel ap = grp_card.FGetComp<UILabel>( "lbl_ap" );
		// The presence of lbl_ap decides whether lbl_dp and lbl_hp are filled too, so all three
		// must exist together.
		if( ap )
		{
			UILabel dp = grp_card.FGetComp<UILabel>("lbl_dp");
			UILabel hp = grp_card.FGetComp<UILabel>("lbl_hp");
            ap.SetText(bc.ap);
            dp.SetText(bc.dp);
            hp.SetText(bc.hp);

			// 초기화
			ap.color = Color.white;
			dp.color = Color.white;
			hp.color = Color.white;

			int[] passive_item_options = bc.GetPassiveItmOptions().ToArray();
			foreach (int option_id in passive_item_options)
			{
				App.fn.ApplyStatusColor(option_id, ref ap, ref dp, ref hp);
			}
			App.fn.ApplyAbsorbColor(bc, ref ap, ref dp, ref hp);
		}

		//power
		UISprite dspr_power = grp_card.FGetComp<UISprite>( "dspr_power" );
		if ( dspr_power )
		{
            AppTools.ChangeUISpriteAtlas( dspr_power, "Gstar/UI/text_dspr_image_text", App.fn.GetPowerSpriteName( bc.power, Convert.ToInt32(bc.rank)  ) );
            // In Japan the power sprite is still set, then hidden.
            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan)
            {
                dspr_power.SetActiveR(false);
            
            }
		}	
		
        //ap 아이콘
        UISprite dspr_icon_ap = grp_card.FGetComp<UISprite>("dspr_icon_ap");
        // Two naming schemes for the stat icons are each handled by their own block. Both build
        // the sprite name from the stat plus the rank's icon suffix, e.g. "text_image_ap_"
        // followed by what GetIconRank returns.
        if (dspr_icon_ap)
        {
            UISprite dspr_icon_dp = grp_card.FGetComp<UISprite>("dspr_icon_dp");
            UISprite dspr_icon_hp = grp_card.FGetComp<UISprite>("dspr_icon_hp");
            string icon_rank = App.fn.GetIconRank(bc.rank);
            AppTools.ChangeUISpriteAtlas(dspr_icon_ap, "Gstar/UI/text_dspr_image_text", "text_image_ap_" + icon_rank);
            AppTools.ChangeUISpriteAtlas(dspr_icon_dp, "Gstar/UI/text_dspr_image_text", "text_image_dp_" + icon_rank);
            AppTools.ChangeUISpriteAtlas(dspr_icon_hp, "Gstar/UI/text_dspr_image_text", "text_image_hp_" + icon_rank);
        }

        //ap icon
        UISprite dspr_ap = grp_card.FGetComp<UISprite>("dspr_ap");
        if (dspr_ap)
        {
            UISprite dspr_dp = grp_card.FGetComp<UISprite>("dspr_dp");
            UISprite dspr_hp = grp_card.FGetComp<UISprite>("dspr_hp");
            string icon_rank = App.fn.GetIconRank(bc.rank);
            AppTools.ChangeUISpriteAtlas(dspr_ap, "Gstar/UI/text_dspr_image_text", "text_image_ap_" + icon_rank);
            AppTools.ChangeUISpriteAtlas(dspr_dp, "Gstar/UI/text_dspr_image_text", "text_image_dp_" + icon_rank);
            AppTools.ChangeUISpriteAtlas(dspr_hp, "Gstar/UI/text_dspr_image_text", "text_image_hp_" + icon_rank);
        }

		UILabel lbl_cost = grp_card.FGetComp<UILabel>( "lbl_cost" );
		if ( lbl_cost )
		{
            lbl_cost.SetText(bc.cost);
            
            // The base cost comes from the CARD_BIRTH table for this card id. A cost that differs
            // from it, for example 5 against a base of 6, turns the label green.
            int original_cost  = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_cost, (int)bc.id);

			if (bc.cost != original_cost)
			{
				lbl_cost.color = Color.green;
			}
			else
			{
				lbl_cost.color = Color.white;
			}
		}

		//카드.spr
		UISprite dspr_illust_card = grp_card.FGetComp<UISprite>( "dspr_illust_card" );
		if ( dspr_illust_card )
		{
            AppTools.ChangeCardSpriteAtlas( dspr_illust_card, bc.id, subset );
		}

        // 카드.spr
        UISprite dspr_card_thumbnail = grp_card.FGetComp<UISprite>("dspr_card_thumbnail");
        if (dspr_card_thumbnail)
        {
            AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, bc.id, Def.SPRITE_SUBSET._thumbnail_image);
        }

		//lv
		UILabel lbl_level = grp_card.FGetComp<UILabel>( "lbl_level" );
		if ( lbl_level )
		{
            lbl_level.SetText("Lv." + bc.level);
        }		
		
		UILabel lbl_name = grp_card.FGetComp<UILabel>( "lbl_name" );
		if ( lbl_name )
		{
            lbl_name.SetText(bc.Name);
			// front card 이름 색상
			if (!name.StartsWith("dlg_card_front") && !name.StartsWith("grp_card_front"))
			{
				lbl_name.color = App.fn.GetRarityColor((Def.RARITY) bc.rarity);
			}
		}       

		//희귀도
        UISprite dspr_rarity = grp_card.FGetComp<UISprite>("dspr_rarity");
        if (dspr_rarity)
        {
            AppTools.ChangeUISpriteAtlas(dspr_rarity, "Gstar/UI/text_dspr_image_text", App.fn.GetRaritySpriteName((Def.RARITY)bc.rarity));
        }

		//아래 희귀도 모양
        UISprite dspr_rare = grp_card.FGetComp<UISprite>("dspr_rare");
        if (dspr_rare)
        {
            AppTools.ChangeUISpriteAtlas(dspr_rare, "Gstar/UI/text_dspr_image_text", App.fn.GetCardRaritySpriteName((Def.RARITY)bc.rarity));
        }
	
		//% exp
		float float_exp = App.fm.GetExpPerc( bc.level, Convert.ToInt32(bc.rank), bc.exp, guardian );
		UILabel lbl_exp = grp_card.FGetComp<UILabel>( "lbl_exp" );
		if ( lbl_exp )
		{
			// The fraction is scaled and truncated, not rounded: 0.456 shows as "45%" and 0.999 as
			// "99%".
			lbl_exp.SetText(string.Format("{0}%", (int)( float_exp * 100 )) );
        }
		
		UISlider pgb_exp = grp_card.FGetComp<UISlider>( "pgb_exp" );
		if ( pgb_exp )
		{
			pgb_exp.sliderValue = float_exp;
        }
        
		UISprite spr_rank = grp_card.FGetComp<UISprite>( "dspr_rank" );
		if ( spr_rank )
		{
			AppTools.ChangeUISpriteAtlas( spr_rank, "Gstar/UI/mini_star", "icon_mini_star_" + bc.rank );
        }		
		
        UISprite spr_kind = grp_card.FGetComp<UISprite>("dspr_simbol");
        if (spr_kind)
        {
            AppTools.ChangeCardSimbolSprite(spr_kind, bc.kind);
        }

		UILabel lbl_kind = grp_card.FGetComp<UILabel>( "lbl_simbol" );
		// Runs when either widget exists, so spr_kind or lbl_kind may be passed in as null.
		if ( spr_kind || lbl_kind )
		{
            AppTools.ChangeCardSimbol (spr_kind, lbl_kind, bc.kind);
		}

		//현재 스킬
		int i_skill_index = 0;
		foreach (int skill_id in bc.Skills)
		{
			i_skill_index++;
			UISprite dspr_icon_skill = grp_card.FGetComp<UISprite>( "dspr_icon_skill_" + i_skill_index );
			if ( dspr_icon_skill )
			{
				AppTools.ChangeSkillIconAtlas( dspr_icon_skill, skill_id, true );
			}
			
			UISprite dspr_skill_icon = grp_card.FGetComp<UISprite>( "dspr_skill_icon_" + i_skill_index );						
			if ( dspr_skill_icon )
			{
				 AppTools.ChangeSkillIconAtlas( dspr_skill_icon, skill_id, true );
			}
			
		}

        // 잠금 여부
        UISprite spr_icon_lock = grp_card.FGetComp<UISprite>("spr_icon_lock");
        if (spr_icon_lock)
        {
			// status_detail is tested as a bit mask, so other bits set alongside LOCK do not hide
			// the icon.
			bool is_lock = ((bc.status_detail & Def.CARD_STATE_DETAIL.LOCK) != 0);
			spr_icon_lock.SetActiveR(is_lock);
        }
		
		// 파티 여부
        UISprite spr_icon_party_choise = grp_card.FGetComp<UISprite>("spr_icon_party_choise");
		if ( spr_icon_party_choise )
		{
			// A card counts as in the party either by its main status or by the SUPPORT bit in
			// status_detail.
			bool in_party = (bc.status == Def.CARD_STATE.IN_PARTY) || ((bc.status_detail & Def.CARD_STATE_DETAIL.SUPPORT) != 0);
			spr_icon_party_choise.SetActiveR(in_party);
        }

		// 위시리스트 여부
        UISprite spr_icon_wish_choise = grp_card.FGetComp<UISprite>("spr_icon_wish_list");
		if ( spr_icon_wish_choise )
		{
			bool in_wish = (bc.status == Def.CARD_STATE.IN_WISH);
			spr_icon_wish_choise.SetActiveR(in_wish);
        }
	}
}
