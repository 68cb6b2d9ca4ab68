/*
 * Turns each client action into one request message. Every public method fills a string-keyed
 * dictionary whose "cmd" entry names the command and adds the action's arguments under fixed keys.
 * It then converts the dictionary to text with the inherited JSONSerialize and passes that text to
 * SecureSendAction with true as the second argument. The methods return nothing and keep no state,
 * so as far as this class goes they are independent and can be called in any order. Spending
 * requests usually nest their cost in a dictionary under "cost" keyed by currency, and several
 * methods repeat an argument under "echo".
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NorroviaProtocol : HttpCaller
{

	// Push通知設定(on - off;0 or 1)
	public void ReqSetpush(string push_id,int is_on,string start_time,string end_time,bool switch_on,int push_type)
	{
			string body;
			// is_on and switch_on go out as separate entries, one as an int and one as a bool.
			// start_time and end_time are sent as the strings given, with no format check in this
			// method, and push_type travels under "echo".
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qsetpush" },
				{ "push_id" , push_id },
				{ "push" , is_on },
				{ "starttime" , start_time },
				{ "endtime" , end_time },
				{ "switch", switch_on },
				{ "echo" , push_type },
			};
			// The same serialize-then-SecureSendAction(body, true) pair ends every method in this
			// class, so a change to how requests are sent has to be made in each of them.
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void Reqfriendrating()
	{
		string body;

			// Carries only the command name, like the invite, review reward, cash balance and
			// several crew requests further down that take no arguments.
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qfriendrating" }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void Reqfacebookinvite()
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
				{ "cmd", "Qfacebookinvite" }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqFacebookHeart(List<int> uids)
	{
		string body;
		// The list object itself is stored in the dictionary and read when JSONSerialize runs,
		// which happens before this method returns. An empty list is still sent under useruid.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
				{ "cmd", "Qfriendheart" },
				{ "useruid", uids }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqBuyShopItemPartySlot(int slot,int cost)
	{
		string body;
		// Cost is wrapped in its own dictionary keyed by currency, so a cost of 100 ends up as
		// cost: {cash: 100} next to the slot under "itemid".
		Dictionary<string,object> cash = new Dictionary<string, object>
		{
				{ "cash",cost }
		};
		Dictionary<string,object> data = new Dictionary<string, object>
		{
				{ "cmd","Qbuyshopitempartyslot" },
				{ "itemid",slot },
				{ "cost",cash}
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqSelectParty(int slot, bool isTop)
	{
		string body;
			// isTop has no field of its own and goes along under "echo" with the slot number.
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qselectparty" },
				{ "partyslot", slot },
				{ "echo",isTop}
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqUserSelectPartyInfo(string uid, int card_index)
	{
		string body;
			// cardindex is sent one higher than the argument, so card_index 0 goes out as 1 and 4
			// as 5. In C#'s default unchecked context, int.MaxValue would wrap to int.MinValue.
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{ "cmd", "Quserselectpartyinfo" },
				{ "useruid" , uid },
				{ "cardindex" , card_index + 1 }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void Reqtouchresult(int tp)
	{
		string body;

			// tp is forwarded unchanged as touch_point, with no range check in this method.
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qtouchresult" },
				{ "touch_point" , tp }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void Reqchatchannel()
	{
		string body;

			// The channel is always 0 here; callers cannot pick another channel through this
			// method.
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qchatchannel" },
				{ "channel" , 0 }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqReviewReward()
	{
		string body;

			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "QreviewReward" }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCashBalance()
	{
		string body;

			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qcashbalance" }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqSkillPreview(int skill_id)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qskillpreview" },
			{ "echo" , skill_id }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqAlldeletemail(int type)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qalldeletemail" },
			{ "mailtype" , type }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqRefuseFriendAll(List<string> useruid_list)
	{
		string body;
		// User ids go out as strings under uidlist, whereas ReqFacebookHeart sends ints under
		// useruid.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qrefusefriendall" },
			{ "uidlist" , useruid_list }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCardLock(int is_lock,List<int> cards)
	{
			string body;
			// is_lock is an int rather than a bool, and the whole cards list goes in one request,
			// so several cards are locked or unlocked with a single call.
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{ "cmd", "Qcardlock" },
				{ "islock" , is_lock },
				{ "cards" , cards }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewCreate( int _kind, string _crewname, int _cost)
	{
		string body;
		// Creation cost is keyed by coin, not cash as in the slot and rename requests, so a cost
		// of 500 becomes cost: {coin: 500}.
		Dictionary<string,object> cash = new Dictionary<string, object>
		{
			{ "coin",_cost }
		};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewcreate" },
			{ "kind" , _kind },
			{ "crewname", _crewname },
			{ "cost" , cash}
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewExplore()
	{
		string body;
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qcrewexplore" }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewList()
	{
		string body;
			Dictionary<string, object> data = new Dictionary<string, object> 
			{
				{ "cmd", "Qcrewlist" }
			};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewSearch(string _crewname)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewsearch" },
			{ "name" , _crewname }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewJoin(int guilduid, string msg)
	{
		string body;
		// guilduid is sent under the crewuid key together with the free-text message.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewjoin" },
			{ "crewuid", guilduid },
			{ "message" , msg }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewInfo(bool navi = false)
	{
		string body;
		// navi defaults to false and is sent only as echo; otherwise the request is the same for
		// both values.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewinfo" },
			{ "echo" , navi }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewAcceptJoin(int mailuid)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewacceptjoin" },
			{ "mailuid" , mailuid }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewRefuseJoin(int mailuid)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewrefusejoin" },
			{ "mailuid" , mailuid }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewDonation(int up , int coin)
	{
		string body;
		// Both amounts go out at top level rather than inside a cost dictionary.
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewdonation" },
			{ "up" , up },
			{ "coin", coin }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewBonusUpgrade(int bonus_id, int next_level, int c_up, int c_fm, int c_coin)
	{
		string body;
		// The three cost parts are keyed by name, so their order in this dictionary carries no
		// meaning. For example, c_up 10, c_fm 0 and c_coin 2000 give cost: {c_up: 10, c_fm: 0,
		// c_coin: 2000}.
		Dictionary<string,object> cost = new Dictionary<string, object>
		{
			{ "c_up",c_up },
			{ "c_fm",c_fm },
			{ "c_coin",c_coin }
		};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewbonusupgrade" },
			{ "bonus_id" , bonus_id },
			{ "next_level" , next_level },
			{ "cost" , cost}
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewLevelUp(int c_coin , int c_up, int c_fm, int next_level)
	{
		string body;
		// The parameters here start with c_coin, unlike ReqCrewBonusUpgrade, so callers must match
		// arguments to this signature's positions. The keys alone decide where each value lands.
		Dictionary<string,object> cost = new Dictionary<string, object>
		{
			{ "c_up",c_up },
			{ "c_fm",c_fm },
			{ "c_coin",c_coin }
		};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewlevelup" },
			{ "cost" , cost},
			{ "next_level", next_level }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewRename(int cash_cost, string name)
	{
		string body;
		// Renaming costs cash, wrapped like the other cash purchases; the new name is sent as
		// given.
		Dictionary<string,object> cost = new Dictionary<string, object>
		{
			{ "cash",cash_cost }
		};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewrename" },
			{ "cost" , cost},
			{ "name", name }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}
	
	public void ReqCrewRekind(int cash_cost,int kind)
	{
		string body;
		// Uses the same cash-cost shape as ReqCrewRename, with kind in place of name.
		Dictionary<string,object> cost = new Dictionary<string, object>
		{
			{ "cash",cash_cost }
		};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewrekind" },
			{ "cost" , cost},
			{ "kind", kind }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewSwitch(int switch_value)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
				{ "cmd", "Qcrewswitch" },
				{ "value", switch_value }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewWithdraw()
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewwithdraw" }			
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewGiftBedge(int user_uid,  string message)
	{
		string body;
		// The command is spelled Qcrewgiftbadge even though the method name differs. user_uid is
		// sent twice, once as useruid and once as echo.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewgiftbadge" },
			{ "useruid", user_uid  },
			{ "msg", message },
			{ "echo" , user_uid }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewGiftBadgeMulty( string message)
	{
				string body;
		// No recipient is named; the request carries only the command and the message text.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewgiftbadgemulty" },
			{ "msg", message }		
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewEnrust(int  user_uid, int to_change_position, int leader_change)
	{
		string body;
		// The command string is Qcrewentrust. leader_change is an int sent under echo beside the
		// target user and the new position.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewentrust" },
			{ "useruid", user_uid  },
			{ "position",  to_change_position },
			{ "echo" , leader_change }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewDropout(int user_uid)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewdropout" },
			{ "useruid", user_uid  }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewGreeting(string msg)
	{
		string body;
		// Uses the same value key as ReqCrewNotic, so the two requests differ only in their cmd
		// string.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewgreeting" },
			{ "value", msg }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewDivision(int fm)
	{
		string body;
		// The fm cost is nested inline rather than built in a separate variable, giving cost: {fm:
		// fm}.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewdivision" },
			{ "cost" , new Dictionary<string,object> {
			{ "fm", fm}}}
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewNotic(string msg)
	{
		string body;
		// Sends the notice text under value, the same key ReqCrewGreeting uses.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewnotice" },
			{ "value", msg }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewCheck()
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewcheck" }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewGExplore()
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewgexplore" }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewPartySelect(int carduid)
	{
		string body;
		// carduid goes out twice, as carduid and as echo.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewpartyselect" },
			{ "carduid",carduid  },
			{ "echo",carduid  }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewGachaCost()
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewgachacost" }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewCardSell(List<int> card_uid)
	{
		string body;
		// ToArray runs twice, making two separate arrays with the same contents. A null list
		// throws NullReferenceException here, before anything is serialized or sent.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewcardsell" },
			{ "cardlist",card_uid.ToArray()  },
			{ "echo",card_uid.ToArray()  }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewGacha(string  gachaid,Dictionary<string, object> cost)
	{
		string body;
		// The caller builds the cost dictionary, so its currency keys pass through untouched;
		// gachaid is repeated under echo.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewgacha" },
			{ "gachaid",gachaid },
			{ "cost", cost },
			{ "echo", gachaid }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}
	public void ReqCrewCardUpgrade(int carduid,int c_up,int c_coin)
	{
				string body;
				// This cost holds only c_up and c_coin, without the c_fm part used by the crew
				// bonus and level-up requests.
				Dictionary<string,object> cost = new Dictionary<string, object>
				{
					{ "c_up",c_up },
					{ "c_coin",c_coin }
				};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewcardupgrade" },
			{ "cost" , cost},
			{ "carduid", carduid }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewCardOption(int type , int carduid,int tier,int optionid, int c_up = 0,int c_coin = 0)
	{
		string body;
		// c_up and c_coin default to 0, so calls that omit them still send a cost dictionary with
		// both entries at 0 instead of leaving cost out.
		Dictionary<string,object> cost = new Dictionary<string, object>
		{
			{ "c_up",c_up },
			{ "c_coin",c_coin }
		};
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewcardoption" },
			{ "type" , type },
			{ "carduid", carduid },
			{ "tier",tier },
			{ "optionid",optionid },
			{ "cost" , cost},
			{ "echo" , type }
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewPreSkillSwap(int base_uid,int offer_uid, int base_skill, int c_up,int c_coin, int[] skills)
	{

		string body;
		Dictionary<string,object> cost = new Dictionary<string, object>
		{
			{ "c_up",c_up },
			{ "c_coin",c_coin }
		};
		// skills goes out as the given int array under skill, and base_skill is repeated under
		// echo. ReqCrewSkillSwap below takes no arguments and sends only its command.
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewpreskillswap" },
			{ "cost" , cost},
			{ "basecarduid", base_uid },
			{ "baseskill",base_skill },
			{ "offercarduid",offer_uid },
			{ "skill",skills },
			{ "echo",base_skill}
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewSkillSwap()
		{
				string body;
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewskillswap" }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewCardLevelUp(int card_uid, int exp, int next_level)
	{
		string body;
		// exp and next_level go out at top level, with no cost dictionary.
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewcardlevelup" },
			{ "carduid" , card_uid },
			{ "next_level", next_level },
			{ "exp" , exp}
		};
		body = JSONSerialize(data);
		SecureSendAction(body,true);
	}

	public void ReqCrewBattleField()
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object> 
		{
			{ "cmd", "Qcrewbattlefield" }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewBattleEnter(int area_id)
	{
		string body;
		// area_id is sent twice, as areaid and as echo. The ranking and dungeon-info requests
		// below use the same shape with a different cmd.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewbattleenter" },
			{ "areaid" , area_id },
			{ "echo" , area_id },
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewBattleFieldRanking(int area_id)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewbattlefieldranking" },
			{ "areaid" , area_id },
			{ "echo" , area_id },
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewBattleDunInfo(int area_id)
	{
		string body;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewbattleduninfo" },
			{ "areaid" , area_id },
			{ "echo" , area_id }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqCrewSupport(List<int> support)
	{
		string body;
		// The support list is stored as the caller's list object and serialized immediately.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qcrewsupport" },
			{ "support" , support }
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqNavigation()
	{
				string body;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qnavigation" },
				};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

	public void ReqBuyMaxFriendNumItem(int item_id, int cost)
	{
		string body;
		// The cash cost is nested inline, so item 3 at cost 20 gives itemid: 3 and cost: {cash:
		// 20}.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "cmd", "Qbuymaxfriendnum"},
			{ "itemid", item_id },
			{ "cost",new Dictionary<string,object> {
				{ "cash",cost }
			}}
		};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
	}

		public void  ReqCrewContact(string message,int type){
				string body;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewcontact"},
						{ "message", message },
						{ "contacttype", type }
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}
		public void  ReqCrackdungeonreward(int card_id){
			 string body;
				Dictionary<string, object> data = new Dictionary<string, object>
							{
									{ "cmd", "Qcrackdungeonreward"},
									{ "card_id", card_id }
							};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
		}
		public void  ReqCrewPointGacha(){
		
				string body;
				// cost takes Def.CREW_POINT_GACHA_COST directly, without a currency wrapper, so
				// the caller cannot vary it.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewpointgacha"},
						{ "cost",Def.CREW_POINT_GACHA_COST }
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}
		public void  ReqCrewPvpReward(Def.CREW_RANK_REWARD_TYPE tab_state = Def.CREW_RANK_REWARD_TYPE.ACCUMULATE){
			
				string body;
				// The enum is cast to int, so echo carries its numeric value. With no argument,
				// ACCUMULATE is used.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewpvpreward"},
						{ "echo", (int)tab_state }
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}
		public void  ReqCrewPvpRewardReceive(int type){
		
				string body;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewpvprewardreceive"},
						{ "type", type }
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}
		public void  ReqAbsorb(int basecarduid, int offercarduid, int slot, int cost){
			
				string body;
				// cost here is a plain int at top level, not a currency dictionary, so this
				// request's shape differs from the other purchases.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qabsorb"},
						{ "basecarduid", basecarduid },
						{ "offercarduid", offercarduid},
						{ "slot", slot},
						{ "cost", cost}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}

		public void  ReqCancelAbsorb(int basecarduid, int slot){

				string body;
				// Names the absorb to undo by base card and slot only, with no cost.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "QcancelAbsorb"},
						{ "basecarduid", basecarduid},
						{ "slot", slot}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}

		public void  ReqdisuseCrewBonus(List<object> bonus_id_list, bool type){
			
				string body;
				// bonus_id_list is typed List<object>, so its elements can be of any type
				// JSONSerialize accepts; type is a bool.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "QdisuseCrewBonus"},
						{ "bonusids", bonus_id_list},
						{ "type", type}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}

		public void ReqProfileSupport( int carduid, Def.SUPPPORT_TYPE type )
		{
				string body;
				// The support type enum is sent as its int value under settype, and the card under
				// setcard.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qprofile_support"},
						{ "setcard", carduid },
						{ "settype", (int)type }
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}
		public void  ReqCrewRaidInfo()
		{
				string body;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewraidinfo"},
				};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
		}
		
		public void  ReqCrewRaidEnt(int boss_uid,string cost_type,int cost)
		{
				string body;
				// The currency key comes from cost_type, so cost_type "cash" with cost 50 gives
				// cost: {cash: 50}. A null cost_type throws ArgumentNullException when the inner
				// dictionary is built.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewraident"},
						{ "crb_uid", boss_uid},
						{ "cost" , new Dictionary<string,object> {
					{ cost_type,cost}
				}}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}
		
		public void  ReqCrewRaidResult(List<long> boss_info,int delta_hits,List<object> total_effect,int all_hits)
		{
				string body;
				// delta_hits and all_hits go out as hits and combo_hits, the list of longs goes
				// under crb, and total_effect goes under echo.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewraidresult"},
						{ "echo", total_effect },
						{ "crb", boss_info},
						{ "hits", delta_hits},
						{ "combo_hits", all_hits},
				};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
		}
		
		public void  ReqCrewRaidlist()
		{
				string body;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewraidlist"},
						
				};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
		}
		public void  ReqCrewRaidSummon(int nUserUID,int nAreaID)
		{
				string body;
				// nUserUID is sent under the crewuid key, alongside the area id under areaid.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcrewraidsummon"},
						{ "crewuid", nUserUID},
						{ "areaid", nAreaID}
						
				};
			body = JSONSerialize(data);
			SecureSendAction(body,true);
		}
		
		public void ReqDevilWork()
		{
				string body;
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qdevilwork"}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}

		public void ReqDarkExploreReward( List<int> reward_list)
		{
				string body;
				// The command is Qcompletedarkexplore, and the ints go out as indexlist.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qcompletedarkexplore"},
						{ "indexlist", reward_list}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}

	public void ReqSetPushOption( int push_detail_flag)
		{
				string body;
				// push_detail_flag is sent as a single int, apart from the fields ReqSetpush
				// sends.
				Dictionary<string, object> data = new Dictionary<string, object>
				{
						{ "cmd", "Qsetpushoption"},
						{ "push_detail_flag", push_detail_flag}
				};
				body = JSONSerialize(data);
				SecureSendAction(body,true);
		}

}
