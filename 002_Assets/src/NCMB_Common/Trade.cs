using UnityEngine;
using System.Collections.Generic;

public class DlgTrade : DlgComp
{
	//Components
	EUIImageButton btn_send;
	EUIImageButton btn_ok;
	EUIImageButton btn_reject;
	EUIImageButton btn_back;
	GameObject	grp_msg;
	
	GameObject grp_my_trade_card;
	GameObject grp_my_trade_coin;
	GameObject grp_user_trade_card;
	GameObject grp_user_trade_coin;
	UIButtonMessage btn_card_back_my;
	UIButtonMessage btn_coin_back_my;
	UIButtonMessage btn_card_back_user;
	UIButtonMessage btn_coin_back_user;

	public GoDlgTradeMyCard trade_my_card;
	public GoDlgTradeMyCoin trade_my_coin;
	public GoDlgTradeUserCard trade_usr_card;
	public GoDlgTradeUserCoin trade_usr_coin;

	UILabel lbl_my_level;
	UILabel lbl_my_name;

	UILabel lbl_user_level;
	UILabel lbl_user_name;
	UILabel lbl_msg;

	GameObject grp_token_me;
	GameObject grp_token_user;
	
	GameObject grp_left_cover;
	GameObject grp_right_cover;

	//Inner Variable
	string m_useruid;
	/// <summary>
	/// True: my card panel and the other user's coin panel stay visible. False: my coin and their
	/// card.
	/// </summary>
	bool m_card_trade;

	int m_trade_id;
	/// <summary>
	/// When false, InvalidateUI hides the send and accept buttons and shows the other-user message
	/// instead.
	/// </summary>
	bool m_token_me;
	/// <summary>
	/// Status 1 and 3 change which covers and buttons show. Status 4 makes OnBtnAccept refuse;
	/// ResetAccept sets it from 3.
	/// </summary>
	int m_status;
	bool m_reply;
	/// <summary>
	/// Set only when the context holds first_step as true; a missing key counts as false.
	/// </summary>
	bool m_first_step;

	//Interface CallBack
	void Awake ()
	{
		InitComponent();
	}
	
	void Start ()
	{
		InvalidateUI();
	}

	void InitComponent()
	{
		//Common
		string pnl = "pnl_bottom";
		// The extension returns the button found under the path, and the field keeps it because
		// InvalidateUI later hides btn_send and btn_ok by reading these fields.
		btn_send = btn_send.AddEvent(this, pnl + "/btn_send", "OnBtnTradeSend");
		btn_ok = btn_ok.AddEvent(this, pnl + "/btn_ok", "OnBtnAccept");
		btn_reject = btn_reject.AddEvent(this, pnl + "/btn_reject", "OnBtnReject");
		btn_back = btn_back.AddEvent(this, pnl + "/btn_back", "OnBtnBack");

		//mid
		pnl = "pnl_mid";
		this.btn_card_back_my = this.FGetComp<UIButtonMessage>(pnl + "/btn_card_back_my");
		this.btn_coin_back_my = this.FGetComp<UIButtonMessage>(pnl + "/btn_coin_back_my");
		this.btn_card_back_user = this.FGetComp<UIButtonMessage>(pnl + "/btn_card_back_user");
		this.btn_coin_back_user = this.FGetComp<UIButtonMessage>(pnl + "/btn_coin_back_user");
		this.btn_card_back_my.AddEvent(this.gameObject, "OnBtnMyCard");
		this.btn_coin_back_my.AddEvent(this.gameObject, "OnBtnMyCoin");
		this.btn_card_back_user.AddEvent(this.gameObject, "OnBtnUserCard");
		this.btn_coin_back_user.AddEvent(this.gameObject, "OnBtnUserCoin");


		this.trade_my_card = this.FGetComp<GoDlgTradeMyCard>(pnl + "/grp_my_trade_card");
		this.trade_my_coin = this.FGetComp<GoDlgTradeMyCoin>(pnl + "/grp_my_trade_coin");
		this.trade_usr_card = this.FGetComp<GoDlgTradeUserCard>(pnl + "/grp_user_trade_card");
		this.trade_usr_coin = this.FGetComp<GoDlgTradeUserCoin>(pnl + "/grp_user_trade_coin");

		// The GameObjects of the four trade panels are kept separately so that InvalidateUI can
		// pass them to App.hom.Hide.
		this.grp_my_trade_card = this.trade_my_card.gameObject;
		this.grp_my_trade_coin = this.trade_my_coin.gameObject;
		this.grp_user_trade_card = this.trade_usr_card.gameObject;
		this.grp_user_trade_coin = this.trade_usr_coin.gameObject;

		this.grp_token_me = this.GetGobj(pnl + "/grp_token_me");
		this.grp_token_user = this.GetGobj(pnl + "/grp_token_user");

		this.grp_left_cover = this.GetGobj(pnl+"/grp_left_cover");
		this.grp_right_cover = this.GetGobj(pnl+"/grp_right_cover");
		//Level & Name

		pnl = "pnl_mid/grp_my_info/";
		lbl_my_level = this.FGetComp<UILabel>(pnl+"lbl_user_level");
		lbl_my_name = this.FGetComp<UILabel>(pnl+"lbl_user_name");

		pnl = "pnl_mid/grp_user_info/";
		lbl_user_level = this.FGetComp<UILabel>(pnl+"lbl_user_level");
		lbl_user_name = this.FGetComp<UILabel>(pnl+"lbl_user_name");
		lbl_msg = this.FGetComp<UILabel>("pnl_mid/grp_msg/lbl_msg");
		grp_msg = this.GetGobj("pnl_mid/grp_msg");

		// The message group starts hidden; InvalidateUI turns it back on according to token_me.
		Extensions.SetActiveR(grp_msg, false);
	}

