/*
 * Runs the raid piece gacha. Awake hides the frame group outside Japan, caches the widgets, sets
 * the description and shows the piece count. The button sends a request only while pieces remain.
 * OnGetGacha plays an effect and a sound, shows the reward, and rereads the count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgBonusPieceGacha : DlgComp {

    EUIImageButton              btn_cancel;
	EUIImageButton			    btn_item_gacha;    
	UILabel					    lbl_current_count;
	UILabel					    lbl_msg;
	UILabel					    lbl_bonus_gacha_result;
	
	UISprite				    dspr_item_image;
    GameObject                  grp_text;

    static Dictionary<string, int> acq;

    void Awake () {

        // The frame group is kept for the Japan country code and hidden, when present, for all
        // others.
        if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan)
        {
            var jpn_frame = this.GetGobj("grp_jpn_frame");
            if (jpn_frame != null)
            {
                App.hom.Hide(jpn_frame);
            }
        }

        InitComponents();
		
        SetLabel();
        UpdatePieceCount();
	}

	/// <summary>
	/// 雑多なコンポーネントを初期化.
	/// </summary>
	void InitComponents(){
        
		base.AddEvent(btn_cancel		, "btn_close" 		  , "OnBtnCancel");
		base.AddEvent(btn_item_gacha	, "btn_item_gacha"	  , "OnBtnBonusPieceGacha");
		
        grp_text                = this.GetGobj ("grp_text");
        lbl_current_count       = this.GetComp <UILabel>("grp_bonus_num/lbl_num");

		lbl_bonus_gacha_result	= grp_text.FGetComp <UILabel>("lbl_bonus_gacha_result");
		
        lbl_msg					= this.GetComp <UILabel>("lbl_text1");
		dspr_item_image			= this.GetComp <UISprite>("dspr_item_image");
		
        App.hom.Hide(grp_text);
	}
	
	void SetLabel(){
        lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_PIECE_GACHA_DESC));
	}

    void UpdatePieceCount()
    {
        lbl_current_count.SetText(App.my.bonus_piece_count);
    }
	
	/// <summary>
	/// ボーナスガチャ.
	/// </summary>
	void OnBtnBonusPieceGacha(){

        // Zero or negative counts get the count message, and no request is sent.
        if (App.my.bonus_piece_count <= 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BONUS_GACHA_COUNT_MSG));
            return;
        }
        
		App.lp.ReqRaidPieceGacha();
	}
	
	void SetResultReward(Dictionary<string, object> reward) {

		// Only the first entry is shown. The cast unboxes the value, which must be a boxed int.
		var key   = reward.Keys.First ();
		var value = (int)reward.Values.First ();

		string text;
		
		// Card keys show the card name and thumbnail, cash and coin show the bare amount, and
		// other keys show the item name.
		switch(key) {
		case "card":
			text = App.fn.GetCardName (value);	
            AppTools.ChangeCardSpriteAtlas(dspr_item_image, value,Def.SPRITE_SUBSET._thumbnail_image, true);
			break;
		case "cash":
		case "coin":
			text = value.ToString();
            DebugEmptyLogger.Log(App.fn.ConvertStringToIconID(key).ToString());
			AppTools.ChangeUIThumnail(dspr_item_image, key);
			break;
		default:
			text = App.fn.GetItemLocale(key);
            DebugEmptyLogger.Log(App.fn.ConvertStringToIconID(key).ToString());
            AppTools.ChangeUIThumnail(dspr_item_image, key);
			break;
		}

		lbl_bonus_gacha_result.SetText(text);
        App.hom.Show(grp_text);
	}
	
	public void OnGetGacha(Dictionary<string, object> reward){
 
        var heal_fx = (GameObject)App.prefab.InstantiatePrefab("Particle_fx/bonus_heal_effect");
        // 位置を調整
        heal_fx.transform.position = dspr_item_image.transform.position;
        App.sound.Play(Def.SOUND.se_potion);

        SetResultReward(reward);

        UpdatePieceCount();
	}

	/// <summary>
	/// キャンセル.
	/// </summary>
	void OnBtnCancel(){
		App.mdm.Pop();
	}
}
