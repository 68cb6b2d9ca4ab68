/*
 * Runs the invite tab: a countdown since the last invite, up to three invite reward tiers, and the
 * button that opens the invite dialog. OnSetting loads the last invite time and cooldown length
 * from the player's facebook info, then renders rewards from reward_info, which UpdateRewardInfo
 * must set beforehand. Update re-checks the cooldown about once per second while is_cooldown is
 * true. InvalidateCooltime computes the remaining time from synced UTC and hides the timer once it
 * has passed. UpateSendInfo records a new invite time and restarts the countdown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using static NortatorSDK;

public class GoFacebookInvite : MonoBehaviour
{
    private const int FACEBOOK_INVITE_SHOWING_CNT = 100;

    /// <summary>
    /// Gates Update's ticking; OnRecordFeed refuses to open the invite dialog while it is true.
    /// </summary>
    public bool is_cooldown = true;
    private EUIImageButton btn_mate_ask;
    /// <summary>
    /// Accumulates frame time between cooldown checks.
    /// </summary>
    private float cool_timer;

    /// <summary>
    /// Unix seconds of the last invite; cool_down_max is the cooldown length in seconds.
    /// </summary>
    private uint start_time;
    private uint rest_unix_time;
    private uint cool_down_max;

    private UILabel lbl_timer;
    private List<object> reward_info = new List<object>();
    private void Update()
    {
        if (this.is_cooldown == false ){return;}

        this.cool_timer += Time.deltaTime;
        if(this.cool_timer > 1f)
        {
            this.InvalidateCooltime();   
            // Subtracting 1 instead of resetting keeps the overshoot (1.03 becomes 0.03), so
            // checks stay close to once per second on uneven frames.
            this.cool_timer--;
        }
    }

    private void InvalidateCooltime()
    {
        DateTime dt_start = App.clock.GetDateTimeFromUnixTime(this.start_time);
        DateTime dt_now   = App.clock.GetSyncUtcTime();
        TimeSpan ts = dt_now - dt_start;
        // The cast drops fractional seconds.
        uint diff_second = (uint)ts.TotalSeconds;

        // Elapsed time equal to the maximum still counts as cooling (max 3600, diff 3600 gives 0
        // remaining).
        if (diff_second > this.cool_down_max)
        {
            this.is_cooldown = false;
            this.lbl_timer.SetActiveR(false);
        }
        else
        {
            // Example: max 7200 and diff 1500 give 5700 seconds remaining, shown as 01:35. Seconds
            // are not shown, and TimeSpan.Hours leaves out whole days.
            this.rest_unix_time = cool_down_max - diff_second;
            TimeSpan ts_rest = new TimeSpan(0, 0, (int)this.rest_unix_time);

            this.lbl_timer.SetText(string.Format("{0:00}:{1:00}"
                , ts_rest.Hours
                , ts_rest.Minutes
                )
             );
            this.is_cooldown = true;
        }
    }

    private void Awake()
    {
        this.btn_mate_ask.AddEvent(this, "btn_facebook_record", "OnRecordFeed");
        this.lbl_timer = this.FGetComp<UILabel>("lbl_limit_time");
        this.lbl_timer.SetText(@"test");
        UILabel lbl_execi = this.FGetComp<UILabel>("lbl_info_text");
        lbl_execi.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_INVITE_COOL_NOTICE));
    }
    public void SetTab(bool is_set)
    {
        if (is_set == true)
        {
            OnSetting();
        } else {
            this.OnDisable();
        }
    }
    private void OnSetting()
    {

		App.fn.UpdateFacebookMyInfo(
			this.GetGobj("my_rank_info"), 
			Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE,
		    null
		);
        // The cooldown state is read from the shared player info each time the tab opens.
        this.start_time = App.my.facebook_info.last_invite_time;
        this.cool_down_max = App.my.facebook_info.invite_cool_time;
        this.InvalidateCooltime();
        if (this.is_cooldown == true) {
            this.lbl_timer.SetActiveR(true);
        } else {
            this.lbl_timer.SetActiveR(false);
        }
        // Without reward data only the cooldown is shown. Tiers 1 to 3 map to grp_result_itm_1 to
        // grp_result_itm_3 and to the EVERY_10, EVERY_20 and EVERY_30 texts.
        if (reward_info.Count <= 0) { return; }
        string[] payment_confirm_str = new string[3]{
               App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVERY_10),
               App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVERY_20),
               App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVERY_30),
           };
            
        for (int i = 0; i < 3; i++)
        {
            // Each tier reads its kind at index 1 and, at index 2, a card id or an amount.
            List<object> itm = reward_info.Get<List<object>>(i);
            string key = "grp_result_itm_" + (i + 1);
            UIPanel grp_panel = this.FGetComp<UIPanel>(key);
            UILabel lbl_invite_prod= this.FGetComp<UILabel>(key+"/lbl_condition");
            UILabel lbl_invite_itm= this.FGetComp<UILabel>(key+"/lbl_item_name");
            UISprite spr_invite_energy= this.FGetComp<UISprite>(key+"/spr_item_energy");
            
            GameObject grp_jp_frame_obj = this.GetGobj(key+"/grp_jpn_frame");
            if (grp_jp_frame_obj != null) 
            {
				App.hom.Hide(grp_jp_frame_obj);
            }

            if (itm != null) {
                string kind= itm.Get<string>(1);
                string str_confirm = string.Format(payment_confirm_str[i]);
                lbl_invite_prod.SetText(str_confirm);

                // A "card" reward shows the card name and thumbnail; any other kind shows "<item
                // name>X<amount>" and that item's thumbnail.
                if (kind == "card") 
                {
                    int card_id= itm.Get<int>(2);
                    lbl_invite_itm.SetText(App.fn.GetCardName(card_id));   
                    AppTools.ChangeCardSpriteAtlas(spr_invite_energy, card_id, Def.SPRITE_SUBSET._thumbnail_image);
                } else {
                    int value= itm.Get<int>(2);
                    lbl_invite_itm.SetText(string.Format("{0}X{1}", App.fn.GetItemLocale(kind), value));   
                    AppTools.ChangeUIThumnail(spr_invite_energy, kind);
                }
            } else {
                // A missing tier hides its whole panel.
                grp_panel.SetActiveR(false);
            }
        }
    }

    private void OnDisable()
    {

    }

    private void OnRecordFeed()
    {
        if(this.is_cooldown == true)
        {
            App.mdm.Confirm(
                App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_INVITE_COOL_ERROR)
            );
            return ;
        }
        App.mdm.PushComp<DlgSelectInvite> ("dlg_select_kakao_invite");
    }


	public void GoFeed()
	{
		List<object> fd_texts = new List<object>();
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_MSG);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_NAME);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_LINK);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_CAPTION);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_DESCRIPTION);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PICTURE);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
		fd_texts.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PROPERTIESLINK);
		App.fn.SendFaceBookFeed(NortatorFeedType.FEED_FACEBOOK_TO_ME, Def.FEED_TYPE.RANK_INFO,  
								fd_texts, null,App.my.user_info.Get_dungeon_record());
		// Closes the dialog on top after the feed is sent.
		App.mdm.Pop();
	}
	public void UpdateRewardInfo(List<object> reward)
	{
		// Stores the list reference; it is shown the next time OnSetting runs.
		this.reward_info = reward;
	}

	public void UpateSendInfo(uint invite_time, Dictionary<string,object> reward = null)
	{
		App.fn.UpdateFacebookMyInfo(
			this.GetGobj("my_rank_info"), 
			Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE,
			null
		);
	
		App.mdm.Confirm(
			App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS)
		);
		
		// Updates the shared player info too, so reopening the tab starts from the new invite
		// time.
		App.my.facebook_info.last_invite_time =invite_time;
		this.start_time = invite_time;
		// Recomputes is_cooldown; a true result lets Update resume ticking.
		InvalidateCooltime();
		if (this.is_cooldown == true) {
			this.lbl_timer.SetActiveR(true);
		} else {
			this.lbl_timer.SetActiveR(false);
		}
	}
}
