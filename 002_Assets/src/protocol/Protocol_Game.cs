/*
 * Handles the server's game replies. Each handler receives a parsed reply dictionary and first
 * checks its result code; most go through CheckError and stop when it returns nonzero. On success
 * a handler writes wallet, card, energy or raid data into App.my. It then refreshes whichever
 * screen or modal is on top through App.sm or App.mdm PeekComp, so the matching screen must
 * already be on top. Some handlers send a further request: Rbuyshopitem asks for the shop list
 * again, and Rentglobalraid runs a raid battle locally and reports its damage back. Party, enemy
 * and ranker rows arrive as positional lists that are read by index.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public partial class NorroviaProtocol : HttpCaller
{
	/// <summary>
	/// On success, applies the party bonuses, rebuilds the dungeon's enemy and supporter lists as
	/// BattleCards, starts the dungeon and pops the top modal. On failure, re-enables the boss
	/// battle dialog's button when that dialog is on top, then shows a message chosen by the result
	/// code.
	/// </summary>
	private void RselectSupport(Dictionary<string, object> dic)
	{
		int res = dic.Get<int>("res");
		
		if (res == 0)
		{
			Dictionary<string, object> cell = dic.Get<Dictionary<string, object>>("cell");
			Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
			
			// The wallet is optional in this reply, but the info panel is invalidated either way.
			if (wallet != null)
			{
				App.my.SetWallet(wallet);
			}
			App.my.InvalidateInfoPanel();
			
			List<object> friend_fos = cell.Get<List<object>>("src_party");
			List<object> enemy_list = cell.Get<List<object>>("dst_party");
			List<object> supporter_list = cell.Get<List<object>>("support_party");
			
			// update party info
			foreach (object fo in friend_fos)
			{
				// Each friend row is positional and read in order by the post-incremented i:
				// index, bonus AP, DP, HP, imp AP, imp HP. For example, the row [2, 10, 5, 30, 0,
				// 0] updates party card 2 with +10 AP, +5 DP and +30 HP.
				List<object> arrayA = fo as List<object>;
				int i = 0;
				int index = arrayA.Get<int>(i++);
				int bonus_ap = arrayA.Get<int>(i++);
				int bonus_dp = arrayA.Get<int>(i++);
				int bonus_hp = arrayA.Get<int>(i++);
				int bonus_imp_ap = arrayA.Get<int>(i++);
				int bonus_imp_hp = arrayA.Get<int>(i++);
				
				App.my.UpdatePartyCard(index, bonus_ap, bonus_dp, bonus_hp, bonus_imp_ap, bonus_imp_hp);
			}

			List<Card> enemies = new List<Card>();
			foreach (object fo in enemy_list)
			{
				List<object> arrayA = fo as List<object>;
				enemies.Add(App.fn.GetCard(arrayA));
			}

			// ScDungeon must be on top of the scene stack. Both enemy_list and supporters are
			// replaced before InitDungeon so that it starts from the new cards.
			ScDungeon ss = App.sm.PeekComp<ScDungeon>();
			ss.enemy_list = enemies.ConvertAll(bc => new BattleCard(bc));
			List<Card> supporter = new List<Card>();
			foreach (object fo in supporter_list)
			{
				List<object> arrayA = fo as List<object>;
				supporter.Add(App.fn.GetCard(arrayA));
			}
			ss.supporters = supporter.ConvertAll(bc => new BattleCard(bc));
			ss.InitDungeon();
			App.mdm.Pop();
		}
		else
		{
			DlgPnlBossBattleEvt dBoss = App.mdm.PeekComp<DlgPnlBossBattleEvt>();
			if (dBoss)
			{
				dBoss.SetButtonLocked(false);
			}
			
			switch (res)
			{
				// Codes -1770 and -1771 show the same cost error text.
				case -1770: // CASH_NOT_ENOUGH
				{
					App.mdm.Confirm("RESULT_SELECTSUPPORT_FRIEND_COST_ERROR", -40f);
					return;
				}
				
				case -1771: // FRIENDPOINT_NOT_ENOUGH
				{
					App.mdm.Confirm("RESULT_SELECTSUPPORT_FRIEND_COST_ERROR", -40f);
					return;
				}
				
				case -1772: // UNDEFINED_ACT_TYPE
				{
					App.mdm.Confirm("RESULT_SELECTSUPPORT_UNDEFINED_ACT_TYPE", -40f);
					return;
				}
				
				case -1773: // SESSION_LOST
				{
					DlgConfirm dlg = App.mdm.Confirm("RESULT_SELECTSUPPORT_SESSION_LOST", -40f);
					// Session loss closes the network and returns to the title, but only when the
					// confirm dialog's out-end event fires.
					dlg.AddOutEndEvent(() => {CloseNet(); GotoTitle();});
					return;
				}
				
				case -1774: // NOT_DELIVERED_SELECT
				{
					App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SUPPORTOR_COOLDOWN), -40f);
					return;
				}
				
				case -1775: // NOT_STEP
				{
					App.mdm.Confirm("RESULT_SELECTSUPPORT_NOT_STEP", -40f);
					return;
				}
				
				case -1776: // PACKET_ERROR
				{
					App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR), -40f);
					return;
				}
				
				case -1777: // FP_NOT_ENOUGH
				{
					// FP shortage uses its own dialog helper rather than a plain confirm.
					App.fn.SetDlg_NotEnoughFP();
					return;
				}
				
				case -1778:
				{
					App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40f);
					break;
				}
				
				// Unknown codes show the raw number, for example "Error : -1800".
				default:
				{
					App.mdm.Confirm("Error : " + res, -40f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the dungeon for a boss retry from a cell dictionary. The party bonus update matches
	/// RselectSupport, but enemies also take the current HP the server sends, and a missing
	/// support_party counts as no supporters. UpdateDungeon runs before the lists are replaced and
	/// InitDungeon runs after; no wallet or modal is touched.
	/// </summary>
	private void RetryBossBattle(Dictionary<string, object> cell)
	{
		List<object> friend_fos = cell.Get<List<object>>("src_party");
		List<object> enemy_list = cell.Get<List<object>>("dst_party");
		List<object> supporter_list = cell.Get<List<object>>("support_party");
		
		// update party info
		foreach (object fo in friend_fos)
		{
			List<object> arrayA = fo as List<object>;
			int i = 0;
			int index = arrayA.Get<int>(i++);
			int bonus_ap = arrayA.Get<int>(i++);
			int bonus_dp = arrayA.Get<int>(i++);
			int bonus_hp = arrayA.Get<int>(i++);
			int bonus_imp_ap = arrayA.Get<int>(i++);
			int bonus_imp_hp = arrayA.Get<int>(i++);
			
			App.my.UpdatePartyCard(index, bonus_ap, bonus_dp, bonus_hp, bonus_imp_ap, bonus_imp_hp);
		}
		
		List<Card> enemies = new List<Card>();
		List<int> enemy_hps = new List<int>();
		foreach (object fo in enemy_list)
		{
			List<object> arrayA = fo as List<object>;
			enemies.Add(App.fn.GetCard(arrayA));
			
			// Position 26 of each enemy row is read as its current HP. It is kept in a separate
			// list because the BattleCard is built from the Card alone and its hp has to be set
			// afterwards.
			int curr_hp = arrayA.Get<int>(26);
			enemy_hps.Add(curr_hp);
		}

		ScDungeon ss = App.sm.PeekComp<ScDungeon>();
		ss.UpdateDungeon();
		ss.enemy_list = enemies.ConvertAll(bc => new BattleCard(bc));
		int cnt = 0;
		// enemy_hps lines up with ss.enemy_list by position, since both were filled from
		// enemy_list in the same order. For example, a second row with 450 at position 26 gives
		// the second BattleCard hp 450.
		foreach (BattleCard card in ss.enemy_list)
		{
			card.hp = enemy_hps[cnt];
			cnt++;
		}

		List<Card> supporter = new List<Card>();
		if (supporter_list != null)
		{
			foreach (object fo in supporter_list)
			{
				List<object> arrayA = fo as List<object>;
				supporter.Add(App.fn.GetCard(arrayA));
			}
		}

		ss.supporters = supporter.ConvertAll(bc => new BattleCard(bc));
		ss.InitDungeon();
	}

	// 상점 목록 응답
	private void Rshoplist(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		// The ScShop screen must be on top, because both the scroll list and the exp list are
		// handed to it.
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

		App.my.SetWallet(wallet);
		
		List<object> shop_items = dic.Get<List<object>>("shopitems");
		App.sm.PeekComp<ScShop>().UpdateScrollList(shop_items);

		List<object> exp_items = dic.Get<List<object>>("expitems");
		App.sm.PeekComp<ScShop>().UpdateExpList(exp_items);
	}

	// 상점 구매 응답
	private void Rbuyshopitem(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		// bought item count update
		App.sm.PeekComp<ScShop>().UpdateCount();

		// today_energy_potion is present only in some replies; when it is absent the daily counter
		// keeps its old value.
		if (dic.ContainsKey("today_energy_potion"))
		{
			App.my.daily_event.today_energy_potion = dic.Get<int>("today_energy_potion");
		}
		
		// Only the first reward entry is shown. Its key is an item code turned into a locale name,
		// and its value is the count cast straight to int.
		Dictionary<string, object> drops = dic.Get<Dictionary<string, object>>("reward");

		string item_name = drops.Keys.First();
		item_name = App.fn.GetItemLocale(item_name);
		int item_count = (int)drops.Values.First();

		// When a boost item comes back, the boost list is replaced and the shown count is forced
		// to 1, so a reward value of 3 still reads as 1.
		List<object> boost_item = dic.Get<List<object>>("boost_item");
		if (boost_item != null)
		{
			App.my.ResetBoostList(boost_item);
			item_count = 1;
		}

		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 149), item_name, item_count), -40f);
		
		// After the confirm, a fresh shop list is requested.
		App.lp.ReqShopList();
	}

	// 상점 경험치 버튼 구매
	private void Rbuyexpitem(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();
		
		// The exp item's next limit, cost and ratio are stored on the shop before UpdateExpShop
		// redraws it.
		int newlimit = dic.Get<int>("newlimit");
		int newcost = dic.Get<int>("newcost");
		int newratio = dic.Get<int>("newratio");

		App.sm.PeekComp<ScShop>().UpdateExpItem(newlimit, newcost, newratio);
		App.sm.PeekComp<ScShop>().UpdateExpShop();

		if (dic.ContainsKey("today_energy_potion"))
		{
			App.my.daily_event.today_energy_potion = dic.Get<int>("today_energy_potion");
		}
		
		Dictionary<string, object> drops = dic.Get<Dictionary<string, object>>("reward");

		string item_name = drops.Keys.First();
		item_name = App.fn.GetItemLocale(item_name);
		int item_cnt = (int)drops.Values.First();

		List<object> boost_item = dic.Get<List<object>>("boost_item");
		if (boost_item != null)
		{
			App.my.ResetBoostList(boost_item);
			item_cnt = 1;
		}

		// Unlike Rbuyshopitem, this reply uses the BUY_ITEM_X_CNT_Y text and asks for no new shop
		// list.
		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BUY_ITEM_X_CNT_Y), item_name, item_cnt), -40f);
	}

	// 역장 상점 목록 응답
	private void Rhonorshoplist(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		List<object> items = dic.Get<List<object>>("items");
		App.sm.PeekComp<ScHonorShop>().UpdateScrollList(items);
	}

	// 상점 구매 응답
	private void Rbuyhonorshopitem(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		// bought item count update
		App.sm.PeekComp<ScHonorShop>().UpdateCount();

		// item_type is replaced by a display name. For "card" this is the card name looked up from
		// card_id; for anything else it is the item locale.
		string item_type = dic.Get<string>("item_type");
		int item_cnt = dic.Get<int>("item_cnt");

		if (item_type == "card")
		{
			int cardid = dic.Get<int>("card_id");
			// A negative card_id ends the handler before the limit list is updated and before any
			// confirm is shown.
			if (cardid < 0)
			{
				return;
			}

			item_type = App.fn.GetCardName(cardid);
		}
		else
		{
			item_type = App.fn.GetItemLocale(item_type);
		}

		// Purchase limits are refreshed on the honor shop screen before the confirm shows the name
		// and count.
		List<object> limits = dic.Get<List<object>>("limit");
		App.sm.PeekComp<ScHonorShop>().UpdateItmLimit(limits);

		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 149), item_type, item_cnt), -40f);
	}

	// 에너지가 있을 경우 응답
	private void Renergy(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		List<object> energy = dic.Get<List<object>>("energy");
		
		// The energy list is [count, time], with time read as uint, and both are stored together.
		int count = energy.Get<int>(0);
		uint time = energy.Get<uint>(1);
		
		App.my.energy_info.SetEnergy(count, time);
		App.my.InvalidateInfoPanel();
	}

	// 스타 구입 응답
	private void Rbuyshopcash(Dictionary<string, object> dic)
	{
		// This handler checks res itself instead of calling CheckError. Every failure goes to the
		// cash panel's confirm with the code, for example "Rbuyshopcash : res : -5".
		int res = dic.Get<int>("res");

		if (res == 0)
		{
			Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

			App.my.SetWallet(wallet);
			App.my.InvalidateInfoPanel();

			App.fn.ConfirmForPnlCash(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHARGE_COMPLETE));
		}
		else
		{
			App.fn.ConfirmForPnlCash("Rbuyshopcash : res : " + res);
		}
	}

	// 카드보유 개수 상점 구매 응답
	private void Rbuyshopitemcardnum(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		// The whole reply is passed to the main slide's management panel, which does the parsing.
		App.sm.PeekComp<ScMainSlide>().pnl_main_management.RBuyCardNumItem(dic);
	}

	// 카드 개수 확장 구매 응답
	private void RupgradeStorage(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		// As with the card count purchase, the storage upgrade reply is parsed by the management
		// panel.
		App.sm.PeekComp<ScMainSlide>().pnl_main_management.RUpgradeStorage(dic);
	}
	
	// 유저 토큰과 장치 ID 삭제
	private void Rdeletepushid(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		// After the push id is deleted, the pnl_md5_check screen is pushed.
		App.sm.PushCom<ScMD5>("pnl_md5_check");
	}

	// 롤링 패킷 수신
	private void Rrollingnotice(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		// The notice dictionary is queued as is on the rolling notice manager.
		GoRollingNoticeManager.Inst.Insert_Msg(dic);
	}

	/// <summary>
	/// Resyncs the outgoing sequence counters with the last sequence the server received. Both
	/// counters move to last_seq + 1 in either branch; only the dialog differs. For example,
	/// last_seq 41 with send_seq 43 sets both to 42 and shows the updater's confirm dialog, while
	/// last_seq equal to send_seq shows its select dialog.
	/// </summary>
	private void Rlast_packet_seq(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		int seq = dic.Get<int>("last_seq");
		if (seq != send_seq)
		{
			send_seq = seq+1;
			send_queue_seq = seq+1;
			App.pc.GetComponent<GoHttpUpdater>().ShowConfirmDlg();
		}
		else {
			send_seq = seq+1;
			send_queue_seq = seq+1;
			App.pc.GetComponent<GoHttpUpdater>().ShowSelectDlg();
		}
	}

	// 악마 진화
	private void RdevilUpgrade(Dictionary<string, object> dic)
	{
		// Unlike most handlers here, this one passes GetOut to CheckError.
		if (CheckError(dic, GetOut) != 0)
		{
			return ;
		}

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
		
		// The upgraded card is built from reward.card and added before the offered cards are
		// removed.
		List<object> cdat = reward.Get<List<object>>("card");
		Card card = App.fn.GetCard(cdat);
		App.my.AddCard(card, false);

		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		List<object> offercarduids = dic.Get<List<object>>("offercarduids");
		// foreach casts each element to int, so offercarduids must hold int values. Each matching
		// card is removed from the card list.
		foreach (int offercarduid in offercarduids)
		{
			App.my.cardlist.Remove(App.my.cardlist.Find(c => (c.carduid == offercarduid)));
		}

		// The upgrade UI is reset and the new card selected before the movie starts, so the slot
		// already shows the result.
		App.um.RemoveBaseCard();
		App.um.InitData();
		App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.UPGRADE);
		App.um.SetSelectedSlotCard(card);
		
		ScDevilWork pnl = App.sm.PeekComp<ScDevilWork>();
		if (pnl != null)
			pnl.grp_upgrade.InvalidateSlot();
		
		// The result screen is pushed only after the upgrade movie ends, and it carries the card
		// and the isCardUpgrade flag.
		App.movie.PlayExternal(Def.MOVIE.upgrade, () =>
		                {
			Dictionary<string, object> data = new Dictionary<string, object>()
			{
				{"card", card},
				{"isCardUpgrade", true}
			};
			App.sm.PushCom<ScCardGetResult1>("pnl_card_get_result", data);
		}, true);
	}

	// 하급 조합
	private void Rprecardfusion(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		List<object> card_dat = dic.Get<List<object>>("result");
		
		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();
		
		// The resulting card is not added to the card list here. It is only handed to the result
		// screen once the master_7 movie ends.
		Card card = App.fn.GetCard(card_dat);

		App.movie.PlayExternal(Def.MOVIE.master_7, () => {
				App.sm.PushCom<ScPreFusionResult>("pnl_combined_system_result", new Dictionary<string, object>()
				                                  { {"result", card} });
		}, true);
	}

	// 상급 조합
	private void Rcardfusion(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		List<object> card_dat = dic.Get<List<object>>("result");
		List<object> offers = dic.Get<List<object>>("offers");

		// As in RdevilUpgrade, offers must hold int uids. The offered cards are removed before the
		// result card is added.
		foreach (int offercarduid in offers)
		{
			App.my.cardlist.Remove(App.my.cardlist.Find(c => (c.carduid == offercarduid)));
		}

		Card card = App.fn.GetCard(card_dat);
		App.my.AddCard(card, false);

		// Pops both the top modal and the top screen, then resets the fusion data and the upgrade
		// sub state.
		App.mdm.Pop();
		App.sm.Pop();
		App.um.InitFusionData();
		App.um.sub_stat = Def.UPGRADESTAT.NORMAL;
		
		App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.FUSION_UPGRADE, -1, 1, false);
	}

	// 악세사리 착용
	private void Ritemequip(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		// ScPnlOwnCardList must be on top, because it applies the equip from the reply.
		App.sm.PeekComp<ScPnlOwnCardList>().ItemEquip(dic);
	}

	// 악세사리 탈거
	private void Ritemcancel(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		// DlgCardDetail must be on top of the modal stack for the item removal to apply.
		App.mdm.PeekComp<DlgCardDetail>().ItemDelete(dic);
	}

	// 회원탈퇴
	private void Rwithdraw(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		// Closes the network and returns to the title before clearing the logged_in flag.
		App.lp.CloseNet();
		App.lp.GotoTitle();
		NortatorContainer.logged_in = false;
	}

	// 탐색 카드보기
	private void RexploreCardpreview(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}
		
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		List<object> codes = dic.Get<List<object>>("type_lst");
		List<object> id_lst = dic.Get<List<object>>("typeid_lst");

		App.my.SetWallet(wallet);

		// Unlike most handlers, this one checks the dungeon screen for null, so a reply that
		// arrives off that screen only updates the wallet.
		ScDungeon pnl_dungeon = App.sm.PeekComp<ScDungeon>();
		if (pnl_dungeon != null)
		{
			pnl_dungeon.UseCardViewItem(codes, id_lst);
		}
	}

	private void Rservertime(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		uint serverTime = dic.Get<uint>("server_time");
		uint timezone = dic.Get<uint>("timezone");

		// The day change check runs before SyncServerTime updates the clock; a changed day flags
		// attendance to be requested.
		if(App.clock.CheckDayChanged(serverTime))
			App.clock.req_attendance = true;

		App.clock.SyncServerTime(serverTime, timezone);
	}

	/// <summary>
	/// Builds the boss raid screen context from the grb boss row, the player's my_rank row, the
	/// ranker list, the pieces and friend ranks, then pushes pnl_raid_boss.
	/// </summary>
	private void Rglobalraidinfo(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		// The state stays FIRST when grb is empty.
		var state = ScBRaidMain.RAID_STATE.FIRST;

		var b_boss = new RaidBoss();
		List<object> boss_info = dic.Get<List<object>>("grb");
		if( boss_info.Count > 0 )
		{
			int i = 0;
			int bossid = boss_info.Get<int>(i++);
			int bosslvl = boss_info.Get<int>(i++);
			long hp = boss_info.Get<long>(i++);
			long hp_total = boss_info.Get<long>(i++);
			uint killtime = boss_info.Get<uint>(i++);
			int stat = boss_info.Get<int>(i++);
			b_boss.SetRaidBossInfo(bossid, bosslvl, hp, hp_total, killtime);
			App.my.SetBossRaidState(stat);

			// When the raid state is none or the boss HP is 0, the state comes from CheckState on
			// that HP; otherwise the raid counts as in progress. For example, hp 0 always goes
			// through CheckState.
			if(App.my.IsBossRaidNone() || hp == 0)
			{
				state = b_boss.CheckState(hp);
			}
			else {
				state = ScBRaidMain.RAID_STATE.ING;
			}
		}

		List<object> my_rank = dic.Get<List<object>>("my_rank");
		// my_rank is positional: damage, current rank, previous rank, record, try count, date,
		// server time, then an int average widened to float.
		if( my_rank.Count > 0 )
		{
			int i = 0;
			long damage = my_rank.Get<long>(i++);
			int cur_rank = my_rank.Get<int>(i++);
			int prev_rank = my_rank.Get<int>(i++);
			long record = my_rank.Get<long>(i++);
			int trycnt = my_rank.Get<int>(i++);
			int date = my_rank.Get<int>(i++);
			uint serverTime = my_rank.Get<uint>(i++);
			float avg = (float)my_rank.Get<int>(i++);

			App.my.user_info.Set_raid_record(record);
			App.my.raid_info.Init(damage, cur_rank, prev_rank, record, trycnt, date, serverTime, avg);
		}

		List<object> rankers = dic.Get<List<object>>("ranker_list");
		List<ScBRaidMain.RaidRankerInfo> ranker_info = new List<ScBRaidMain.RaidRankerInfo>();
		// Each ranker row holds user id, name, level, party leader, party rank, damage, try count
		// and VIP flag at positions 0 to 7.
		if( rankers.Count > 0 )
		{
			for(int i = 0; i < rankers.Count; i++)
			{
				List<object> ranker = rankers.Get<List<object>>(i);
				
				ScBRaidMain.RaidRankerInfo r_info;
				r_info = new ScBRaidMain.RaidRankerInfo();
				r_info._user_id = ranker.Get<int>(0);
				r_info._name = ranker.Get<string>(1);
				r_info._level = ranker.Get<int>(2);
				r_info._party_leader = ranker.Get<int>(3);
				r_info._party_rank = ranker.Get<string>(4);				
				r_info._cur_damage = ranker.Get<long>(5);
				r_info._try_count = ranker.Get<int>(6);
				r_info._is_vip = ranker.Get<int>(7);
				ranker_info.Add(r_info);
			}
		}

		int remain_piece = dic.Get<int>("remain_piece");
		App.my.bonus_piece_count = remain_piece;

		List<object> items = dic.Get<List<object>>("piece");
		int next = dic.Get<int>("next");

		List<object> friend_rank = dic.Get<List<object>>("friend_rank");

		// rank_index starts at 1 here; Rglobalranker later overwrites it with the echoed index.
		Dictionary<string, object> ctx = new Dictionary<string, object >
		{
			{ "BossInfo" , b_boss },
			{ "RAIDSTATE", state },
			{ "ranker_info", ranker_info },
			{ "next", next },
			{ "rank_index", 1 },			// auto rank

			{ "friend_rank", friend_rank },
			{ "pieces", items },

		};

		App.sm.Push("pnl_raid_boss", ctx);
	}

	private void Rglobalranker(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		// The rank index comes back in echo and is stored with the new page of rankers.
		int rank_index = dic.Get<int>("echo");

		List<object> rankers = dic.Get<List<object>>("ranker_list");
		List<ScBRaidMain.RaidRankerInfo> ranker_info = new List<ScBRaidMain.RaidRankerInfo>();
		if( rankers.Count > 0 )
		{
			for(int i = 0; i < rankers.Count; i++)
			{
				List<object> ranker = rankers.Get<List<object>>(i);
				
				ScBRaidMain.RaidRankerInfo r_info;
				r_info = new ScBRaidMain.RaidRankerInfo();
				r_info._user_id = ranker.Get<int>(0);
				r_info._name = ranker.Get<string>(1);
				r_info._level = ranker.Get<int>(2);
				r_info._party_leader = ranker.Get<int>(3);
				r_info._party_rank = ranker.Get<string>(4);				
				r_info._cur_damage = ranker.Get<long>(5);
				r_info._try_count = ranker.Get<int>(6);				
				r_info._is_vip = ranker.Get<int>(7);
				ranker_info.Add(r_info);
			}
		}

		int next = dic.Get<int>("next");
		// The top screen's existing context is edited in place rather than a new screen being
		// pushed. ScBRaidMain then redraws the rank list from it.
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		ctx["ranker_info"] = ranker_info;
		ctx["next"] = next;
		ctx["rank_index"] = rank_index;
		
		App.sm.PeekComp<ScBRaidMain>().InvalidateRankList();
	}

	/// <summary>
	/// Runs a global raid fight on the client. It copies the server's party stats onto owned cards,
	/// builds one boss BattleCard from the grb row and runs the whole battle in a temporary
	/// dungeon. It then sends the computed damage and hit counts back through ReqResultGlobalRaid.
	/// </summary>
	private void Rentglobalraid(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0)
		{
			return ;
		}

		int all_hits = dic.Get<int>("hit");
		App.fm.party_bonus_cond.all_hits = all_hits;

		long last_dmg = dic.Get<long>("last_one_dmg");
		App.my.raid_info.Set_last_dmg(last_dmg);

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);

		Dictionary<string, object> win_reward = dic.Get<Dictionary<string, object>>("w_reward");
		Dictionary<string, object> lose_reward = dic.Get<Dictionary<string, object>>("l_reward");

		int fps = win_reward.Get<int>("fp");
		int coin = win_reward.Get<int>("coin");
		int exp = win_reward.Get<int>("exp");

		List<object> cards = dic.Get<List<object>>("src_party");
		List<BattleCard> attacks = new List<BattleCard>();

		// Each party row has carduid at 0 and AP, DP and HP at 3 to 5. These overwrite the owned
		// card's stats, so every carduid must exist in the card list.
		foreach (object fo in cards)
		{
			List<object> arrayA = fo as List<object>;
			int carduid = arrayA.Get<int>(0);
			int ap = arrayA.Get<int>(3);
			int dp = arrayA.Get<int>(4);
			int hp = arrayA.Get<int>(5);

			Card card = App.my.cardlist.Find(c => (c.carduid == carduid));
			card.ap = ap;
			card.dp = dp;
			card.hp = hp;
			attacks.Add(new BattleCard(card));
		}

		List<object> p1_destroys = dic.Get<List<object>>("part_d1");
		List<object> p2_destroys = dic.Get<List<object>>("part_d2");
		List<object> araid = dic.Get<List<object>>("grb");
		// Position 2 of grb is a list of boss ids. Type 2 takes the id at position 3, and every
		// other type keeps position 0. For example, ids [501, 502, 503, 504] with type 2 give boss
		// id 504.
		List<int> araid_ids = araid.Get<List<object>>(2).ConvertAll<int>(o => Convert.ToInt32(o));
		int bossid = araid_ids[0];
		var use_part_boss = false;
		var use_leg_part = false;
		var araid_type = araid.Get<int>(1);
		if( araid_type == 2 )
			use_part_boss = true;
		else if( araid_type == 3 )
			use_leg_part = true;
		
		if(use_part_boss)
			bossid = araid_ids[3];
		else if(use_leg_part)
			bossid = araid_ids[0];

		List<object> beams = araid;
		// The boss card reads AP and DP from positions 3 and 4, HP from 5, three act values from 7
		// to 9 and four skill act values from 10 to 13. Its hp is then replaced by position 6.
		BattleCard card_boss = new BattleCard(new Card(beams.Get<int>(0)
		                          ,bossid// id
		                          , 0
		                          , beams.Get<int>(3) //ap
		                          , beams.Get<int>(4) //dp
		                          , beams.Get<long>(5) //hp
		                          , new int[] { beams.Get<int>(7), beams.Get<int>(8), beams.Get<int>(9) } //act
		                          , new int[] { beams.Get<int>(10), beams.Get<int>(11), beams.Get<int>(12), beams.Get<int>(13) } //sklact
		                          , Def.CARD_STATE.NORMAL
		                          , Def.POWER.S
		                          ));
		card_boss.level = 1;
		card_boss.hp = beams.Get<long>(6);

		List<BattleCard> defenses = new List<BattleCard>() { card_boss };

		DUNGEON.Dungeon tmp_dungeon = new DUNGEON.Dungeon();

		// All reward amounts come from w_reward; lose_reward only decides whether the lose reward
		// fields are filled.
		StepReward reward = new StepReward();
		reward.goods.fp = fps;
		reward.goods.coin = coin;
		reward.goods.exp = exp;
		reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE;
		reward.brt = Def.BATTLE_TYPE.B_RAID;
		if (lose_reward != null)
		{
			reward.lose_reward.exp = exp;
			reward.lose_reward.coin = coin;
			reward.lose_reward.fp = fps;
		}

		tmp_dungeon.step_reward = reward;

		// The temporary dungeon becomes App.my.dungeon before the battle, so the later reads of
		// App.my.dungeon.battle_logic see this fight. The random seed is reset from the time.
		App.my.dungeon = tmp_dungeon;
		App.rand.ResetSeed_Time();

		// The defending side is the boss alone, with no title, an empty guild bonus and no guild
		// name.
		BattleLogic.BATTLE_USER_INFO atk_info;
		atk_info.cards = attacks;
		atk_info.title_id = App.my.user_info.Get_Title();
		atk_info.guild_bonus = App.gm.GetGuildBonus(true);
		atk_info.guild_name = App.gm.m_GuildInfo.guildName;

		BattleLogic.BATTLE_USER_INFO def_info;
		def_info.cards = defenses;
		def_info.title_id = 0;
		def_info.guild_bonus = new Dictionary<int, int>();
		def_info.guild_name = string.Empty;

		tmp_dungeon.battle_logic.InitBattle(atk_info, def_info, false, true, false);
		tmp_dungeon.battle_logic.raid_boss_ids = araid_ids;

		// Part destruction lists apply only when the raid type is neither 2 nor 3.
		if (use_part_boss == false && use_leg_part == false)
		{
			// 파츠 부수기
			tmp_dungeon.battle_logic.Check_Part_Destroy( p1_destroys, p2_destroys );
		}
		
		tmp_dungeon.battle_logic.StepAll();

		BattleCard boss_card = App.my.dungeon.battle_logic.EnemyCards[0];
		long total_dmg = App.my.dungeon.battle_logic.GetTotalDamge();
		List<long> boss_info = new List<long>()
		{
			boss_card.carduid,
			total_dmg
		};
		// The hit total sent is the server's prior total plus this battle's hits, for example 120
		// + 15 = 135.
		int hit_cnt = App.my.dungeon.battle_logic.GetHitCount();
		int temp_all_hit_cnt = all_hits + hit_cnt;

		List<object> param_data = new List<object>()
		{
			total_dmg,												// 여기서 계산한 데미지
			temp_all_hit_cnt,										// 임시 전체 히트수
		};

		App.lp.ReqResultGlobalRaid(boss_info, hit_cnt, param_data, temp_all_hit_cnt);
	}
}
