/*
 * Shows a completed mini album: its name, its number, a single reward preview and a scrolling list
 * of the album's story entries. Awake hides one frame object and binds the buttons, labels, sprite
 * and scroll list. Invalidate must then be called with the album id and reward flag to fill them.
 * The get button is shown only when a reward is available; pressing it clears the dialog stack,
 * requests the album reward and pops once more.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DlgAlbumComplete : DlgComp
{

    EUIImageButton btn_cancel;
    EUIImageButton btn_get;
    UILabel lbl_album_name;
    UILabel lbl_album_number;
    UISprite spr_icon_gift;
    UISprite dspr_card;
    UILabel lbl_album_reward_msg;
    NScrollList scroll_list;

    int album_id;
    bool has_reward;

    void Awake()
    {
        var pc = this.GetGobj(new string[] { "pnl_card_view/grp_card_image_1/grp_jpn_frame" });
        if(pc != null)
        {
            //  - 단말 자체에서 readonly 가 아닌 readonly 리소스가 되서 덮어쓸경우에.
            //    머테리얼이 사라지는 현상발생.
            App.hom.Hide(pc);
        }

        // Unlike btn_get, the returned cancel button is not stored because nothing else here uses
        // it.
        btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
        btn_get = btn_get.AddEvent(this, "btn_get", "OnBtnGet");
        lbl_album_name = this.FGetComp<UILabel>(new string[] { "pnl_card_view/lbl_album_name" });
        lbl_album_number = this.FGetComp<UILabel>(new string[] { "pnl_card_view/lbl_album_number" });
        spr_icon_gift = this.FGetComp<UISprite>(new string[] { "grp_gift/spr_icon_gift" });
        dspr_card = this.FGetComp<UISprite>(new string[] { "pnl_card_view/grp_card_image_1/dspr_card" });
        lbl_album_reward_msg = this.FGetComp<UILabel>(new string[] { "pnl_card_view/lbl_album_reward_msg" });
        scroll_list = this.FGetComp<NScrollList>(new string[] { "pnl_card_view/scroll_list" });
        // The list is set up once here. Invalidate only adds rows, so each call appends the
        // album's stories after any rows already present.
        scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_mini_album_talk"), 1, false);
    }

    void OnBtnGet()
    {
        // Repeats the visibility rule from Invalidate, so the request is never sent without a
        // reward.
        if (!has_reward)
            return;

        App.mdm.PopAll();
        App.lp.ReqAlbumReward(album_id);
        App.mdm.Pop();
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    /// <summary>
    /// Needs Awake to have bound the fields first; it stores both arguments for OnBtnGet.
    /// </summary>
    public void Invalidate(int album_id, bool has_reward)
    {
        this.album_id = album_id;
        this.has_reward = has_reward;

        // The get button and the gift icon both follow has_reward.
        App.hom.SetVisible(btn_get.gameObject, has_reward);
        spr_icon_gift.enabled = has_reward;

        lbl_album_name.SetText(App.db.GetLocale(LOCALE_DB.LT.ALBUM_NAME, album_id));
        // For example, album 12 shows "No. 12".
        lbl_album_number.SetText(string.Format("No. {0}", album_id));

        UpdateRewardInfo(album_id);

        //List to scroll
        var album_story_ids = App.fn.GetAlbumStoryIds(album_id);
        // Each story id gets its own row, in the order GetAlbumStoryIds returns them.
        foreach(var story_id in album_story_ids)
            scroll_list.Add().FGetComp<ItmMiniAlbumTalk>().Invalidate(story_id);
    }

    // 보상 정보 업데이트하고 UI 에 뿌려주기
    void UpdateRewardInfo(int album_id)
    {   
        // The reward tables are checked in a fixed order: coin, card, item, fp, then event coin.
        // The first non-null one fills the label and sprite and returns; with none, both stay
        // unchanged.
        Dictionary<string, object> album_reward_coin = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_coin, album_id);
        if (album_reward_coin != null)
        {
            // Only the first key is shown; an empty dictionary makes First throw.
            string str_key = album_reward_coin.Keys.First();
            int cash_value = album_reward_coin.Get<int>(str_key);
            lbl_album_reward_msg.SetText(App.fn.GetItemLocale(str_key) + " " + cash_value);
            AppTools.ChangeUIThumnail(dspr_card, str_key);
            return;
        }

        Dictionary<string, object> album_reward_card = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_card, album_id);
        if (album_reward_card != null)
        {
            // 카드 보상인 경우에는 ["card"] 로 카드의 ID 를 먼저 가져오고
            int card_id = album_reward_card.Get<List<object>>("card").Get<int>(1);

            // 카드 아이디에 대한 UI 이미지 리소스 로드.
            AppTools.ChangeCardSpriteAtlas(dspr_card, card_id, Def.SPRITE_SUBSET._thumbnail_image);

            lbl_album_reward_msg.SetText(App.fn.GetCardName(card_id));
            return;
        }

        Dictionary<string, object> album_reward_item = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_item, album_id);
        if (album_reward_item != null)
        {
            // 아이템 보상 ( 신규 / 강화의 결정 )            
            string str_key = album_reward_item.Keys.First();
            int item_value = album_reward_item.Get<int>(str_key);

            lbl_album_reward_msg.SetText(App.fn.GetItemLocale(str_key) + " " + item_value);
            AppTools.ChangeUIThumnail(dspr_card, str_key);
            return;
        }

        Dictionary<string, object> album_reward_fp = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_fp, album_id);
        if (album_reward_fp != null)
        {
            string str_key      = album_reward_fp.Keys.First();
            int fp_value        = album_reward_fp.Get<int>(str_key);

            lbl_album_reward_msg.SetText(App.fn.GetItemLocale(str_key) + " " + fp_value);
            AppTools.ChangeUIThumnail(dspr_card, str_key);
            return;
        }

        Dictionary<string, object> album_reward_eventcoin = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_eventcoin, album_id);
        if (album_reward_eventcoin != null)
        {
            string str_key      = album_reward_eventcoin.Keys.First();
            int eventcoin       = album_reward_eventcoin.Get<int>(str_key);

            lbl_album_reward_msg.SetText(App.fn.GetItemLocale(str_key) + " " + eventcoin);
            AppTools.ChangeUIThumnail(dspr_card, str_key);
            return;
        }
    }
  
}
