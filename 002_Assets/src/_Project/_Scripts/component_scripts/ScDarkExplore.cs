/*
 * Drives a timed dark explore screen through three states: Ready, Processing and End. Awake reads
 * the complete time, explore length and card from the scene context, and SetDarkExploreInfo
 * derives the state by comparing the complete time with the synced clock. InvalidateMainPnl then
 * shows the widgets for that state. While Processing, Update recomputes the remaining time each
 * frame and redraws once it runs out. Starting goes card list, then SelectCard, then
 * SelectDungeon, with the choices gathered in Darkexploreinfo for GoDarkExplore. Completion stores
 * the rewards and opens a reward dialog or an empty-reward confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScDarkExplore : MonoBehaviour
{
	/// <summary>
	/// Collects the selections made across the start dialogs and the reward list after completion;
	/// Clear puts selectedCarduid back to -1 for no card.
	/// </summary>
	public struct DarkExploreInfo
	{
		public int selectedCarduid;
		public List<object> reward_list;
		public int dungeonid;

        public void Clear()
        {
            selectedCarduid = -1;
            reward_list = null;
            dungeonid = 0;
        }
	}

	private enum DarkExploreStat
	{
		Ready,
		Processing,
		End
	}

	public DarkExploreInfo Darkexploreinfo;

	private DarkExploreStat stat;
	/// <summary>
	/// -1 marks no value for explore_time and card_id, the same values ClearScreen writes back.
	/// </summary>
	private int explore_time = -1;
	private int card_id = -1;

	private UILabel 	lbl_start_msg;
	private UILabel    	lbl_msg;
	private UILabel    	lbl_time;
    private UISlider   	slider;
    private UISprite    dspr_card_thumbnail;
    private UISprite    dspr_character_img;
    private EUIImageButton	btn_cancel;
	private EUIImageButton	btn_complete;
	private EUIImageButton	btn_dark_explore_skip;
	private EUIImageButton	btn_dark_explore_start;
	private EUIImageButton	btn_back;
	private GameObject grp_explore;

	/// <summary>
	/// Unix time of completion; 0 means no explore, which SetDarkExploreStat maps to Ready.
	/// </summary>
	uint 		  complete_time;
	/// <summary>
	/// Set in CashUse when skipping and zeroed in CompleteDarkExplore; OnBtnComplete resends it if
	/// no reward list is held yet.
	/// </summary>
	private int   cashcost;

    Animation magic_circle;

	private void Awake()
	{
		InitComponent();

        // The context and each key are optional; missing keys keep the defaults 0, -1 and -1,
        // which yields the Ready state.
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        if(ctx != null)
        {
            if(ctx.ContainsKey("complete_time"))complete_time = ctx.Get<uint>("complete_time");
            if(ctx.ContainsKey("explore_time"))explore_time = ctx.Get<int>("explore_time");
            if(ctx.ContainsKey("cardid"))card_id	 = ctx.Get<int>("cardid");
        }

		SetDarkExploreInfo(complete_time, explore_time, card_id);
	}

	private void InitComponent()
	{
		btn_cancel =  btn_cancel	.AddEvent(this, "grp_btn/btn_cancel", "OnBtnCancel");
		btn_complete = btn_complete	.AddEvent(this, "grp_btn/btn_complete", "OnBtnComplete");
		btn_dark_explore_skip = btn_dark_explore_skip.AddEvent(this, "grp_btn/btn_dark_explore_skip", "OnBtnSkip");
		btn_dark_explore_start = btn_dark_explore_start.AddEvent(this, "grp_btn/btn_dark_explore_start", "OnBtnStart");
		btn_back	 =	btn_back		.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

		lbl_start_msg	   = this.FGetComp<UILabel>("grp_mid/lbl_start_msg");

		grp_explore	 	   = this.GetGobj("grp_mid/grp_explore");
		lbl_msg			   = grp_explore.FGetComp<UILabel>("grp_character_msg/lbl_msg");
		lbl_time		   = grp_explore.FGetComp<UILabel>("lbl_time");
		slider			   = grp_explore.FGetComp<UISlider>("pgb_exp");
		dspr_card_thumbnail = grp_explore.FGetComp<UISprite>("dspr_card_thumbnail");
		dspr_character_img = grp_explore.FGetComp<UISprite>("grp_character_msg/dspr_character_img");

        magic_circle = this.FGetComp<Animation>("grp_mid/spr_magic_circle");

        // Tapping the explore group calls InvalidateProcessingMsg again to pick a new random
        // message; it does nothing outside Processing.
        this
            .FGetComp<UIButtonMessage>("grp_mid/grp_explore")
            .AddEvent(base.gameObject, "InvalidateProcessingMsg");
	}

	public void InvalidateMainPnl()
	{
		lbl_start_msg.	SetActiveR(stat == DarkExploreStat.Ready);
		btn_dark_explore_start.SetActiveR(stat == DarkExploreStat.Ready);
		// grp_explore is shown in both Processing and End, while the other widgets each belong to
		// a single state.
		grp_explore.	SetActiveR(stat != DarkExploreStat.Ready);
		btn_dark_explore_skip.SetActiveR(stat == DarkExploreStat.Processing);
		btn_cancel  .   		 SetActiveR(stat == DarkExploreStat.Processing);
		btn_complete.   SetActiveR(stat == DarkExploreStat.End);

		if(stat == DarkExploreStat.Ready)
		{
			lbl_start_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_READY_MSG));
            magic_circle.Stop();
        }
		else if(stat == DarkExploreStat.Processing)
		{
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeCardSpriteAtlas(dspr_character_img,  card_id, Def.SPRITE_SUBSET._character_image,  true);
			InvalidateProcessingMsg();
            magic_circle.Play();
		}
		else if(stat == DarkExploreStat.End)
		{
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			AppTools.ChangeCardSpriteAtlas(dspr_character_img,  card_id, Def.SPRITE_SUBSET._character_image,  true);
			slider.sliderValue = 1.0f;
			InvalidateCompleteMsg();
            magic_circle.Stop();
        }
	}

    void Update()
    {
        // Only Processing needs per-frame work, which also keeps End from being redrawn every
        // frame.
        if(stat != DarkExploreStat.Processing)return;
        TimeSpan ts = SetDarkExploreStat(complete_time);
		// SetDarkExploreStat may have just moved the state to End, so the state is checked again
		// after the call.
		if (stat == DarkExploreStat.Processing)
		{
			lbl_time.SetText(String.Format("{0:00} : {1:00} : {2:00}", ts.Hours, ts.Minutes, ts.Seconds));
			// explore_time is compared with minutes after multiplying by 60, so it is in hours;
			// with explore_time 2 and 90 minutes left, (120 - 90) / 120 gives 0.25.
			float pgb_value = (float)(explore_time*60 - ts.TotalMinutes) / (explore_time*60);
			slider.sliderValue = pgb_value;
		}
		else if (stat == DarkExploreStat.End)
		{
			// After this redraw, the state is End, so later frames return at the first check.
			InvalidateMainPnl();
			return;
		}
	}

	private TimeSpan SetDarkExploreStat(uint complete_time)
	{
		if (complete_time == 0)
			stat = DarkExploreStat.Ready;
		else
		{
			DateTime complete_time_obj  = App.clock.GetDateTimeFromUnixTime(complete_time);
			DateTime compare_time_obj = App.clock.GetSyncUtcTime();
			int compare_result = DateTime.Compare(complete_time_obj, compare_time_obj);
			// A completion time equal to or later than now counts as Processing and returns the
			// remaining span; only an earlier time gives End.
			if (compare_result != -1)
			{
				stat = DarkExploreStat.Processing;
				return complete_time_obj - compare_time_obj;
			}
			else 
			{
				stat = DarkExploreStat.End;
			}
		}
		// Ready and End return a zero span, which Update does not use.
		return new TimeSpan();
	}

	private void OnBtnStart()
	{
		Def.EXCEPTUID_STATE exeptuid_state = 	Def.EXCEPTUID_STATE.MEMBER
							    			| 	Def.EXCEPTUID_STATE.WISHLIST
											| 	Def.EXCEPTUID_STATE.DARKEXPLORE
							    			| 	Def.EXCEPTUID_STATE.SUPPORT;
		// Collects card uids already in the flagged states so the card list can hide them.
		List<int> uidlist = App.fn.GetExceptUid(exeptuid_state);

		// Cards that are not NORMAL class, or are unique rarity, are excluded as well; the Any
		// check keeps uidlist free of duplicates so the count comparison below stays accurate.
		List<int> testUnit = App.my.cardlist.FindAll(c => c.classfiy != Def.CARD_CLASS.NORMAL || c.rarity == Def.RARITY.unique).Select(c => c.carduid).ToList();
		foreach (int cardUid in testUnit)
		{
			if(!uidlist.Any(uid => uid == cardUid))
				uidlist.Add(cardUid);
		}

		// When the excluded count reaches the card count from GetCardCountWithoutTrade, no card is
		// treated as left to pick, and only a message is shown.
		if (uidlist.Count == App.my.GetCardCountWithoutTrade())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY));
			return;
		}

		var ctx = new Dictionary<string, object> { { "layout", ScPnlOwnCardList.LAYOUT.DARKEXPLORE },
												   { "except_uids", uidlist } };

		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
	}

	private void OnBtnSkip()
	{
		// This local shadows the field; the field is set only once CashUse runs from the dialog
		// callback.
		int cashcost = App.ci.GetCashCost(Def.CASH_COST_TYPE.DARKSEARCH_COMPLETE);

		App.mdm.SelectCardNumDlg(App.db.GetLocale (LOCALE_DB.UI_LOCALE.DARK_EXPLORE_SKIP_MSG),
			                    cashcost,
			                    delegate { CashUse(cashcost); } );
 	}

	void CashUse(int _cashcost)
	{
		cashcost = _cashcost;
		App.mdm.Pop();

		// The balance is checked after the dialog is popped, so a shortfall leaves only the
		// warning on screen.
		if (App.my.wallet_info.Get_cash() < cashcost)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_GOLD));
			return;
		}

		App.lp.ReqRewardListDarkExplore(cashcost);
	}
	private void OnBtnComplete()
	{
		// A reward list kept from an earlier CompleteDarkExplore is reused instead of requesting
		// it again.
		if (this.Darkexploreinfo.reward_list != null)
			CompleteDarkExplore(this.Darkexploreinfo.reward_list);
		else
			App.lp.ReqRewardListDarkExplore(cashcost);
	}

	private void OnBtnCancel()
	{
		string msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_CANCEL_MSG) + "\n" +
			"[ff3b15]" + App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_CANCEL_MSG_1);

		// The request is sent only from the confirm callback, after the confirm dialog is popped.
		App.mdm.SelectDlg(msg, delegate { App.mdm.Pop(); App.lp.ReqCancelDarkExplore(); });
	}

	public void SelectCard(Card card)
	{
		this.Darkexploreinfo.selectedCarduid = card.carduid;
		
		// The dungeon dialog comes next; it is expected to call back SelectDungeon.
		App.mdm.PushComp<DlgDarkExploreSelectDungeon>("dlg_dark_explore_select_drag");
	}

	public void SelectDungeon(int dun_id)
	{
		this.Darkexploreinfo.dungeonid = dun_id;
		App.mdm.Pop();
		// Replaces the dungeon dialog with the next selection dialog; the chosen uid and dungeon
		// stay in Darkexploreinfo for GoDarkExplore.
		App.mdm.Push("dlg_dark_explore_select");
	}

	public void GoDarkExplore(int time, int cost)
	{
		App.lp.ReqEnterDarkExplore(this.Darkexploreinfo.selectedCarduid,
			                            this.Darkexploreinfo.dungeonid,
			                            time,
			                            cost);
	}

	public void CompleteDarkExplore(List<object> rewards)
	{
		// Zeroed so that a later OnBtnComplete re-request does not charge the skip cost again.
		cashcost = 0;

		this.Darkexploreinfo.reward_list = rewards;

		// The state and timer label are set here, but the widgets are not redrawn through
		// InvalidateMainPnl.
		stat = DarkExploreStat.End;
		lbl_time.SetText("00 : 00 : 00");

		if (rewards.Count > 0)
		{
			App.mdm.PushComp<DlgDarkExploreRewardSelect>("dlg_dark_explore_select_drag");
		}
		else
		{
			// With no rewards, an empty list is sent once the confirm dialog finishes closing.
			List<int> empty_list = new List<int>();

			DlgConfirm dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DARK_EXPLORE_REWARD_NOTHING));
			dlg.AddOutEndEvent(delegate { App.lp.ReqDarkExploreReward(empty_list); });
		}
	}

	public void SetDarkExploreInfo(uint com_time, int exp_time, int cardid, bool start_now = false)
	{
        complete_time = com_time;
		explore_time  = exp_time;
		card_id       = cardid;

		SetDarkExploreStat(complete_time);
		InvalidateMainPnl();

		// This must follow InvalidateMainPnl, whose Processing branch would otherwise overwrite
		// the start message with a processing one.
		if (start_now)
			InvalidateStartMsg();
	}

	/// <summary>
	/// Looks up the card's locale group in CARD_BIRTH, takes that group's start list of locale ids,
	/// and shows one picked at random with App.rand.Range(0, Count).
	/// </summary>
	private void InvalidateStartMsg()
	{
		int locale_id = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dark_explore_locale_id, card_id);
		List<int> locale_id_list = App.db.Get<List<object>>(DATA_DB.DT.DARK_EXPLORE_LOCALE_DATA, DATA_DB.DARK_EXPLORE_LOCALE_DATA.start_locale, locale_id)
											.ConvertAll<int>(delegate(object i){return (int)i;});

		int rand_idx = App.rand.Range(0, locale_id_list.Count);

		string msg = App.db.GetLocale(LOCALE_DB.LT.DARK_EXPLORE_LOCALE, locale_id_list[rand_idx]);
		lbl_msg.SetText(msg);
	}

	/// <summary>
	/// Same lookup as InvalidateStartMsg but using the processing list, and only while Processing.
	/// </summary>
	void InvalidateProcessingMsg()
	{
		if(stat != DarkExploreStat.Processing)return;

		int locale_id = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dark_explore_locale_id, card_id);
		List<int> locale_id_list = App.db.Get<List<object>>(DATA_DB.DT.DARK_EXPLORE_LOCALE_DATA, DATA_DB.DARK_EXPLORE_LOCALE_DATA.processing_locale, locale_id)
			.ConvertAll<int>(delegate(object i){return (int)i;});
		
		int rand_idx = App.rand.Range(0, locale_id_list.Count);
		
		string msg = App.db.GetLocale(LOCALE_DB.LT.DARK_EXPLORE_LOCALE, locale_id_list[rand_idx]);
		lbl_msg.SetText(msg);
	}
	
	/// <summary>
	/// Same lookup using the completion list, shown when the panel enters End.
	/// </summary>
	void InvalidateCompleteMsg()
	{
		int locale_id = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.dark_explore_locale_id, card_id);
		List<int> locale_id_list = App.db.Get<List<object>>(DATA_DB.DT.DARK_EXPLORE_LOCALE_DATA, DATA_DB.DARK_EXPLORE_LOCALE_DATA.complate_locale, locale_id)
			.ConvertAll<int>(delegate(object i){return (int)i;});
		
		int rand_idx = App.rand.Range(0, locale_id_list.Count);
		
		string msg = App.db.GetLocale(LOCALE_DB.LT.DARK_EXPLORE_LOCALE, locale_id_list[rand_idx]);
		lbl_msg.SetText(msg);
	}

	public void ClearScreen()
	{
		// The scene context is reset as well as the fields, so the next Awake that reads it also
		// starts in Ready.
		var ctx = App.sm.PeekCTX();
		ctx["complete_time"] = 0;
		ctx["explore_time"] = -1;
		ctx["cardid"] = -1;

		stat = DarkExploreStat.Ready;
		complete_time = 0;
		explore_time = -1;
		card_id = -1;
		Darkexploreinfo.Clear();
		InvalidateMainPnl();
	}

	public int GetDunID()
	{
		return Darkexploreinfo.dungeonid;
	}

	private void OnBtnBack()
	{
		App.lp.ReqMainExplore();
	}
}
