/*
 * Lets the player spend guild PvP points on a point draw. It shows the cost from
 * Def.CREW_POINT_GACHA_COST and the points passed in the dialog context, and sends a draw request
 * only when the points cover the cost. The public methods update the shown points, also on the
 * ScGuildPvp screen, and show the drawn reward's name, icon and effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgGuildPointGacha : DlgComp
{
    EUIImageButton btn_pull;
    EUIImageButton btn_back;

    UISprite dspr_item_image;
    UILabel lbl_name;
    UILabel lbl_text1;
    UILabel lbl_text2;
    UILabel lbl_point1;
    UILabel lbl_point2;

    int crew_pvp_point;

    private void Awake()
    {
        InitComponent();
    }

    void Start()
    {
        SetText();
    }

    void InitComponent()
    {
        btn_pull = btn_pull.AddEvent(this, "btn_item_gacha", "OnBtnPull");
        btn_back = btn_back.AddEvent(this, "btn_close", "OnBtnCancel");

        dspr_item_image = this.FGetComp<UISprite>("grp_top/dspr_item_image");
        lbl_name = this.FGetComp<UILabel>("grp_top/lbl_name");
        lbl_text1 = this.FGetComp<UILabel>("lbl_text_1");
        lbl_text2 = this.FGetComp<UILabel>("lbl_text_2");
        lbl_point1 = this.FGetComp<UILabel>("grp_point_1/lbl_point");
        lbl_point2 = this.FGetComp<UILabel>("grp_point_2/lbl_point");

        // Every country code other than Japan hides the Japan frame.
        if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan) {
            this.GetGobj("grp_top/grp_jpn_frame").SetActiveR(false);
        }
    }

    void SetText()
    {
        lbl_text1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_POINT_GACHA_DESC));
        lbl_text2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_POINT_GACHA_WARNING));
        lbl_point1.SetText(Def.CREW_POINT_GACHA_COST);
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        // Read once from the top dialog context; later changes arrive only through UpdatePvpPoint.
        crew_pvp_point = ctx.Get<int>("crew_pvp_point");
        lbl_point2.SetText(crew_pvp_point);
    }

    public void UpdatePvpPoint(int _crew_pvp_point)
    {
        crew_pvp_point = _crew_pvp_point;
        // Keeps the ScGuildPvp screen found by PeekComp in step with this dialog's point display.
        ScGuildPvp scGuildPvp = App.sm.PeekComp<ScGuildPvp>();
        scGuildPvp.UpdatePvpPoint(crew_pvp_point);
        lbl_point2.SetText(crew_pvp_point);
    }

    void OnBtnPull()
    {
        // Pulling is allowed when the points exactly equal the cost, for example 100 points
        // against a cost of 100.
        if(crew_pvp_point >= Def.CREW_POINT_GACHA_COST) {
            App.lp.ReqCrewPointGacha();
        } else{
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_POINT_NOT_ENOUGH));
            return;
        }
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    /// <summary>
    /// 이름이랑 이미지 셋팅을 해줍니다.
    /// </summary>
    public void ShowReward(Dictionary<string, object> reward)
    {
        string reward_key;
        int item_id;
        string itemName;

        // Only the first reward entry is shown. Its key picks the kind, and its value must be a
        // boxed int: a card ID for cards, an amount for currencies.
        reward_key = reward.Keys.First();
        item_id = (int)reward.Values.First();

        switch (reward_key)
        {
            case "card":
                itemName = App.fn.GetCardName(item_id);
                AppTools.ChangeCardSpriteAtlas(dspr_item_image, item_id, Def.SPRITE_SUBSET._thumbnail_image);
                break;
            case "cash":
            case "coin":
            case "orp":
            case "fm":
            case "up":
                // Currencies put the amount first; 500 coin gives "500 " plus the coin locale
                // text, and the GET text is appended after.
                itemName = item_id + " " + App.fn.GetItemLocale(reward_key);
                DebugEmptyLogger.Log(App.fn.ConvertStringToIconID(reward_key).ToString());
                AppTools.ChangeUIThumnail(dspr_item_image, reward_key);
                break;
            default:
                itemName = App.fn.GetItemLocale(reward_key);
                DebugEmptyLogger.Log(App.fn.ConvertStringToIconID(reward_key).ToString());
                AppTools.ChangeUIThumnail(dspr_item_image, reward_key);
                break;
        }
        itemName = itemName + " " + App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET);
        lbl_name.SetText(itemName);
    }

    /// <summary>
    /// 이펙트 보여주는 함수
    /// </summary>
    public void ShowEffect()
    {
        GameObject effect = App.prefab.InstantiatePrefab( "Particle_fx/bonus_heal_effect" );
		effect.transform.position = dspr_item_image.transform.position;
		App.sound.Play( Def.SOUND.se_potion );
    }
}
