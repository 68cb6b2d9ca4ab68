/*
 * Scroll-list row for one mini album that shows its name, its number and a gift marker. The card
 * preview is built as a child only while the list has the row loaded. UpdateItm stores the album
 * info that OnLoad later passes to the child, so it should run before the row loads. With null
 * info, the child's UpdateItm returns without changes.
 */
using UnityEngine;

public class ItmMiniAlbumCover : NScrollItem
{
    /// <summary>
    /// Shared across all instances; Awake loads it once and ItmDestroy clears it so a later Awake
    /// reloads it.
    /// </summary>
    static GameObject pref = null;

    GameObject child = null;
    UISlicedSprite spr_selected;
    public MiniAlbumInfo mini_album_info;
    UILabel	lbl_album_name;
    UILabel	lbl_album_number;
    GameObject grp_gift;
    
    void Awake()
    {
        grp_gift            = this.GetGobj("grp_gift");
        lbl_album_name      = this.FGetComp<UILabel>("lbl_album_name");
        lbl_album_number    = this.FGetComp<UILabel>("lbl_album_number");

        onLoaded = OnLoad;
        if ( pref == null ) {
            pref = App.prefab.LoadPrefab("ScrollList/itm_mini_album");
        }
        spr_selected = this.FGetComp<UISlicedSprite>("spr_selected");
        spr_selected.enabled = false;
    }

    void OnLoad(bool is_loaded)
    {
        if (is_loaded) {
            if (child == null) {
                child = Instantiate(pref) as GameObject;
                this.AddChild(child);
            }
            // This runs on every load, not only when the child is created, so the child always
            // shows the latest stored info.
            child.FGetComp<ItmMiniAlbum>().UpdateItm(mini_album_info);
        }
        else {
            if (child != null) {
                Destroy(child);
                child = null;
            }
        }
    }

    public void UpdateItm(MiniAlbumInfo mini_album_info)
    {
        this.mini_album_info = mini_album_info;

        this.SetActiveR(grp_gift, mini_album_info.has_reward);

        lbl_album_name.SetText(App.db.GetLocale(LOCALE_DB.LT.ALBUM_NAME, mini_album_info.album_id));
        lbl_album_number.SetText("No. {0}".F(mini_album_info.album_id));
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);
        spr_selected.enabled = is_focused;
	}


    public override void ItmDestroy()
    {
        pref = null;
    }
}
