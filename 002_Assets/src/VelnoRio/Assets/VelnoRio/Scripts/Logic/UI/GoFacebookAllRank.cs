/*
 * Shows a server-paged overall ranking in pages of 30, with "more" rows that link to the previous
 * and next pages. It also lets the player post a score feed and send hearts to the checked rows.
 * SetTab(true) requests ranks from 1 to 30. UpdateRankList takes the reply rows, rebuilds
 * rank_list and the scroll list through OnSetting, and takes start_index from the first row's
 * rank. Heart cooldown updates change the bound row and are mirrored to the friend-rank tab of the
 * open ScFacebook screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoFacebookAllRank : MonoBehaviour
{
    private NScrollList scroll_list;
    private EUIImageButton btn_mate_ask;
    private EUIImageButton btn_sns_yukd_allsend;


    /// <summary>
    /// Parsed rows for the current page. Scroll items hold these same UserInfo instances, which
    /// lets UpdateHeartCooltime match items by reference.
    /// </summary>
    private List<UserInfo> rank_list = new List<UserInfo>();
    /// <summary>
    /// Whether another page follows; set from the server flag in UpdateRankList.
    /// </summary>
    private bool exsit_next;


    /// <summary>
    /// Rank of the first row shown; it sets the offsets for the previous-page and next-page
    /// buttons.
    /// </summary>
    private int start_index = 1;
	/// <summary>
	/// Reset to 0 by SetTab and UpdateHeartCooltime; while it is 0, CountCheck returns true.
	/// </summary>
	public int count_check;
    private void Awake()
    {
        this.btn_mate_ask.AddEvent(this, "btn_facebook_record", "OnRecordFeed");
        this.btn_sns_yukd_allsend.AddEvent(this, "btn_sns_yuki_allsend", "OnBtnYukiAllSend");


        this.scroll_list = this.FGetComp<NScrollList>("grp_grid");
        this.scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_facebook_all_rank"), 1, false);
		this.start_index = 1;
    }
    public void SetTab(bool is_set)
    {
		this.count_check =0;
        if (is_set == true)
        {
            App.lp.ReqDarknessRanker(1,30);
			start_index = 1;
        } else {
            this.OnDisable();
        }
    }
    private void OnSetting()
    {
		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"), 
			Def.FACEBOOK_UI_STATE.TOTAL_RANKING,
		    this.GetGobj("grp_on_off")
		);
		List<UserInfo> ui_list = this.rank_list;
	
		// Example: start_index 61 gives a previous button for 31 and a next button for 91; a first
		// page (start 1) gets no previous button.
		if(this.start_index > 30)
		{
		    int before_more_index = this.start_index - 30;
		    this.scroll_list.Add().FGetComp<ItmFacebookAllRank>().
				ShowMoreButton(before_more_index);
		}
		int next_more_index = this.start_index + 30;
		foreach(UserInfo ui in ui_list)
		{
			// The player's own row keeps the larger of the local and server dungeon records, so it
			// never shows less than the player's current record.
			if (ui._useruid.Equals(App.my.user_info._useruid)) 
			{
			    int my_record = App.my.user_info.Get_dungeon_record();
				int max_record = my_record > ui.Get_dungeon_record() ? my_record : ui.Get_dungeon_record();
			    ui.Set_dungeon_record(max_record);
			}
			this.scroll_list.Add().FGetComp<ItmFacebookAllRank>().SetItem(ui, this);
		}
		// The next-page button is added only when the server reported more rows.
		if (exsit_next == true) 
		{
		    this.scroll_list.Add().FGetComp<ItmFacebookAllRank>().
				ShowMoreButton(next_more_index);
		}
		this.scroll_list.MoveFront();
    }
    private void OnDisable()
    {
        if (this.scroll_list != null)
        {
            this.scroll_list.Clear();
        }
    }
    public void UpdateHeartCooltime(string uid, UInt32 time)
   {
		App.fn.UpdateFacebookMyInfo(
			this.GetGobj("my_rank_info"), 
			Def.FACEBOOK_UI_STATE.TOTAL_RANKING,
		    this.GetGobj("grp_on_off")
		);

		// Rows are matched by uid string; if no row matches, only the header and the friend tab
		// are refreshed.
		UserInfo f_info = this.rank_list.Find(itm => itm._useruid.Equals(uid));

		if (f_info != null) 
    	{
	        f_info._heart_receive_time = time;
	        List<ItmFacebookAllRank> fr_itms = this.scroll_list.GetItems<ItmFacebookAllRank>();
	        ItmFacebookAllRank fr_itm_find = fr_itms.Find(c => c.user_info == f_info);
	        fr_itm_find.UpdateData();
			// Clears the row's check mark after the heart is sent.
			fr_itm_find.spr_check.enabled = false;
    	}
		this.count_check = 0;
		// Mirrors the new cooldown into the friend-rank tab's cached list so both tabs agree.
		ScFacebook sc_fb = App.sm.PeekComp<ScFacebook>();
		if (sc_fb != null) 
		{
			sc_fb.grp_friends_rank.UpdateHeartCooltime_list(uid,time);
		}
  	}

    /// <summary>
    /// Each row is [rank, uid, card_id, name, lv, fb_uid, heart time]. Both lists are cleared
    /// first, so a null or empty reply renders an empty page; my_rank is only logged.
    /// </summary>
    public void UpdateRankList(List<object> list, bool exist, int my_rank)
    {
        this.scroll_list.Clear();
        this.rank_list.Clear();
        if (list != null && list.Count > 0)
        {
            foreach (object itm in list)
            {
                List<object> user_list = itm as List<object>;
                int rank = user_list.Get<int>(0);
                int uid = user_list.Get<int>(1);
                int card_id = user_list.Get<int>(2);
                string name = user_list.Get<string>(3);
                int lv = user_list.Get<int>(4);
                string fb_uid = user_list.Get<string>(5);
                UInt32 bef_heart_time = user_list.Get<UInt32>(6);
                UserInfo tmp_user = new UserInfo();
                // The numeric uid becomes a string to match _useruid comparisons elsewhere; the
                // rank goes in as the last argument.
                tmp_user.Init(uid.ToString(), 0, 0, name, string.Empty, lv, App.my.GetSupportCardID(), fb_uid, card_id, 0, 0, rank);
                tmp_user._heart_receive_time = bef_heart_time;
                this.rank_list.Add(tmp_user);
            }
			// If the list is null or empty, start_index keeps its previous value.
			this.start_index = this.rank_list.Count > 0 ? this.rank_list[0].Get_record_rank() : 1;
        }
        this.exsit_next = exist;
        this.OnSetting();
        DebugEmptyLogger.Log(my_rank);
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
	/// While count_check is 0 this returns true; otherwise it is true only when heart_cnt exceeds
	/// it (heart_cnt 5, count_check 5 gives false).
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
	/// Collects the checked rows and asks for confirmation with their count; the heart request is
	/// sent only if the player confirms.
	/// </summary>
	public void OnBtnYukiAllSend()
	{
		// Every scroll item is cast, including "more" rows, because they are built from the same
		// prefab.
		List<ItmFacebookAllRank> allItems = this.scroll_list.GetAllItems().ConvertAll(o=>(ItmFacebookAllRank)o);
		List<ItmFacebookAllRank> checked_list = allItems.FindAll(o => o.spr_check.enabled == true);
		if (checked_list == null || checked_list.Count <= 0) 
		{
			DebugEmptyLogger.Log("selected is null  or  selected.count is 0 ");
			return;
		}
		List<int> yuki_send_list = new List<int>();
		foreach (ItmFacebookAllRank itm in checked_list) 
		{
			string user_uid =  itm.user_info._useruid;
			// Uids must be numeric strings; Convert.ToInt32 throws a FormatException otherwise.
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
