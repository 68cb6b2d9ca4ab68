/*
 * Builds and fills the player's own profile screen: level and experience, assets against their
 * caps, arena and raid records, item counts, title, party cards and greeting message. Awake first
 * looks up every widget by its path in the object hierarchy, then runs the update methods, which
 * read from the App singletons and write into those widgets, so the lookups must come first. The
 * greeting label is checked by CheckGreetMsg before any navigation, and ori_greet_text holds the
 * last accepted greeting so an invalid edit can be rolled back. Button handlers push other screens
 * or dialogs through App.sm and App.mdm.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ScMyInfo : MonoBehaviour
{
	// local widgets
	private UISprite spr_icon_new;

	/// <summary>
	/// Shows the profile card's character image; UpdateAtlas switches its atlas to the card
	/// returned by GetProfileCardID.
	/// </summary>
	private UISprite dspr_reader_img;	// 사용자 본인의 이미지. 상단에
	private UILabel lbl_level;
	private UILabel lbl_nick_name;
	private UILabel lbl_exp;
	private UISlider pgb_exp;
	/// <summary>
	/// Label of the greeting input; its text is what CheckGreetMsg validates and OnSubmit sends.
	/// </summary>
	private UILabel lbl_msg;			// A 대사

	// 자산 정보
	private UILabel lbl_fp_info_now;	// FP
	private UILabel lbl_fp_info_total;
	private UILabel lbl_friends_info_now;
	private UILabel lbl_friends_info_total;
	private UILabel lbl_card_info_now;		// 입수 카드
	private UILabel lbl_card_info_total;
	private UILabel lbl_storage_info_now;	// 보관함
	private UILabel lbl_storage_info_total;
	private UILabel lbl_party_point_info_now;	// PP
	private UILabel lbl_party_point_info_total;

	// 전투력
	private UILabel lbl_arena_class;	// 아레나 클래스
	private UILabel lbl_arena_rating;	// 전투력
	private UILabel lbl_arena_rank;	// 아레나 순위
	private UILabel lbl_arena_record_win;
	private UILabel lbl_arena_record_lose;

	// 소지 아이템
	private UILabel lbl_health_potion_info_now;		// 소유 회복 포션
	private UILabel lbl_party_health_potion_info_now;	// 팀회복 포션
	private UILabel lbl_revive_potion_info_now;	// XX 초 감소 회복 포션
	private UILabel lbl_energy_potion_info_now;	// 에너지 포션
	private UILabel lbl_watch_point_potion_info_now;	// WATCH 포인트 포션
	private UILabel lbl_lucky_potion_info_now;	// 럭키 포션
	private UILabel lbl_gacha_ticket_info_now;	// 갱신권
	private UILabel lbl_recontract_ticket_info_now;	// 재교섭권

	/// <summary>
	/// Raid season labels, filled by UpdateRaidInfo.
	/// </summary>
	private UILabel lbl_raid_info_seasondamage;
	private UILabel lbl_raid_info_tophit;
	private UILabel lbl_seasonrank;
	private UILabel lbl_dungeon_record_info_total;

	private UILabel lbl_title;
	private UISprite spr_title_bg;

	private UISprite spr_icon_1;

	// 버튼
	private EUIImageButton btn_back;
	private EUIImageButton btn_quest;
	private EUIImageButton btn_title;

	// _004_3
	private GoGrpCardParty[] party_view;	// party view 는 6개 고정
	private UISprite spr_party_rank;
	private UILabel lbl_crew_name;
	private UISprite spr_icon_user_vip;

	// atlased widgets
	private EUIImageButton btn_profile_card;
	private EUIImageButton btn_support_card;
	private UISprite dspr_card_battle_profile;
	private UISprite dspr_card_battle_support;

	/// <summary>
	/// Last greeting that passed CheckGreetMsg; handlers restore lbl_msg to it when the current
	/// text is rejected.
	/// </summary>
	private string ori_greet_text = string.Empty;

	#region MONO
	/// <summary>
	/// Widgets are looked up before any update runs, because every Update method writes into the
	/// fields InitComponent sets.
	/// </summary>
	void Awake()
	{
		InitComponent();
		UpdateMyInfo();
	}
	#endregion

	#region INIT UI
	/// <summary>
	/// Caches every widget by its hierarchy path; a renamed or moved object in the prefab breaks
	/// the matching lookup here.
	/// </summary>
	void InitComponent()
	{
		// local components
		spr_icon_new = this.FGetComp<UISprite> ("pnl_bottom/grp_button/btn_quest/spr_icon_new");

		dspr_reader_img = this.FGetComp<UISprite> ("dspr_reader_img");

		// atlased
		dspr_card_battle_profile = this.FGetComp<UISprite> ("btn_edit_profile_card/dspr_card_battle");
		dspr_card_battle_support = this.FGetComp<UISprite> ("btn_edit_support_card/dspr_card_battle");

		btn_profile_card.AddEvent(this, "btn_edit_profile_card", "OnBtnProfile");
		btn_support_card.AddEvent(this, "btn_edit_support_card", "OnBtnSupport");

		lbl_title = this.GetComp<UILabel> ("lbl_title");
		spr_title_bg = this.GetComp<UISprite> ("spr_title_bg");

		// 상단 정보
		string parent_name = "grp_detail_info_top";
		lbl_level = this.GetComp<UILabel>(parent_name, "lbl_level");
		lbl_nick_name = this.GetComp<UILabel>(parent_name, "lbl_nick_name");
		lbl_exp = this.GetComp<UILabel>(parent_name, "lbl_exp");
		pgb_exp = this.GetComp<UISlider>(parent_name, "pgb_exp");
		lbl_msg = this.GetComp<UILabel>("pnl_msg/ipt_msg/lbl_msg");

		// 소지 자산
		parent_name = "pnl_mid/grp_myinfo/grp_asset_info";
		lbl_fp_info_now = this.GetComp<UILabel>(parent_name, "lbl_fp_info_now");
		lbl_fp_info_total = this.GetComp<UILabel>(parent_name, "lbl_fp_info_total");
		lbl_friends_info_now = this.GetComp<UILabel>(parent_name, "lbl_friends_info_now");
		lbl_friends_info_total = this.GetComp<UILabel>(parent_name, "lbl_friends_info_total");
		lbl_card_info_now = this.GetComp<UILabel>(parent_name, "lbl_card_info_now");
		lbl_card_info_total = this.GetComp<UILabel>(parent_name, "lbl_card_info_total");
		lbl_storage_info_now = this.GetComp<UILabel>(parent_name, "lbl_storage_info_now");
		lbl_storage_info_total = this.GetComp<UILabel>(parent_name, "lbl_storage_info_total");
		lbl_party_point_info_now = this.GetComp<UILabel>(parent_name, "lbl_party_point_info_now");
		lbl_party_point_info_total = this.GetComp<UILabel>(parent_name, "lbl_party_point_info_total");

		// 전투력
		parent_name = "pnl_mid/grp_myinfo/grp_arena_info";
		lbl_arena_class = this.GetComp<UILabel>(parent_name, "lbl_class_info");
		lbl_arena_rating = this.GetComp<UILabel>(parent_name, "lbl_rank_info");
		lbl_arena_rank = this.GetComp<UILabel>(parent_name, "lbl_battle_point_info");
		lbl_arena_record_win = this.GetComp<UILabel>(parent_name, "lbl_record_info_1");
		lbl_arena_record_lose = this.GetComp<UILabel>(parent_name, "lbl_record_info_2");
		spr_icon_1 = this.GetComp<UISprite>(parent_name, "spr_icon_1");

		// 소지 아이템
		parent_name = "pnl_mid/grp_myinfo/grp_item";
		lbl_health_potion_info_now = this.GetComp<UILabel>(parent_name, "lbl_health_potion_info_now");
		lbl_party_health_potion_info_now = this.GetComp<UILabel>(parent_name, "lbl_party_health_potion_info_now");
		lbl_revive_potion_info_now = this.GetComp<UILabel>(parent_name, "lbl_revive_potion_info_now");
		lbl_energy_potion_info_now = this.GetComp<UILabel>(parent_name, "lbl_energy_potion_info_now");
		lbl_watch_point_potion_info_now = this.GetComp<UILabel>(parent_name, "lbl_watch_point_potion_info_now");
		lbl_lucky_potion_info_now = this.GetComp<UILabel>(parent_name, "lbl_lucky_potion_info_now");
		lbl_gacha_ticket_info_now = this.GetComp<UILabel>(parent_name, "lbl_gacha_ticket_info_now");
		lbl_recontract_ticket_info_now = this.GetComp<UILabel>(parent_name, "lbl_recontract_ticket_info_now");

		// 던전 기록
		parent_name = "pnl_mid/grp_myinfo/grp_dungeon_record";
		lbl_dungeon_record_info_total = this.GetComp<UILabel>(parent_name, "lbl_dungeon_record_info_total");

		// 하단 버튼들
		parent_name = "pnl_bottom/grp_button";
		btn_back.AddEvent(this, parent_name + "/btn_back", "OnBtnBack");
		btn_quest.AddEvent(this, parent_name + "/btn_quest", "OnBtnQuest");
		btn_title.AddEvent(this, parent_name + "/btn_title", "OnBtnTitle");

		// new API
		spr_party_rank = this.FGetComp<UISprite> ("grp_rank_info/spr_rank");

		// For Japan and Taiwan the recontract ticket row is hidden: its count label plus the icon,
		// total label, caption and text box objects found by path.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan
			|| App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			lbl_recontract_ticket_info_now.SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/spr_icon_item_8").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/lbl_recontract_ticket_info_total").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/@lbl_recontract_ticket").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/srp_text_box_8").SetActiveR(false);
		}
		// 레이드 기록 보여주는 부분
		lbl_raid_info_seasondamage = this.GetComp<UILabel>("pnl_mid/grp_myinfo/grp_raid_info/lbl_raid_info_seasondamage");
		lbl_raid_info_tophit = this.GetComp<UILabel>("pnl_mid/grp_myinfo/grp_raid_info/lbl_raid_info_tophit");
		lbl_seasonrank = this.GetComp<UILabel>("pnl_mid/grp_myinfo/grp_raid_info/lbl_seasonrank");

		// party view 선택
		List<GoGrpCardParty> list = new List<GoGrpCardParty>();
		// Slots are numbered from 1, so i runs 1 to 6 to match object names grp_card_party_image_1
		// to _6.
		for(int i=1; i<=6; i++)
		{
			list.Add (this.GetGobj ("grp_rank_info/grp_party_view/grp_card_party_image_" + i).FGetComp<GoGrpCardParty> ());
		}
		party_view = list.ToArray ();

		// 팀 이름 표기
		lbl_crew_name = this.GetComp<UILabel>("pnl_mid/grp_myinfo/grp_asset_info/lbl_crew_name");

		// 유저 VIP 아이콘 표기
		spr_icon_user_vip = this.GetComp<UISprite>("spr_icon_user_vip");
	}
	#endregion

	#region UI UPDATE
	/// <summary>
	/// Refreshes every section from current App.my data; the sections do not depend on each other's
	/// results.
	/// </summary>
	private void UpdateMyInfo()
	{
		UpdateAtlas();// atlased widgets

		UpdateDetailInfo();	// 상단 캐릭터 이미지, 레벨, 명함 대사
		UpdateAssetInfo();	// 소지 자산 정보
		UpdateArenaInfo();	// 전투력 정보
		UpdateRaidInfo(); // 레이드 전투 기록 정보
		UpdateItemInfo();	// 소지 아이템 정보
		UpdateTicketInfo();	// 이용권 정보

		UpdateTitleInfo();
		InvalidateNewIcon ();

		UpdatePartyStatus ();
		InvalidateNewIcon();
	}
	/// <summary>
	/// Shows the quest button's new icon when any achievement in the three lists has clear set to
	/// true.
	/// </summary>
	private void InvalidateNewIcon()
	{
		spr_icon_new.SetActiveR (
			App.acm.d_achieve_lst.Any(a=>a.clear==true) || 
			App.acm.n_achieve_lst.Any(a=>a.clear==true) ||
			App.acm.m_achieve_lst.Any(a=>a.clear==true)
		);
	}
	/// <summary>
	/// A title value of 0 means no title: the label is cleared and its background hidden.
	/// </summary>
	private void UpdateTitleInfo()
	{
		string title_name;
		int title_id;
		if(App.my.user_info.Get_Title() != 0)
		{
			// The stored title is looked up in TITLE_LIST's id column; the returned id then keys
			// both the color and the localized name.
			title_id = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, 
										DATA_DB.TITLE_LIST.id, 
										App.my.user_info.Get_Title());
			string color = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, 
												DATA_DB.TITLE_LIST.color, 
												title_id.ToString());
			if(title_id > 0)
			{
				// The color is placed in square brackets in front of the name, the form NGUI
				// labels read as a color tag.
				title_name = "[" + color + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, 
																  title_id.ToString());
				spr_title_bg.enabled = true;
			}
			else
			{
				title_name = string.Empty;
				spr_title_bg.enabled = false;
			}
		}
		else
		{
			title_name = string.Empty;
			spr_title_bg.enabled = false;
		}

		lbl_title.SetText(title_name);
	}

	/// <summary>
	/// A negative season rank shows the out-of-rank text; otherwise the rank is shown followed by "
	/// %", for example 12 becomes "12 %".
	/// </summary>
	private void UpdateRaidInfo()
	{
		lbl_raid_info_seasondamage.SetText (App.my.raid_info.Get_season_dmg ());
		lbl_raid_info_tophit.SetText (App.my.raid_info.Get_season_hit ());
		if (App.my.raid_info.Get_season_rank () < 0) {
			lbl_seasonrank.SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		} else {
			lbl_seasonrank.SetText ((decimal)App.my.raid_info.Get_season_rank () + " %");
		}
	}

	/// <summary>
	/// Card n of the party list goes to view slot n; slots beyond the list's length keep whatever
	/// they showed before.
	/// </summary>
	private void UpdatePartyStatus()
	{
		List<BattleCard> bc_list = App.my.GetPartyBattleCards ();
		int i = 0;
		bc_list.ForEach (bc => party_view [i++].UpdateCard (bc));
	}

	/// <summary>
	/// The profile card appears twice, as a large character image and as a thumbnail, while the
	/// support card appears only as a thumbnail.
	/// </summary>
	public void UpdateAtlas()
	{
		AppTools.ChangeCardSpriteAtlas(dspr_reader_img, App.my.GetProfileCardID(), 
										Def.SPRITE_SUBSET._character_image);
		AppTools.ChangeCardSpriteAtlas (dspr_card_battle_support, 
										App.my.GetSupportCardID (), 
										Def.SPRITE_SUBSET._thumbnail_image);
		AppTools.ChangeCardSpriteAtlas (dspr_card_battle_profile, 
										App.my.GetProfileCardID (), 
										Def.SPRITE_SUBSET._thumbnail_image);
	}

	/// <summary>
	/// Also stores the greeting in ori_greet_text, so the loaded greeting becomes the one to
	/// restore.
	/// </summary>
	private void UpdateDetailInfo()
	{
		UserInfo user_info = App.my.user_info;

		int lvl = user_info.Get_lvl ();
		int exp = user_info.Get_exp ();

		lbl_level.SetText("Lv." + lvl);
		lbl_nick_name.SetText(user_info.Get_nickname());
		lbl_msg.SetText(user_info.Get_greeting());
		ori_greet_text = user_info.Get_greeting ();
		update_exp (lvl, exp);

		lbl_dungeon_record_info_total.SetText (App.my.user_info.Get_dungeon_record ());

		spr_party_rank.spriteName = App.fn.GetPowerSpriteName (user_info.Get_party_rank ());

		spr_icon_user_vip.SetActiveR (user_info.IsVip ());
	}

	/// <summary>
	/// Computes progress within the current level from the USER_EXP table values for lvl and lvl+1.
	/// </summary>
	private void update_exp(int lvl, int exp)
	{
		int ori;
		int next;
		int user_exp;
		float progress;

		// 원래의 사용자 경험치의 양 (레벨-1)
		ori = App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl);
		next = 0;
		// 만렙이면 경험치가 없음
		if (lvl < App.my.user_info.Get_MAX_LEVEL())
			next = App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl+1);
		user_exp = next - ori;	// 레벨업에 필요한 경험치
		int my_exp = exp - ori;	// 현재 경험치 (현재레벨부터)

		// Example: ori 1000, next 1500, exp 1200 gives user_exp 500, my_exp 200, progress 0.4.
		progress = (float)my_exp / (float)user_exp;

		if (lvl < App.my.user_info.Get_MAX_LEVEL())
		{
			// 프로그레서의 값을 기존 경험치에서 다음 레벨 경험치의 비율만큼 증가
			pgb_exp.sliderValue = progress; 
			// Truncate drops the fraction, so 0.399 shows as "39%" and 0.4 as "40%".
			lbl_exp.SetText(string.Format("{0}%", System.Math.Truncate(progress * 100)));
		}
		else
		{
			// At max level the bar is emptied and the label shows 0 instead of a percentage.
			pgb_exp.sliderValue = 0.0f;
			lbl_exp.SetText(0);
		}
	}
	/// <summary>
	/// Each now label shows the current amount and its total label shows "/" plus the cap, for
	/// example "/200" next to 150.
	/// </summary>
	private void UpdateAssetInfo()
	{
		AssetInfo asset = App.my.asset_info;

		// 우선 값만 입력해본다.
		lbl_fp_info_now.SetText(asset.Get_fp());
		lbl_fp_info_total.SetText("/" + App.my.user_info.GetMaxFP());

		lbl_friends_info_now.SetText(App.my.com_info.friends.Count);
		lbl_friends_info_total.SetText("/" + App.my.user_info.GetMaxFriendCnt());

		lbl_card_info_now.SetText(App.my.GetCardCountWithoutTrade());
		lbl_card_info_total.SetText("/" + App.my.user_info.GetMaxOwnCardCnt());

		lbl_storage_info_now.SetText(App.my.storage_cnt);
		lbl_storage_info_total.SetText("/" + App.my.user_info.Get_MAX_STORAGE());

		lbl_party_point_info_now.SetText(asset.Get_pp());
		lbl_party_point_info_total.SetText("/" + App.my.user_info.GetMaxPP());

		// The team name comes from GuildManager's instance rather than from App.my.
		lbl_crew_name.SetText (GuildManager.instance.m_GuildInfo.guildName);
	}

	private void UpdateArenaInfo()
	{
		ArenaInfo arena = App.my.arena_info;

		// The arena class is formatted into the localized ARENA_RANK pattern, and the same class
		// value picks the icon sprite arena_level_ plus the class.
		lbl_arena_class.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), arena.Get_class()));
		lbl_arena_rating.SetText(arena.Get_rating());

		int rank = arena.Get_rank();
		// A rank of 0 shows the out-of-rank text instead of a number.
		if(rank != 0)
			lbl_arena_rank.SetText(rank);
		else
			lbl_arena_rank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));

		lbl_arena_record_win.SetText(arena.Get_win() + arena.Get_lose());
		lbl_arena_record_lose.SetText(arena.Get_win());

		spr_icon_1.spriteName = "arena_level_" + arena.Get_class ();
	}
	/// <summary>
	/// Each label shows the count Get_item_count returns for one item id; the recontract count is
	/// set even where InitComponent hid that row.
	/// </summary>
	private void UpdateItemInfo()
	{
		ItemInfo items = App.my.item_info;

		lbl_health_potion_info_now.SetText(items.Get_item_count(Def.ITEM_ID._HEALTH_POTION));
		lbl_party_health_potion_info_now.SetText(items.Get_item_count(Def.ITEM_ID._P_HEALTH_POTION));
		lbl_revive_potion_info_now.SetText(items.Get_item_count(Def.ITEM_ID._REVIVE_POTION));
		lbl_energy_potion_info_now.SetText(items.Get_item_count(Def.ITEM_ID._ENERGY_POTION));
		lbl_watch_point_potion_info_now.SetText(items.Get_item_count(Def.ITEM_ID._WATCH_POTION));
		lbl_lucky_potion_info_now.SetText(items.Get_item_count(Def.ITEM_ID._FORTUNE_POTION));
		lbl_gacha_ticket_info_now.SetText(items.Get_item_count(Def.ITEM_ID._GACHA_TICKET));
		lbl_recontract_ticket_info_now.SetText(items.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET));
	}
	private void UpdateTicketInfo()
	{
		// 이용권 종류가 사용 불가
	}
	#endregion

	#region GREETING TEXT
	public void UpdateGreeting(string greeting)
	{
	}
	/// <summary>
	/// Opens the greeting dialog with App.mdm.Push, passing no context and -40f.
	/// </summary>
	void OnBtnEditGreeting()
	{
		App.mdm.Push ("dlg_user_salutation", null, -40f);
	}

	/// <summary>
	/// Blocks leaving while the greeting is outside 2 to 30 characters; unlike the other handlers,
	/// it does not roll the label back.
	/// </summary>
	void OnBtnBack()
	{
		if (!CheckGreetMsg ()) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GREETING_ERROR), -40f);
			return;
		}

		var actx = App.sm.PeekCTX();
		// When the calling screen's context has a pname starting with pnl_main_, the main home
		// mode is requested instead of popping this screen.
		if(actx.ContainsKey("pname"))
		{
			string pname = (string) actx["pname"];
			if(pname.StartsWith("pnl_main_"))
			{
				App.lp.ReqMainExplore(Def.MAIN_MODE.HOME);
				return;
			}
		}
		App.sm.Pop ();
	}
	/// <summary>
	/// On a valid greeting the current text becomes the new restore point before the title list
	/// opens.
	/// </summary>
	void OnBtnTitle()
	{
		if (!CheckGreetMsg ()) {
			lbl_msg.SetText (ori_greet_text);
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GREETING_ERROR), -40f);
			return;
		}
		ori_greet_text = lbl_msg.text;
		App.sm.PushCom<ScTitleList> ("pnl_title_list");
	}
	void OnBtnQuest()
	{
		if (!CheckGreetMsg ()) {
			lbl_msg.SetText (ori_greet_text);
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GREETING_ERROR), -40f);
			return;
		}

		ori_greet_text = lbl_msg.text;
		App.sm.Push ("pnl_achievement_list");
	}

	/// <summary>
	/// Called when the greeting input is submitted; an invalid entry resets both the label and the
	/// input to ori_greet_text.
	/// </summary>
	void OnSubmit()
	{
		UIInput ipt = this.FGetComp<UIInput>("pnl_msg/ipt_msg");
		if (!CheckGreetMsg ()) {
			lbl_msg.SetText (ori_greet_text);
			ipt.text = ori_greet_text;
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GREETING_ERROR), -40f);
			return;
		}
		ori_greet_text = lbl_msg.text;

		// The first two wish-list cards are sent with the greeting; a null entry is sent as uid
		// -1.
		Card[] cards = App.my.user_info.GetWishList ();
		StringBuilder sb = new StringBuilder ();
		// Newlines are removed before the slang check, so "a\nb" becomes "ab".
		char[] uselessChars = new char[]{ '\n' };
		foreach (char c in lbl_msg.text) {
			if (uselessChars.Contains (c) == false) {
				sb.Append (c);
			}
		}
		// The text returned by CheckSlang is what is sent, stored with Set_greeting and put back
		// in the input.
		string notice = App.sp.CheckSlang (sb.ToString());
		string nickname = App.my.user_info.Get_nickname ();
		int uid1 = cards [0] == null ? -1 : cards [0].carduid;
		int uid2 = cards [1] == null ? -1 : cards [1].carduid;
		App.lp.ReqSetUserInfo (notice, nickname, uid1, uid2);;
		App.my.user_info.Set_greeting (notice);
		ipt.text = notice;
	}

	// 입력값 정리
	private bool CheckGreetMsg()
	{
		// Count() counts the characters of the string; lengths 2 to 30 pass, so "Hi" passes and a
		// single character fails.
		int length = lbl_msg.text.Count();
		if(length < 2 || length > 30)
			return false;
		return true;
	}
	#endregion

	#region _004_3
	void OnBtnProfile ()
	{
		App.sm.PushCom<ScObtainedCardList> ("pnl_all_card_list");
	}

	/// <summary>
	/// Cards excluded for the DARKEXPLORE state are left out of the support card list.
	/// </summary>
	void OnBtnSupport()
	{
		var state = Def.EXCEPTUID_STATE.DARKEXPLORE;
		List<int> except_uids = App.fn.GetExceptUid (state);
		// 예외 항목을 제외하면 카드리스트에 카드가 없다면...
		if (except_uids.Count == App.my.GetCardCountWithoutTrade ()) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}
		// The list screen gets the support layout and the exclusion list through its context
		// dictionary.
		var ctx = new Dictionary<string,object> {
			{ "layout", ScPnlOwnCardList.LAYOUT.SUPPORT },
			{ "except_uids", except_uids }
		};
		App.sm.PushCom<ScPnlOwnCardList> ("pnl_own_card_list", ctx);
	}
	#endregion
}
