/*
 * Routes server responses to per-command handlers. InitActionFmap installs ReqDispatch as the
 * dispatch callback and fills action_fmap, which maps each response command string to the handler
 * method for it. ReqDispatch checks the response body. On a null body it retries login up to three
 * times, and on an empty or non-list body it shows a server-error dialog; otherwise ReqDispatcher
 * walks the list of packets. Each packet is filtered by its sequence number and command, then
 * either turned into an error dialog for the codes -3, -4 and -1702 or handed to its mapped
 * handler. processed_seq and send_login_count are shared state that persists across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;


public partial class NorroviaProtocol : HttpCaller
{
	/// <summary>
	/// Must run before the first response is dispatched, because ReqDispatcher looks up every
	/// incoming command in action_fmap.
	/// </summary>
	private void
	InitActionFmap()
	{
		// Registers ReqDispatch as the callback held in dispatch_fn, the entry point for response
		// bodies.
		this.dispatch_fn = this.ReqDispatch;

		// The collection initializer calls Add for each entry, so a repeated key throws
		// ArgumentException when this runs; two keys may share one handler, as RdevilUpgrade and
		// RdevilUpgrade2 do. Keys must match the packet's "cmd" string exactly, since the default
		// comparer is case-sensitive ordinal, and a key need not match its handler's name, as with
		// Rfameshoplist and Rhonorshoplist.
		action_fmap = new Dictionary<string, Action>
		{
			{ "Rdispatch", this.Rdispatch },
			{ "login", this.Rlogin },
			{ "Rmyinfo", this.Rmyinfo },
			{ "Ruserinfo", this.Ruserinfo },
			{ "Rwho", this.Rwho },
			{ "Rmaillist", this.Rmaillist },
			{ "Rsellcard", this.Rsellcard },
			{ "RsellCardForPoint", this.RsellCardForPoint },
			{ "Rgiftlist", this.Rgiftlist },
			{ "RfpGiftlist", this.Rfpgiftlist },
			{ "RkakaoGiftlist", this.RkakaoGiftlist },
			{ "Rreceivegift", this.Rreceivegift },
			{ "Rdeletegift", this.Rdeletegift },
			{ "Rfriendlist", this.Rfriendlist },
			{ "Rwritemail", this.Rwritemail },
			{ "Rfriendmaillist", this.Rfriendmaillist },
			{ "Rwritefriendmail", this.Rwritefriendmail },
			{ "Rwritefriendgiftmail", this.Rwritefriendgiftmail },
			{ "Rreceivefriendgiftmail", this.Rreceivefriendgiftmail },
			{ "Racceptfriend", this.Racceptfriend },
			{ "Rremovefriend", this.Rremovefriend },
			{ "Rrefusefriend", this.Rrefusefriend },
			{ "Rtradelist", this.Rtradelist },
			{ "RtradeApply", this.RtradeApply },
			{ "RtradeReply", this.RtradeReply },
			{ "RtradeAccept", this.RtradeAccept },
			{ "RtradeCancel", this.RtradeCancel },
			{ "Rgachacost", this.Rgachacost },
			{ "Rgacha", this.Rgacha },
			{ "Rstorylist", this.Rstorylist },
			{ "Rclearstory", this.Rclearstory },
			{ "RcardCombine", this.RcardCombine },
			{ "Rsetuserinfo", this.Rsetuserinfo },
			{ "Rsetparty", this.Rsetparty },
			{ "Rminialbumlist", this.Rminialbumlist },
			{ "Ralbumreward", this.Ralbumreward },
			{ "Rrecontract", this.Rrecontract },
			{ "RoptionRecontract", this.RoptionRecontract },
			{ "Rjackpot", this.Rjackpot },
			{ "Rentdun", this.Rentdun },
			{ "RarenaMyinfo", this.RarenaMyinfo },
			{ "RarenaParticipation", this.RarenaParticipation },
			{ "RarenaDuel", this.RarenaDuel },
			{ "RarenaResult", this.RarenaResult },
			{ "RarenaRanker", this.RarenaRanker },
			{ "Rpvplist", this.Rpvplist },
			{ "Rpvpbattle", this.Rpvpbattle },
			{ "Rpvpresult", this.Rpvpresult },
			{ "Ruserbattle", this.Ruserbattle },
			{ "Rdunlist", this.Rdunlist },
			{ "RpreSkillswap", this.RpreSkillswap },
			{ "Rskillswap", this.Rskillswap },
			{ "Rnextcell", this.Rnextcell },
			{ "Rresultcell", this.Rresultcell },
			{ "Rloseaction", this.Rloseaction },
			{ "Rcheckattendance", this.Rcheckattendance },
			{ "RtodaycardReward", this.RtodaycardReward },
			{ "Rmainexplore", this.RmainExplore },
			{ "RraidBosslist", this.RraidBosslist },
			{ "RentraidBoss", this.RentraidBoss },
			{ "Ruseitem", this.Ruseitem },
			{ "Rselectsupport", this.RselectSupport },
			{ "Rselectrevenge", this.RselectRevenge },
			{ "RresultraidBoss", this.RresultraidBoss },
			{ "Rresultrevenge", this.Rresultrevenge },
			{ "Rshoplist", this.Rshoplist },
			{ "Rbuyshopitem", this.Rbuyshopitem },
			{ "Rfameshoplist", this.Rhonorshoplist },
			{ "Rbuyfameshopitem", this.Rbuyhonorshopitem },
			{ "RselectraidBoss", this.RselectraidBoss },
			{ "RreceivegiftAll", this.RreceivegiftAll },
			{ "Rsilvergacha", this.Rsilvergacha },
			{ "Rcashgacha", this.Rcashgacha },
			{ "Renergy", this.Renergy },
			{ "Rrollingnotice", this.Rrollingnotice },
			{ "Rbuyshopcash", this.Rbuyshopcash },
			{ "Rlast_packet_seq", this.Rlast_packet_seq },
			{ "RdevilUpgrade", this.RdevilUpgrade },
			{ "RdevilUpgrade2", this.RdevilUpgrade },
			{ "Rprecardfusion", this.Rprecardfusion },
			{ "Rcardfusion", this.Rcardfusion },
			{ "RdarknessRanker", this.RdarknessRanker },
			{ "Rwithdraw", this.Rwithdraw },
			{ "Rkakaofriendrating", this.Rkakaofriendrating },
			{ "Rkakaoheart", this.Rkakaoheart },
			{ "Rkakaoinvite", this.Rkakaoinvite },
			{ "Rkakaoinvitedeny", this.Rkakaoinvitedeny },
			{ "Rsetheartflag", this.Rsetheartflag },
			{ "Rsetpush", this.Rsetpush },
			{ "Rdeletepushid", this.Rdeletepushid },
			{ "Rfriendrating", this.Rfriendrating },
			{ "Rfacebookinvite", this.Rfacebookinvite },
			{ "Rfriendheart", this.Rfriendheart },
			{ "Rbuyshopitemcardnum", this.Rbuyshopitemcardnum },
			{ "RupgradeStorage", this.RupgradeStorage },
			{ "RexploreCardpreview", this.RexploreCardpreview },
			{ "Ritemequip", this.Ritemequip },
			{ "Ritemcancel", this.Ritemcancel },
			{ "Rservertime", this.Rservertime },
			{ "Rbuyshopitempartyslot", this.Rbuyshopitempartyslot },
			{ "Rselectparty", this.Rselectparty },
			{ "Rglobalraidinfo", this.Rglobalraidinfo },
			{ "Rglobalranker", this.Rglobalranker },
			{ "Rentglobalraid", this.Rentglobalraid },
			{ "Rresultglobalraid", this.Rresultglobalraid },
			{ "Ruserselectpartyinfo", this.Ruserselectpartyinfo },
			{ "Rreturnenergy", this.Rreturnenergy },
			{ "RreviewReward", this.RreviewReward },
			{ "Rcashbalance", this.Rcashbalance },
			{ "Rskillpreview", this.Rskillpreview },
			{ "Rtouchresult", this.Rtouchresult },
			{ "RbonusGacha", this.RbonusGacha },
			{ "Ralldeletemail", this.Ralldeletemail },
			{ "RscanStorage", this.RscanStorage },
			{ "RmoveStorage", this.RmoveStorage },
			{ "Rset_title", this.RsetTitle },
			{ "Rachievereward", this.Rachievereward },
			{ "Rchatchannel", this.Rchatchannel },
			{ "Rdarkexploreinfo", this.Rdarkexploreinfo },
			{ "Renterdarkexplore", this.Renterdarkexplore },
			{ "Rcanceldarkexplore", this.Rcanceldarkexplore },
			{ "Rlistdarkexplore", this.Rlistdarkexplore },
			{ "Rcompletedarkexplore", this.Rcompletedarkexplore },
			{ "Rcrewcreate", this.Rcrewcreate },
			{ "Rcrewexplore", this.Rcrewexplore },
			{ "Rcrewlist", this.Rcrewlist },
			{ "Rcrewsearch", this.Rcrewsearch },
			{ "Rcrewjoin", this.Rcrewjoin },
			{ "Rcrewinfo", this.Rcrewinfo },
			{ "Rcrewacceptjoin", this.Rcrewacceptjoin },
			{ "Rcrewrefusejoin", this.Rcrewrefusejoin },
			{ "Rcrewdonation", this.Rcrewdonation },
			{ "Rcrewbonusupgrade", this.Rcrewbonusupgrade },
			{ "Rnavigation", this.Rnavigation },
			{ "Rcrewlevelup", this.Rcrewlevelup },
			{ "Rcrewrename", this.Rcrewrename },
			{ "Rcrewrekind", this.Rcrewrekind },
			{ "Rcrewswitch", this.Rcrewswitch },
			{ "Rcrewwithdraw", this.Rcrewwithdraw },
			{ "Rcrewdropout", this.Rcrewdropout },
			{ "Rcrewentrust", this.Rcrewentrust },
			{ "Rcrewgiftbadge", this.Rcrewgiftbadge },
			{ "Rcrewgiftbadgemulty", this.Rcrewgiftbadgemulty },
			{ "Rcrewgreeting", this.Rcrewgreeting },
			{ "Rcrewdivision", this.Rcrewdivision },
			{ "Rcrewnotice", this.Rcrewnotice },
			{ "Rcrewcheck", this.Rcrewcheck },
			{ "Rrefusefriendall", this.Rrefusefriendall },
			{ "Rbuymaxfriendnum", this.Rbuymaxfriendnumitem },
			{ "Rcrewgexplore", this.Rcrewgexplore },
			{ "Rcrewpartyselect", this.Rcrewpartyselect },
			{ "Rcrewgachacost", this.Rcrewgachacost },
			{ "Rcrewcardsell", this.Rcrewcardsell },
			{ "Rcrewgacha", this.Rcrewgacha },
			{ "Rcrewcardupgrade", this.Rcrewcardupgrade },
			{ "Rcrewcardoption", this.Rcrewcardoption },
			{ "Rcrewpreskillswap", this.Rcrewpreskillswap },
			{ "Rcrewskillswap", this.Rcrewskillswap },
			{ "Rcrewcardlevelup", this.Rcrewcardlevelup },
			{ "Rcrackdungeonreward", this.Rcrackdungeonreward },
			{ "Rcardlock", this.Rcardlock },
			{ "Rcrewcontact", this.Rcrewcontact },
			{ "Rcrewbattlefield", this.Rcrewbattlefield },
			{ "Rcrewbattleenter", this.Rcrewbattleenter },
			{ "Rcrewbattlefieldranking", this.Rcrewbattlefieldranking },
			{ "Rcrewbattleduninfo", this.Rcrewbattleduninfo },
			{ "Rcrewsupport", this.Rcrewsupport },
			{ "Rcrewpointgacha", this.Rcrewpointgacha },
			{ "Rcrewpvpreward", this.Rcrewpvpreward },
			{ "Rcrewpvprewardreceive", this.Rcrewpvprewardreceive },
			{ "RdisuseCrewBonus", this.RdisuseCrewBonus },
			{ "Rabsorb", this.Rabsorb },
			{ "RcancelAbsorb", this.RcancelAbsorb },
			{ "Rprofile_support", this.Rprofile_support },
			{ "Rpiecegacha", this.Rpiecegacha },
			{ "Rcrewraidinfo", this.Rcrewraidinfo },
			{ "Rcrewraident", this.Rcrewraident },
			{ "Rcrewraidresult", this.Rcrewraidresult },
			{ "Rcrewraidlist", this.Rcrewraidlist },
			{ "Rcrewraidsummon", this.Rcrewraidsummon },
			{ "Rbuyexpitem", this.Rbuyexpitem },
			{ "Rdevilwork", this.RDevilWork },
			{ "Rsetpushoption", this.Rsetpushoption },
		};
	}


	private void
	ReqDispatch(int packet_id, object json)
	{
		// A null body triggers a fresh login with the credentials stored in NortatorContainer, at
		// most three times in total because send_login_count is never reset here. With the count
		// at 0, 1 or 2 it retries and returns. On the fourth null body the count is 3, this block
		// falls through, the cast below yields null, and the server-error dialog is shown.
		if (null == json)
		{
			DebugEmptyLogger.Log("body is 0");
			if (send_login_count < 3)
			{
				send_login_count++;
				is_sended_login = false;
				App.lp.ReqLoginNortator(
					NortatorContainer.secure_session_ticket
					, NortatorContainer.nickname
					, NortatorContainer.member_num
				);
				return;
			}
		}

		var jlst = json as List<object>;

		// A body that is not a list and an empty list both end here. Nothing is dispatched, and
		// ReqEmpty is sent only after the player dismisses the dialog.
		if (null == jlst || 0 == jlst.Count())
		{
			var confirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
			confirm.AddOutEndEvent(() =>
			{
				App.lp.ReqEmpty();
			});

			return ;
		}

		ReqDispatcher(jlst);
	}


	private void
	ReqDispatcher(List<object> jlst)
	{
		// Packets are handled in list order. A dialog raised for one packet does not stop the
		// loop, so later packets in the same body are still dispatched.
		foreach (var v in jlst)
		{
			var jdata = v as Dictionary<string, object>;

			var cmd = jdata.Get<string>("cmd");

			// Packets without a "seq" key skip the duplicate check and leave processed_seq
			// unchanged.
			if (true == jdata.ContainsKey("seq"))
			{
				var seq = jdata.Get<int>("seq");

				// Sequence numbers must strictly rise. With processed_seq at 5, a packet with seq
				// 5 or 4 is skipped, while seq 6 is accepted and raises processed_seq to 6.
				if (processed_seq >= seq)
				{
					DebugEmptyLogger.Log(cmd + " packet is already processed");
					continue;
				}

				// This is recorded before the command lookup, so a packet with an unmapped cmd or
				// an intercepted error code still uses up its sequence number.
				processed_seq = seq;
			}

			// Commands absent from action_fmap are dropped without any log or dialog.
			if (false == action_fmap.ContainsKey(cmd))
			{
				continue;
			}

			var ret = jdata.Get<int>("res");

			// Only the codes -3, -4 and -1702 are intercepted here, and for those the mapped
			// handler is not called. Every other value, success or not, goes to the handler, which
			// receives the whole packet including "res".
			switch (ret)
			{
			// The message comes from the locale table entry whose id the server sends. Closing the
			// dialog shuts the connection and returns to the title screen.
			case -3:
				{
					var locale_id = jdata.Get<int>("locale_id");
					var msg = App.db.GetLocale((LOCALE_DB.UI_LOCALE)locale_id);
					var confirm = App.mdm.Confirm(msg, -40f);
					confirm.AddOutEndEvent(() =>
					{
						this.CloseNet();
						this.GotoTitle();
					});
				}
			break;

			case -4:
				{
					// Unlike -3, the server supplies the message text directly, with the same
					// close-and-return-to-title ending.
					var msg = jdata.Get<string>("msg");
					var confirm = App.mdm.Confirm(msg, -40f);
					confirm.AddOutEndEvent(() =>
					{
						this.CloseNet();
						this.GotoTitle();
					});
				}
				break;

			// Shows the generic server-error dialog. On dismissal it replaces the current screen
			// with the main explore panel instead of ending the session.
			case -1702:
				DebugEmptyLogger.Log("error : -1702");
				{
					var confirm = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
					confirm.AddOutEndEvent(() =>
					{
						App.sm.Replace("pnl_main_explore", null);
					});
				}
			break;

			default:
				// The packet dictionary is passed unchanged; each handler reads its own fields
				// from it.
				action_fmap[cmd](jdata);
				break;
			}
		}

	}

}
