/*
 * Keeps the whole friend ranking locally and pages it on the client, 100 entries per page.
 * UpdateFriendRank parses the friend rows, adds the player's own UserInfo, and sorts by dungeon
 * record in descending order. SetTab(true) then shows page 0 through UpdateScrollListPage, which
 * adds previous and next "more" rows and numbers entries from the page offset. Heart cooldown
 * updates change the cached UserInfo and, when called from this tab, its bound scroll item. Heart
 * sending and feed posting work as in the overall ranking tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class GoFacebookFriendRank : MonoBehaviour
{
    private EUIImageButton btn_mate_ask;
    private NScrollList scroll_list;

	public int count_check;
    [System.NonSerialized]
    public UserInfo send_user = new UserInfo();
	/// <summary>
	/// Set to the player's position within the current page, not the overall rank. Example: 5th on
	/// page 1 gives my_rank 5 while the row shows rank 105.
	/// </summary>
	public int my_rank = 1;
    private List<UserInfo> friend_Rank_list = new List<UserInfo>();

	/// <summary>
	/// Page size used by UpdateScrollListPage for skip and take.
	/// </summary>
	private const int KAKAO_FRANK_SHOWING_CNT= 100;


    private void Awake()
    {
        this.btn_mate_ask.AddEvent(this, "btn_facebook_record", "OnRecordFeed");
        this.AddEvent(null, "btn_sns_yuki_allsend", "OnBtnYukiAllSend");
        this.scroll_list = this.FGetComp<NScrollList>("grp_grid");
		this.scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_facebook_rank_cover"), 30, true);
    }
    public void SetTab(bool is_set)
    {
		this.count_check = 0;
        if (is_set == true)
        {  
            this.UpdateScrollListPage(0);
        } else {
            this.scroll_list.Clear();
        }
    }
  
    /// <summary>
    /// Each row is [uid, name, card_id, heart time, lv, fb_uid]. Rank is passed as 0 because the
    /// displayed rank comes from the sorted position.
    /// </summary>
    public void UpdateFriendRank(List<object> list)
    {
        this.friend_Rank_list.Clear();
        if (list != null)
        {
            foreach (object itm in list)
            {
                List<object> user_list = itm as List<object>;
                string uid = user_list.Get<string>(0);
                string name = user_list.Get<string>(1);
                int card_id = user_list.Get<int>(2);
                UInt32 bef_heart_time = user_list.Get<UInt32>(3);

				int lv = user_list.Get<int>(4);
				string fb_uid = user_list.Get<string>(5);
                UserInfo tmpUser = new UserInfo();
				tmpUser.Init(uid,0,0, name,string.Empty, lv, App.my.GetSupportCardID(),fb_uid, card_id,0,0, 0);
				tmpUser._heart_receive_time = bef_heart_time;
                friend_Rank_list.Add(tmpUser);
            }
        }
		UserInfo my_user = App.my.user_info;
        // The player's own UserInfo object is added by reference, so its row shows that live
        // object's data.
        friend_Rank_list.Add(my_user);
		friend_Rank_list.Sort(delegate (UserInfo x, UserInfo y)
		{
			// Subtracting x from y sorts in descending order: records 120 (x) and 300 (y) give
			// 180, which puts y first. List.Sort is not stable, so equal records may appear in any
			// order.
			return y.Get_dungeon_record() - x.Get_dungeon_record();
		});
    }

    /// <summary>
    /// Called when a heart was sent from this tab. It refreshes the header, updates the cached row
    /// and its scroll item, then clears the check mark.
    /// </summary>
    public void UpdateHeartCooltime(string uid, UInt32 time)
    {
		App.fn.UpdateFacebookMyInfo(
			this.GetGobj("my_rank_info"), 
			Def.FACEBOOK_UI_STATE.FRIEND_RANKING,
		    this.GetGobj("grp_on_off")
		);
        //ui scroll update!!
		UserInfo f_info = this.friend_Rank_list.Find(itm => itm._useruid.Equals(uid));

		if (f_info != null) 
        {
	        f_info._heart_receive_time = time;
	        List<ItmFacebookRankCover> fr_itms = this.scroll_list.GetItems<ItmFacebookRankCover>();
	        ItmFacebookRankCover fr_itm_find = fr_itms.Find(c => c.user_info == f_info);
	        fr_itm_find.UpdateChild();
			fr_itm_find.spr_check.enabled = false;
		}
		this.count_check = 0;
    }
	//상단 랭킹리스트에서 호출함.
	public void UpdateHeartCooltime_list(string uid, UInt32 time)
	{
        // Only the cached data is updated, because this tab's scroll items may not be shown at the
        // time.
        UserInfo f_info = this.friend_Rank_list.Find(itm => itm._useruid.Equals(uid));
        if (f_info != null) 
		{
			f_info._heart_receive_time = time;
		}
	}
    public  void SetMyAllowGift(bool is_allowed)
    {
        UISprite sp = this.FGetComp<UISprite>("grp_on_off/dspr_on_off");
        // Picks the on or off sprite that shows whether the player accepts gifts.
        sp.spriteName= is_allowed ? "btn_kakao_onoff_on" : "btn_kakao_onoff_off";
    }

	public void UpdateScrollListPage(int page)
	{
		// Example: page 2 gives start_index 200; with 250 entries it takes 50, last_index is 250,
		// and there is a previous button to page 1 but no next button.
		int start_index = page * KAKAO_FRANK_SHOWING_CNT;
		// Out-of-range pages leave the list untouched. If UpdateFriendRank has not run, the list
		// is empty and even page 0 stops here.
		if (start_index < 0 || start_index >= this.friend_Rank_list.Count) {
			DebugEmptyLogger.Log("out of idx");
			return;
		}
		List<UserInfo> li = this.friend_Rank_list
			.Skip(start_index)
			.Take(KAKAO_FRANK_SHOWING_CNT)
			.ToList();

		int last_index = start_index + li.Count;
		this.scroll_list.Clear();
		int local_counter = 1;

		//more button
		if (start_index != 0) 
		{
			// The previous-page button goes first so it sits above the entries.
			this.scroll_list.Add().FGetComp<ItmFacebookRankCover>().SetMoreBtn(page-1,null);
		}
			
		foreach (UserInfo ui in li)
		{
			ItmFacebookRankCover sl_cover = this.scroll_list.Add().FGetComp<ItmFacebookRankCover>();
			// The displayed rank is 1-based and counted from the page offset.
			sl_cover.SetItem(ui, local_counter + start_index, this);
			if (ui._useruid.Equals(App.my.user_info._useruid)) 
			{
				this.my_rank = local_counter;
			}
			local_counter++;
		}
		if (last_index < this.friend_Rank_list.Count) 
		{
			this.scroll_list.Add().FGetComp<ItmFacebookRankCover>().SetMoreBtn(page+1,null);
		}

		this.scroll_list.MoveFront();
		this.scroll_list.PreOnLoad(0,10);
 
		App.fn.UpdateFacebookMyInfo(
			this.GetGobj("my_rank_info"), 
			Def.FACEBOOK_UI_STATE.FRIEND_RANKING,
		    this.GetGobj("grp_on_off")
		);
	}

    void OnRecordFeed()
    {
        DebugEmptyLogger.Log(" write score button click !!");
		List<object> fd_texts = new List<object>();
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_MSG);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_NAME);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_LINK);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_CAPTION);
        fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_DESCRIPTION);
        fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_PICTURE);
        fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
        fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_PROPERTIESLINK);
		App.fn.SendFaceBookFeed(NortatorSDK.NortatorFeedType.FEED_FACEBOOK_TO_ME, Def.FEED_TYPE.RANK_INFO,  fd_texts, null,App.my.user_info.Get_dungeon_record());	
	}
	/// <summary>
	/// While count_check is 0 this returns true; otherwise it is true only when heart_cnt is
	/// greater than count_check.
	/// </summary>
	public bool CountCheck()
	{
		int yukicharge_cutCount = App.my.facebook_info.heart_cnt;;	

		if(this.count_check != 0 ){
			bool switch_check = yukicharge_cutCount> this.count_check ? true : false;
			return switch_check;
		}

		return true ;
	}

	/// <summary>
	/// Sends hearts to the checked entries after confirmation, the same way as in the overall
	/// ranking tab; uids must parse as integers.
	/// </summary>
	public void OnBtnYukiAllSend()
	{
		List<ItmFacebookRankCover> allItems = this.scroll_list.GetAllItems().ConvertAll(o=>(ItmFacebookRankCover)o);
		List<ItmFacebookRankCover> checked_list = allItems.FindAll(o => o.spr_check.enabled == true);
		if (checked_list == null || checked_list.Count <= 0) 
		{
			DebugEmptyLogger.Log("selected is null  or selected.count is 0 ");
			return;
		}

		List<int> yuki_send_list = new List<int>();
		foreach (ItmFacebookRankCover itm in checked_list) 
		{
			string user_uid =  itm.user_info._useruid;
			int  tmp = Convert.ToInt32(user_uid);
			yuki_send_list.Add(tmp);
		}

		string message = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_SEND_HEART), yuki_send_list.Count);
		
		App.mdm.SelectDlg(message, () => 
		{
			App.lp.ReqFacebookHeart(yuki_send_list); 
			App.mdm.Pop();
		});
	}


}
