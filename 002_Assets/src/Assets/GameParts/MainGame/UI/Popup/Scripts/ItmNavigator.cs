/*
 * Shows one navigator entry. UpdateData stores the id and uses it to read the icon name and the
 * title and info description ids from the navigator table. It then sets the thumbnail and the
 * localized texts. Awake caches the components and hides the highlight, which OnFocused toggles.
 */
using UnityEngine;

public class ItmNavigator : NScrollItem
{
    public int m_id;
    
    #region UI Component
    UILabel					lbl_title;
    UILabel					lbl_info;
    UISprite				dspr_card_thumbnail;
    UISprite				spr_selected;
    #endregion
    
    
    void Awake()
    {
        InitComponet();
    }
    
    void InitComponet()
    {
        lbl_title				= this.FGetComp<UILabel>("lbl_title");
        lbl_info				= this.FGetComp<UILabel>("lbl_info");
        dspr_card_thumbnail     = this.FGetComp<UISprite>("dspr_card_thumbnail");
        spr_selected			= this.FGetComp<UISprite>("spr_selected");
        
        spr_selected.enabled = false;
    }
    
    public override void OnFocused(bool is_focused) {
        spr_selected.enabled = is_focused;
    }
    
    public void UpdateData(int id)
    {
        // The id is kept in the public m_id field, and the three lookups below all use it as the
        // row key.
        m_id = id;
        string icon_name = App.db.Get<string>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.icon_name, m_id);
        int title_desc = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.title_desc, m_id);
        int info_desc = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.info_desc, m_id);

        // icon image
        AppTools.ChangeUIThumnail(dspr_card_thumbnail, icon_name, false);
        // title & info
        lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, title_desc));
        lbl_info.SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, info_desc));
    }
}
