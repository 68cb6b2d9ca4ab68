/*
 * Handles server responses for one partial class that derives from HttpCaller; each handler takes
 * the decoded response dictionary. Each handler first calls CheckError and stops unless the result
 * is Def.ERROR_NONE. It then reads typed fields with dic.Get and writes them into shared client
 * state reached through App. It then refreshes whichever screen component PeekComp currently
 * returns, usually skipping the UI work when that component is null. The areas covered are raid
 * results, friend rankings, hearts and invites, party slots, achievements, mail, card storage and
 * locks, chat setup, dark explore dispatch and crew (guild) creation, lookup and joining.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class NorroviaProtocol : HttpCaller
{
		
		//레이드
		private void Rresultglobalraid(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

		// Achievement progress for entering a raid is recorded from the state App.my reports
		// before any result field is parsed. ING and SPECIAL each count one entry toward their own
		// achievement type, and any other state counts nothing.
		Def.BOSS_RAID_STATE raid_state = App.my.GetBossRaidState();
		if (raid_state == Def.BOSS_RAID_STATE.ING) {
				App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.BOSS_RAID_ENTER, -1, 1, false);
		}
		if (raid_state == Def.BOSS_RAID_STATE.SPECIAL) {
				App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.STRONG_BOSS_RAID_ENTER, -1, 1, false);
		}

				List<object> echo = dic.Get <List<object>> ("echo");

				// echo is expected to hold the total damage at index 0 and the server hit count at
				// index 1. Convert.ToInt64 accepts any boxed numeric type, but the (int) cast on
				// index 1 is a direct unbox, so that element must be a boxed int.
				long total_damage = Convert.ToInt64 (echo [0]);
				int all_hits = (int)echo [1];
				int hit = 0;
				// hit is the server count minus the hits the local battle logic recorded. For
				// example, all_hits 10 with GetHitCount 7 gives 3. When all_hits is 0 the
				// subtraction is skipped and hit stays 0.
				if (all_hits != 0) {
						hit = all_hits - App.my.dungeon.battle_logic.GetHitCount ();

				}

				// The wallet is optional in this response, so it is applied only when present.
				Dictionary<string,object> wallet = dic.Get<Dictionary<string,object>> ("wallet");
				if (wallet != null) {

						App.my.SetWallet (wallet);

				}

				bool levelup = dic.Get<bool> ("levelup");

				int piece = dic.Get<int> ("complete_piece");
				int piece_id = dic.Get<int> ("piece_id");
				int reward_value = dic.Get<int> ("event_reward");

				// Any outcome other than BATTLE_WINNER.ENEMY counts as a win, so a draw or unset
				// winner also yields true.
				bool is_win = ((App.my.dungeon.battle_logic.Winner == BATTLE_WINNER.ENEMY) ? false : true);

				// ***********　敵全滅か判定のため必要

				App.my.dungeon.is_levelup = levelup;
				Dictionary<string, object> data;
				// The result panel receives everything through this dictionary. Its keys must
				// match what the panel reads.
				data = new Dictionary<string, object>{
						{ "battle_mode", Def.BATTLE_MODE.BATTLE },
						{ "dungeon_id", 5 },
						{ "hit", hit },
						{ "all_hits", all_hits },						
						{ "total_damage", total_damage },
						{ "piece_id", piece_id },
						{ "event_raid_reward", reward_value },
						{ "complete_piece", piece },						
						{ "is_win", is_win },
				};
				App.sm.Push ("pnl_battle_raid_boss_big",data);

				App.my.InvalidateInfoPanel ();
		}
		
		/// <summary>
		/// Receives the friend rating list, heart and invite counts, cooldowns, the invite reward
		/// list and the season end time. The counters are always written to App.my.facebook_info,
		/// with both int cooldowns cast to uint. The ranking list, reward list and gift_cnt are
		/// applied only while an ScFacebook component is found. OnFriendRankTab runs before
		/// Invalidate so the redraw reflects the friend-rank tab.
		/// </summary>
		private void Rfriendrating(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				List<object> list = dic.Get<List<object>> ("userratinglist");
				int hcooltime = dic.Get<int> ("heartcooltime");
				int icooltime = dic.Get<int> ("invitecooltime");
				int hcnt = dic.Get<int>("heartcnt");
				int totalicnt = dic.Get<int> ("totalinvitecnt");
				List<object> rewordlist = dic.Get<List<object>> ("invitereward");
				uint seasonovertime = dic.Get<uint> ("seasonovertime");

				uint invitetime = dic.Get<uint> ("invite_time");

				App.my.facebook_info.InitInfo (hcnt, (uint)hcooltime, totalicnt, (uint)icooltime, invitetime, seasonovertime);


		ScFacebook facebook = App.sm.PeekComp< ScFacebook >();
				if (facebook != null) {
						facebook.grp_friends_rank.UpdateFriendRank (list);
						facebook.grp_facebook_invite.UpdateRewardInfo (rewordlist);
						facebook.OnFriendRankTab ();

						// gift_cnt is updated only inside this branch, so a response arriving
						// without the screen leaves the stored count unchanged.
						App.my.com_info.gift_cnt = dic.Get<int> ("gift_cnt");
						
						facebook.Invalidate ();
				}



				
		}

		/// <summary>
		/// Stores the new total invite count, then passes the invite time and reward to the invite
		/// group when the ScFacebook screen is present.
		/// </summary>
		private void Rfacebookinvite(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				uint invite_time = dic.Get<uint> ("invite_time");
				int totalicnt = dic.Get<int> ("totalinvitecnt");
				Dictionary<string, object> reward = dic.Get<Dictionary<string, object>> ("reward");
		App.my.facebook_info.total_invite_count = totalicnt;

				ScFacebook facebook = App.sm.PeekComp< ScFacebook >();
				if (facebook != null) {

						facebook.grp_facebook_invite.UpateSendInfo(invite_time, reward);

						facebook.Invalidate ();
				}
		}

		/// <summary>
		/// Applies a heart-send result: wallet and remaining heart count are saved, then every
		/// listed user's cooldown row is updated and a success message is shown. The message is
		/// formatted with the fp value from the reward. The UI part needs the ScFacebook screen;
		/// without it only the log line runs.
		/// </summary>
		private void Rfriendheart(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				List<object> list = dic.Get<List<object>> ("useruid");
				uint heart_time = dic.Get<uint> ("heart_time");
				int	heartcnt = dic.Get<int>("heartcnt");

				Dictionary<string, object> wallet = dic.Get<Dictionary<string,object>> ("wallet");
				Dictionary<string, object> rew = dic.Get<Dictionary<string,object>> ("reward");
				int recovery = rew.Get<int>("fp");

		App.my.SetWallet(wallet);
		
		App.my.facebook_info.heart_cnt = heartcnt;

				ScFacebook facebook = App.sm.PeekComp<ScFacebook>();
				if (facebook != null) {

						for (int i = 0; i < list.Count; ++i )
						{
								// Each uid is passed on as its string form. The state picks which
								// ranking group gets the new heart_time: state 0 updates
								// grp_friends_rank and TOTAL_RANKING updates grp_all_rank. Any
								// other state updates no row, but the confirm message is still
								// shown.
								int useruid = list.Get<int>(i);
								switch (facebook.facebook_state)
								{
										case 0 : facebook.grp_friends_rank.UpdateHeartCooltime(useruid.ToString(), heart_time); break;
										case Def.FACEBOOK_UI_STATE.TOTAL_RANKING : facebook.grp_all_rank.UpdateHeartCooltime(useruid.ToString(), heart_time); break;
								}
						}

						

						App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_SEND_HEART_SUCCESS),recovery), -40);
						facebook.Invalidate ();
				}
				else{
					DebugEmptyLogger.Log("Scfacebook is null");
				}
				

				
		}
		
		/// <summary>
		/// The ranking source depends on App.conf.country_code. English, Japan and Taiwan store the
		/// rank through Set_record_rank and pass it to the ScFacebook all-rank list. Korean stores
		/// it in kakao_info.mykko and calls the ScKakaoTalk list without a rank. Any other country
		/// code leaves both untouched.
		/// </summary>
		private void RdarknessRanker(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				if ( App.conf.country_code == Conf.LOCALE_COUNTRY.English || App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
				{
					int next = dic.Get<int> ("next");
					int record_rank = dic.Get<int> ("mydarknessrank");

					List<object> list = dic.Get<List<object>> ("ranker");

		App.my.user_info.Set_record_rank (record_rank);
					ScFacebook facebook = App.sm.PeekComp<ScFacebook>();
					if (facebook != null) {
						// A nonzero next becomes true, which tells UpdateRankList more pages
						// follow. For example, next 0 gives false.
						facebook.grp_all_rank.UpdateRankList (list, (next != 0 ? true : false), record_rank);
					}
				}
				else if( App.conf.country_code == Conf.LOCALE_COUNTRY.Korean )
				{
					int next = dic.Get<int> ("next");
					int record_rank = dic.Get<int> ("mydarknessrank");

					List<object> list = dic.Get<List<object>> ("ranker");

					App.my.kakao_info.mykko.rank = record_rank;
					
					ScKakaoTalk kakao = App.sm.PeekComp<ScKakaoTalk>();
					if (kakao != null) {
						kakao.grp_all_rank.UpdateRankList (list, (next != 0 ? true : false) );
					}

				}
		}

		/// <summary>
		/// Fills App.my.kakao_info from the rating response and passes the stored dungeon record
		/// along. flag_heart of exactly 1 becomes the giftable flag, and any other value gives
		/// false. The ScKakaoTalk groups are then refreshed from the same response when that screen
		/// is present.
		/// </summary>
		private void Rkakaofriendrating(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				List<object> list = dic.Get<List<object>> ("userratinglist");
				List<object> inviteinfo = dic.Get<List<object>> ("invitelist");
				int	hcooltime = dic.Get<int> ("heartcooltime");
				int icooltime = dic.Get<int> ("invitecooltime");
				int hcnt = dic.Get<int>("heartcnt");
				int icnt = dic.Get<int>("invitecnt");
				int totalcnt = dic.Get<int>("totalinvitecnt");
				int flag_h = dic.Get<int>("flag_heart");
				List<object> rewordlist = dic.Get<List<object>> ("invitereward");
				uint season_over_time = dic.Get<uint>("seasonovertime");

				// The heart and invite cooldowns arrive as int and are cast to uint here, before
				// InitInfo stores them.
				App.my.kakao_info.InitInfo((uint)hcooltime, (uint)icooltime, hcnt, totalcnt, icnt, season_over_time, flag_h == 1, App.my.user_info.Get_dungeon_record());
				
				ScKakaoTalk kakao = App.sm.PeekComp< ScKakaoTalk >();
				if (kakao != null) {
						kakao.grp_friends_rank.UpdateFriendRank (list);
				// The allow-gift setting is taken from kakao_info after InitInfo, so it reflects
				// the flag_heart value just stored.
				kakao.grp_friends_rank.SetMyAllowGift(App.my.kakao_info.mykko.is_giftable);

		kakao.grp_kakao_invite.UpdateInviteList_From_Server(inviteinfo);
				kakao.grp_kakao_invite.UpdateRewardInfo (rewordlist);
						kakao.OnFriendRankTab ();
		
				// As in Rfriendrating, gift_cnt is only written while the screen is present.
				App.my.com_info.gift_cnt = dic.Get<int> ("gift_cnt");

						
						kakao.Invalidate ();
				}
				
		}

		/// <summary>
		/// useruid and heart_time are parallel lists: entry i of one pairs with entry i of the
		/// other. heart_time must therefore have at least as many entries as useruid. The
		/// heart-send count is stored whether or not the screen is open.
		/// </summary>
		private void Rkakaoheart(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				List<object> list = dic.Get<List<object>> ("useruid");
				List<object> heart_time_list = dic.Get<List<object>> ("heart_time");
				int	heartcnt = dic.Get<int>("heartcnt");

		App.my.kakao_info.heart_send_cnt = heartcnt;
				
				ScKakaoTalk kakao = App.sm.PeekComp<ScKakaoTalk>();
				if (kakao != null) {

						for( int i = 0; i < list.Count; ++i )
						{
								int useruid = list.Get<int>(i);
								uint heart_time = heart_time_list.Get<uint>(i);

								kakao.grp_friends_rank.UpdateHeartCooltime(System.Convert.ToInt32(useruid), heart_time);
						}

				// After every cooldown is set, the whole uid list is passed to SendKakaoList
				// before the redraw.
				kakao.grp_friends_rank.SendKakaoList(list);
						kakao.Invalidate ();
				}
				


				
		}

		/// <summary>
		/// Records the invite count, then marks the invited id as sent with its time and reward.
		/// invite_time is read as int and cast to uint for UpateSendInfo.
		/// </summary>
		private void Rkakaoinvite(Dictionary<string, object> dic)
		{
		DebugEmptyLogger.Log ("Rkakaoinvite   is call+++++++++++++++   ");
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				string kakaoid = dic.Get<string> ("kakaoid");
				int invite_time = dic.Get<int> ("invite_time");
				int invitecnt = dic.Get<int> ("invitecnt");
				Dictionary<string, object> reward = dic.Get<Dictionary<string, object>> ("reward");
		
		App.my.kakao_info.invite_send_cnt = invitecnt;

				ScKakaoTalk kakao = App.sm.PeekComp<ScKakaoTalk>();
				if (kakao != null) {
						kakao.grp_kakao_invite.UpateSendInfo(kakaoid, (uint)invite_time, reward);

						kakao.Invalidate ();
				}
				
		}

		/// <summary>
		/// Same flow as Rkakaoinvite, but calls the UpateSendInfo overload without a reward and
		/// changes no counter in kakao_info.
		/// </summary>
		private void Rkakaoinvitedeny(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				string kakaoid = dic.Get<string> ("kakaoid");
				int invite_time = dic.Get<int> ("invite_time");

				ScKakaoTalk kakao = App.sm.PeekComp<ScKakaoTalk>();
				if (kakao != null) {
			kakao.grp_kakao_invite.UpateSendInfo(kakaoid, (uint)invite_time);

						kakao.Invalidate ();
				}
				
		}

		private void Rsetheartflag(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

		// The flag is toggled locally rather than read from the response, so each successful
		// response flips it once. Two successes in a row return it to its first value.
		App.my.kakao_info.mykko.is_giftable = !App.my.kakao_info.mykko.is_giftable;

				ScKakaoTalk kakao = App.sm.PeekComp<ScKakaoTalk>();
				if (kakao != null) {
			kakao.grp_friends_rank.SetMyAllowGift(App.my.kakao_info.mykko.is_giftable);
					kakao.grp_friends_rank.UpdateMyInfo_item();
		}
		
				
		}
		
		/// <summary>
		/// Builds one Card from the response and shows it in dlg_card_detail. The absorb level
		/// comes from the ScUserInfo component on App.sm.
		/// </summary>
		private void Ruserselectpartyinfo(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				List<object> cardlist = dic.Get<List<object>> ("cardlist");

				Card card = App.fn.GetCard (cardlist);
				int abs_level = App.sm.PeekComp<ScUserInfo> ().GetUserLevel ();
				
				Dictionary<string, object> data;
				data = new Dictionary<string, object>{
						{ "card", card },
						{ "absorb_level", abs_level },						
				};

				App.mdm.Push ("dlg_card_detail", data);
		}

		/// <summary>
		/// push is stored in PlayerPrefs, and echo is cast to Def.PUSH_TYPE for the in-memory push
		/// setting. The option screen is refreshed only if present, through the null-conditional
		/// call.
		/// </summary>
		private void Rsetpush(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				int push = dic.Get<int> ("push");
				int echo = dic.Get<int> ("echo");

				PreviewLabs.PlayerPrefs.SetInt ("push", push);

				App.my.push_info.push_type = (Def.PUSH_TYPE)echo;

				App.sm.PeekComp<ScOption> ()?.UpdatePushState ();

				// Flush writes the value set above out to storage. Without it, the stored push
				// setting stays only in memory.
				PreviewLabs.PlayerPrefs.Flush ();
		}
		
		/// <summary>
		/// The wallet from the purchase is always applied. The info panel refresh and the unlocking
		/// of the bought slot happen only while ScEditParty is open.
		/// </summary>
		private void Rbuyshopitempartyslot(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				
				Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>> ("wallet");
				int itemid         = dic.Get<int> ("itemid");

				App.my.SetWallet(wallet);


				ScEditParty edit = App.sm.PeekComp< ScEditParty >();

				if (edit != null) {

						App.my.InvalidateInfoPanel ();
						edit.OpenSlot(itemid);
				}
		}
		
		//行軍選択
		private void Rselectparty(Dictionary<string, object> dic)
		{

				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				// With ScEditParty open, the slot and echo flag go to SaveSlotIndex and nothing
				// else changes here. Otherwise a confirm is shown, the selected deck is set, and
				// the party rank string is recomputed after that assignment. The main slide's
				// count is then updated if that screen exists.
				int party_slot = dic.Get<int> ("partyslot");
				bool echo	=		dic.Get<bool> ("echo");

				ScEditParty edit = App.sm.PeekComp< ScEditParty >();
				if (edit != null) {
						edit.SaveSlotIndex(party_slot, echo);
				} else {

						App.mdm.Confirm ( App.db.GetLocale (LOCALE_DB.UI_LOCALE.CHANGE_MAIN_SLOT), -40f );
						App.my.deck_info.select_deck = party_slot; // PRT = 0 ~ 

						App.my.user_info.Set_party_rank( App.my.GetPartyRank().ToString() );

						ScMainSlide slide = App.sm.PeekComp<ScMainSlide>();

						if (slide != null) {
								slide.pnl_main_management.UpdatePPCnt ();
						}
				}

				
		}
		
		private void Rtouchresult(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				// The reward dictionary is read as a single entry. Its first key names the reward
				// and its value is the amount, e.g. {"gold": 500} gives key "gold" and value 500.
				// First() throws InvalidOperationException when the dictionary is empty, so the
				// response must carry at least one entry.
				int success = dic.Get<int> ("success");

				Dictionary<string, object> reward = dic.Get<Dictionary<string, object>> ("reward");
				bool is_gift = dic.Get<bool> ("is_gift");

				string key = reward.Keys.First ();
				int value = reward.Get<int> (key);
		
				ScDungeon dungeon = App.sm.PeekComp<ScDungeon> ();
		if (dungeon != null) {

						dungeon.ShowBonusResult (success, key, value, is_gift);
				}

		}

		
		//----------------------------------------------------------------------------------------------------

		private void RreviewReward(Dictionary<string, object> dic)
		{
				// On success, the URL stored in the locale table under AOS_REVIEW_EVENT_URL is
				// opened with Application.OpenURL.
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
		
				Application.OpenURL(App.db.GetLocale (LOCALE_DB.UI_LOCALE.AOS_REVIEW_EVENT_URL));
		}

		//----------------------------------------------------------------------------------------------------
		
		private void Rcashbalance(Dictionary<string, object> dic)
		{
				// Replaces the cash value with the server balance and redraws the info panel; no
				// other wallet field changes.
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				
				int balance = dic.Get<int> ("balance");
				
				App.my.wallet_info.Set_cash(balance);
				App.my.InvalidateInfoPanel ();								
		}

		//----------------------------------------------------------------------------------------------------

		private void Rskillpreview(Dictionary<string, object> dic)
		{
				// Applies the wallet, then shows the preview for echo on one screen only. The
				// own-card list panel takes priority, and the card detail dialog is used only when
				// that panel is absent.
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				int echo = dic.Get <int> ("echo");

				Dictionary<string, object> wallet = dic.Get<Dictionary<string,object>> ("wallet");
				App.my.SetWallet (wallet);
				App.my.InvalidateInfoPanel ();

				ScPnlOwnCardList pnl = App.sm.PeekComp< ScPnlOwnCardList >();

				DlgCardDetail detail = App.mdm.PeekComp< DlgCardDetail >();

				if (pnl != null) {

						pnl.ShowSkillPreview (echo);

				} else if (detail != null) {

						detail.ShowSkillPreview (echo);
				}

		}
		
		//----------------------------------------------------------------------------------------------------
		//	実績報酬要求

		private void Rachievereward(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				
				Dictionary<string, object> data = new Dictionary<string, object> ();
				Def.ACHIEVEMENT_REWARD_TYPE reward_type = Def.ACHIEVEMENT_REWARD_TYPE.NONE;
				
				// new arrives as a list of boxed ints. Each is unboxed to int, so any element of
				// another numeric type would fail the cast.
				List<int> new_data = dic.Get<List<object>>("new").ConvertAll ((object i) => (int)i);

				List<object> card_reward = dic.Get<List<object>> ("card_reward");
				Dictionary<string, object> reward = dic.Get<Dictionary<string, object>> ("reward");
				Dictionary<string, object> title_reward = dic.Get<Dictionary<string, object>> ("title_reward");
				int echo = dic.Get<int> ("echo");
				
				// どちらか優先
				if (reward.Count != 0 || card_reward.Count != 0) {
						data = reward;
						reward_type = Def.ACHIEVEMENT_REWARD_TYPE.NORMAL;
				} else if (title_reward.Count != 0) {
						data = title_reward;
						reward_type =  Def.ACHIEVEMENT_REWARD_TYPE.TITLE;
						
						int title = title_reward.Get<int> ("title");
					
						// Only the title path adds the title to App.my before the confirm message
						// is built.
						App.my.TitleAdd (title);
				}
			
				// The list is reordered before the receipt message is shown, both on the same
				// ScAchievement component.
				App.sm.PeekComp<ScAchievement> ().ReorderAchieveList (echo, new_data);
				App.sm.PeekComp<ScAchievement> ().ReceiptConfirmMsg (data, reward_type);
		}
		
		//	称号設定
		public void RsetTitle(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
		
				// Unity names an instantiated prefab copy with a "(Clone)" suffix, so this finds
				// the live title list panel by that name.
				ScTitleList title_list = GameObject.Find ("pnl_title_list(Clone)").FGetComp< ScTitleList > ();
				title_list.ConfirmSetTitle();
		}
		
		//----------------------------------------------------------------------------------------------------
		// All mail delete
		private void Ralldeletemail(Dictionary<string, object> dic)
		{
				if (CheckError(dic) != Def.ERROR_NONE)
						return;

				// Both branches show the same message and request the mail list again. Only
				// mailtype 6 passes true as the extra ReqMailList argument.
				int mailtype = dic.Get<int> ("mailtype");

				if (mailtype == 6)	// Friend mail
				{
						App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.MSG_DELETE_ALL), -40f);
						App.lp.ReqMailList(mailtype, true);
				} else {
						App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.MSG_DELETE_ALL), -40f);
						App.lp.ReqMailList(mailtype);
				}
		}
		
		private void Rrefusefriendall(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				
				// The confirmation is shown first, then the friend mail list is requested again so
				// it reflects the rejection.
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.FRIEND_REJECT_ALL), -40f);
				App.lp.ReqFriendMailList();
		}
		
		//	カード保管庫
		private void RscanStorage(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				
				// Storage is rebuilt from scratch on every scan, so cards absent from the response
				// disappear. An empty cardlist leaves an empty storage and the panel still opens.
				App.my.card_storage = new List<Card>();
				
				List<object> cardlist = dic.Get<List<object>> ("cardlist");
				
				// The foreach casts each element to List<object>, so every entry of cardlist must
				// itself be a list that GetCard can read.
				foreach (List<object> m in cardlist) {
						Card new_card = App.fn.GetCard(m);
						App.my.card_storage.Add(new_card);
				}

				App.sm.Push ("pnl_storage");
		}
		
		//	保管庫からカードを取り出す
		private void RmoveStorage(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				int echo = dic.Get<int> ("echo");
				
				// echo selects which screen handles the move: 0 goes to the own-card list panel,
				// any other value to ScStorage.
				if( echo == 0 )
						App.sm.PeekComp<ScPnlOwnCardList>().RMoveStorage();
				else
						App.sm.PeekComp<ScStorage>().RMoveStorage();
		}

		// カードロック
		public void Rcardlock(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;
				
				// Any nonzero islock means locked. cards is unboxed to a list of int ids for
				// InvalidateCardLock.
				bool islock = dic.Get<int> ("islock") != 0;
				
				List<int> cards = dic.Get<List<object>> ("cards").ConvertAll ((object m) => (int)m);
				
				App.sm.PeekComp<ScPnlOwnCardList>().InvalidateCardLock(islock, cards);
		}
		
		//	チャットチャンネル
		private void Rchatchannel(Dictionary<string, object> dic)
		{
				if (CheckError (dic) != Def.ERROR_NONE)
						return;

				string token = dic.Get<string> ("token");
				string ip = dic.Get<string> ("ip");
				int port = dic.Get<int> ("port");

				// The chat address and token are set first, then App.cpp.Init, App.cm.init and
				// App.chm.ClearInfo run in that order.
				App.cpp.Set_ADDRESS (ip, port);
				App.cpp.Set_Token (token);
				
		App.cpp.Init ();
		App.cm.init();
				App.chm.ClearInfo ();
		}

		//--------------------------------------

		private void Rdarkexploreinfo(Dictionary<string, object> dic){

			// Passes the completion time, explore time and card id on to pnl_dark_explore without
			// changing client state.
			if (CheckError (dic) != Def.ERROR_NONE)
				return;
			
			uint complete_time = dic.Get<uint>("complete_time");
			int explore_time = dic.Get<int>("explore_time");
			int cardid = dic.Get<int>("cardid");

			Dictionary<string, object> data;
			data = new Dictionary<string, object>{
				{ "complete_time", complete_time},
				{ "explore_time",  explore_time},
				{ "cardid",        cardid}
			};
			
			App.sm.Push("pnl_dark_explore",data);

		}

		//------------------------------ 派遣開始時に呼ばれる
		private void Renterdarkexplore(Dictionary<string, object> dic){

			// The wallet is applied only when present, but the info panel is redrawn either way.
			if (CheckError (dic) != Def.ERROR_NONE)
				return;

			Dictionary<string, object> wallet = dic.Get<Dictionary<string,object>> ("wallet");
			if (wallet != null) {
				App.my.SetWallet (wallet);
			}
			App.my.InvalidateInfoPanel ();

			uint complete_time = dic.Get<uint> ("complete_time");
			int explore_time = dic.Get<int>("explore_time");
			int cardid = dic.Get<int>("cardid");


			ScDarkExplore scdarkexplore = App.sm.PeekComp<ScDarkExplore> ();
			if(scdarkexplore != null){
				// The card is found by the uid selected on the explore screen, not by cardid from
				// the response. It is then marked DARKEXPLORE before the screen stores the new
				// times with the final true argument.
				int pos = scdarkexplore.Darkexploreinfo.selectedCarduid;
				Card card = App.my.cardlist.Find((Card c) => c.carduid == pos);
				card.status = Def.CARD_STATE.DARKEXPLORE;
				scdarkexplore.SetDarkExploreInfo(complete_time, explore_time, cardid, true);
			}
			
			//Pop DlgConfirm
			App.mdm.Pop ();
		}

		//---------------------------------------- 派遣中止の時に呼ばれる

		private void Rcanceldarkexplore(Dictionary<string, object> dic){

			if (CheckError (dic) != Def.ERROR_NONE)
				return;

			// Finds the owned card by the carduid in the response and returns it to NORMAL. The
			// explore screen is cleared only if it is open.
			int carduid = dic.Get<int>("carduid");
			
			Card card = App.my.cardlist.Find((Card c) => c.carduid == carduid);
			card.status = Def.CARD_STATE.NORMAL;

			ScDarkExplore scdarkexplore = App.sm.PeekComp<ScDarkExplore> ();
			if (scdarkexplore != null) {
				scdarkexplore.ClearScreen();
			}


		}
		//------------------ 派遣所一覧で派遣所内のアイテムの回収ボタンを押した時に呼ばれる

		private void Rlistdarkexplore(Dictionary<string, object> dic){
			// Applies the wallet when present, always redraws the info panel, and hands rewardlist
			// to the explore screen's CompleteDarkExplore when it is open.
			if (CheckError (dic) != Def.ERROR_NONE)
				return;

			Dictionary<string, object> wallet = dic.Get<Dictionary<string,object>> ("wallet");
			if (wallet != null) {
				App.my.SetWallet (wallet);
			}
			App.my.InvalidateInfoPanel ();

			List<object> rewardlist = dic.Get<List<object>> ("rewardlist");

			ScDarkExplore scdarkexplore = App.sm.PeekComp<ScDarkExplore> ();
			if (scdarkexplore != null) {
				scdarkexplore.CompleteDarkExplore(rewardlist);
			}



		}

		//派遣終了！

		private void Rcompletedarkexplore(Dictionary<string, object> dic){
			if (CheckError (dic) != Def.ERROR_NONE)
				return;

			// The achievement is counted before the card lookup, so it is recorded for every
			// successful completion response.
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.DARKEXPLORE, -1, 1, false);

			int _carduid = dic.Get<int>("carduid");

			Card card = App.my.cardlist.Find((Card o) => o.carduid == _carduid);
			card.status = Def.CARD_STATE.NORMAL;

			//DlgConfirm & DarkExploreSelect
			App.mdm.PopAll ();
			//Message Leftover Dialog
			ScDarkExplore scdarkexplore = App.sm.PeekComp<ScDarkExplore> ();
			if (scdarkexplore != null) {
				// The reward count is read before ClearScreen is called on the same screen.
				if(scdarkexplore.Darkexploreinfo.reward_list.Count>0)
					App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT), -40);
				scdarkexplore.ClearScreen();
			}
		}

		//--------------------------------------------　以下はギルド　ここから-------------------------------------------

		private void Rcrewcreate(Dictionary<string, object> dic) {
			if (CheckError (dic) != Def.ERROR_NONE)
				return;

			Dictionary<string, object> wallet = dic.Get<Dictionary<string,object>> ("wallet");

			// Everything after the error check depends on the wallet being present. If it is null,
			// the guild uid is not stored and no dialog is popped or shown.
			if (wallet != null) {
				App.my.SetWallet (wallet);
				App.my.InvalidateInfoPanel ();

				int crewUId = dic.Get<int> ("crewuid");
				GuildManager.instance.m_GuildInfo.guildUid = crewUId;

				// Only the uid comes from the response. The name in the message is the guildName
				// already held in m_GuildInfo.
				string message = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_CREATE),GuildManager.instance.m_GuildInfo.guildName );

				// The current dialog is popped before the confirmation is pushed.
				App.mdm.Pop();
				App.mdm.Confirm (message, -40f );
			}
		}

		/// <summary>
		/// Loads the player's crew: active bonuses, disused bonuses, last week's point count and
		/// the crew summary, then opens the guild panel. The active bonuses are written through
		/// App.gm, while the summary goes through GuildManager.instance.
		/// </summary>
		private void Rcrewexplore(Dictionary<string, object> dic)
		{
			if (CheckError(dic) != Def.ERROR_NONE) 
				return;
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.CREW_JOIN, -1, 1, true);
			List<object> crew_bonus = dic.Get<List<object>>("crew_bonus");
			if (crew_bonus != null) {
				// Each crew_bonus entry is a two-element list of skill id and bonus.
				// Dictionary.Add throws ArgumentException if the same skill id appears twice.
				Dictionary<int,int> crewBonus = new Dictionary<int, int> ();
				foreach (List<object> obj in crew_bonus) {
					int skillId = obj.Get<int>(0);
					int bonus = obj.Get<int>(1);
				crewBonus.Add (skillId, bonus);
				}
				App.gm.m_GuildInfo.guildBonus = crewBonus;
			}
			List<object> disuse_crew_bonus = dic.Get<List<object>> ("disuse_crew_bonus");
			App.gm.SetMyDisuseBonus (disuse_crew_bonus);

			//前回のクルーポイント
			App.my.crew_division_point = dic.Get<int>("lastweek_count");

			List<object> crewinfo = dic.Get<List<object>> ("crewinfo");
			if (crewinfo != null) {
				// crewinfo is positional: the post-increment walks indices 0 to 13 in this order,
				// from guildUid at 0 to weekRank at 13. Every field must be read in sequence,
				// including ones not passed to SetInfo, or later fields shift, e.g. DivisionRank
				// must stay at index 8.
				int crewinfoid = 0;
				string guildUid = crewinfo.Get<string>(crewinfoid++);
				int icon        = crewinfo.Get<int>(crewinfoid++);
				string guildName = crewinfo.Get<string>(crewinfoid++);
				string guildText = crewinfo.Get<string>(crewinfoid++);
				int joinState   = crewinfo.Get<int> (crewinfoid++);//加入の状態

				int nowMemberNum = crewinfo.Get<int> (crewinfoid++);
				int maxMemberNum = crewinfo.Get<int>(crewinfoid++);
				int Division     = crewinfo.Get<int>(crewinfoid++);
				int DivisionRank = crewinfo.Get<int> (crewinfoid++);

				int teamPlay = crewinfo.Get<int> (crewinfoid++);
				long totalPoint = crewinfo.Get<long> (crewinfoid++);
				long totalRank = crewinfo.Get<long> (crewinfoid++);
				long weekPoint = crewinfo.Get<long> (crewinfoid++);
				long weekRank = crewinfo.Get<long> (crewinfoid++);
				DebugEmptyLogger.Log(guildUid);
				Def.GUILD_SIMBOL gSimbol = Def.GUILD_SIMBOL.NONE;

				// The raw icon number is mapped to a Def.GUILD_SIMBOL by CheckSimbol. The NONE
				// assignment above is replaced by this result.
				gSimbol = GuildManager.instance.CheckSimbol(icon);

				GuildManager.instance.m_GuildInfo.SetInfo( guildUid	
				                                          ,guildName
				                                          ,guildText
				                                          ,gSimbol
				                                          ,nowMemberNum
				                                          ,maxMemberNum
				                                          ,teamPlay
				                                          ,weekRank
				                                          ,weekPoint
				                                          ,totalRank
				                                          ,totalPoint
				                                          ,DivisionRank
				                                        ,Division);

				// From the main slide the guild panel is pushed on top. From any other screen the
				// stack is popped back to pnl_guild instead.
				ScMainSlide ms = App.sm.PeekComp<ScMainSlide>();
				if(ms != null)
					App.sm.Push("pnl_guild");
				else
					App.sm.PopUntil("pnl_guild");

			}
		}

		private void Rcrewlist(Dictionary<string, object> dic) {
			if (CheckError(dic) != Def.ERROR_NONE)
				return;
			// A null list is skipped. Otherwise the entries are appended to the ScGuildSearch
			// screen, whose lookup is not null-checked here.
			List<object> crew_list = dic.Get<List<object>> ("list");
			if( crew_list != null)
			{
				ScGuildSearch sc_list = App.sm.PeekComp<ScGuildSearch> ();
				sc_list.AddItemList(crew_list);
			}
		}
		
		private void Rcrewsearch(Dictionary<string, object> dic) {

			if (CheckError(dic) != Def.ERROR_NONE)
				return;
			// Search results go to the same AddItemList call as Rcrewlist, appending to the one
			// result list.
			List<object> crew_list = dic.Get<List<object>> ("list");

			if( crew_list != null)
			{
				ScGuildSearch sc_list = App.sm.PeekComp<ScGuildSearch> ();
				sc_list.AddItemList(crew_list);
			}

		}

		private void Rcrewjoin(Dictionary<string, object> dic) {
			if (CheckError (dic) != Def.ERROR_NONE)
				return;
			// The join dialog is popped before the application-completed message is shown.
			App.mdm.Pop();
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.APPLICATION_COMPLETED), -40f);
		}

}
