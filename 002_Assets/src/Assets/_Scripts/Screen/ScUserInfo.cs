/*
 * Shows a profile panel for the User passed in the current screen context under "User". Awake
 * binds every widget. Start then fills the sections: detail, assets, raid, arena, bottom buttons,
 * title and party. UpdateUserInfo stores the user in m_user, which every button handler and
 * callback reads, so none of them work before Start has run. Bottom buttons are hidden on the
 * player's own profile; on another player's profile they switch between friend request and friend
 * delete. The remaining public methods handle results: removing a friend, sending a mail, and a
 * test battle. The test battle builds both parties from a dictionary, runs the whole fight at
 * once, loads atlases and shows a replay start panel. That panel calls BattleStart, which pushes
 * the battle screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using PreviewLabs;
using DATA_DB;

public class ScUserInfo : MonoBehaviour
{
	/// <summary>
	/// Panel name constant; nothing in this class reads it.
	/// </summary>
	public const string PNL_NAME = "pnl_user_info";
	private UISprite dspr_reader_img;	//대표사진

	private UILabel lbl_level;
	private UILabel lbl_nick_name;
	private UILabel lbl_content;
	
	private UILabel lbl_friends_info_now;
	private UILabel lbl_friends_info_total;
	private UILabel lbl_card_info_now;
	private UILabel lbl_card_info_total;
	private UILabel lbl_storage_info_now;
	private UILabel lbl_storage_info_total;
	private UILabel lbl_party_point_info_now;
	private UILabel lbl_party_point_info_total;
	private UILabel lbl_fp_info_now;
	private UILabel lbl_fp_info_total;
	
	private UILabel lbl_arena_class;
	private UILabel lbl_arena_rating;
	private UILabel lbl_arena_rank;
	private UILabel lbl_arena_record_win;
	private UILabel lbl_arena_record_lose;
	private UILabel lbl_dungeon_record_info_total;
	
	private UISprite spr_icon_1;				//아레나
	private UISprite spr_party_rank;			//편성난이도

	private EUIImageButton btn_back;

	private EUIImageButton btn_friend_delete;
	private EUIImageButton btn_friend_request;
	private EUIImageButton btn_mail;
	private EUIImageButton btn_test_battle;
	private UILabel lbl_title;		    //유저 칭호
	private UISprite spr_title_bg;
	// raid info
	private UILabel lbl_raid_info_seasondamage;
	private UILabel lbl_raid_info_tophit;
	private UILabel lbl_seasonrank;

	private EUIImageButton btn_support_card;

	private UISprite dspr_card_battle_profile;
	private UISprite dspr_card_battle_support;

	private GoGrpCardParty[] party_view;

	private User m_user;

	private UISprite spr_icon_user_vip;

    #region MONO_BEHAVIOUR

    /// <summary>
    /// Runs before Start, so every widget is already bound when Start fills them.
    /// </summary>
    void Awake()
    {
        App.sound.Play("bg_lobby");
		InitComponent ();
    }

    // the panel is made before its screen (and context) is on the stack
    void Start()
    {
		// Start rather than Awake, because the context is read from the screen stack, as the
		// comment above explains.
		UpdateUserInfo (App.sm.PeekCTX() ["User"] as User);
    }

	private void InitComponent()
	{
		// Clears any previous dungeon. ReqUserBattle creates a fresh one for the test battle.
		App.my.dungeon = null;

		lbl_title = gameObject.GetComp<UILabel>("lbl_title");
		spr_title_bg = gameObject.GetComp<UISprite>("spr_title_bg");

		dspr_reader_img = gameObject.FGetComp<UISprite>("dspr_reader_img");

		dspr_card_battle_profile = gameObject.FGetComp<UISprite>("btn_edit_profile_card/dspr_card_battle");
		dspr_card_battle_support = gameObject.FGetComp<UISprite>("btn_edit_support_card/dspr_card_battle");
		btn_support_card.AddEvent (this, "btn_edit_support_card", "OnBtnSupport");
		
		string prefix = "grp_detail_info_top";	
		lbl_level = gameObject.GetComp<UILabel>(prefix + "/lbl_level");
		lbl_nick_name = gameObject.GetComp<UILabel>(prefix + "/lbl_nick_name");
		
		prefix = "pnl_msg";	
		lbl_content = gameObject.GetComp<UILabel>(prefix + "/lbl_content");
		
		prefix = "pnl_mid/grp_user_info/grp_asset_info";	
		lbl_friends_info_now = gameObject.GetComp<UILabel>(prefix + "/lbl_friends_info_now");
		lbl_card_info_now = gameObject.GetComp<UILabel>(prefix + "/lbl_card_info_now");
		lbl_storage_info_now = gameObject.GetComp<UILabel>(prefix + "/lbl_storage_info_now");
		lbl_party_point_info_now = gameObject.GetComp<UILabel>(prefix + "/lbl_party_point_info_now");
		lbl_fp_info_now = gameObject.GetComp<UILabel>(prefix + "/lbl_fp_info_now");
		
		lbl_friends_info_total = gameObject.GetComp<UILabel>(prefix + "/lbl_friends_info_total");
		lbl_card_info_total = gameObject.GetComp<UILabel>(prefix + "/lbl_card_info_total");
		lbl_storage_info_total = gameObject.GetComp<UILabel>(prefix + "/lbl_storage_info_total");
		lbl_party_point_info_total = gameObject.GetComp<UILabel>(prefix + "/lbl_party_point_info_total");
		lbl_fp_info_total = gameObject.GetComp<UILabel>(prefix + "/lbl_fp_info_total");

		prefix = "pnl_mid/grp_user_info/grp_arena_info";	
		lbl_arena_class = gameObject.GetComp<UILabel>(prefix + "/lbl_class_info");
		lbl_arena_rating = gameObject.GetComp<UILabel>(prefix + "/lbl_rank_info");
		lbl_arena_rank = gameObject.GetComp<UILabel>(prefix + "/lbl_battle_point_info");
		lbl_arena_record_win = gameObject.GetComp<UILabel>(prefix + "/lbl_record_info_1");
		lbl_arena_record_lose = gameObject.GetComp<UILabel>(prefix + "/lbl_record_info_2");
		spr_icon_1 = gameObject.GetComp<UISprite>(prefix + "/spr_icon_1");

		prefix = "pnl_mid/grp_user_info/grp_dungeon_record";
		lbl_dungeon_record_info_total = gameObject.GetComp<UILabel>(prefix + "/lbl_dungeon_record_info_total");

		prefix = "pnl_bottom/grp_button";
		btn_back.AddEvent (this, prefix + "/btn_back", "OnBtnBack");
		// The returned button is kept so that UpdateBottomBtns can hide or toggle it later.
		btn_friend_delete = btn_friend_delete.AddEvent (this, prefix + "/btn_friend_delete", "OnBtnFriendDelete");
		btn_friend_request = btn_friend_request.AddEvent (this, prefix + "/btn_friend_request", "OnBtnFriendRequest");
		btn_mail = btn_mail.AddEvent (this, prefix + "/btn_mail", "OnBtnMail");
		btn_test_battle = btn_test_battle.AddEvent (this, prefix + "/btn_test_battle", "OnBtnTestBattle");
		// The trade button is bound without keeping a field, so UpdateBottomBtns never hides it.
		this.AddEvent(null, prefix + "/btn_trade", "OnBtnTrade");

		lbl_raid_info_seasondamage = gameObject.GetComp<UILabel>("pnl_mid/grp_user_info/grp_raid_info/lbl_raid_info_seasondamage");
		lbl_raid_info_tophit = gameObject.GetComp<UILabel>("pnl_mid/grp_user_info/grp_raid_info/lbl_raid_info_tophit");
		lbl_seasonrank = gameObject.GetComp<UILabel>("pnl_mid/grp_user_info/grp_raid_info/lbl_seasonrank");

		spr_party_rank = gameObject.FGetComp<UISprite> ("grp_rank_info/spr_rank");
		var temp = new List<GoGrpCardParty>();
		// Six party slots, named _1 to _6, stored at indexes 0 to 5 of party_view.
		for (int i = 1; i <= 6; i++) {
			temp.Add(gameObject.FGetComp<GoGrpCardParty>("grp_rank_info/grp_party_view/grp_card_party_image_" + i));
		}
		party_view = temp.ToArray ();

		spr_icon_user_vip = gameObject.GetComp<UISprite>("spr_icon_user_vip");
	}
	
    #endregion MONO_BEHAVIOUR

	void UpdateUserInfo(User u)
	{
		// Must be set before the handlers run; OnBtnMail, OnBtnTrade, OnBtnSupport and the result
		// callbacks all read m_user.
		m_user = u;

		lbl_dungeon_record_info_total.SetText(u.user_info.Get_dungeon_record());
		
		UpdateDetailInfo (u.user_info);
		UpdateAssetInfo (u);
		UpdateRaidInfo (u.raid_info);
		UpdateArenaInfo (u.arena_info);
		UpdateBottomBtns (u);
		UpdateTitleInfo (u);
		UpdatePartyStatus (u);
		UpdateTitleInfo(u);
	}
	
	void UpdateTitleInfo(User u)
	{
		string str_title;
		int nId;
		// Reads App.my.dst_title, not the passed user. A value of 0 skips the table lookup and
		// leads to the empty branch.
		if(App.my.dst_title == 0)
		{
			nId = 0;
		}
		else
		{
			nId = App.db.Get<int>(DT.TITLE_LIST, TITLE_LIST.id, App.my.dst_title);
		}


		
		if(nId > 0)
		{
			String ntype = App.db.Get<string>(DT.TITLE_LIST, TITLE_LIST.color, nId.ToString());
			
			str_title = "[" + ntype + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, nId.ToString());
			// The background sprite is shown only when a title is shown, and hidden with an empty
			// label otherwise.
			spr_title_bg.enabled = true;
		}
		else
		{
			str_title = string.Empty;
			spr_title_bg.enabled = false;
		}
		
		lbl_title.SetText (str_title);
	}

	void UpdateRaidInfo(RaidInfo ri)
	{
		lbl_raid_info_seasondamage.SetText (ri.Get_season_dmg());
		lbl_raid_info_tophit.SetText (ri.Get_season_hit ());
		// A negative season rank means the user is unranked and shows the out-of-rank text.
		if (ri.Get_season_rank () < 0.0f) {
			lbl_seasonrank.SetText (App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		} else {
			// The cast to decimal makes small values print in plain digits instead of float
			// exponent form, e.g. 12.5 gives "12.5 %".
			lbl_seasonrank.SetText (((decimal)ri.Get_season_rank()) + " %");
		}

	}

	void UpdatePartyStatus(User ui)
	{
		// Cards fill slots in list order. Slots past the list length are not touched, so they keep
		// their earlier content.
		var cardList = ui.party_info.GetCardIds ();
		int n = 0;
		cardList.ForEach (bc => {
			party_view[n].UpdateUserCard(bc);
			// n is passed as the slot index, so each slot knows which party position it shows.
			party_view[n].SetUserInfo(ui.Get_useruid(), n);
			n++;
		});
	}
	
	void UpdateDetailInfo(UserInfo ui)
	{

		// The profile card ID sets both the large character image and the profile thumbnail; the
		// support ID sets only the support thumbnail.
		AppTools.ChangeCardSpriteAtlas (dspr_reader_img, ui.Get_UserProfileuID (), Def.SPRITE_SUBSET._character_image, true); //유저 이미지
		AppTools.ChangeCardSpriteAtlas (dspr_card_battle_support, ui.Get_UserSupportID (), Def.SPRITE_SUBSET._thumbnail_image , true);
		AppTools.ChangeCardSpriteAtlas (dspr_card_battle_profile, ui.Get_UserProfileuID (), Def.SPRITE_SUBSET._thumbnail_image , true);

		lbl_level.SetText ("Lv." + ui.Get_lvl());
		lbl_nick_name.SetText (ui.Get_nickname());
		lbl_content.SetText (ui.Get_greeting());

		// Sprite name for the party rank comes from a helper that maps the user's party rank to a
		// sprite.
		spr_party_rank.spriteName = App.fn.GetPowerSpriteName (ui.Get_party_rank());

		// The VIP icon is active only when the user is VIP.
		spr_icon_user_vip.SetActiveR(ui.IsVip());
	}

	void UpdateAssetInfo(User u)
	{
		AssetInfo ai = u.asset_info;
		UserInfo ui = u.user_info;

		lbl_friends_info_now.SetText (ai.Get_numfriend());
		lbl_card_info_now.SetText (ai.Get_numcard());
		lbl_storage_info_now.SetText (ai.Get_numstorage());
		lbl_party_point_info_now.SetText (ai.Get_pp());
		lbl_fp_info_now.SetText (ai.Get_fp());

		// Each total label carries its own slash, so paired labels read like "12" and "/50".
		lbl_friends_info_total.SetText ("/" + ui.GetMaxFriendCnt());
		lbl_card_info_total.SetText ("/" + ui.GetMaxOwnCardCnt());
		lbl_storage_info_total.SetText ("/" + ui.Get_MAX_STORAGE());
		lbl_party_point_info_total.SetText ("/" + ui.GetMaxPP());
		lbl_fp_info_total.SetText ("/" + ui.GetMaxFP());
	}
	
	void UpdateArenaInfo(ArenaInfo ai)
	{
		// The locale string is a format template into which the arena class is inserted.
		lbl_arena_class.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), ai.Get_class()));
		lbl_arena_rating.SetText (ai.Get_rating());
		int rank = ai.Get_rank ();
		// A rank of 0 is shown as the out-of-rank text instead of a number.
		if (rank != 0) {
			lbl_arena_rank.SetText (rank);
		} else {
			lbl_arena_rank.SetText (App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		}

		// The first record label gets the win and loss counts added together (7 wins and 3 losses
		// give 10); the second gets the win count.
		lbl_arena_record_win.SetText (ai.Get_win() + ai.Get_lose());
		lbl_arena_record_lose.SetText (ai.Get_win());
		// The icon name is built from the class, e.g. class 3 gives "arena_level_3".
		spr_icon_1.spriteName = "arena_level_" + ai.Get_class();
	}
	
	void UpdateBottomBtns(User u)
	{
		string useruid = u.Get_useruid ();
		// Viewing one's own profile hides the friend, mail and test battle buttons.
		if (useruid.Equals (App.my.Get_useruid())) {
			App.hom.Hide(btn_friend_delete.gameObject);
			App.hom.Hide(btn_friend_request.gameObject);
			App.hom.Hide(btn_mail.gameObject);
			App.hom.Hide(btn_test_battle.gameObject);
		} else {
			// Find returns null when the UID is absent, so have_friend is true only if the UID is
			// in the friend list.
			bool have_friend = !(App.my.com_info.friends.Find (f => f == useruid) == null);
			// Exactly one of the request and delete buttons is shown at a time.
			btn_friend_request.gameObject.SetActive (!have_friend);
			btn_friend_delete.gameObject.SetActive (have_friend);
		}
	}
	
	void OnBtnBack()
	{
		App.sm.Pop(null);
	}


	
	void OnBtnFriendDelete()
	{
		// SelectOk runs only if the player accepts the dialog.
		App.mdm.SelectDlg (App.db.GetLocale(LOCALE_DB.UI_LOCALE.WANT_REMOVE_FRIEND),SelectOk);
	}

	void OnBtnTestBattle()
	{
		// The dialog closes before the battle request goes out.
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TEST_BATTLE_MSG), ()=>
		{
			App.mdm.Pop();
			App.lp.ReqUserBattle(m_user.Get_useruid());
		});
	}

	void SelectOk()
	{
		App.lp.ReqRemoveFriend(m_user.Get_useruid());
	}
	
	void OnBtnFriendRequest()
	{
		// Compares for equality with the cap, so only a friend count exactly at the maximum blocks
		// the request.
		if (App.my.com_info.friends.Count == App.my.user_info.GetMaxFriendCnt ()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX));
		} else {
			// The friend request is sent through the friend-mail request, with false as its second
			// argument.
			App.lp.ReqWriteFriendMail (m_user.Get_useruid () , false);
		}
	}
	
	void OnBtnMail()
	{
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add ("User",m_user);

		ctx.Add("useruid", m_user.Get_useruid());
		ctx.Add("nickname", m_user.user_info.Get_nickname());

		// Korean uses the "dlg_send_letter" dialog, while English, Japan and Taiwan share
		// "dlg_send_letter_eng". Any other country code opens no dialog.
		switch(App.conf.country_code)
		{
			case Conf.LOCALE_COUNTRY.Korean:
				App.mdm.Push("dlg_send_letter", ctx);
				break;
			case Conf.LOCALE_COUNTRY.English:
				App.mdm.Push("dlg_send_letter_eng", ctx);
				break;
			case Conf.LOCALE_COUNTRY.Japan:
				App.mdm.Push("dlg_send_letter_eng", ctx);
				break;
			case Conf.LOCALE_COUNTRY.Taiwan:
				App.mdm.Push("dlg_send_letter_eng", ctx);
				break;
		}
	}
	
	void OnBtnTrade()
	{
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add("useruid", m_user.Get_useruid());
		ctx.Add("level", m_user.user_info.Get_lvl());
		ctx.Add("nickname", m_user.user_info.Get_nickname());
		// Passes the user's UID, level, nickname and party leader for the trade dialog to read.
		ctx.Add("party_leader", m_user.user_info.Get_party_leader());
		
		App.mdm.Push("dlg_trade_select", ctx);
	}

	void OnBtnSupport()
	{
		// Shows the viewed user's support card in the card detail dialog.
		Card card = m_user.user_info.GetSupportCardDetail ();
		Dictionary<string, object> ctx = new Dictionary<string, object>();
		ctx.Add ("card", card);
		App.mdm.Push ("dlg_card_detail", ctx);
	}

	public void RemoveFriend()
	{
		// Looks up the stored string that matches the UID, then removes it from the local friend
		// list.
		string friendKey = App.my.com_info.friends.Find (f => f == m_user.Get_useruid());
		App.my.com_info.friends.Remove (friendKey);
		
		// Closes the top dialog, confirms the removal and switches the bottom buttons back to
		// friend request.
		App.mdm.Pop();
		App.mdm.Confirm (App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REMOVE));
		btn_friend_request.gameObject.SetActive (true);
		btn_friend_delete.gameObject.SetActive (false);
	}

	void WriteFriendMailAniEnd(GameObject go)
	{
		// Logs and destroys the object passed in.
		DebugEmptyLogger.Log ("ani");
		Destroy (go);
	}

	public void SendMail(Dictionary<string,object> dic)
	{
		// The wallet entry is optional. When it is present, the wallet is updated and the viewed
		// user is marked in the cash search list as having been sent a heart.
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		
		if(wallet != null)
		{
			App.my.SetWallet(wallet);
			string _uid = m_user.Get_useruid();
			var check = App.my.com_info.cash_search_list.Find(data => data.useruid.Equals(_uid));
			if(check != null)
				check.heart_send = 1;
		}

		// These three steps run whether or not a wallet was returned.
		App.my.InvalidateInfoPanel();
		App.mdm.Pop();
		App.mdm.Confirm (App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MAIL));
	}

	public void ReqUserBattle(Dictionary<string,object> dic)
	{
		// Each "dst_party" entry is itself a list that App.fn.GetCard turns into a Card. The entry
		// at index 0 is taken as the leader.
		List<object> dsts = dic.Get<List<object>>("dst_party");
		List<BattleCard> cards1 = new List<BattleCard>();
		foreach (object o in dsts) {
			List<object> l = o as List<object>;
			Card c = App.fn.GetCard(l);
			cards1.Add(new BattleCard(c));
		}

		var dst_party_leader_l = dsts.Get<List<object>>(0);
		var dst_party_leader = App.fn.GetCard(dst_party_leader_l);
		int dst_party_leader_id = dst_party_leader.id;

		List<object> srcs = dic.Get<List<object>>("src_party");
		List<BattleCard> cards2 = new List<BattleCard>();
		foreach (object o in srcs) {
			List<object> l = o as List<object>;
			Card c = App.fn.GetCard(l);
			cards2.Add(new BattleCard(c));
		}
		// The opponent's title ID, passed to the battle as the destination side's title.
		int title = dic.Get<int>("title");
		
		var src_party_leader_l = srcs.Get<List<object>>(0);
		var src_party_leader = App.fn.GetCard(src_party_leader_l);
		int src_party_leader_id = src_party_leader.id;

        App.rand.ResetSeed_Time();
		App.my.dungeon = new DUNGEON.Dungeon ();
		// BATTLE_USER_INFO is declared without new and filled field by field, which makes it a
		// value type. All four fields must be assigned before it is passed on.
		BattleLogic.BATTLE_USER_INFO src;
		src.cards = cards2;
		src.title_id = App.my.user_info.Get_Title();
		src.guild_bonus = App.gm.GetGuildBonus(true);
		src.guild_name = App.gm.m_GuildInfo.guildName;
		BattleLogic.BATTLE_USER_INFO dst;
		dst.cards = cards1;
		dst.title_id = title;
		dst.guild_bonus = new Dictionary<int, int> ();
		var enemy_crew_bonus  = dic.Get<List<object>>("enemy_crew_bonus");
		string enemy_crew_name = dic.Get<string>("enemy_crew_name");
		dst.guild_name = enemy_crew_name;

		// Each crew bonus entry is a [key, value] pair. A duplicate key would make Dictionary.Add
		// throw.
		foreach (List<object> o in enemy_crew_bonus) {
			int p1 = o.Get<int>(0);
			int p2 = o.Get<int>(1);
			dst.guild_bonus.Add(p1, p2);
		}
		
        App.rand.ResetSeed_Time();
		App.my.dungeon = new DUNGEON.Dungeon ();
		App.my.dungeon.battle_logic.InitBattle(src, dst, false, false, true);
		src.cards = cards2;
		src.title_id = App.my.user_info.Get_Title ();
		dst.cards = cards1;
		dst.title_id = title;
		App.my.dungeon.battle_logic.InitBattle(src, dst, false, false, true);
		App.my.dungeon.battle_logic.StepAll (); // 이러고 나서 바로 , result정보를 볼 수 있게 되었다. 
		List<string> atlases = new List<string>();
		// Atlas names follow the "{id}_character_image" pattern, e.g. leader 1023 gives
		// "1023_character_image".
		atlases.Add(string.Format("{0}_character_image",dst_party_leader_id));
		atlases.Add(string.Format("{0}_character_image",m_user.user_info.Get_party_leader()));

		StartCoroutine(GoScreenManager.Inst.SingleAtlasLoding(atlases));
		StartCoroutine(GoScreenManager.Inst.CoBattleAtlasLoding());
		GameObject pref = App.prefab.InstantiatePrefab("Panels/pnl_battle_start_arena_replay");
		var col = pref.FGetComp<BoxCollider>();
		// A screen-sized collider placed in front, so taps land on the start panel and not on the
		// profile behind it.
		col.center = new Vector3(0, 0, -100);
		col.size = new Vector3(2000, 2000, 1);
		var t = pref.FGetComp<GoArenaBattleStart>();
		// Shows both leaders and the viewed user's nickname, level, greeting, the player's
		// dst_title and the enemy crew name. The remaining arguments are fixed values.
		t.InvalidateData(src_party_leader_id, 
						 dst_party_leader_id, 
		                 m_user.user_info.Get_nickname(), 
		                 m_user.user_info.Get_lvl(), 
		                 m_user.user_info.Get_greeting(), 
		                 App.my.dst_title, 
		                 enemy_crew_name,
		                 false,
		                 -1,
		                 Def.CREW_PVP_TIER.NONE,
		                 -1,
		                 Def.CREW_PVP_TIER.NONE,
		                 false);
		// When the start panel finishes, it calls BattleStart on this object by name.
		t.AddArenaBattleEvent(gameObject, "BattleStart");
		ScreenItem.pnl_info.FGetComp<ScPnlInfo>().HideGoldEffect();
	}
	void BattleStart()
	{
		var ctx = new Dictionary<string, object>();
		ctx.Add ("battle_mode", Def.BATTLE_MODE.BATTLE);
		ctx.Add ("battle_type", Def.BATTLE_TYPE.ArenaReplay);
		ctx.Add ("dungeon_id", 5);
		ctx.Add ("bg", "pvp");
		// The battle context uses the viewed user's level as absorb_level.
		ctx.Add ("absorb_level", m_user.user_info.Get_lvl());
		App.sm.Push("pnl_battle_normal", ctx);
	}

	public int GetUserLevel()
	{
		// Reads m_user, so it fails if called before Start has set it.
		return m_user.user_info.Get_lvl ();
	}
}
