/*
 * Runs the bonus item gacha. Awake hides the frame group, caches the widgets, hides the result
 * text, and shows the count, the gauge and the help message. The button sends a request only when
 * a count is left. OnGetGacha plays an effect and a sound, shows the reward, and rereads the count
 * and gauge from App.my.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgBonusItemGacha : DlgComp {

    /// <summary>
    /// Kept as a float so the gauge ratio is a floating division.
    /// </summary>
    float                   max_gauge = (float)Def.MAX_BONUS_GAUGE;

	EUIImageButton          btn_cancel;
	EUIImageButton          btn_item_gacha;    

    GameObject              grp_bonus_guage;
    GameObject              grp_text;
	UILabel					lbl_bonus_count_now;
	UILabel					lbl_bonus_count_max;
	UILabel					lbl_bonus_gauge_now;
	UILabel					lbl_bonus_gauge_max;
    UILabel                 lbl_msg;
	UILabel				    lbl_bonus_gacha_result;
	UISlider				pgb_bonus_gauge;
	
	UISprite				dspr_item_image;

    static Dictionary<string, int> acp;

    void Awake () {


        var jpn_fram = this.GetGobj("grp_jpn_frame");
        if (jpn_fram != null)
        {
            App.hom.Hide(jpn_fram);
        }
        InitComponents();
        SetNownMax();
        SetMessages();
	}
	
	/// <summary>
	/// 雑多なコンポーネントを初期化.
	/// </summary>
	void InitComponents(){
        
		base.AddEvent(btn_cancel		, "btn_close" 		  , "OnBtnCancel");
		base.AddEvent(btn_item_gacha	, "btn_item_gacha"	  , "OnBtnBonusItemGacha");

        grp_bonus_guage         = this.GetGobj ("grp_bonus_gauge");
        grp_text                = this.GetGobj ("grp_text");
		lbl_bonus_count_now		= this.GetComp <UILabel>("lbl_bonus_gauge_now");
		lbl_bonus_count_max		= this.GetComp <UILabel>("lbl_bonus_gauge_max");
		lbl_bonus_gauge_now		= grp_bonus_guage.FGetComp <UILabel>("lbl_bonus_gauge_now");
		lbl_bonus_gauge_max		= grp_bonus_guage.FGetComp <UILabel>("lbl_bonus_gauge_max");
        pgb_bonus_gauge         = grp_bonus_guage.FGetComp <UISlider>("pgb_bonus_gauge");
		lbl_bonus_gacha_result	= grp_text.FGetComp <UILabel>("lbl_bonus_gacha_result");
        lbl_msg                 = this.GetComp <UILabel>("lbl_text1");
		dspr_item_image			= this.GetComp <UISprite>("dspr_item_image");

        App.hom.Hide(grp_text);
	}
	
	/// <summary>
	/// 各数値を表示.
	/// </summary>
	void SetNownMax(){
        // The count reads like "3 / max". The gauge's current label is set to the minimum
        // constant, and only the slider follows the stored gauge.
        lbl_bonus_count_max.SetText(" / " + Def.MAX_BONUS_ITEM_COUNT);
        lbl_bonus_count_now.SetText(App.my.bonus_count);
        lbl_bonus_gauge_max.SetText(Def.MAX_BONUS_GAUGE);
        lbl_bonus_gauge_now.SetText(Def.MIN_BONUS_GAUGE);
        // The slider shows the stored gauge over the maximum; for example, 30 of 120 gives 0.25.
        pgb_bonus_gauge.sliderValue = App.my.bonus_gauge / max_gauge;
	}

    void SetMessages()
    {
        // The locale format gets the gauge maximum as {0} and the item-count maximum as {1}.
        lbl_msg.SetText(string.Format( App.db.GetLocale(LOCALE_DB.UI_LOCALE.BONUS_GACHA_ENERGY_MSG), Def.MAX_BONUS_GAUGE , Def.MAX_BONUS_ITEM_COUNT));
    }
	
	/// <summary>
	/// ボーナスガチャ.
	/// </summary>
	void OnBtnBonusItemGacha(){

        //ボーナスガチャ回数が無い時の処理.
        if (App.my.bonus_count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BONUS_GACHA_COUNT_MSG));
            return;
        }

		App.lp.ReqBonusGacha();
	}
	
	void SetResultReward(Dictionary<string, object> reward) {

		// Only the first entry is shown. Its value is unboxed as int, so it must be stored as a
		// boxed int or the cast throws.
		var key   = reward.Keys.First ();

		var value = (int)reward.Values.First ();
		
		string text;
		
		// "card" treats the value as a card id, "cash" and "coin" show the amount, and any other
		// key shows the item's name with no amount.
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

        // Particle指定
        var heal_fx = (GameObject)App.prefab.InstantiatePrefab("Particle_fx/bonus_heal_effect");
        // 位置を調整
        heal_fx.transform.position = dspr_item_image.transform.position;

        App.sound.Play(Def.SOUND.se_potion);

        SetResultReward(reward);

        lbl_bonus_count_now.SetText(App.my.bonus_count);

        // The count and gauge show whatever App.my holds at the moment this runs.
        pgb_bonus_gauge.sliderValue = App.my.bonus_gauge / max_gauge;
	}

	/// <summary>
	/// キャンセル.
	/// </summary>
	void OnBtnCancel(){
		App.mdm.Pop();
	}
}
