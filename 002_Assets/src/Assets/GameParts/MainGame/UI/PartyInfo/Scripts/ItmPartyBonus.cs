/*
 * Shows one party bonus in a scroll list. UpdateInfo stores the bonus id and shows its localized
 * name, and OnFocused toggles the highlight sprite that Awake hides.
 */
using UnityEngine;

/// <summary>
/// 편성정보 팝업 보너스 아이템
/// </summary>
public class ItmPartyBonus : NScrollItem
{
    #region ui component
    UISprite spr_selected;
    #endregion

    #region comp
    public string bonus_id;
    #endregion

    void Awake() {
        spr_selected = this.FGetComp<UISprite>("spr_selected");
        spr_selected.enabled = false;
    }

    public void UpdateInfo(string bonus_id)
    {
        this.bonus_id = bonus_id;

        // The bonus row supplies a description id, which is then used as the key into the party
        // bonus name locale table.
        var party_bonus_desc = App.db.Get<int>(DATA_DB.DT.PARTY_BONUS,DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_id);
        var bonus_name = App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, party_bonus_desc);

        var lbl_bonus_name = this.FGetComp<UILabel>("lbl_bonus_name");
        lbl_bonus_name.SetTextWithDots(370, bonus_name);
    }

    public override void OnFocused(bool is_focused)
    {
        spr_selected.enabled = is_focused;
    }
}
