/*
 * Builds the client's server requests as JSON text. Each method fills a Dictionary<string, object>
 * whose "cmd" entry names the server command and whose other entries carry that command's
 * parameters, often with a nested "cost" dictionary. It then turns the dictionary into a string
 * with JSONSerialize and hands it to a send method. Most methods send through
 * SecureSendAction(sendString, true); the rolling-notice, last-packet-sequence and last-packet
 * requests use SendRolling, SendRetry and SendLastPacket. Nothing is stored between calls, and no
 * method returns a result. Some methods read values from App members or the send_seq field at the
 * moment they are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class NorroviaProtocol : HttpCaller
{
    /// <summary>
    /// Uses the same "Qresultcell" command as the battle and "Suho" variants, but its "cres" holds
    /// only "type", with no "bres" and no party entry.
    /// </summary>
    public void ReqResultCell_NotBattle(string type)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qresultcell" },
			{ "cres", new Dictionary<string, object>{  { "type", type } } },
		};
        // Serialization happens only after the dictionary is complete, so the string sent reflects
        // every entry added above.
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends a cell result with the outcome string under "bres" and one party list. For example,
    /// _party [[1,2],[3]] with result "win" becomes cres
    /// {"type":type,"bres":"win","src_party":[[1,2],[3]]}.
    /// </summary>
    public void ReqResultCell_Battle(string type, string result, List<List<long>> _party)
    {
        var party = new List<System.Object>();
        // Each inner List<long> is copied to a long[]. The payload therefore holds plain nested
        // arrays, and later changes to the caller's lists do not reach this request. A null inner
        // list would throw here.
        foreach (var ist in _party)
        {
            party.Add(ist.ToArray());
        }
        Dictionary<string, System.Object> cres_dic = new Dictionary<string, System.Object>
		{
			{ "type", type },
			{ "bres", result },
		};

        // string.Equals is ordinal and case-sensitive, so only the exact text "win" picks
        // "src_party". "Win", "lose" or any other value goes to "dst_party". Exactly one of the
        // two keys is present, and a null result throws before anything is sent.
        if (result.Equals("win"))
        {
            cres_dic["src_party"] = party.ToArray();
        }
        else
        {
            cres_dic["dst_party"] = party.ToArray();
        }

        // The outcome dictionary is nested under "cres", matching the shape used by the other
        // "Qresultcell" requests.
        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qresultcell" },
			{ "cres", cres_dic },
		};

        string sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Unlike ReqResultCell_Battle, this sends both parties whatever the result string is. Both use
    /// the same list-to-array conversion.
    /// </summary>
    public void ReqResultCell_Suho(string type, string result, List<List<long>> src_party, List<List<long>> dst_party)
    {
        var src_party_l = new List<System.Object>();
        foreach (var ist in src_party)
        {
            src_party_l.Add(ist.ToArray());
        }

        // An empty dst_party gives an empty array, so the key is still sent rather than left out.
        var dst_party_l = new List<System.Object>();

        foreach (var ist in dst_party)
        {
            dst_party_l.Add(ist.ToArray());
        }

        Dictionary<string, System.Object> cres_dic = new Dictionary<string, System.Object>
		{
			{ "type", type },
			{ "bres", result },
		};

        // Both keys are set unconditionally, so the payload shape does not depend on result.
        cres_dic["src_party"] = src_party_l.ToArray();
        cres_dic["dst_party"] = dst_party_l.ToArray();

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qresultcell" },
			{ "cres", cres_dic },
		};

        string sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Only the action "retry" gets a cost, read from App.ci.GetFpCost with
    /// Def.FP_COST_TYPE.RETRY_FP_COST at call time. For any other action, "cost" is still present
    /// but holds null. A null action throws at Equals.
    /// </summary>
    public void ReqLoseAction(string action)
    {
        Dictionary<string, object> cost_dic = null;
        if (action.Equals("retry"))
        {
            cost_dic = new Dictionary<string, object>
			{
				{ "fp", App.ci.GetFpCost(Def.FP_COST_TYPE.RETRY_FP_COST)},
			};
        }


        // "cost" is always added as a key, even when cost_dic is still null.
        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qloseaction" },
			{ "act", action },
			{ "cost", cost_dic },
		};
        string sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// user_uid is converted with ToString, so 42 is sent as the string "42". This differs from the
    /// uid parameters elsewhere in this file, which go out as ints. The cost is nested under "fp".
    /// </summary>
    public void ReqSelectRevenge(int user_uid, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qselectrevenge" },
			{ "seluseruid", user_uid.ToString() },
			{ "cost", new Dictionary<string, object>{  { "fp", cost } } },
		};
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The bool flag, default false, is sent under "echo".
    /// </summary>
    public void ReqRaidBossList(bool is_explore=false)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "QraidBosslist" },
            {"echo", is_explore},
		};

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The cost for entering a raid boss is nested under the key "en".
    /// </summary>
    public void ReqEntRaidBoss(int raidbossuid, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "QentraidBoss" },
			{ "raidbossuid", raidbossuid },
			{ "cost", new Dictionary<string, object>{  { "en", cost } } },
		};
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    public void ReqTodayCardReward()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "QtodaycardReward" },
		};
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The int parameter, default 0, is sent under "echo" and is the only payload besides "cmd".
    /// </summary>
    public void ReqMainExplore(int first=0)
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qmainexplore" },
            { "echo", first},
		};
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The same achieve_id is written twice, under "done" and under "echo".
    /// </summary>
    public void ReqAchieveReward(int achieve_id)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qachievereward" },
			{ "done", achieve_id },
            { "echo", achieve_id }
		};
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// cost_type becomes the key of the cost dictionary and is also sent under "echo". For example,
    /// cuid 7, cost_type "coin" and cost 100 give
    /// {"cmd":"Qrecontract","basecardid":7,"cost":{"coin":100},"echo":"coin"}.
    /// </summary>
    public void ReqRecontract(int cuid, string cost_type, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qrecontract" },
			{ "basecardid", cuid },
			{ "cost", new Dictionary<string, object>{  { cost_type, cost }} },
            { "echo", cost_type}
		};
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The payload matches ReqRecontract plus an int "type". The cost key again comes from
    /// cost_type, so a null cost_type would throw when the inner dictionary is built.
    /// </summary>
    public void ReqOptionRecontract(int cuid, int type, string cost_type, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "QoptionRecontract" },
			{ "basecardid", cuid },
			{ "type", type },
			{ "cost", new Dictionary<string, object>{  { cost_type, cost }} },
            { "echo", cost_type}
		};
        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// "cost" depends on type. "non" adds an explicit null "cost" and ignores the cost argument.
    /// "support" and "mercenary" both add {"fp": cost}. Any other type adds no "cost" key at all.
    /// </summary>
    public void ReqSelectSupport(string type, List<int> id_list, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qselectsupport" },
			{ "act", type },
			{ "select", id_list.ToArray() },
		};

        // Each branch calls Add at most once, so the "cost" key cannot be added twice. A null type
        // throws here.
        if (type.Equals("non"))
        {
            requestObj.Add("cost", null);
        }
        else if (type.Equals("support"))
        {
            requestObj.Add("cost", new Dictionary<string, object>{  { "fp", cost } });
        }
        else if (type.Equals("mercenary"))
        {
            requestObj.Add("cost", new Dictionary<string, object>{  { "fp", cost } });
        }

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

	/// <summary>
	/// type is used as the key inside "cost" with cnt as its value. For example, type "x" and cnt 3
	/// give "cost":{"x":3}, alongside "target".
	/// </summary>
	public void ReqUseItem(string type, int cnt, int target_uid)
	{
        string sendString = null;
		var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Quseitem" },
			{ "cost", new Dictionary<string, object>{  { type, cnt } } },
			{ "target", target_uid },
		};
		sendString = this.JSONSerialize(requestObj);
		this.SecureSendAction(sendString, true);
	}

    /// <summary>
    /// No parameters are sent; only the command name.
    /// </summary>
    public void ReqExitDun()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qexitdun" },
		};

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The result is fixed as type "RB" and bres "win", with no party. The caller's flag is sent
    /// under "echo".
    /// </summary>
    public void ReqRaidBossResult_Win(bool ent_explore = false)
    {
        string sendString = null;
        
        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "QresultraidBoss" },
			{ "cres", new Dictionary<string, object>{ 
                    { "type", "RB"}, 
                    { "bres", "win"} 
                }},
            { "echo", ent_explore},
		};

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The losing variant adds "dst_party" to the same fixed "RB" result. The list-to-array
    /// conversion matches the one in the cell-result methods.
    /// </summary>
    public void ReqRaidBossResult_Lose(List<List<long>> dst_party, bool ent_explore = false)
    {
        var party = new List<System.Object>();
        foreach (var ist in dst_party)
        {
            party.Add(ist.ToArray());
        }

        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "QresultraidBoss"},
			{ "cres", new Dictionary<string, object>{  { "type", "RB"}, 
                                                       { "bres", "lose"}, 
                                                       { "dst_party", party.ToArray() } 
                }},
			{ "echo", ent_explore},
		};

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The result string goes under "bres" with the fixed type "v". is_win is sent separately under
    /// "echo" and is not derived from result, so the two values come from the caller as they are.
    /// </summary>
    public void ReqResultRevenge(string result, bool is_win)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qresultrevenge"},
			{ "cres", new Dictionary<string, object>{  { "type", "v"}, 
                                                       { "bres", result}
                }},
			{ "echo", is_win},
		};

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends the command "Qresultfromlose", which differs from the method name, with no parameters.
    /// </summary>
    public void ReqRevengeCancel()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
		{
			{ "cmd", "Qresultfromlose"},
		};

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Requests the shop list with no parameters.
    /// </summary>
    public void ReqShopList()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "Qshoplist"},
        };

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The item id goes under "shopitemid" and the price is nested under "cash".
    /// </summary>
    public void ReqBuyShopItem(int item_id, int cash)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "Qbuyshopitem"}, {"shopitemid", item_id},
            { "cost", new Dictionary<string, object> {{"cash", cash}}}
        };

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Has the same shape as ReqBuyShopItem, but the cost is nested under "expc".
    /// </summary>
    public void ReqBuyExpItem(int item_id, int expc)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "Qbuyexpitem"}, {"shopitemid", item_id},
            { "cost", new Dictionary<string, object> {{"expc", expc}}}
        };

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends the command "Qfameshoplist" with no parameters.
    /// </summary>
    public void ReqHonorShopList()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "Qfameshoplist"},
        };

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The caller's goods_type_cost dictionary is placed directly under "cost", so its keys and
    /// values are sent exactly as given. The item id here goes under "itemid", not "shopitemid".
    /// </summary>
    public void ReqBuyHonorShopItem(int item_id, string type, int amount, Dictionary<string, int> goods_type_cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "Qbuyfameshopitem"}, 
            {"itemid", item_id},
            {"type", type},
            {"amount", amount},
            { "cost", goods_type_cost}
        };

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The bool parameter is sent under "select".
    /// </summary>
    public void ReqSelectRaidBoss(bool _try)
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "QselectraidBoss"}, 
            {"select", _try},
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "Qenergy" with no parameters.
    /// </summary>
    public void ReqEnergyUpdate()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qenergy"},
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// "bgi" is a two-element list in a fixed order, bonus_count then bonus_gauge. Both are read
    /// from App.my when this runs, so a null App.my throws.
    /// </summary>
    public void ReqBonusGacha()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QbonusGacha"},
            { "bgi", new List<object> { App.my.bonus_count, App.my.bonus_gauge }}
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The current App.my.bonus_piece_count is read at call time and sent under "remain_piece".
    /// </summary>
    public void ReqRaidPieceGacha()
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qpiecegacha"},
            { "remain_piece", App.my.bonus_piece_count}
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Only order_id comes from the caller. "ItemID" and "price" are read from App.tv fields at the
    /// moment of the call.
    /// </summary>
    public void ReqBuyShopCash(string order_id)
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qbuyshopcash"},
            { "orderID", order_id},
            { "ItemID", App.tv.buy_cash_id},
            { "price", App.tv.buy_cash_us}
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The single base_uid is sent under the plural key "basecarduids". m_info is copied to an
    /// array, and "cost" nests both "coin" and "up".
    /// </summary>
    public void ReqDevilUpgrade(int base_uid, List<int> m_info, int cost, int up)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QdevilUpgrade"},
            { "basecarduids", base_uid},
            { "offercardinfo", m_info.ToArray()},
            { "cost", new Dictionary<string, object> {{"coin", cost }, {"up", up}} }
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The payload shape is identical to ReqDevilUpgrade; only the command name differs.
    /// </summary>
    public void ReqDevilUpgrade2(int base_uid, List<int> meterial_uid_list, int cost, int up)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QdevilUpgrade2"},
            { "basecarduids", base_uid},
            { "offercardinfo", meterial_uid_list.ToArray()},
            { "cost", new Dictionary<string, object> {{"coin", cost }, {"up", up}} }
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The three card uids are sent as one list in argument order, with the cost under "coin".
    /// </summary>
    public void ReqPrecardFusion(int carduid_1, int carduid_2, int carduid_3, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qprecardfusion"},
            { "offers", new List<int>{carduid_1, carduid_2, carduid_3}},
            { "cost", new Dictionary<string, object> {{"coin", cost }} }
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "Qcardfusion" with no parameters.
    /// </summary>
    public void ReqCardFusion()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qcardfusion"},
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends base card, slot, offered card and the caller's state string, with the cost nested
    /// under "coin".
    /// </summary>
    public void ReqItemEquip(int base_uid, int slot, int offer_uid, int cost, string state)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qitemequip"},
            { "basecarduid", base_uid},
            { "slot", slot},
            { "offercarduid", offer_uid},
            { "state", state},
            { "cost", new Dictionary<string, object> {{"coin", cost }} }
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The cost for cancelling is nested under "cash", not the "coin" used by ReqItemEquip.
    /// </summary>
    public void ReqItemCancel(int base_uid, int slot, int cost)
    {
        string sendString = null;


        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qitemcancel"},
            { "basecarduid", base_uid},
            { "slot", slot},
            { "cost", new Dictionary<string, object> {{"cash", cost }} }
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "QscanStorage" with no parameters.
    /// </summary>
    public void ReqScanStorage()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QscanStorage"},
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// fromto is sent twice, under "fromto" and "echo". carduids is passed as the List itself
    /// rather than converted to an array.
    /// </summary>
    public void ReqMoveStorage(int fromto, List<int> carduids)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QmoveStorage"},
            { "fromto", fromto},
            { "carduids", carduids},
            { "echo", fromto}
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The item id goes under "itemid" and the price under "cash".
    /// </summary>
    public void ReqBuyShopItemCardNum(int item_id, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            {"cmd", "Qbuyshopitemcardnum"}, {"itemid", item_id},
            { "cost", new Dictionary<string, object> {{"cash", cost}}}
        };

        sendString = this.JSONSerialize(requestObj);

        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// "from" is a two-element list in the order step, max; "cost" is nested under "cash".
    /// </summary>
    public void ReqUpgradeStorage(int cost, int step, int max)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QupgradeStorage"},
            { "cost", new Dictionary<string, object> {{"cash", cost }} },
            { "from", new List<object>{step, max} }
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "Qdeletepushid" with no parameters.
    /// </summary>
    public void ReqDeletePushId()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qdeletepushid"},
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }
    /// <summary>
    /// Returns without sending when App.my is null or its user uid equals String.Empty. Because ||
    /// short-circuits, Get_useruid is never called on a null App.my.
    /// </summary>
    public void ReqServerTime()
    {
        if (App.my == null || App.my.Get_useruid() == String.Empty)
            return;

        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qservertime"},
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

	/// <summary>
	/// This request goes through SendRolling with only the string, not through SecureSendAction.
	/// </summary>
	public void ReqRollingNotice()
	{
		string sendString = null;
		var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qrollingnotice" },
        };
		sendString = this.JSONSerialize(requestObj);
		this.SendRolling (sendString);
	}

    /// <summary>
    /// Sent through SendRetry instead of SecureSendAction, with no parameters.
    /// </summary>
    public void ReqLastPacketSeq()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qlast_packet_seq"},
        };

        sendString = this.JSONSerialize(requestObj);
        this.SendRetry(sendString, true);
    }

    /// <summary>
    /// The "seq" value is the send_seq field as it stands when this method runs. It is sent through
    /// SendLastPacket.
    /// </summary>
    public void ReqLastPacket()
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qlast_packet"},
            { "seq", send_seq },     
        };

        sendString = this.JSONSerialize(requestObj);
        this.SendLastPacket(sendString, true);
    }

    /// <summary>
    /// The title id is sent under "titleid".
    /// </summary>
    public void ReqSetTitle(int nTitleID)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qset_title" },
            { "titleid", nTitleID }
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The count is sent under "ranker_count".
    /// </summary>
    public void ReqGlobalRaidInfo(int rank_count)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qglobalraidinfo" },
            { "ranker_count", rank_count}
        };

        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    public void ReqGlobalFriendRating()
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qglobalfriendrating" }
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// start_rank is sent under both "start" and "echo", and the rank_count argument is sent under
    /// "end".
    /// </summary>
    public void ReqGlobalRanker(int start_rank, int rank_count)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qglobalranker" },
            { "start", start_rank},
            { "end", rank_count},
            { "echo", start_rank}
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// cost_type becomes the key inside "cost", as in ReqRecontract, and the boss uid goes under
    /// "grb_uid".
    /// </summary>
    public void ReqEntGlobalRaid(int boss_uid, string cost_type, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qentglobalraid" },
            { "grb_uid", boss_uid },
            { "cost", new Dictionary<string, object>{   { cost_type, cost } } },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The lists are placed as they are: total_effect under "echo" and boss_info under "grb".
    /// delta_hits goes under "hits" and all_hits under "combo_hits".
    /// </summary>
    public void ReqResultGlobalRaid(List<long> boss_info, int delta_hits, List<object> total_effect, int all_hits)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qresultglobalraid" },
            { "echo", total_effect},
            { "grb", boss_info },
            { "hits", delta_hits },
            { "combo_hits", all_hits },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "Qdarkexploreinfo" with no parameters.
    /// </summary>
    public void ReqDarkExploreInfo()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>()
        {
           { "cmd", "Qdarkexploreinfo" },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Arguments map to differently named keys: card_uid to "carduid", time to "exploretime" and
    /// dunid to "dungeonid". The cost is nested under "coin".
    /// </summary>
    public void ReqEnterDarkExplore(int card_uid, int dunid, int time, int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>()
        {
           { "cmd", "Qenterdarkexplore" },
           { "carduid", card_uid },
           { "exploretime", time },
           { "dungeonid", dunid },
           { "cost", new Dictionary<string, object>{   { "coin", cost } } },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "Qcanceldarkexplore" with no parameters.
    /// </summary>
    public void ReqCancelDarkExplore()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qcanceldarkexplore" },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The cost is sent as a flat "use_cash" value, not nested in a "cost" dictionary.
    /// </summary>
    public void ReqRewardListDarkExplore(int cost)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qlistdarkexplore" },
            { "use_cash", cost },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends "Qwithdraw" with no parameters.
    /// </summary>
    public void ReqWithDraw()
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qwithdraw" },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The list of ids is copied to a long[] and sent under "friendmemberNolist".
    /// </summary>
    public void ReqKakaofriendrating(List<long> u_list)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qkakaofriendrating"},
            { "friendmemberNolist", u_list.ToArray()},
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Sends one id string under "kakaoid".
    /// </summary>
    public void ReqKakaoinvite(string kakao_id)
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qkakaoinvite" },
            { "kakaoid", kakao_id }
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// Has the same payload shape as ReqKakaoinvite, with a different command name.
    /// </summary>
    public void ReqKakaoinvitedeny(string kakao_id)
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qkakaoinvitedeny" },
            { "kakaoid", kakao_id }
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The uid list is passed as a List under "ruseruid", not converted to an array.
    /// </summary>
    public void ReqKakaoHeart(List<int> uids)
    {
        string sendString = null;
        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qkakaoheart" },
            { "ruseruid", uids },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// start and end are sent exactly as given, with no checks on their order or range.
    /// </summary>
    public void ReqDarknessRanker(int start, int end)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "QdarknessRanker" },
            { "start", start },
            { "end", end },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }

    /// <summary>
    /// The int flag is sent under "flag_heart".
    /// </summary>
    public void ReqSetHeartFlag(int flag)
    {
        string sendString = null;

        var requestObj = new Dictionary<string, object>
        {
            { "cmd", "Qsetheartflag" },
            { "flag_heart", flag },
        };
        sendString = this.JSONSerialize(requestObj);
        this.SecureSendAction(sendString, true);
    }



}
