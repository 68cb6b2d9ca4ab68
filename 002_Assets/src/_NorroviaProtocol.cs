/*
 * Turns the integer "res" result code of a server response into the client's reaction: usually a
 * localized confirm message, and for some codes a change to the open screen or a follow-up
 * request. CheckError is the only method here. It reads the code, returns at once for success or
 * for codes that EntdunErr takes, and otherwise picks one reaction in a single large switch. A
 * caller-supplied callback is attached only to the confirm dialogs of a small set of codes. The
 * same code is returned in every case, so callers can branch on it after any dialog has been
 * queued.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class NorroviaProtocol : HttpCaller
{
	/// <summary>
	/// Returns the "res" value of dic unchanged, whatever reaction is chosen, so a caller can test
	/// for 0 to tell success from failure. Side effects go through App.mdm (dialogs), App.sm (the
	/// screen stack), App.lp and this class's own request methods. The optional fun is attached to
	/// the confirm dialog only for codes whose case stores that dialog in dlgConfirm. For every
	/// other code, fun is silently ignored.
	/// </summary>
	private int CheckError(Dictionary<string, object> dic, DlgComp.VoidFn fun = null)
	{
		// The whole decision rests on this one integer. No other key of dic is read, except "echo"
		// in the -2403 case.
		int num = dic.Get<int>("res");
		// Only some cases assign the dialog they create to this variable. Cases that call Confirm
		// without assigning it leave it null, and the callback step at the end then does nothing.
		DlgConfirm dlgConfirm = null;
		// Zero is the success code. Returning here means no dialog is shown and fun is never
		// attached, so a success response has no UI side effects from this method.
		if (num == 0)
		{
			return num;
		}
		// EntdunErr is consulted before the switch and can claim any nonzero code. When it returns
		// true, this method adds no dialog of its own and does not attach fun, even for codes
		// listed below.
		if (EntdunErr(num))
		{
			return num;
		}
		// Most cases show exactly one confirm built from a locale entry. Several codes share a
		// message, so changing one locale key affects every code mapped to it. Any code without a
		// case falls to the default branch, so an unmapped negative or positive value still
		// produces a dialog.
		switch (num)
		{
		case 0:
			break;
		// Both codes share the same message. The dialog is not kept, so fun is not attached for
		// either.
		case -103:
		case -101:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.INCORRECT_ID_OR_PWD));
			break;
		case -106:
			// Keeping the returned dialog is what allows fun to run after the user dismisses this
			// message. -105 and -604 below follow the same pattern.
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_REGISTED_USER));
			break;
		case -105:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -107:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.INVALID_MEMBERNO));
			break;
		case -604:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			break;
		case -302:
			break;
		case -404:
			// App.mdm.Pop() runs before the confirm, so whatever is on top of App.mdm is removed
			// first and the message takes its place. The -401 case below does the same.
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_SEND_HEART));
			break;
		case -401:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIL_TARGET_ERROR));
			break;
		case -807:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WRITE_TO_MYSELF));
			break;
		case -850:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FAILED_LOAD_FRIEND_DATA));
			break;
		case -851:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOAD_ERROR_FRIEND_DATA));
			break;
		case -809:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));
			break;
		case -810:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));
			break;
		case -808:
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FRIEND));
			// Beyond the message, this code tells the screen on top of App.sm that the target is
			// already a friend, if that screen is one of the two named panels. On any other panel
			// only the message appears.
			if (App.sm.Peek().pnl_name == "pnl_friend_search")
			{
				ScFriendSearch scFriendSearch2 = App.sm.PeekComp<ScFriendSearch>();
				scFriendSearch2.AlreadyFriend();
			}
			else if (App.sm.Peek().pnl_name == "pnl_mail_list")
			{
				ScLetterList scLetterList = App.sm.PeekComp<ScLetterList>();
				scLetterList.AlreadyFriend();
			}
			break;
		}
		case -801:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX));
			break;
		case -804:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USER_FRIEND_MAX));
			break;
		case -805:
		{
			// The top panel's name is read once and compared with exact string equality. A panel
			// with any other name gets no reaction at all for -805, not even a message.
			string pnl_name2 = App.sm.Peek().pnl_name;
			if (pnl_name2.Equals("pnl_friend_search"))
			{
				ScFriendSearch scFriendSearch = App.sm.PeekComp<ScFriendSearch>();
				scFriendSearch.RemoveNotFriend();
			}
			else if (pnl_name2.Equals("pnl_user_info"))
			{
				// On the user info panel, the top App.mdm entry is popped before the message, as
				// in the other Pop-then-Confirm cases.
				App.mdm.Pop();
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_FRIEND));
			}
			break;
		}
		case -2357:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -2109:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			break;
		case -2104:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEVIL_MERGE_BASE_CARD_LEVEL_FULL));
			break;
		case -2110:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -701:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			break;
		case -903:
			// Shows a choice dialog instead of a plain confirm. CashCharge is passed as a method
			// group, so it is the handler SelectDlg receives for this dialog.
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
			break;
		case -905:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -1792:
			// These three codes show fixed literal strings instead of a locale lookup, so their
			// text stays the same in every language.
			App.mdm.Confirm("test_ver_error_msg : 이패킷이 올 순서가 아닙니다 ");
			break;
		case -1793:
			App.mdm.Confirm("test_ver_error_msg : 잘못된 전투 결과 입니다 ");
			break;
		case -1791:
			App.mdm.Confirm("test_ver_error_msg : 잘못된 구조의 패킷이 날라왔다  ");
			break;
		case -1740:
			// The raw constant name is shown as the message text, not a localized string. The same
			// pattern is used for -1742, -1741, -1930, -1800, -2305, -2301, -7302 and -7306.
			App.mdm.Confirm("RESULT_RESULTCELL_IMPROPER_STEP");
			break;
		case -1742:
			App.mdm.Confirm("RESULT_RESULTCELL_LOSE_BUT_DST_ALL_DEAD");
			break;
		case -1741:
			App.mdm.Confirm("RESULT_RESULTCELL_WRONG_FORMAT");
			break;
		case -1785:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_FRIEND));
			break;
		case -1788:
			// This overload looks up a locale entry by table and numeric index instead of by enum
			// key. Index 58 is passed as is.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 58));
			break;
		case -2503:
		{
			// No message is shown for -2503. Handling is passed to the ScArenaMain component on
			// top of the screen stack, which opens its own confirm dialog.
			ScArenaMain scArenaMain2 = App.sm.PeekComp<ScArenaMain>();
			scArenaMain2.OpenConfirmDlg();
			break;
		}
		case -2304:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_TIME_EXCEED));
			break;
		case -2517:
		{
			ScArenaMain scArenaMain3 = App.sm.PeekComp<ScArenaMain>();
			// FreezeOff runs on the arena screen before the message is queued, so its effect
			// applies while the dialog is still showing.
			scArenaMain3.FreezeOff();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 83));
			break;
		}
		case -2512:
		{
			// -2512 likewise hands control to the arena screen's own dialog instead of a message.
			ScArenaMain scArenaMain = App.sm.PeekComp<ScArenaMain>();
			scArenaMain.OpenArenaDlg();
			break;
		}
		case -2513:
		{
			DlgConfirm dlgConfirm2 = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WATING_ARENA_MATCHING_OP));
			// FreezeOff is deferred until this dialog's end event, not called right away. The
			// delegate looks up the arena screen again at that time.
			dlgConfirm2.AddOutEndEvent(delegate
			{
				ScArenaMain scArenaMain4 = App.sm.PeekComp<ScArenaMain>();
				// By the time the end event fires, the top screen may no longer be ScArenaMain.
				// The null check skips FreezeOff in that case.
				if (scArenaMain4 != null)
				{
					scArenaMain4.FreezeOff();
				}
			});
			break;
		}
		case -2902:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 83));
			break;
		case -2914:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -2911:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 75));
			break;
		case -1906:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 90));
			break;
		case -1904:
		{
			// string.Format puts 2 into the first placeholder of locale entry 89. For example, a
			// template "limit {0}" becomes "limit 2".
			string message = string.Format(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 89), 2);
			App.mdm.Confirm(message);
			break;
		}
		case -1908:
			// The energy update is requested before the buy-energy dialog is pushed. The dialog is
			// pushed under the name "dlg_select_yuki" and typed as DlgBuyEnergy.
			App.lp.ReqEnergyUpdate();
			App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki");
			break;
		case -1903:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -1902:
			// -1902, -1924 and -1926 all map to locale index 143, and -1907 and -1909 share index
			// 90 with -1906.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 143));
			break;
		case -1924:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 143));
			break;
		case -1926:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 143));
			break;
		case -1901:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 131));
			break;
		case -1905:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 98));
			break;
		case -1907:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 90));
			break;
		case -1909:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 90));
			break;
		case -1900:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -1930:
			App.mdm.Confirm("RESULT_RESULTRAIDBOSS_REWARD_SESSION_LOST");
			break;
		case -1801:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 74));
			break;
		case -1802:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 204));
			break;
		case -1800:
			App.mdm.Confirm("RESULT_USEITEM_WRONG_PACKET");
			break;
		case -2302:
			// Like -903, this offers a choice, with OnCashShop as the handler passed to SelectDlg.
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 42), OnCashShop);
			break;
		case -2308:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SHOP_ERROR_CONTROL_FLAG_IS_OFF));
			break;
		case -2303:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FULL_ITEM));
			break;
		case -2305:
			App.mdm.Confirm("RESULT_SHOP_ERROR_INVAID_USERUID");
			break;
		case -2301:
			App.mdm.Confirm("RESULT_SHOP_ERROR_BAD_PARAMETER");
			break;
		case -3508:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -2307:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TODAY_ALREADY_BUY));
			break;
		case -1303:
			// The USED_INVALID_CARDID message is kept in dlgConfirm for -1303, -1501, -2103,
			// -2905, -901 and -3501, so fun runs after any of them is dismissed.
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID));
			break;
		case -5002:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_HEART_SEND_FULL));
			break;
		case -5032:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_ALEADY_SEND_HEART));
			break;
		case -5062:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_HEART_ERROR));
			break;
		case -5033:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_INBITE_REFUSE));
			break;
		case -5101:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RANKING_INFO_LOAD_FAIL));
			break;
		case -1501:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID));
			break;
		case -2103:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID));
			break;
		case -2905:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID));
			break;
		case -901:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID));
			break;
		case -3501:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID));
			break;
		case -2403:
		{
			// The "echo" value is copied into a local before the delegate is built. The retry
			// later uses the story id from this response, not whatever dic holds when the dialog
			// ends.
			int story_id = dic.Get<int>("echo");
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR)).AddOutEndEvent(delegate
			{
				// After the server-error dialog ends, ReqClearStory is sent again with the echoed
				// id.
				ReqClearStory(story_id);
			});
			break;
		}
		case -6000:
			// -6000 through -6003 each store their dialog, so fun is attached for all four.
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_ERROR));
			break;
		case -6001:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_KEY_ERROR));
			break;
		case -6002:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_HTTP_ERROR));
			break;
		case -6003:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_URL_ERROR));
			break;
		case -2311:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_FULL));
			break;
		case -1806:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			break;
		case -2309:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX));
			break;
		case -2312:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX));
			break;
		case -1805:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_FULL));
			break;
		case -5500:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_INVITE_COOL_ERROR));
			break;
		case -5502:
			dlgConfirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MSG_FAIL));
			break;
		case -2540:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_ARENA_NOW));
			break;
		case -5507:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTYPOINT_OVER));
			break;
		case -5501:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			break;
		case -5601:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH));
			break;
		case -6226:
			// The code is appended to the message. For example, a locale text "T" becomes "T
			// (-6226) ".
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER) + " (" + -6226 + ") ");
			break;
		case -6200:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNUSABLE_FUNCTION));
			break;
		case -6201:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6201));
			break;
		case -6202:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6202));
			break;
		case -6203:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TOO_MANY_USER));
			break;
		case -6211:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6211));
			break;
		case -6220:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNUSABLE_FUNCTION));
			break;
		case -6221:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6221));
			break;
		case -6222:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED));
			break;
		case -6223:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6223));
			break;
		case -6224:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED));
			break;
		case -6225:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_ALREADY_DISAPPEAR));
			break;
		case -6227:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6227));
			break;
		case -6228:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6228));
			break;
		case -6241:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6241));
			break;
		case -6242:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED));
			break;
		case -6243:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6243));
			break;
		case -6244:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED));
			break;
		case -6245:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_ALREADY_DISAPPEAR));
			break;
		case -6246:
			// An energy refresh is requested before the insufficient-energy message, the same as
			// the -1908 case.
			App.lp.ReqEnergyUpdate();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_INSUFFICIENT));
			break;
		case -6247:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6248));
			break;
		case -6248:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6248));
			break;
		case -3800:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_DECK_COST_OVER));
			break;
		case -6300:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PVP_NOT_OPEN_TIME));
			// After queuing the message, the screen stack is popped back to the "pnl_main_slide"
			// panel, so the player leaves the current screen.
			App.sm.PopUntil("pnl_main_slide");
			break;
		case -2542:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_USE_ARENA_TIME));
			break;
		case -6301:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WATING_ARENA_MATCHING_OP));
			// When the top panel is not a main panel according to ScreenItem.IsMainPnl, a main
			// explore request with argument 0 is sent right away. A player already on a main panel
			// only sees the message.
			if (!ScreenItem.IsMainPnl(App.sm.Peek().pnl_name))
			{
				App.lp.ReqMainExplore(0);
			}
			break;
		case -6302:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_PVP_COUNT));
			break;
		case -6303:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.THIS_USER_NOT_ENOUGH_COIN));
			break;
		case -6304:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_PVP_ALREADY_BATTLE));
			break;
		case -6305:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			break;
		case -6204:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LAID_BOSS_COLLTIME_ERROR));
			break;
		case -6249:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_RESULT_GLOBAL_RAID_SERVER_IS_TOO_BUSY));
			break;
		case -6250:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_RESULT_GLOBAL_RAID_SERVER_API_ERROR));
			break;
		case -504:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LUCK_GACHA_ITEM_FULL));
			break;
		case -6400:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BONUS_GACHA_COUNT_MSG));
			break;
		// Nine codes from two ranges fall through to the same CANT_USING_NOW message.
		case -6402:
		case -6403:
		case -6404:
		case -6405:
		case -2351:
		case -2352:
		case -2353:
		case -2354:
		case -2355:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -2356:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX));
			break;
		case -2350:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LACK_OF_FAME_POINT));
			break;
		case -6406:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -6700:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -6701:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));
			break;
		case -6702:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			break;
		case -6703:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH));
			break;
		case -6705:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -6800:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_NOT_HAVE_TITLE));
			break;
		case -6801:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_DB_ERROR));
			break;
		case -6900:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -6902:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_UNQUALIFIED));
			break;
		case -6904:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -7000:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -7010:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -7202:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_CARD_SEND));
			break;
		case -2201:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GREETING_ERROR));
			break;
		case -7100:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHAT_SERVER_DOWN));
			break;
		case -7206:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -2313:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKAGE_ITEM_TIME_OVER));
			break;
		case -10000:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PACKET_ERROR));
			break;
		case -10001:
			// The panel name prefix decides the reaction. On a panel whose name starts with
			// "pnl_main_" only a message appears. Anywhere else the player is also sent back
			// through ReqMainExplore(0).
			if (App.sm.Peek().pnl_name.StartsWith("pnl_main_"))
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NO_JOIN));
			}
			else
			{
				DlgConfirm dlgConfirm3 = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_GUILD_MEMBER));
				// The main explore request waits for the dialog's end event, so the player sees
				// the message before the screen changes.
				dlgConfirm3.AddOutEndEvent(delegate
				{
					App.lp.ReqMainExplore(0);
				});
			}
			break;
		case -10002:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_DB_ERROR));
			break;
		case -10003:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_POSITION_ERROR));
			break;
		case -10004:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_USER_FULL));
			break;
		case -10005:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_ALREADY_COMPLETE_ERROR));
			break;
		case -10006:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_THIS_USER_ALREADY_JOIN));
			break;
		case -10007:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT));
			break;
		case -10008:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_CONSIST_NAME));
			break;
		case -10009:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NOT_CONSIST_ERROR));
			break;
		case -10010:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_APPLY_EXCEED));
			break;
		case -10011:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_THIS_USER_ALREADY_JOIN));
			break;
		case -10012:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_LEVEL_ERROR));
			break;
		case -10013:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_CONSIST_NAME));
			break;
		case -10014:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_TRANSFER_LEADER_POSITION));
			break;
		case -10015:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_APPLY_STATE_IS_REJECTION));
			break;
		case -403:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CAN_NOT_WRITE_TOMYSELF));
			break;
		case -10018:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -10020:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_WALLET_OVER));
			break;
		case -10021:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_ALREADY_LEVEL_UP));
			break;
		case -10022:
			// Pops App.mdm, then registers ReqCrewExplore on the new confirm's end event, so crew
			// data is requested again only after the message closes.
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_ORGANIZATION_CHANGED)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -10024:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_WALLET_WHEN_SELL));
			break;
		case -10023:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_ALREADY_LEVEL_UP));
			break;
		case -10019:
			// -10019 and -10025 to -10029 follow the same pattern of a message followed by
			// ReqCrewExplore on the end event, but without a Pop.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_SELECT_GUARDIAN)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -10025:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_INFO_CHANGE)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -10026:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_OPTION_IS_EMPTY)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -10027:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_VICTIM_NULL)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -10028:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_INFO_CHANGE)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -10029:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_INFO_CHANGE)).AddOutEndEvent(ReqCrewExplore);
			break;
		case -7302:
			App.mdm.Confirm("RESULT_CRACKDUNGEON_NOT_ENOUGH_CLEAR_ERROR");
			break;
		case -7304:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -7306:
			App.mdm.Confirm("RESULT_CRACKDUNGEON_NOT_ENOUGH_REWARD");
			break;
		case -10030:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_OCCUPIED_REQ_NOT_TIME));
			break;
		case -10031:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_LEVEL));
			break;
		case -10042:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PVP_DONT_CHANGE));
			break;
		case -10032:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_REQ_OCCUPIED));
			break;
		case -10033:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.REQ_FULL));
			break;
		case -10035:
			// The delegate calls Exit on the ScDungeon component on top of the screen stack once
			// this dialog ends.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_PVP_NOT_TIME)).AddOutEndEvent(delegate
			{
				App.sm.PeekComp<ScDungeon>().Exit();
			});
			break;
		case -10037:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SUPPORTOR_COOLDOWN));
			break;
		case -10036:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_PVP_NOT_AREA));
			break;
		case -10038:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PVP_DONT_CHANGE));
			break;
		case -10039:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_ERROR));
			break;
		case -10040:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PUSH_ERROR));
			break;
		case -10041:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_POSITION_ERROR));
			break;
		case -7401:
			// Every code from -7401 to -7456, plus -10044 and -10043, pops App.mdm before its
			// message, like -404 and -401 above.
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -7402:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -7403:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_POINT_NOT_ENOUGH));
			break;
		case -7404:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -7405:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -7406:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -7451:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -7452:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_NOT_REWARD_NOW));
			break;
		case -7453:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_GIFT_GET));
			break;
		case -7454:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX));
			break;
		case -7455:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_NOT_AUTHORITY_GET_REWARD));
			break;
		case -7456:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_REWARD_WEEKDAY_ERROR));
			break;
		case -10044:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_CARD_SLOT_FULL));
			break;
		case -10043:
			App.mdm.Pop();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_PVP_WITHDRAW_IMPOSSIBLE));
			break;
		// Paired labels share one message. -7515/-7501 show CANT_USING_NOW and -7516/-7502 show
		// PACKET_ERROR.
		case -7515:
		case -7501:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW));
			break;
		case -7516:
		case -7502:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));
			break;
		case -7505:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			break;
		case -853:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REQUEST_IMPOSSIBILITY));
			break;
		// These fifteen codes share the generic SERVER_ERROR message. No follow-up action is taken
		// and fun is not attached.
		case -10100:
		case -7518:
		case -7517:
		case -7514:
		case -7513:
		case -7512:
		case -7511:
		case -7510:
		case -7509:
		case -7508:
		case -7507:
		case -7506:
		case -7504:
		case -7503:
		case -7500:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -10101:
			// -10101 to -10104 each have their own locale key, so the player can tell these
			// failures apart.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_PIECE_GACHA_SERVER_SYNC_ERROR));
			break;
		case -10102:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_PIECE_GACHA_NOT_ENOUGH_PIECE_ERROR));
			break;
		case -10103:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_PIECE_GACHA_DB_ERROR));
			break;
		case -10104:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_PIECE_GACHA_MAILBOX_FULL_ERROR));
			break;
		case -1797:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.YOU_CANT_USE_NOW));
			break;
		case -10048:
			// -10048 to -10057 each map to a distinct crew raid locale key.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NOT_ENOUGH_GAUGE));
			break;
		case -10049:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_INCORRECT_ENT_COST));
			break;
		case -10050:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NOT_ENOUGH_COIN));
			break;
		case -10051:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_TIMEOVER));
			break;
		case -10052:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_DEAD));
			break;
		case -10053:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_CONTROL_FLAG_OFF));
			break;
		case -10054:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NOT_ENOUGH_SUMMON_COUNT));
			break;
		case -10055:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_DB_ERROR));
			break;
		case -10056:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NOT_DEAD));
			break;
		case -10057:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_SUMMON_FAIL));
			break;
		case -7701:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX));
			break;
		case -7705:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_EXP_COST));
			break;
		case -7709:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PVP_COUNT_OVER));
			break;
		case -7708:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OPTION_RECONTRACT_OVER));
			break;
		case -7711:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGE_POINT_OVER));
			break;
		case -7712:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_ITEM_OVER));
			break;
		// -5251 and -5250 show the generic server error without keeping the dialog.
		case -5251:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -5250:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR));
			break;
		case -1727:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_CREW));
			break;
		case -1728:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_CREWMEMBER_EXCEPT_YOU));
			break;
		case -1729:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENTDUN_NO_ARENA_LAST_RANKER));
			break;
		case -10058:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_RAID_NO_SUHO));
			break;
		default:
			// Unmapped codes show the raw number. For example, -9999 produces "Error : -9999".
			// This dialog is not stored, so fun is ignored.
			App.mdm.Confirm("Error : " + num);
			break;
		}
		// Both checks are needed. The caller may pass no callback, and most cases never set
		// dlgConfirm.
		if (fun != null && dlgConfirm != null)
		{
			dlgConfirm.AddOutEndEvent(fun);
		}
		// num is returned unchanged. A nonzero value tells the caller the request failed, even if
		// the only visible effect was a dialog or a screen change.
		return num;
	}
}
