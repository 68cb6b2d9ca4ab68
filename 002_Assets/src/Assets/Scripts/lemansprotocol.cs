/*
 * Handles the server's responses to guild ("crew") requests, plus a few card, navigation and
 * dungeon requests, in one part of the partial NorroviaProtocol class. Each R-prefixed handler
 * gets the decoded response dictionary and returns at once when CheckError reports a nonzero
 * result. Otherwise it copies fields into shared state: the guild info on GuildManager and App.gm,
 * the player data on App.my, and App.sv. It then drives the UI through the screen stack App.sm and
 * the dialog stack App.mdm. Most handlers find their screen or dialog with PeekComp, which reads
 * the top of a stack. They therefore depend on that screen still being on top when the response
 * arrives. Throughout, "c_wallet" updates the guild wallet and "wallet" updates the player wallet.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class NorroviaProtocol : HttpCaller {
    /// <summary>
    /// Stores the join-apply switch as an enum, then opens the management panel. That panel gets
    /// the same dictionary twice: once as push parameters and once through SetDic.
    /// </summary>
    private void Rcrewinfo(Dictionary<string,object> dic){
        if(CheckError(dic, null) != 0)return;

	    int switching = dic.Get<int>("switch");
	    GuildManager.instance.m_GuildInfo.guildApplyState = (Def.GUILD_JOIN_APPLY_STATE)switching;

	    bool echo = dic.Get<bool>("echo");
	    // The key is added before Push, so both the push parameters and SetDic see the WEEKCONTRI
	    // state. Dictionary.Add throws if the response already contains a "state" key.
	    if(echo){
	    	dic.Add("state", ScGuildManagement.MANAGEMENT_STATE.WEEKCONTRI);
    	}

    	App.sm.Push("pnl_guild_management", dic);
    	// Right after Push, the top of the screen stack is the management panel that was just
    	// pushed.
    	ScGuildManagement management = App.sm.PeekComp<ScGuildManagement>();
	   	management.SetDic(dic);	

        int crewPushCount = dic.Get<int>("crewpush_count");
        GuildManager.instance.m_GuildInfo.CrewPushCount = crewPushCount;
    }

    /// <summary>
    /// Marks the accept as done and redraws the member list from the server's "userlist". Both
    /// steps are skipped when the management panel is not on top.
    /// </summary>
    private void Rcrewacceptjoin(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0)return;

		List<object> userlist = dic.Get<List<object>>("userlist");

		var management = App.sm.PeekComp<ScGuildManagement>();
		if(management != null) { 
			management.AcceptOkComplete();
			management.UpdateUserList(userlist);
		}
	}

	private void Rcrewrefusejoin(Dictionary<string,object> dic){
		if(CheckError(dic, null) != 0)return;
		var management = App.sm.PeekComp<ScGuildManagement>();
		management.DenyOkComplete();
	}

	/// <summary>
	/// Each wallet is replaced only when the response carries it, so a response missing one wallet
	/// leaves that wallet as it was. The info panel is refreshed in both cases.
	/// </summary>
	private void Rcrewdonation(Dictionary<string,object> dic){
		if(CheckError(dic, null) != 0)return;

		var c_wallet = dic.Get<Dictionary<string,object>>("c_wallet");
		if(c_wallet != null) {
			App.gm.m_GuildInfo.SetWallet(c_wallet);
		}

		var wallet = dic.Get<Dictionary<string,object>>("wallet");
		if(wallet != null) {
			App.my.SetWallet(wallet);
		}

		App.my.InvalidateInfoPanel();

		var dlg = App.mdm.PeekComp<DlgGuildDonate>();
		if(dlg != null) {
			dlg.SendOkComplete();
		}
    }

	/// <summary>
	/// Applies a guild bonus level-up. It charges the guild wallet, records the new level and tells
	/// the bonus screen if it is on top.
	/// </summary>
	private void Rcrewbonusupgrade(Dictionary<string,object> dic){
		if(CheckError(dic, null) != 0) return;

		var c_wallet = dic.Get<Dictionary<string ,object>>("c_wallet");
		if(c_wallet != null) {
			App.gm.m_GuildInfo.SetWallet(c_wallet);
		}

		// "crew_bonus" is a two-element list of [id, level]. For example, [3, 2] sets
		// guildBonus[3] to 2, replacing an old level or adding a new entry.
		var crew_bonus = dic.Get<List<object>>("crew_bonus");
		int id = crew_bonus.Get<int>(0);
		int lv = crew_bonus.Get<int>(1);
		if(App.gm.m_GuildInfo.guildBonus.ContainsKey(id)) {
			App.gm.m_GuildInfo.guildBonus[id] = lv;
		} else {
			App.gm.m_GuildInfo.guildBonus.Add(id, lv);
		}

		var dlg = App.sm.PeekComp<ScGuildBonus>();
		if(dlg != null) {
			dlg.RGuildBonusUpgrade(id, lv);
		}
	}

	/// <summary>
	/// Updates the guild wallet when present, then completes the level-up dialog if it is on top.
	/// </summary>
	private void Rcrewlevelup(Dictionary<string,object> dic){
		if(CheckError(dic, null) != 0) return;

		var c_wallet = dic.Get<Dictionary<string,object>>("c_wallet");
		if(c_wallet != null) {
			App.gm.m_GuildInfo.SetWallet(c_wallet);
		}

		var dlg = App.mdm.PeekComp<DlgGuildLevelUp>();
		if(dlg != null) {
			dlg.BtnOkComplete();
		}
    }

	/// <summary>
	/// The rename is charged to the player wallet, not the guild wallet. The info panel is
	/// refreshed so the new balance shows.
	/// </summary>
	private void Rcrewrename(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var wallet = dic.Get<Dictionary<string, object>>("wallet");
		if(wallet != null) {
			App.my.SetWallet(wallet);
		}

		App.my.InvalidateInfoPanel();

		var dlg = App.mdm.PeekComp<DlgGuildNameChange>();
		if(dlg != null) {
			dlg.BtnOkComplete();
		}
	}

	/// <summary>
	/// Same flow as the rename, but it completes the symbol-change dialog.
	/// </summary>
	private void Rcrewrekind(Dictionary<string,object> dic) {
		if(CheckError(dic, null) != 0) return;

		var wallet = dic.Get<Dictionary<string,object>>("wallet");
		if(wallet != null) {
			App.my.SetWallet(wallet);
		}
		App.my.InvalidateInfoPanel();

		var dlg = App.mdm.PeekComp<DlgGuildSimbolChange>();
		if(dlg != null) {
			dlg.BtnOkComplete();
		}
	}

	/// <summary>
	/// Keeps the stored join-apply state in step with the server's value, then redraws the switch
	/// only if the management panel is on top.
	/// </summary>
	private void Rcrewswitch(Dictionary<string,object> dic) {
		if(CheckError(dic, null) != 0) return;

		int value = dic.Get<int>("value");
		App.gm.m_GuildInfo.guildApplyState = (Def.GUILD_JOIN_APPLY_STATE)value;

		var management = App.sm.PeekComp<ScGuildManagement>();
		if(management != null) {
			management.InvalidateCrewJoinApplyState();
		}
	}

	/// <summary>
	/// Leaving the guild changes no state here; only the leave dialog is completed.
	/// </summary>
	private void Rcrewwithdraw(Dictionary<string,object> dic) {
		if(CheckError(dic, null) != 0) return;

		var leave = App.mdm.PeekComp<DlgGuildLeave>();
		if(leave != null) {
			leave.BtnOkComplete();
		}
	}

	/// <summary>
	/// Completes the removal on the management panel and redraws the members from the returned
	/// list.
	/// </summary>
	private void Rcrewdropout(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;
		List<object> userlist = dic.Get<List<object>>("userlist");
		var management = App.sm.PeekComp<ScGuildManagement>();

		if(management != null) {
			management.GuildBlockRemoveComplete();
			management.UpdateUserList(userlist);
		}
	}

	/// <summary>
	/// An echo of 1 sets the player's own grade to CREW before the buttons are rebuilt, so
	/// SetButton sees the new grade.
	/// </summary>
	private void Rcrewentrust(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		List<object> userlist = dic.Get<List<object>>("userlist");
		int echo = dic.Get<int>("echo");

		if(echo == 1) {
			App.gm.m_GuildInfo.myGrade = Def.GUILD_GRADE.CREW;
		}

		var management = App.sm.PeekComp<ScGuildManagement>();
		if(management != null) {
			management.UpdateUserList(userlist);
			management.SetButton();
			// All dialogs are popped before the completion message, so the confirm is the only
			// dialog left. This happens only when the management panel is on top.
			App.mdm.PopAll();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.COMPLETED), -40f);
		}
	}

	/// <summary>
	/// The badge dialog is popped and the sent message shown only when that dialog is on top.
	/// </summary>
	private void Rcrewgiftbadge(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var dlg = App.mdm.PeekComp<DlgGuildBadge>();
		if(dlg != null) {
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_BADGE), -40f);
		}
		int echo = dic.Get<int>("echo");
		// RSendBadge runs whether or not the dialog was there, and it expects the management panel
		// on the screen stack.
		App.sm.PeekComp<ScGuildManagement>().RSendBadge(echo);
	}

	/// <summary>
	/// Sending badges to many members passes the count and the member list to the management panel.
	/// When the list is null, it logs instead of updating.
	/// </summary>
	private void Rcrewgiftbadgemulty(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		int badgeCount = dic.Get<int>("badge_count");
		var badgeUserlist = dic.Get<List<object>>("badge_userlist");

		var dlg = App.mdm.PeekComp<DlgGuildBadge>();
		if(dlg != null) {
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_BADGE), -40f);
		}
		if(badgeUserlist != null)
			App.sm.PeekComp<ScGuildManagement>().RSendBadgeAll(badgeCount, badgeUserlist);
		else
			DebugEmptyLogger.Log("send badge_userlist is null");
	}

	/// <summary>
	/// A greeting response needs nothing beyond the error check.
	/// </summary>
	private void Rcrewgreeting(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;
	}

	/// <summary>
	/// Updates the player wallet and tells the guild screen the division is done. The completion
	/// message is shown even when the guild screen is not on top.
	/// </summary>
	private void Rcrewdivision(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var wallet = dic.Get<Dictionary<string, object>>("wallet");
		if(wallet != null) {
			App.my.SetWallet(wallet);
		}

		var scg = App.sm.PeekComp<ScGuild>();
		if(scg != null) {
			scg.CompleteDivision();
		}
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_FAME_POINT_PORTION_COMPLETE), -40f);
	}

	/// <summary>
	/// A notice response needs nothing beyond the error check.
	/// </summary>
	private void Rcrewnotice(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;
	}

	/// <summary>
	/// A crewuid above 0 means the player belongs to a guild. Its uid and name are stored and the
	/// explore request is sent through App.lp. A uid of zero or below opens the join-check dialog
	/// instead.
	/// </summary>
	private void Rcrewcheck(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		int crewuid = dic.Get<int>("crewuid");
		string crewName = dic.Get<string>("crewname");

		if(crewuid > 0) {
			GuildManager.instance.m_GuildInfo.guildUid = crewuid;
			GuildManager.instance.m_GuildInfo.guildName = crewName;
			App.lp.ReqCrewExplore();
		} else {
			App.mdm.Push("dlg_guild_join_check");
		}
	}

	/// <summary>
	/// Rebuilds the whole guardian list from the raw card lists. The leader is the first card whose
	/// status is IN_PARTY, or null when no card has that status.
	/// </summary>
	private void Rcrewgexplore(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var guardianlist = dic.Get<List<object>>("guardianlist");
		var gExploreList = new List<GuardianCard>();

		// The foreach casts each element to List<object>, so an element of any other type throws
		// InvalidCastException.
		foreach(List<object> card_raw in guardianlist) {
			var card = App.fn.GetGuardianCard(card_raw);
			gExploreList.Add(card);
		}

		GuardianCard lCard = gExploreList.Find(g=>g.status == Def.CARD_STATE.IN_PARTY);
		App.gm.m_GuildInfo.guardianList = gExploreList;
		App.gm.m_GuildInfo.SetGuardianLeader(lCard);

		// With the guild screen on top, the guardian panel is pushed. Otherwise the stack is
		// popped back to that panel.
		var _scGuild = App.sm.PeekComp<ScGuild>();
		if(_scGuild != null) {
			App.sm.Push("pnl_guild_guardian_devil");
		} else {
			App.sm.PopUntil("pnl_guild_guardian_devil");
		}
	}


	private void Rcrewpartyselect(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var dlg = App.sm.PeekComp<ScGuardianEdit>();
		int echo = dic.Get<int>("echo");
		if(dlg != null)
			dlg.RSelectParty(echo);
	}

	/// <summary>
	/// "cost" holds a "premium" amount and a "normal" dictionary with "c_up" and "c_coin". These go
	/// into App.sv.c_gacha_cost together with the "first" flag before the gacha panel opens.
	/// </summary>
	private void Rcrewgachacost(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var cost = dic.Get< Dictionary<string, object> >("cost");
		var premium = cost.Get<int>("premium");
		var normalCost = cost.Get< Dictionary<string, object> >("normal");

		var c_up = normalCost.Get<int>("c_up");
		var c_coin = normalCost.Get<int>("c_coin");
		var first = dic.Get<int>("first");

		App.sv.c_gacha_cost.Init(c_up, c_coin, premium, first);
		App.sm.Push("pnl_gacha_guardian_devil");
	}

	/// <summary>
	/// Records the drawn card's id and adds the card to the guild's guardian list. "echo" names the
	/// gacha kind and chooses the wallet.
	/// </summary>
	private void Rcrewgacha(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var card_raw = dic.Get<List<object>>("card");
		GuardianCard card = App.fn.GetGuardianCard(card_raw);
		App.sv.gacha_id_lst.Add(card.id); //동영상을 넣으려면 카드ID같은 걸로 구별
		App.gm.m_GuildInfo.guardianList.Add(card); //시설가디언 리스트에 추가

		var gachaid = dic.Get<string>("echo");
		var wallet = dic.Get< Dictionary<string, object> >("wallet");
		// Premium draws charge the player wallet and clear the first flag. Normal draws charge the
		// guild wallet. Any other echo updates neither wallet.
		if(gachaid == "premium") {
			App.my.SetWallet(wallet);
			App.sv.c_gacha_cost.first = 0;
		} else if(gachaid == "normal") {
			App.gm.m_GuildInfo.SetWallet(wallet);
		}

		// The top screen is read now, before the movie plays, because the callback runs later when
		// the stack may have changed.
		bool is_pnl_gacha = App.sm.Peek().pnl_name == "pnl_gacha_guardian_devil";

		// Vibrates for rank 5 or higher at any rarity, or for rank 4 when the rarity is ULTRA_RARE
		// or higher in enum order. A rank-4 card below ULTRA_RARE does not vibrate.
		if((card.rank >= 4 && card.rarity >= GuardianCard.Rarity.ULTRA_RARE)
			|| card.rank >= 5)
		{
			App.vibration.Play();
		}

		// After the movie, a draw started from the gacha panel pushes a fresh result screen. A
		// draw started from a result screen first calls CardRemove on it and then replaces it, so
		// result screens do not pile up.
		App.movie.PlayExternal(App.fn.GetGachaAniFname(gachaid, card), delegate {
			var param = new Dictionary<string, object>();
			param.Add("boost_id", gachaid);
			param.Add("card", card);
			if(is_pnl_gacha) {
				App.sm.PushCom<ScGuardianGetResult>("pnl_card_get_result", param);
			} else {
				App.sm.PeekComp<GoGuardianResultGacha>().CardRemove();
				App.sm.ReplaceCom<ScGuardianGetResult>("pnl_card_get_result", param);
			}
		}, true);
	}


	/// <summary>
	/// Removes each sold card from the guardian list by uid. For example, echo [101, 205] removes
	/// the cards whose carduid is 101 and 205. Then it pops the current screen and confirms.
	/// </summary>
	private void Rcrewcardsell(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var c_wallet = dic.Get<Dictionary<string, object>>("c_wallet");
		App.gm.m_GuildInfo.SetWallet(c_wallet);

		// The (int) cast unboxes each element, so it needs boxed ints. A boxed long would throw
		// InvalidCastException.
		var echo = dic.Get<List<object>>("echo").ConvertAll(o => (int)o);
		foreach(var uid in echo) {
			var card = App.gm.m_GuildInfo.guardianList.Find(g => g.carduid == uid);
			App.gm.m_GuildInfo.guardianList.Remove(card);
		}

		App.sm.Pop();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_CARD_SELL_COMPLETE), -40f);
	}

	/// <summary>
	/// The upgraded card becomes the guardian leader before the movie. The result screen gets
	/// "isGuardianUpgrade" set to true.
	/// </summary>
	private void Rcrewcardupgrade(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		var c_wallet = dic.Get<Dictionary<string, object>>("c_wallet");
		App.gm.m_GuildInfo.SetWallet(c_wallet);

		var cardinfo = dic.Get<List<object>>("cardinfo");
		GuardianCard card = App.fn.GetGuardianCard(cardinfo);
		App.gm.m_GuildInfo.SetGuardianLeader(card);

		App.movie.PlayExternal(Def.MOVIE.upgrade, delegate {
			App.sm.PushCom<ScGuardianGetResult>(
				"pnl_card_get_result",
				new Dictionary<string, object>() {
				{ "card", card },
				{ "isGuardianUpgrade", true }
			});
		}, true);
	}

	/// <summary>
	/// Replaces the leader with the returned card. An echo of 1 shows the obtained-option message
	/// with no charge. Any other echo charges the guild wallet and shows the reset message.
	/// </summary>
	private void Rcrewcardoption(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var cardinfo = dic.Get<List<object>>("cardinfo");
		GuardianCard card = App.fn.GetGuardianCard(cardinfo);
		App.gm.m_GuildInfo.SetGuardianLeader(card);

		var state = dic.Get<int>("echo");
		if(state == 1) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GUARDIAN_OPTION), -40f);
		} else {
			var c_wallet = dic.Get<Dictionary<string, object>>("c_wallet");
			App.gm.m_GuildInfo.SetWallet(c_wallet);
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_INIT_COMPLETE), -40f);
		}

		// Expects the guardian work screen on top so its option list can be rebuilt.
		App.sm.PeekComp<ScGuardianDevilWork>().grp_guardian_devil_option.InitOptionList();
	}

	/// <summary>
	/// The pre-swap data goes straight to the skill-swap group of the guardian work screen.
	/// </summary>
	private void Rcrewpreskillswap(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;
		App.sm.PeekComp<ScGuardianDevilWork>().grp_skill_swap.SwapPre(dic);
	}

	/// <summary>
	/// Plays the success sound, then passes the response to the skill result screen.
	/// </summary>
	private void Rcrewskillswap(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;
		App.sound.Play(Def.SOUND.se_skill_success);
		App.sm.PeekComp<ScGuardianSkillResult>().SkillSwapReq(dic);
	}

	/// <summary>
	/// Charges the guild wallet when present and replaces the leader with the levelled card. It
	/// then refreshes the level-up dialog and the guardian work screen.
	/// </summary>
	private void Rcrewcardlevelup(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		var c_wallet = dic.Get<Dictionary<string, object>>("c_wallet");
		if(c_wallet != null) {
			App.gm.m_GuildInfo.SetWallet(c_wallet);
		}
		var cardinfo = dic.Get<List<object>>("cardinfo");
		GuardianCard card = App.fn.GetGuardianCard(cardinfo);
		App.gm.m_GuildInfo.SetGuardianLeader(card);

		App.mdm.PeekComp<DlgGuardianLevelUp>().SetData();

		App.sm.PeekComp<ScGuardianDevilWork>().UpdateInfo();
		App.sm.PeekComp<ScGuardianDevilWork>().UpdateOption();
		// When the card's level equals 40, the level-up dialog is popped before the message is
		// shown.
		if(card.level == 40) {
			App.mdm.Pop();
		}
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_CARD_LEVEL_UP), -40f);
	}

	/// <summary>
	/// Merges the server's "flag" list with flags worked out on the client, drops flags
	/// CheckNavigagionState rejects, then either hides the navigator button or shows the sorted
	/// list.
	/// </summary>
	private void Rnavigation(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		var flags = new List<int>();
		flags = dic.Get<List<object>>("flag").ConvertAll(o => (int)o);

		if(App.my.daily_event.OneGachaIsSale() || App.my.daily_event.AllGachaIsSale()) {
			flags.Add((int)Def.NAVIGATION.GACHA_SALE);
		}

		if(App.my.daily_event.first_cash == 1) {
			flags.Add((int)Def.NAVIGATION.OPEN_STORE);
		}

		if(App.my.daily_event.today_energy_potion == 1) {
			flags.Add((int)Def.NAVIGATION.ENERGY_POTION);
		}

		// Adds the flag when the count of entered stories differs from completed minus
		// tutorial-clear. For example, 10 entered, 11 completed and 1 tutorial give 10 = 10, so no
		// flag is added.
		int storyEnterCount = App.my.story_info.GetEnterStoryCount();
		int myCompleteCount = (App.my.story_info.GetCompletedCount() - App.my.story_info.IsTutorialClearCount());
		if(storyEnterCount != myCompleteCount) {
			flags.Add((int)Def.NAVIGATION.GOOGLE_PLAY_ACHIEVE);
		}

		My sd = App.my;
		if(sd.daily_event.first_darkness != 0) {
			flags.Add((int)Def.NAVIGATION.DARKNESS_RUSH);
		}

		// The friend-point flag needs a balance of 50 or more.
		if(App.my.asset_info.Get_fp() >= 50) {
			flags.Add((int)Def.NAVIGATION.FRIEND_POINT);
		}

		if(App.my.com_info.crew_division == 1 && App.sv.CheckControlFlag (Def.CONTROL_FLAG.CREWDIVISION)) {
			flags.Add((int)Def.NAVIGATION.CREW_FAME_POINT);
		}

		// Filtering runs before the empty check, so a list emptied here hides the navigator
		// button.
		flags.RemoveAll(itm => App.fn.CheckNavigagionState(itm));

		if(flags.Count == 0) {
			App.sm.PeekComp<ScMainSlide>().HideBtnNavi();
		} else {
			flags.Sort((x, y) => App.fn.NaviSort(x, y));
			App.mdm.Push("dlg_navigator");

			DlgNavigator navi = App.mdm.PeekComp<DlgNavigator>();
			navi.InitScrollList();
			navi.SetNavigatorInfo(flags);
			navi.UpdateScrollList();
		}
	}

	/// <summary>
	/// Claiming the reward requests the dungeon list again with arguments 1 and 0.
	/// </summary>
	private void Rcrackdungeonreward(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;
		App.lp.ReqDungunList(1, 0);
	}


	/// <summary>
	/// Stores the crew push count. A contacttype of 0 or 1 picks the message; other values show
	/// nothing.
	/// </summary>
	private void Rcrewcontact(Dictionary<string,object> dic) {
		if(CheckError(dic, null) != 0)return;
		int crewPushCount = dic.Get<int>("crewpush_count");
		GuildManager.instance.m_GuildInfo.CrewPushCount = crewPushCount;

		int contacttype = dic.Get<int>("contacttype");
		switch(contacttype) {
			case 0:
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_DONE), -40f);
				break;
			case 1:
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_SEND_DONE), -40f);
				break;
		}

	}

	/// <summary>
	/// With the guild screen on top, the PvP panel is pushed with the response. Otherwise the stack
	/// is popped and the response handed back.
	/// </summary>
	private void Rcrewbattlefield(Dictionary<string,object> dic) {
		if(CheckError(dic, null) != 0)return;
		var _scGuild = App.sm.PeekComp<ScGuild>();
		if(_scGuild != null) {
			App.sm.Push("pnl_guild_pvp", dic);
		} else {
			App.sm.Pop(dic);
		}
	}

	/// <summary>
	/// Passes the echo to the occupied-request list, but only when the guild PvP screen is on top.
	/// </summary>
	private void Rcrewbattleenter(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		var echo = dic.Get<int>("echo");
		var scGuildPvp = App.sm.PeekComp<ScGuildPvp>();

		if(scGuildPvp != null) {
			scGuildPvp.pnl_occupied_request_list.REnter(echo);
		}
	}

	/// <summary>
	/// A null or empty ranking shows the no-ranking message instead of the ranking panel. Nothing
	/// happens unless the guild PvP screen is on top.
	/// </summary>
	private void Rcrewbattlefieldranking(Dictionary<string,object> dic) {
		if(CheckError(dic, null) != 0)return;
		var _scGuildPvp = App.sm.PeekComp<ScGuildPvp>();
		var ranking = dic.Get<List<object>>("ranking");
		if(_scGuildPvp != null) {
			if(ranking != null && ranking.Count != 0) {
				App.sm.Push("pnl_guild_pvp_ranking",dic);
			} else {
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_RANKING_NOTHING), -40f);
			}
		}
	}

	/// <summary>
	/// Hands the whole response to the explore screen when it is on top.
	/// </summary>
	private void Rcrewbattleduninfo(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		var scExplore = App.sm.PeekComp<ScExplore>();
		if(scExplore != null) {
			scExplore.RCrewBattleEnter(dic);
		}
	}

	/// <summary>
	/// Pops the top dialog before re-initialising the dungeon screen.
	/// </summary>
	private void Rcrewsupport(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		App.mdm.Pop();
		App.sm.PeekComp<ScDungeon>().InitDungeon();
	}

	/// <summary>
	/// Expects the point gacha dialog on top. It updates the PvP point, then plays the effect and
	/// shows the reward.
	/// </summary>
	private void Rcrewpointgacha(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		var reward = dic.Get<Dictionary<string, object>>("reward");
		var pvpPoint = dic.Get<int>("crew_pvp_point");

		var point_gacha = App.mdm.PeekComp<DlgGuildPointGacha>();
		point_gacha.UpdatePvpPoint(pvpPoint);
		point_gacha.ShowEffect();
		point_gacha.ShowReward(reward);
	}

	/// <summary>
	/// The echo value, cast to CREW_RANK_REWARD_TYPE, picks the tab that opens after the list is
	/// filled.
	/// </summary>
	private void Rcrewpvpreward(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;

		var type = dic.Get<int>("echo");
		App.sm.PushCom<ScGuildPvpReward>("pnl_guild_pvp_reward"); //ScGuildPvpReward는 CrewPvpRewardRank에 보상rank정보를 must 받아야 합니다.
		ScGuildPvpReward scg = App.sm.PeekComp<ScGuildPvpReward>();
		scg.UpdateScrollList(dic);
		scg.StartTab((Def.CREW_RANK_REWARD_TYPE)type);
	}

	/// <summary>
	/// Pushes and fills the reward panel as in Rcrewpvpreward, then pops the top dialog and shows
	/// the completion message.
	/// </summary>
	private void Rcrewpvprewardreceive(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0)return;
		App.sm.PushCom<ScGuildPvpReward>("pnl_guild_pvp_reward"); //ScGuildPvpReward는 CrewPvpRewardRank에 보상rank정보를 must 받아야 합니다.
		ScGuildPvpReward scg = App.sm.PeekComp<ScGuildPvpReward>();
		scg.UpdateScrollList(dic);

		App.mdm.Pop();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_REWARD_COMPLETE), -40f);
	}


	/// <summary>
	/// AbsorbEquip runs while the card list screen is still on top, before it is popped. The
	/// returned card is copied into the matching card in App.my.cardlist with init.
	/// </summary>
	private void Rabsorb(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0)return;

		App.sm.PeekComp<ScPnlOwnCardList>().AbsorbEquip();

		var basecard = dic.Get<List<object>>("basecard");
		var new_card = App.fn.GetCard(basecard);
		var card = App.my.cardlist.Find(c=>c.carduid == new_card.carduid);
		card.init(new_card);

		var partyrank = dic.Get<string>("partyrank");
		// The party rank is set only when the string is neither null nor empty.
		if(partyrank != string.Empty && partyrank != null){
			App.my.user_info.Set_party_rank(partyrank.ToString());
		}

		var wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		App.sm.Pop();
		// The detail dialog gets the card and the player's current level as "absorb_level".
		App.mdm.Push("dlg_card_detail", new Dictionary<string,object>(){{"card",card}, {"absorb_level",App.my.user_info.Get_lvl()}});
		App.mdm.PeekComp<DlgCardDetail>().ShowBackFromCardList();
	}

	/// <summary>
	/// Updates the card and party rank as in Rabsorb, reloads the mail counts, and reopens the card
	/// detail dialog. It then refreshes whichever screen is on top.
	/// </summary>
	private void RcancelAbsorb(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0)return;

		var basecard = dic.Get<List<object>>("basecard");
		var new_card = App.fn.GetCard(basecard);
		var card = App.my.cardlist.Find(c=>c.carduid == new_card.carduid);
		card.init(new_card);

		var partyrank = dic.Get<string>("partyrank");
		if(partyrank != string.Empty && partyrank != null){
			App.my.user_info.Set_party_rank(partyrank.ToString());
		}

		// "mailcount" is read by position as [gift, fp, inbox, invitebox, fifth gift count]. For
		// example, [2, 0, 5, 1, 0] sets an inbox count of 5.
		var mailCount = dic.Get<List<object>>("mailcount");
		var gift_cnt = mailCount.Get<int>(0);
		var fp_cnt = mailCount.Get<int>(1);
		var inbox_cnt = mailCount.Get<int>(2);
		var invitebox_cnt = mailCount.Get<int>(3);
		var kakaoGiftCnt = mailCount.Get<int>(4);

		App.my.com_info.gift_cnt = gift_cnt;				//google play in-game item
		App.my.com_info.fp_cnt = fp_cnt;					//fp gift received
		App.my.com_info.inbox_new_cnt = inbox_cnt;
		App.my.com_info.invitebox_new_cnt = invitebox_cnt;
		App.my.com_info.kakao_gift_cnt = kakaoGiftCnt; 	//KAKAO gift item

		App.mdm.Pop();
		App.mdm.Push("dlg_card_detail", new Dictionary<string,object>(){ { "card",card }, { "absorb_level",App.my.user_info.Get_lvl() } } );
		App.mdm.PeekComp<DlgCardDetail>().ShowBackFromCardList();

		if(App.sm.Peek().pnl_name.StartsWith("pnl_main_")){ //pnl_main_****(메인 5종) 메인탭에서 업데이트 한 적이 없기 때문에 갱신하여 넘겨준다.
			var main_explore = App.sm.PeekComp<ScMainSlide>().pnl_main_explore;
			main_explore.InvalidateScrGiftLabel(App.my.com_info.GetInboxCnt(), App.my.com_info.GetGiftCnt(), App.my.com_info.GetKakaoGiftCnt());
			main_explore.InvalidateScrGiftIcon();

			var main_management = App.sm.PeekComp<ScMainSlide>().pnl_main_management;
			main_management.UpdatePartyStatus();
		}else{	//메인탭이 아닐경우 pnl_main****에 있던 기능(센터필드)을 제거하기 때문에 스크립트를 대신 다시 갱신시킴.
			var edit = App.sm.PeekComp<ScEditParty>();
			edit.UpdateState();
		}
	}

	/// <summary>
	/// Stores the guild bonus list from the response and refreshes the bonus screen, which must be
	/// on top.
	/// </summary>
	private void RdisuseCrewBonus(Dictionary<string, object> dic) {
		if(CheckError(dic, null) != 0) return;

		List<object> list = dic.Get<List<object>>("disuse_crew_bonus");
		App.gm.SetMyDisuseBonus(list);
		App.sm.PeekComp<ScGuildBonus>().RefreshItm();
	}
}
