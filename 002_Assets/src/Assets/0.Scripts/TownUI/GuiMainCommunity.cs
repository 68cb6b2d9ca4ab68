/*
 * Runs the community section of the lobby. Start plays lobby music and fills the friend count,
 * friend limit, FP labels and the secretary message. It also refreshes the achievement badge, the
 * crew division particle and the crew raid entry. Awake's InitComponent must run first, because
 * these steps write to the labels and buttons it looks up. Most buttons either send a request
 * through App.lp, show a help or confirm dialog, or push a panel. Buying a larger friend limit is
 * split into a confirm, a cash check, a server request, and the response handler
 * RBuyMaxFriendNumItem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GuiMainCommunity : MonoBehaviour
{
	private const int WAIT_SEC	=	7;
	
	UISprite dspr_myinfo_new_icon;
	EUIImageButton btn_myinfo;
	EUIImageButton btn_firend;
	UIButtonMessage grp_crew_raid;
	EUIImageButton btn_user_pvp;
	EUIImageButton btn_guild;
	EUIImageButton btn_fp_point;
	EUIImageButton btn_friend_total;
	EUIImageButton btn_pvp;

	UILabel lbl_friend_now;
	UILabel lbl_friend_total;
	EUIImageButton btn_friend_plus;

	UILabel lbl_fp_now;
	UILabel lbl_fp_total;

	UILabel lbl_message;
	int msg_id = 0;

	EUIImageButton btn_palmple;

	bool voice_delay = false;

    GameObject division_effect;

    void Awake()
    {
        this.InitComponent();
    }

	void Start()
	{
		App.sound.Play("bg_lobby");

		ChangeMsg();
		UpdateUI();
		InvalidateNewIcon();
		InvalidateCrewDivisionEffect();
		InvalidateCrewBossRaidIcon();
	}

	private void UpdateUI()
	{
		lbl_friend_now.SetText(App.my.com_info.friends.Count);
		lbl_friend_total.SetText(string.Format("/{0}", App.my.user_info.GetMaxFriendCnt()));
		lbl_fp_now.SetText(App.my.asset_info.Get_fp());
		lbl_fp_total.SetText(string.Format("/{0}", 2000));
        // The arena button is shown only when the server control flag for PVP is set.
        btn_pvp.SetActiveR(App.sv.CheckControlFlag(Def.CONTROL_FLAG.PVP));
    }

    void InitComponent()
    {
        this.dspr_myinfo_new_icon = this.GetComp<UISprite>("pnl_bottom/grp_button/btn_myinfo/dspr_new_icon");
        this.btn_myinfo.AddEvent(this, "pnl_bottom/grp_button/btn_myinfo", "OnBtnMyInfo");
        this.btn_firend.AddEvent(this, "pnl_bottom/grp_button/btn_firend", "OnBtnFriend");
        this.btn_user_pvp.AddEvent(this, "pnl_bottom/grp_button/btn_user_pvp", "OnBtnUserPvp");
        this.btn_guild = this.btn_guild.AddEvent(this, "pnl_bottom/grp_button/btn_guild", "OnBtnGuild");

        this.btn_friend_total.AddEvent(this, "pnl_mid/btn_friend_total", "OnBtnFriendTotal");
        this.lbl_friend_now = this.GetComp<UILabel>("pnl_mid/btn_friend_total/lbl_friend_now");
        this.lbl_friend_total = this.GetComp<UILabel>("pnl_mid/btn_friend_total/lbl_friend_total");

        this.btn_friend_plus.AddEvent(this, "pnl_mid/btn_friend_plus", "OnBtnFriendPlus");

        this.btn_fp_point.AddEvent(this, "pnl_mid/btn_fp_point", "OnBtnFpPoint");

        this.lbl_fp_now = this.GetComp<UILabel>("pnl_mid/btn_fp_point/lbl_friend_now");
        this.lbl_fp_total = this.GetComp<UILabel>("pnl_mid/btn_fp_point/lbl_friend_total");

        // 캐릭터
		UIButtonMessage btn_voice = this.FGetComp<UIButtonMessage>("pnl_mid/dlg_secratary/btn_voice");
        btn_voice.AddEvent(gameObject, "OnBtnVoice");
		btn_voice.FGetComp<UIDragPanelContents>();
		
        this.lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_secratary/lbl_message");
        
		// A click handler on the root object itself means tapping the panel cycles the secretary
		// message through ChangeMsg.
		UIButtonMessage btn_message = this.gameObject.AddComponent<UIButtonMessage>();
		btn_message.trigger = UIButtonMessage.Trigger.OnClick;
		btn_message.target = this.gameObject;
		btn_message.functionName = "ChangeMsg";

		// 팔플 버튼
		btn_palmple = this.btn_palmple.AddEvent(this, "pnl_mid/btn_palmple", "OnPalmple");
		// The button for this SDK exists only for the Korean locale.
		btn_palmple.SetActiveR(App.conf.country_code == Conf.LOCALE_COUNTRY.Korean);

		// 아레나 버튼
		btn_pvp = btn_pvp.AddEvent(this, "pnl_mid/btn_pvp", "OnBtnPvp");

		// 다크 탐험 버튼
		UIButtonMessage btn_dark_explore = this.FGetComp<UIButtonMessage>("pnl_mid/grp_dark_explore");
		btn_dark_explore.AddEvent(this.gameObject, "OnBtnDarkExplore");

		// 크루전 입장버튼
		this.grp_crew_raid = this.FGetComp<UIButtonMessage>("pnl_mid/grp_crew_raid");
		grp_crew_raid.AddEvent(this.gameObject, "OnEnterCrewRaid");
	}

    public void InvalidateCrewDivisionEffect()
    {
        // crew_division 1 creates the particle once, placed at the guild button. 0 destroys it.
        // Any other value, or repeating the same value, leaves the effect as it is.
        if (App.my.com_info.crew_division == 1 && division_effect == null)
        {
            division_effect = App.fn.ParticleInstance("Particle_fx/gacha_full");
            gameObject.AddChild(division_effect);
            division_effect.transform.position = btn_guild.gameObject.transform.position;
        }
        else if (App.my.com_info.crew_division == 0 && division_effect != null)
        {
            GameObject.Destroy(division_effect);
            division_effect = null;
        }        
    }

	private void OnBtnDarkExplore()
	{
		// Without the server flag, only a "can't use now" confirm is shown.
		if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.DARKEXPLORER))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
			return;
		}

		App.lp.ReqDarkExploreInfo();
	}

	private void InvalidateNewIcon()
	{
		// The badge shows if any achievement in any of the three lists is cleared.
		dspr_myinfo_new_icon.SetActiveR((from a in App.acm.d_achieve_lst where a.clear == true select a).Any() 
		                                  || (from a in App.acm.n_achieve_lst where a.clear == true select a).Any() 
		                                  || (from a in App.acm.m_achieve_lst where a.clear == true select a).Any());
	}

	private void ChangeMsg()
	{
		List<int> msg_ids = GetMsgIds(3);
		
		// msg_id wraps around. With three ids it shows 0, 1, 2 and then resets to 0. The list must
		// hold at least one id.
		if(msg_id >= msg_ids.Count)
			msg_id = 0;
		
		string message = App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, msg_ids[msg_id++]);
		lbl_message.SetText(message);
	}

	private List<int> GetMsgIds(int seq)
	{
		// Reads the id list stored for the given seq in the dynamic text table and unboxes each
		// entry as an int.
		return App.db.Get<List<object>>(DATA_DB.DT.DYNAMIC_TEXT, DATA_DB.DYNAMIC_TEXT.seqs, seq).ConvertAll<int>(delegate(object o){ return (int)o; });
	}

	private void OnBtnPvp()
	{
		App.lp.ReqPvpList(false);
	}

	private void OnBtnFriend()
	{
		App.sm.Push("pnl_friend_search", null);
	}

	private void OnBtnMailBox()
	{
		// The English, Japanese and Taiwanese locales open a URL read from the locale table.
		// Korean pushes the mail box panel. Other locales do nothing.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.English)
		{
			Application.OpenURL(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_URL));
		}
		else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			Application.OpenURL(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_URL));
		}
		else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean)
		{
			Dictionary<string, object> arg = new Dictionary<string, object>()
			{
				{"mail_list_state", Def.LETTER_LIST_STATE.MAIL_BOX}
			};
			App.sm.Push("pnl_kakao_talk", arg);
		}
	}

	private void OnBtnUserPvp()
	{
		// Arena entry needs level 10 or higher, except in the Japanese and Taiwanese locales.
		// Otherwise a help dialog explains the lock.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan && App.my.user_info.Get_lvl() < 10)
		{
			App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_CONTENTS));
			return;
		}

		App.fn.PlaySoundSituation(Def.SOUND_SITUATION.COMMUNITY_TO_ENTER_ARENA, true);
		App.lp.ReqArenaMyinfo();		
	}

	bool CheckArenaTime()
	{
		// ARENA_ENTER_TIME holds [start [hour, minute], end [hour, minute]], applied to today's
		// date in server local time.
		List<object> arena_enter_time = Def.ARENA_ENTER_TIME;
		List<object> start = arena_enter_time.Get<List<object>>(0);
        List<object> end = arena_enter_time.Get<List<object>>(1);
		
		DateTime dt = App.clock.GetServerLocalTime(App.clock.GetSyncUtcTime());
		DateTime start_date = new DateTime(dt.Year, dt.Month, dt.Day, start.Get<int>(0), start.Get<int>(1), 0);
		DateTime end_date = new DateTime(dt.Year, dt.Month, dt.Day, end.Get<int>(0), end.Get<int>(1), 0);
		
		// When start is later than end, the window wraps past midnight. For example, with
		// 22:00–02:00, 23:00 and 01:00 both fall inside. The method returns false when the current
		// time is strictly inside the window and true otherwise, including when start equals end.
		if(start_date > end_date)
		{
			if(dt > start_date || dt < end_date)
			{
				return false;
			}
		}
		else if(start_date < end_date)
		{
			if(dt > start_date && dt < end_date)
			{
				return false;
			}
		}
		return true;
	}

	private void OnBtnFpPoint()
	{
		App.mdm.Help(Def.HELP_DLG.bell, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHAT_FP), App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_WHAT_FP));
	}

	private void OnBtnFriendTotal()
	{
		App.mdm.Help(Def.HELP_DLG.bell, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHAT_FRIEND_LIMIT), App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_WHAT_FRIEND));
	}

	private void OnBtnMyInfo()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>()
		{ 
			{ "pname", App.sm.Peek().pnl_name },
		};
		App.sm.Push("pnl_my_info", arg);
	}
	
	private void OnBtnVoice()
	{
		if(!voice_delay)
		{
			// voice_delay blocks repeated taps until the Delay coroutine clears it one second
			// later.
			voice_delay = true;
			App.fn.PlaySoundSituation(Def.SOUND_SITUATION.TOUCH_COMMUNITY_CHARACTER, false);
			StartCoroutine(Delay(1));
		}
	}

	private void OnBtnFriendPlus()
	{
		int pre_item_cnt = App.my.max_friend_num_item_cnt.Count;
		// The owned count of limit items is the purchase step. After seven, a maximum message is
		// shown instead.
		if(pre_item_cnt >= 7)
		{
			// 최대 친구 아이템을 모두 구매했었습니다.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX), -40f);
			return;
		}

		// With two items bought, the next item id is 3. Its cost and added slot count are looked
		// up by that id.
		int next_item_id = pre_item_cnt + 1;
		int cost = App.fn.GetMaxFriendNumPlusCost(next_item_id);
		int num = App.db.Get<int>(DATA_DB.DT.LIMIT_FRIEND_ITEM, DATA_DB.LIMIT_FRIEND_ITEM.amount_item, next_item_id);
		string text2 = String.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAX_FRIEND_NUM_PLUS), num);

		App.mdm.SelectCardNumDlg(text2, cost, delegate() { MaxFriendNumPlusOk(next_item_id, cost); });
	}

	private void MaxFriendNumPlusOk(int next_item_id, int cost)
	{
		// Closes the confirm dialog before checking funds. If cash is short, the player is offered
		// a route to the cash shop instead of a request being sent.
		App.mdm.Pop();

		if(App.my.wallet_info.Get_cash() < cost)
		{
			// 캐시 부족 메시지
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
			return;
		}
		
		App.lp.ReqBuyMaxFriendNumItem(next_item_id, cost);
	}
	
	public void RBuyMaxFriendNumItem(int itemid)
	{
		// Response handler for the purchase. It refreshes the counters and reports the slots added
		// by the bought item.
		UpdateUI();

		int num = App.db.Get<int>(DATA_DB.DT.LIMIT_FRIEND_ITEM, DATA_DB.LIMIT_FRIEND_ITEM.amount_item, itemid);
		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAX_FRIEND_NUM_PLUS_MSG), num), -40f);
	}
	
	private void CashCharge()
	{
		App.mdm.Pop();
		App.sm.Push("pnl_cash_shop", null);
	}

    private void OnBtnGuild()
    {
        // A guildUid of zero or less means no crew, so a crew check is requested. Otherwise the
        // crew explore screen is requested.
        if (GuildManager.instance.m_GuildInfo.guildUid <= 0)
        {
            App.lp.ReqCrewCheck();
        }
        else
        {
            App.lp.ReqCrewExplore();
        }
    }

	IEnumerator Delay(float time)
	{
		yield return new WaitForSeconds(time);
		voice_delay = false;
	}

	private void OnPalmple()
	{
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_PROFILE_MAIN);
	}

	private void OnEnterCrewRaid()
	{
		App.lp.ReqCrewRaidInfo();
	}

	private void InvalidateCrewBossRaidIcon()
	{
		// The raid entry group follows the guild's raid flag each time this runs.
		if( GuildManager.instance.m_GuildInfo.bGuildRaidEnable )
			grp_crew_raid.SetActiveR( true );
		else
			grp_crew_raid.SetActiveR( false );
	}
}
