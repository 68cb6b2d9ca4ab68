/*
 * Applies server responses to local state and the UI: gift and mail receipt or deletion, gacha
 * costs and draws, friend mail and requests, and trades. Each handler takes a Dictionary<string,
 * object> response and checks its "res" code, either directly or through CheckError. On success it
 * updates the player through App.my, for example with SetWallet, AddCard or card list changes. It
 * then passes the result to whichever screen component PeekComp finds, or picks the target from
 * the pnl_name of App.sm.Peek(), and reports the outcome through App.mdm dialogs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class NorroviaProtocol : HttpCaller
{
	/// <summary>
	/// Reads "res", "reward" and "wallet" before switching on the code. "reward" maps each gift id,
	/// as a string, to a dictionary that holds either a "card" list or a "title" id. Codes 0 and
	/// -604 both apply those rewards and differ only in the final message. A -604 with rewards
	/// shows SOME_SELECT_GIFT_RECEIVE, which covers part of the selection being received.
	/// </summary>
	void Rreceivegift(Dictionary<string , object> dic)
	{
		int res = dic.Get<int> ("res");
		Dictionary<string,object> reward = dic.Get<Dictionary<string,object>> ("reward");
		Dictionary<string , object> wallet = dic.Get<Dictionary<string , object>> ("wallet");
		switch(res){
		case 0:
			{
				// Each reward key becomes an int gift id, so "123" becomes 123. Convert.ToInt32
				// throws FormatException on a key that is not numeric.
				List<int> giftlist = new List<int>();
				foreach(KeyValuePair<string ,object> kv  in reward)
				{
					giftlist.Add(Convert.ToInt32(kv.Key));
					Dictionary<string ,object> dic2 = (Dictionary<string , object>)kv.Value;
					// "card" is checked first, so an entry holding both keys grants only the card.
					// An entry with neither key still adds its id to giftlist.
					if(dic2.ContainsKey("card")){
						List<object> list = (List<object>)dic2["card"];
						Card c = App.fn.GetCard(list);
						App.my.AddCard(c);
					}
					else if(dic2.ContainsKey("title"))
					{
						// The direct (int) cast unboxes, so the value must be a boxed int. A boxed
						// long would throw InvalidCastException.
						int titleuid= (int)dic2["title"];
						App.my.TitleAdd(titleuid);
					}
				}
				// The gift list is given the ids only after every reward has been added to the
				// player. Its scroll label is refreshed after that.
				ScGiftList scgift = App.sm.PeekComp<ScGiftList>();
				scgift.ReceiveGift(giftlist);
				scgift.InvalidateScrLabel();
				
				// SetWallet comes before InvalidateInfoPanel, so the panel is invalidated after
				// the wallet has already changed.
				App.my.SetWallet(wallet);
				App.my.InvalidateInfoPanel();
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT),-40);
			}
			break;
		case -604:
			// When nothing came back, only ITEM_FULL is shown, and the method returns before the
			// gift list or the wallet is touched.
			if(reward.Keys.Count == 0){
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL),-40);
				return;
			}
			{
				List<int> giftlist = new List<int>();
				foreach(KeyValuePair<string ,object> kv  in reward)
				{
					giftlist.Add(Convert.ToInt32(kv.Key));
					Dictionary<string ,object> dic2 = (Dictionary<string , object>)kv.Value;
					if(dic2.ContainsKey("card")){
						List<object> list = (List<object>)dic2["card"];
						Card c = App.fn.GetCard(list);
						App.my.AddCard(c);
					}
					else if(dic2.ContainsKey("title"))
					{
						int titleuid= (int)dic2["title"];
						App.my.TitleAdd(titleuid);
					}
				}
				ScGiftList scgift = App.sm.PeekComp<ScGiftList>();
				scgift.ReceiveGift(giftlist);
				scgift.InvalidateScrLabel();
				App.my.SetWallet(wallet);
				App.my.InvalidateInfoPanel();
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SOME_SELECT_GIFT_RECEIVE),-40);
			}
			break;
		case -602:
			// Unlike the other cases, this message is a fixed literal and is not looked up through
			// GetLocale.
			App.mdm.Confirm("bad mail id", -40);
			break;
		case -605:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_GIFT_GET),-40);
			break;
		default:
			// Unlisted codes show the raw number, so res -999 displays "Error : -999".
			App.mdm.Confirm("Error : " + res, -40);
			break;
		}
	}

	/// <summary>
	/// Follows the same steps as Rreceivegift for the receive-all request. Success shows
	/// GIFT_ALL_RECEIVE and a partial -604 shows SOME_ITEM_RECEIVE. There is no -602 case, so that
	/// code reaches the default "Error : " message.
	/// </summary>
	void RreceivegiftAll(Dictionary<string , object> dic)
	{
		int res = dic.Get<int> ("res");
		Dictionary<string,object> reward = dic.Get<Dictionary<string,object>> ("reward");
		Dictionary<string , object> wallet = dic.Get<Dictionary<string , object>> ("wallet");
		switch(res){
		case 0:
		{
			List<int> giftlist = new List<int>();
			foreach(KeyValuePair<string ,object> kv  in reward)
			{
				giftlist.Add(Convert.ToInt32(kv.Key));
				Dictionary<string ,object> dic2 = (Dictionary<string , object>)kv.Value;
				if(dic2.ContainsKey("card")){
					List<object> list = (List<object>)dic2["card"];
					Card c = App.fn.GetCard(list);
					App.my.AddCard(c);
				}
				else if(dic2.ContainsKey("title"))
				{
					int titleuid= (int)dic2["title"];
					App.my.TitleAdd(titleuid);
				}
			}
			ScGiftList scgift = App.sm.PeekComp<ScGiftList>();
			scgift.ReceiveGift(giftlist);
			scgift.InvalidateScrLabel();
			App.my.SetWallet(wallet);
			App.my.InvalidateInfoPanel();
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFT_ALL_RECEIVE),-40);
		}
			break;
		case -604:
			// An empty reward with -604 shows ITEM_FULL and changes nothing else.
			if(reward.Keys.Count == 0){
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL),-40);
				return;
			}
        {
            List<int> giftlist = new List<int>();
            foreach (KeyValuePair<string, object> kv in reward)
            {
                giftlist.Add(Convert.ToInt32(kv.Key));
                Dictionary<string, object> dic2 = (Dictionary<string, object>)kv.Value;
                if (dic2.ContainsKey("card"))
                {
                    List<object> list = (List<object>)dic2["card"];
                    Card c = App.fn.GetCard(list);
                    App.my.AddCard(c);
                }
                else if (dic2.ContainsKey("title"))
                {
                    int titleuid = (int)dic2["title"];
                    App.my.TitleAdd(titleuid);
                }
            }
            ScGiftList scgift = App.sm.PeekComp<ScGiftList>();
            scgift.ReceiveGift(giftlist);
            scgift.InvalidateScrLabel();
            App.my.SetWallet(wallet);
            App.my.InvalidateInfoPanel();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SOME_ITEM_RECEIVE), -40);
        }
            break;
		case -605:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_GIFT_GET),-40);
			break;
		default:
			App.mdm.Confirm("Error : " + res, -40);
			break;
		}
	}

	/// <summary>
	/// Runs only when CheckError returns 0. Both the gift list and the letter list are updated
	/// whenever PeekComp finds them, since either may be showing.
	/// </summary>
	void Rdeletegift(Dictionary<string , object> dic)
	{
		if(CheckError(dic) != 0){
			return;
		}
		// ConvertAll unboxes each element with (int)o, so every "mailuid" entry must be a boxed
		// int.
		List<int> uidlist = dic.Get<List<object>>("mailuid").ConvertAll<int> (o => (int)o);
		List<int> flist = dic.Get<List<object>>("res_fail").ConvertAll<int> (o => (int)o);
		// is_fail only records whether any deletion failed. For example, "res_fail" [] gives false
		// and [5] gives true, but the failed ids themselves are not passed on.
		bool is_fail = !(flist.Count == 0);
		ScGiftList scgift = App.sm.PeekComp<ScGiftList>();
		if(scgift != null)
		{
			// DeleteGift receives the full requested uid list, not just the uids that succeeded.
			scgift.DeleteGift(uidlist, is_fail);
		}
		ScLetterList scmail = App.sm.PeekComp<ScLetterList>();
		if(scmail != null)
		{
			scmail.RDelete(uidlist);
		}
	}
	
	/// <summary>
	/// Loads the gacha price table from the nested "gachacost" dictionary. The "fp" price is stored
	/// as sa.
	/// </summary>
	void Rgachacost(Dictionary<string , object> dic)
	{
		if(CheckError(dic) != 0){
			return;
		}
		
		Dictionary<string , object> cost = dic.Get<Dictionary<string, object>>("gachacost");
		int premium = cost.Get<int>("premium_solo");
		int premiumdaily = cost.Get<int>("premium_daily_gacha");
		List<object> premiumGroup = cost.Get<List<object>>("premium_group"); 
		int sa = cost.Get<int>("fp");
		int coin = cost.Get<int>("coin");
		int cash = cost.Get<int>("cash");
		// Init takes premiumdaily last, not in the order the values were read, so keep this
		// argument order.
		App.sv.gacha_cost.Init(premium,premiumGroup,sa,coin,cash,premiumdaily);
	}
	void Rgacha(Dictionary<string, object> dic)
	{
		// Handles a gacha draw response. On success it records card uids, updates the wallet,
		// mileage, sale counters and achievements, adds the cards, and then plays the draw movie
		// before opening a result screen. The single-card and multi-card paths use different
		// result components.
		int res = dic.Get<int>("res");
        switch(res)
		{
		case 0:
            {
                Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
                List<object> list = reward.Get<List<object>>("card");
                string gachaname = dic.Get<string>("gachaid");
                Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
				
                int mileage = dic.Get<int>("mileage");
				
                // Each card entry must be a List<object>, or the foreach cast throws. Index 1 of
                // each entry is read as the uid and appended to gacha_id_lst.
                foreach(List<object> c in list){
                    int uid = c.Get<int>(1);
                    App.sv.gacha_id_lst.Add(uid);
                }
				
                App.my.SetWallet(wallet);
                App.sound.StopBgm(); //ガチャ後にbgmが途中から流れるのを防ぐ対策
				
                App.my.asset_info.Set_mileage(mileage);
				
                // Captured now because the movie callback runs later. It decides whether the
                // result screen is pushed, from pnl_gacha, or replaces the current screen.
                bool is_pnl_gacha = App.sm.Peek().pnl_name == "pnl_gacha";
				
                //1枚だけの場合
                if(list.Count == 1){
                    //ひとクリックガチャのカウントを減らす
                    if (gachaname == "premium_daily_gacha" && App.my.daily_event.OneGachaIsSale())
                    {
                        // Both this check and the "premium" check below use OneGachaIsSale. Only
                        // the gachaname picks which counter is consumed.
                        App.my.daily_event.DailyGachaUse();
                    }

                    //1回ガチャセールカウントを減らす
                    if (gachaname == "premium" && App.my.daily_event.OneGachaIsSale())
                    {
                        App.my.daily_event.OneSaleGachaUse();
                    }
					
                    if(gachaname == "fp")
                    {
                        // Achievement progress is 1 for "fp" as NORMAL_GACHA and 1 for "premium"
                        // or "ticket" as PREMIUM_GACHA. Other names, such as
                        // "premium_daily_gacha", add no progress.
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.NORMAL_GACHA,-1,1,false);
                    }
                    else if(gachaname == "premium" ||
                            gachaname == "ticket")
                    {
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.PREMIUM_GACHA,-1,1,false);
                    }

                    Card card = App.fn.GetCard(list[0] as List<object>);
                    App.my.AddCard(card);

                    //星4以上のキャラではバイブが呼ばれるようにする
                    if((card.rank >= 4 && (int)card.rarity >= 2) || card.rank >= 5){
                        App.vibration.Play();
                    }

                    // The movie file is chosen from the gacha name and the drawn card. The result
                    // screen opens only inside the completion callback.
                    App.movie.PlayExternal(App.fn.GetGachaAniFname(gachaname,card) ,()=>{
                        Dictionary<string, object>data = new Dictionary<string, object>(){
                            {   "boost_id",gachaname},
                            {   "card",card},
                        };
                        if(is_pnl_gacha)
                        {
                            App.sm.PushCom<ScCardGetResult1>("pnl_card_get_result", data);
                        }
                        else
                        {
                            // Off pnl_gacha, CardRemove is called on the current GoPnlResultGacha
                            // before ReplaceCom swaps in the single-card result.
                            App.sm.PeekComp<GoPnlResultGacha>().CardRemove();
                            App.sm.ReplaceCom<ScCardGetResult1>("pnl_card_get_result", data);
                        }
                    },true);
                }
                else
                {
                    // Only the "premium" multi draw consumes the all-gacha sale count.
                    if(gachaname == "premium" && App.my.daily_event.AllGachaIsSale())
                    {
                        //10回ガチャセールカウントを減らす
                        App.my.daily_event.AllSaleGachaUse();
                    }
					
                    if(gachaname == "fp")
                    {
                        // Progress equals the number of cards, so a 10-card draw adds 10. Only
                        // "premium" and "ticket" also call AddGroupGachaCombo.
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.NORMAL_GACHA,-1,list.Count,false);
                    }
                    else if(gachaname == "premium" || gachaname == "ticket")
                    {
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.PREMIUM_GACHA,-1,list.Count,false);
                        App.my.AddGroupGachaCombo();
                    }
					
                    // All cards are converted first and then added in one AddCards call. The movie
                    // is chosen from the first card only.
                    List<Card> cd_list = list.Select(c => App.fn.GetCard(c as List<object>)).ToList();
                    App.my.AddCards(cd_list);
                    //playmovie
                    App.movie.PlayExternal(App.fn.GetGachaAniFname(gachaname,cd_list[0]) ,()=>{
                        Dictionary<string, object>data = new Dictionary<string, object>(){
                            {   "boost_id",gachaname},
                            {   "cd_list",cd_list},
                        };
					
                        if(is_pnl_gacha)
                        {
                            App.sm.PushCom<ScCardGetResult10>("pnl_card_get_result",data);
                        }
                        else
                        {
                            // The multi-card replace path does not call CardRemove, unlike the
                            // single-card path.
                            App.sm.ReplaceCom<ScCardGetResult10>("pnl_card_get_result",data);
                        }
                    },true);
                }
                
            }
			break;
		case -501:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_RETRY),-40);
			// After NEED_RETRY is shown, ReqGachaCost is called to ask for the price table again,
			// which Rgachacost then applies.
			ReqGachaCost();
			break;
		case -502:
			 // CashCharge is given to SelectDlg as its callback, and the other callback is null.
			 App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT),CashCharge,null,-40);
			break;
		case -510:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_USE_DAILY_GACHA), -40);
			break;
		case -503:
            // The "one more" option is turned off on whichever gacha panel is showing. The
            // dialog's end event turns it back on through EnableGachaRetry.
            if (App.sm.Peek().pnl_name.Contains("pnl_gacha_all"))
            {
                App.sm.PeekComp<ScPnlGachaAll>().enable_onemore = false;
            }
            if (App.sm.Peek().pnl_name.Contains("pnl_result_gacha"))
            {
                App.sm.PeekComp<GoPnlResultGacha>().enable_onemore = false;
            }
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 157),-40).AddInEndEvent(EnableGachaRetry);
			break;
		case -506:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW),-40);
			break;
		default:
			App.mdm.Confirm("Error : " + res, -40);
			break;
		}
	}
	void EnableGachaRetry()
	{
        // Checks the panel that is on top when the dialog ends. A panel that is no longer on top
        // is not re-enabled.
        if (App.sm.Peek().pnl_name.Contains("pnl_gacha_all"))
        {
            App.sm.PeekComp<ScPnlGachaAll>().enable_onemore = true;
        }
        if (App.sm.Peek().pnl_name.Contains("pnl_result_gacha"))
        {
            App.sm.PeekComp<GoPnlResultGacha>().enable_onemore = true;
        }
	}

	void CashCharge()
	{
		// Exists so SelectDlg in Rgacha and RtradeAccept has a method to call back.
		App.fn.CashCharge();
	}

    void Rsilvergacha(Dictionary<string, object> dic)
    {
        int res = dic.Get<int>("res");
        switch (res)
        {
            case 0:
                // The whole response is passed to ScShop.SilverGacha, which reads the result
                // itself.
                App.sm.PeekComp<ScShop>().SilverGacha(dic);
                break;
            case -504:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LUCK_GACHA_ITEM_FULL),-40);
                break;
            case -502:
                 // Here -502 means NOT_ENOUGH_SILVER, while the same code in Rgacha offers a cash
                 // charge instead.
                 App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER),-40);
                break;
            case -3600:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW),-40);
                break;
            default:
                App.mdm.Confirm("Error : " + res, -40);
                break;
        }

    }

    void Rcashgacha(Dictionary<string , object> dic)
    {
        int res = dic.Get<int>("res");
        switch (res)
        {
            case 0:
                // The whole response is passed to ScShop.CashGacha. This handler has no -3600
                // case, so that code reaches the default message.
                App.sm.PeekComp<ScShop>().CashGacha(dic);
            break;
            case -502:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH),-40);
            break;
            case -504:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LUCK_GACHA_ITEM_FULL),-40);
                break;
            default:
                App.mdm.Confirm("Error : " + res, -40);
            break;
        }
    }


	void Rfriendlist(Dictionary<string, object> dic)
	{
		// No "res" check is made. The "friends" list goes straight to the ScFriendSearch on
		// screen.
		List<object> list = dic.Get<List<object>>("friends");
		ScFriendSearch search = App.sm.PeekComp<ScFriendSearch> ();
		search.AddFriend(list);
	}


	void Rwritemail(Dictionary<string,object> dic)
	{
		if(CheckError(dic)!=0){
			return;
		}
		// Routes the mail result by panel name. Any panel other than the three named ones falls
		// through to ScUserInfo.
		if(App.sm.Peek().pnl_name == "pnl_friend_search"){
			ScFriendSearch search = App.sm.PeekComp<ScFriendSearch>();
			search.SendMail(dic);
		}
		else if( App.sm.Peek().pnl_name == "pnl_mail_list"){
			ScLetterList list = App.sm.PeekComp<ScLetterList>();
			list.SendMail(dic);
		}
		else if( App.sm.Peek().pnl_name == "pnl_guild_search"){
			ScGuildSearch search = App.sm.PeekComp<ScGuildSearch>();
			search.SendMail(dic);
		}
		else {
			ScUserInfo info = App.sm.PeekComp<ScUserInfo>();
			info.SendMail(dic);
		}
	}


	void Rfriendmaillist(Dictionary <string,object> dic)
	{
		if(CheckError(dic)!=0){
			return;
		}
		// Only the mail list and friend search panels receive "maillist". On any other panel the
		// list is dropped.
		List<object> list = dic.Get<List<object>> ("maillist");
		if(App.sm.Peek().pnl_name == "pnl_mail_list"){
			ScLetterList letter = App.sm.PeekComp<ScLetterList>();
			letter.AddMateList(list);
		}
		else if(App.sm.Peek().pnl_name == "pnl_friend_search"){
			ScFriendSearch search = App.sm.PeekComp<ScFriendSearch>();
			search.AddMate(list);
		}

	}

	void  Rwritefriendgiftmail(Dictionary<string,object> dic)
	{
		if(CheckError(dic) != 0){
			return;
		}
		// Counts one CARDGIFT achievement and decrements _cardgift_count before the confirm dialog
		// is popped.
		App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.CARDGIFT,-1,1,false);
		//贈り物送信数を更新する
		App.my.wallet_info._cardgift_count--;
		//確認ダイアログを消す
		App.mdm.Pop();
		
		// The sent card's uid comes back under "echo", and the matching card is removed from the
		// local cardlist.
		int carduid = dic.Get<int>("echo");
		Card card = App.my.cardlist.Find(c=> c.carduid == carduid);
		App.my.cardlist.Remove(card);

		//相手の情報を取得しておく
		string useruid = dic.Get<string>("useruid");

		Dictionary<string , object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		// Both screens are told about the recipient whenever PeekComp finds them.
		ScFriendSearch search = App.sm.PeekComp<ScFriendSearch>();
		if(search != null)
		{
			search.RSendGiftCard(useruid);
		}

		ScLetterList letter = App.sm.PeekComp<ScLetterList>();
		if(letter != null)
		{
			letter.RSendGiftCard(useruid);
		}
		// CARD_SEND_COMPLETE is a format string, and Def.GIFT_CARD_GET_FM fills its first
		// placeholder.
		App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_SEND_COMPLETE), Def.GIFT_CARD_GET_FM),-40);
		return;
	}
	void Rwritefriendmail(Dictionary<string ,object> dic)
	{
		int res = dic.Get<int>("res");
		// "echo" is a bool here and is passed unchanged to WriteFriendErrorConfirm on both the
		// success and error paths.
		bool echo = dic.Get<bool>("echo");
		
		int type = dic.Get<int>("type");
		
		if(res == 0)
		{
			// The loaded prefab is replaced in the same variable by its instance, so later calls
			// act on the copy.
			GameObject gobj = App.prefab.LoadPrefab("Motion/ani_friend_request");
			gobj = UnityEngine.Object.Instantiate(gobj) as GameObject;
			Animan a = gobj.FGetComp<Animan>();
			a.PlayAnimation("ani_friend_request",false, false);
			// WriteFriendMailAniEnd is registered on the current top object and receives the
			// instantiated object as its argument.
			a.AddCallBack(App.sm.PeekGobj(),"WriteFriendMailAniEnd",gobj);
			WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.FREIND_REQUEST));
			// A type of 1 also clears the pending request on GoKakaoFriendRank when that component
			// is found.
			if(type == 1)
			{
				GoKakaoFriendRank rank = App.sm.PeekComp<GoKakaoFriendRank>();
				if(rank != null)
				{
					rank.ClearRequestFriend();
				}
			}
		}
		else
		{
			switch(res){
			case -853:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_CANNT_SEND_INVITE_MSG));
					break;
			case -803:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_WRITE_FRIEND_MAIL));
				break;
			case -802:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FRIEND));
				break;
			case -801:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX));
				break;
			case -852:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_WRITE_TO_YOU));
				break;
			case -850:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.FAILED_LOAD_FRIEND_DATA));
				break;
			case -851:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOAD_ERROR_FRIEND_DATA));
				break;
			case -806:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WRITE_TO_MYSELF));
				break;
			case -809:
				// Both -809 and -810 show PACKET_ERROR.
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));
				break;
			case -810:
				WriteFriendErrorConfirm(echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));
				break;
			default:
				// Unlisted codes pass the bare number as text, for example "-999".
				WriteFriendErrorConfirm(echo, res.ToString());
				break;
			}
		}
	}



	void Rreceivefriendgiftmail(Dictionary<string,object> dic)
	{
		if(CheckError(dic)!=0){
			return;
		}
		// Once CheckError passes, ReceiveCard is called on the ScLetterList without a panel-name
		// check.
		ScLetterList mail = App.sm.PeekComp<ScLetterList>();
		mail.ReceiveCard();
	}

	void Racceptfriend(Dictionary<string , object> dic)
	{
		if(CheckError(dic) != 0){
			return;
		}
		// Only the mail list or friend search panel is notified, and any other panel is left
		// unchanged.
		if(App.sm.Peek().pnl_name == "pnl_mail_list")
		{
			ScLetterList letter =App.sm.PeekComp<ScLetterList>();
			letter.AcceptFriend();
		}
		else if(App.sm.Peek().pnl_name == "pnl_friend_search")
		{
			ScFriendSearch friend = App.sm.PeekComp<ScFriendSearch>();
			friend.AcceptFriend();
		}
	}

	void Rremovefriend(Dictionary<string,object> dic)
	{
		if(CheckError(dic) != 0){
			return;
		}
		// The removal is reported to whichever of the two named panels is on top. Other panels get
		// no update.
		switch(App.sm.Peek().pnl_name)
		{
		case "pnl_friend_search":
			{
				ScFriendSearch search = App.sm.PeekComp<ScFriendSearch>();
				search.RemoveFriend();
			}
			break;
		case "pnl_user_info":
			{
				ScUserInfo info = App.sm.PeekComp<ScUserInfo>();
				info.RemoveFriend();
			}
			break;
		}
	}

	void Rrefusefriend(Dictionary<string , object> dic)
	{
		if(CheckError(dic) != 0){
			return;
		}
		// Mirrors Racceptfriend, but calls RejectFriend on the matching panel.
		if(App.sm.Peek().pnl_name == "pnl_mail_list")
		{
			ScLetterList letter =App.sm.PeekComp<ScLetterList>();
			letter.RejectFriend();
		}
		else if(App.sm.Peek().pnl_name == "pnl_friend_search")
		{
			ScFriendSearch friend =App.sm.PeekComp<ScFriendSearch>();
			friend.RejectFriend();
		}
	}

	void Rtradelist(Dictionary<string , object> dic)
	{
		int res  = dic.Get<int>("res");
		// A nonzero res is ignored silently, and the letter list keeps its current contents.
		if(res == 0)
		{
			List<object> list  = dic.Get<List<object>>("trade");
			ScLetterList letter = App.sm.PeekComp<ScLetterList>();
			letter.AddTradeList(list);
		}
	}

	void RtradeApply(Dictionary<string , object> dic)
	{
		int res = dic.Get<int>("res");
		switch(res)
		{
		case 0: 
			Dictionary<string , object> wallet  =dic.Get<Dictionary<string , object>>("wallet");
			// The wallet is applied only when present, but the info panel is invalidated either
			// way.
			if(wallet!=null)
			{
				App.my.SetWallet(wallet);
			}
			App.my.InvalidateInfoPanel();
			CheckTradeCard(dic);
			
			//トレードの申請を行いました
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_SEND_BTN),-40);
			// Peek must follow Confirm so that ConfirmEnd attaches to the dialog that was just
			// opened.
			DlgComp dlg = App.mdm.Peek();
			dlg.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");

			//トレードボックスの 数を増やす
			App.my.asset_info.Add_tradebox(+1);
			break;
		// Codes other than 0, -2631 and -2632 show no dialog at all.
		case -2631://自分のトレードリストがいっぱい
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_LIST_FULL),-40);
			break;
		case -2632://相手のトレードリストがいっぱい
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_USER_LIST_FULL),-40);
			break;
		}
	}

	void RtradeReply(Dictionary<string , object> dic)
	{
		int res = dic.Get<int>("res");
		if(res == 0)
		{
			// Same success steps as RtradeApply, but the trade box count is left unchanged.
			Dictionary<string , object> wallet  =dic.Get<Dictionary<string , object>>("wallet");
			if(wallet!=null)
			{
				App.my.SetWallet(wallet);
			}
			App.my.InvalidateInfoPanel();
			CheckTradeCard(dic);
			//トレードの返答を送信しました
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_SEND_BTN),-40);
			DlgComp dlg = App.mdm.Peek();
			dlg.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");

		}
		else if(res == -2612)
		{
			// This message is the literal key text and is not looked up through GetLocale.
			App.mdm.Confirm("GS.RESULT_TRADE_NO_NORMAL_STATUS",-40);
		}
	}

	void RtradeAccept(Dictionary<string , object> dic)
	{
		int res = dic.Get<int>("res");
		switch(res)
		{
		case 0:
			//所持金を更新
			Dictionary<string , object> wallet  =dic.Get<Dictionary<string , object>>("wallet");
			App.my.SetWallet(wallet);
			App.my.InvalidateInfoPanel();
			
			CheckTradeCard(dic);	

			// Every handled code first pops the current dialog before showing its own message.
			App.mdm.Pop();
			string tokenuid = dic.Get<string>("tokenuseruid");
			// An empty "tokenuseruid" shows TRADE_COMPLETE, and any other value shows
			// TRADE_ACCEPT.
			if(tokenuid.Equals(string.Empty))
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_COMPLETE), -40);
			}
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_ACCEPT),-40);
			}

			DlgComp dlg = App.mdm.Peek();
			dlg.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");

			break;
		case -2682:
			App.mdm.Pop();
			App.mdm.Confirm("RESULT_TRADE_CARD_SETTING_ERROR",-40);
			break;
		case -2640:
			App.mdm.Pop();
			// -2640 shows the not-enough-FP dialog built by App.fn, not a locale confirm.
			App.fn.SetDlg_NotEnoughFP();
			break;
		case -2641:
			App.mdm.Pop();
			//所持シルバーが足りません
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER),-40);
			break;
		case -2642:
			App.mdm.Pop();
			// The cash shortfall offers a charge through the same CashCharge callback that Rgacha
			// uses.
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT),CashCharge,null,-40);
			break;
		}
	}

	void RtradeCancel(Dictionary<string , object> dic)
	{
		int res = dic.Get<int>("res");
		// Only success is handled. It shows TRADE_REJECT, hooks ConfirmEnd, and lowers the trade
		// box count by one.
		if(res == 0)
		{
			//トレードの申請を拒否しました
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_REJECT),-40);
			DlgComp dlg = App.mdm.Peek();
			dlg.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");

			//トレードボックスの 数を減らす
			App.my.asset_info.Add_tradebox(-1);
		}
	}
}