	void InvalidateUI()
	{
		// These keys are required: the Dictionary indexer throws for a missing key, and each cast
		// throws if the boxed value has another type, for example a long stored under status.
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		m_trade_id = (int)ctx["trade_id"];
		m_useruid = (string)ctx["useruid"];
		m_card_trade = (bool)ctx["card_trade"];
		m_token_me = (bool)ctx["token_me"];
		m_status = (int)ctx["status"];
		m_reply = (bool)ctx["reply"];

		if(ctx.ContainsKey("first_step") && (bool)ctx["first_step"])	m_first_step = (bool)ctx["first_step"];
		else	m_first_step = false;

		lbl_my_name.SetText(App.my.user_info.Get_nickname());
		lbl_my_level.SetText("Lv. " + App.my.user_info.Get_lvl());

		lbl_user_name.SetText(ctx["nickname"]);
		lbl_user_level.SetText("Lv. " + ctx["level"]);

		// Each branch hides the opposite panel on each side, so my side and the other side always
		// show different item kinds.
		if(m_card_trade)
		{
			App.hom.Hide(grp_my_trade_coin);
			App.hom.Hide(btn_coin_back_my.gameObject);

			App.hom.Hide(grp_user_trade_card);
			App.hom.Hide(btn_card_back_user.gameObject);
		}
		else
		{
			App.hom.Hide(grp_my_trade_card);
			App.hom.Hide(btn_card_back_my.gameObject);

			App.hom.Hide(grp_user_trade_coin);
			App.hom.Hide(btn_coin_back_user.gameObject);
		}

		if(m_token_me)
		{
			App.hom.Hide(grp_token_user);
			Extensions.SetActiveR(grp_msg, true);
			lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TOKEN_ME_MSG));   
			DebugEmptyLogger.Log("me");         
		}
		else
		{
			App.hom.Hide(grp_token_me);
			App.hom.Hide(btn_send.gameObject);
			App.hom.Hide(btn_ok.gameObject);
			Extensions.SetActiveR(grp_msg, true);
			lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TOKEN_USER_MSG));
			DebugEmptyLogger.Log("user");
		}

		// This block must come after the token block: it hides the message group that block just
		// turned on. It also hides the accept and reject buttons, since a fresh offer has nothing
		// to answer.
		if(m_first_step)
		{
			App.hom.Hide(btn_ok.gameObject);
			App.hom.Hide(btn_reject.gameObject);
			Extensions.SetActiveR(grp_msg, false);
			DebugEmptyLogger.Log("first");
		}

		// Status 1 hides accept and both covers. Status 3 hides only my side's cover: left when
		// token_me is true, right otherwise. Any other status hides both covers.
		switch(m_status)
		{
			case 1 :
				App.hom.Hide(btn_ok.gameObject);
				App.hom.Hide(grp_left_cover);
				App.hom.Hide(grp_right_cover);
				break;
			case 3 :
				if(m_token_me)
				{
					App.hom.Hide(grp_left_cover);	
				}
				else
				{
					App.hom.Hide(grp_right_cover);
				}
				break;
			default :
				App.hom.Hide(grp_left_cover);
				App.hom.Hide(grp_right_cover);
				break;
		}
	}

	//Trade Apply Button(my card,coin)
	void OnBtnMyCard()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// Add would throw on a repeated key, so an existing "card" entry is overwritten instead.
		if(ctx.ContainsKey("card"))
		{
			ctx["card"] = trade_my_card.card;
		}
		else
		{
			ctx.Add("card", trade_my_card.card);
		}
		//------제외 리스트 작성--------
		//덱에 편성된 카드 제외
		Def.EXCEPTUID_STATE except_state;
		except_state = Def.EXCEPTUID_STATE.MEMBER | Def.EXCEPTUID_STATE.DARKEXPLORE | Def.EXCEPTUID_STATE.LOCK | Def.EXCEPTUID_STATE.SUPPORT;
		List<int>exceptuid_list = App.fn.GetExceptUid (except_state);

		// If the excluded cards are as many as the cards not already in a trade, nothing is left
		// to pick. For example, 8 tradable cards with 8 excluded show the empty-list message and
		// open nothing.
		if(exceptuid_list.Count == App.my.GetCardCountWithoutTrade())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40);
			return;
		}
		// The trade screen's own context is passed along under "ctx", so the card list can write
		// the chosen card back into it.
		Dictionary<string, object> pnl_ctx =
			new Dictionary<string, object>{ {"layout",ScPnlOwnCardList.LAYOUT.SINGLE}, 
											{"except_uids", exceptuid_list},
											{"card_trade", m_card_trade},
											{"ctx", App.sm.PeekCTX()}
										};
		App.sm.SetCTX( pnl_ctx );
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", pnl_ctx);		
	}

	void OnBtnTradeSend()
	{
		if(m_card_trade)
		{
			int card_id = trade_my_card.GetCardId();
			// A negative id means no card has been chosen yet.
			if(card_id < 0)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_TRADE_CARD), -40);
				return;
			}
			// A reply answers an existing trade by its id; a new offer goes to the other user's
			// uid instead.
			if(m_reply)	
			{
				App.lp.ReqTradeReply(m_trade_id, trade_my_card.GetMessage(), "card", card_id);	
			}
			else	
			{
				App.lp.ReqTradeApply(m_useruid, trade_my_card.GetMessage(), "card", card_id);
			}
		}
		else
		{
			// The amount is parsed from the coin label's text. With 500 coins in the wallet, "600"
			// gives the not-enough message and "0" gives the select-coin message; the wallet check
			// runs first.
			string my_coin_str = trade_my_coin.lbl_coin.text;

			int coin = System.Convert.ToInt32(my_coin_str);

			if(coin > App.my.wallet_info.Get_coin())
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
				return;
			}

			if(coin <= 0)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_TRADE_COIN), -40);
				return;
			}

			if(m_reply)	
			{
				App.lp.ReqTradeReply(m_trade_id, trade_my_coin.GetMessage(), "coin", trade_my_coin.GetCoin());
			}
			else
			{
				App.lp.ReqTradeApply(m_useruid, trade_my_coin.GetMessage(), "coin", trade_my_coin.GetCoin());
			}
		}	
	}

	void ConfirmEnd()
	{
		App.sm.Pop(null);
	}

	void OnBtnAccept()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();

		// Status 4 is set by ResetAccept after the other side changed the offer, so accepting is
		// refused until the screen is refreshed.
		if((int)ctx["status"] == 4)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHEN_CHANGE_TRADING), -40);
			return;
		}

		if(m_card_trade)
		{
			int card_id = trade_my_card.GetCardId();

			if(card_id < 0)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_TRADE_CARD), -40);
				return;
			}
			else
			{
				// Nothing is sent yet: TradeAcceptCard runs only when the player confirms the
				// select dialog.
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_ACCEPT_SELECT), TradeAcceptCard, null, -40);
			}
		}
		else
		{
			
			string my_coin_str = trade_my_coin.lbl_coin.text;
			
			int coin = System.Convert.ToInt32(my_coin_str);
			
			// The coin path checks only the wallet balance before asking; unlike send, it has no
			// zero check.
			if(coin > App.my.wallet_info.Get_coin())
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
				return;
			}
		
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_ACCEPT_SELECT), TradeAcceptCoin, null, -40);
		}

	}

	void TradeAcceptCard()	
	{
		App.lp.ReqTradeAccept(m_trade_id, trade_my_card.GetMessage());
	}
	void TradeAcceptCoin()	
	{
		App.lp.ReqTradeAccept(m_trade_id, trade_my_coin.GetMessage());
	}

	void OnBtnBack()
	{
		App.sm.Pop(null);
	}

	void OnBtnReject()
	{
		App.lp.ReqTradeCancel(m_trade_id);
	}

	/// <summary>
	/// Drops both covers. If the context status is 3, it also changes it to 4, which makes the next
	/// OnBtnAccept show the trade-changed message.
	/// </summary>
	public void ResetAccept()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();

		if((int)ctx["status"] == 3)
		{
			ctx["status"] = 4;
		}

		App.hom.Hide(grp_left_cover);
		App.hom.Hide(grp_right_cover);
	}

}
