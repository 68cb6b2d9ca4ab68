// Stand-in for the game's server and patch server: the trade box between two signed-in members (Qtradelist, QtradeApply/Reply/Accept/Cancel).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Commands
{
	// one trade: the writer offers a card (its uid) or coins, the receiver answers with coins or a card; the token holder acts next
	class Trade
	{
		public int id, wqty, rqty, status;	// status 1 offered, 3 answered, 5 accepted by the writer
		public UserState w, r, token;
		public string wtype, rtype, wmsg, rmsg = "";
		public List<object> card_row;	// the card's row once its owner gave it (the first accept), shown to him until he accepts too
		public uint time;
	}

	const int IN_TRADE = 2, ACCEPTED = 5, TRADE_BAD = -2612, TRADE_SHORT_COIN = -2641;
	readonly List<Trade> trades = new List<Trade>();
	int next_trade = 1;

	void AddTrade()
	{
		map["Qtradelist"] = (u, q) => Ok(u, q, "trade", trades.Where(t => t.w == u || t.r == u).Select(t => (object)TradeRow(t)).ToList());
		map["QtradeApply"] = QtradeApply;
		map["QtradeReply"] = QtradeReply;
		map["QtradeAccept"] = QtradeAccept;
		map["QtradeCancel"] = QtradeCancel;
	}

	// ItmTradeBox's row: id, writer (uid, name, leader, level, goods, qty, card row, msg), receiver (the same), status, time, token uid
	List<object> TradeRow(Trade t)
	{
		List<object> row = Json.List(t.id);
		foreach (object[] side in new[] { new object[] { t.w, t.wtype, t.wqty, t.wmsg }, new object[] { t.r, t.rtype, t.rqty, t.rmsg } })
		{
			UserState s = (UserState)side[0];
			object[] p = Person(s.uid);
			UserState.CardRec c = (string)side[1] == "card" ? s.Card((int)side[2]) : null;
			row.AddRange(new object[] { s.uid, s.nickname, data.card_ids[(int)p[3] % data.card_ids.Count], s.level, side[1], side[2],
				c != null ? UserState.CardRow(c) : (string)side[1] == "card" && t.card_row != null ? t.card_row : new List<object>(), side[3] });
		}
		row.AddRange(new object[] { t.status, t.time, t.token == null ? "" : t.token.uid });
		return row;
	}

	// the offered goods {"card": card uid} or {"coin": n}: false when the member cannot give them
	static bool Goods(UserState u, Dictionary<string, object> q, out string type, out int qty)
	{
		KeyValuePair<string, object> item = Json.Dic(q, "tradeitem").FirstOrDefault();
		type = item.Key ?? "";
		qty = item.Value == null ? 0 : Convert.ToInt32(item.Value);
		if (type == "coin") return qty > 0 && qty <= u.coin;
		UserState.CardRec c = u.Card(qty);
		if (type != "card" || c == null || c.status != 0) return false;
		c.status = IN_TRADE;
		return true;
	}

	Dictionary<string, object> QtradeApply(UserState u, Dictionary<string, object> q)
	{
		UserState r = Player(Json.S(q, "ruseruid"));
		string type;
		int qty;
		if (r == null || r == u || !Goods(u, q, out type, out qty)) return Err(q, TRADE_BAD);
		Trade t = new Trade { id = next_trade++, w = u, r = r, token = r, wtype = type, wqty = qty, wmsg = Json.S(q, "msg") ?? "",
			rtype = type == "card" ? "coin" : "card", status = 1, time = UserState.Now };
		trades.Add(t);
		return Ok(u, q, "trade", TradeRow(t));
	}

	Dictionary<string, object> QtradeReply(UserState u, Dictionary<string, object> q)
	{
		Trade t = trades.Find(x => x.id == Json.I(q, "tradeid") && x.token == u && x.r == u && x.status == 1);
		string type;
		int qty;
		if (t == null || !Json.Dic(q, "tradeitem").ContainsKey(t.rtype) || !Goods(u, q, out type, out qty)) return Err(q, TRADE_BAD);
		t.rqty = qty;
		t.rmsg = Json.S(q, "msg") ?? "";
		t.status = 3;
		t.token = t.w;
		return Ok(u, q, "trade", TradeRow(t));
	}

	// the writer accepts the answer and takes the receiver's goods (the coins leave their owner now); the trade stays, ACCEPTED, with
	// the receiver's token (RtradeAccept: TRADE_ACCEPT) until the receiver accepts too and takes the writer's goods (TRADE_COMPLETE):
	// each side's reply carries its own new coins, and a card it takes in the wallet's "card"
	Dictionary<string, object> QtradeAccept(UserState u, Dictionary<string, object> q)
	{
		Trade t = trades.Find(x => x.id == Json.I(q, "tradeid") && x.token == u && x.status == (x.w == u ? 3 : ACCEPTED));
		if (t == null) return Err(q, TRADE_BAD);
		UserState from = u == t.w ? t.r : t.w, coin_from = t.wtype == "coin" ? t.w : t.r;
		int coins = t.wtype == "coin" ? t.wqty : t.rqty;
		if (t.status == 3 && coin_from.coin < coins) return Err(q, TRADE_SHORT_COIN);
		if (!u.Pay(Json.Dic(q, "cost"))) return Err(q, NOT_ENOUGH_CASH);
		List<object> row = TradeRow(t);
		if (t.status == 3) coin_from.coin -= coins;
		UserState.CardRec moved = null;
		if (from == coin_from) u.coin += coins;
		else
		{
			UserState.CardRec c = from.Card(from == t.w ? t.wqty : t.rqty);
			t.card_row = UserState.CardRow(c);
			moved = u.NewCard(c.id);
			moved.exp = c.exp; moved.ap = c.ap; moved.dp = c.dp; moved.hp = c.hp; moved.power = c.power; moved.skills = c.skills; moved.opts = c.opts;
			from.RemoveCards(new[] { c.uid });
		}
		Dictionary<string, object> wallet = u.Wallet(moved);
		t.token = t.status == 3 ? t.r : null;
		t.status = ACCEPTED;
		if (t.token == null) trades.Remove(t);
		return Ok(u, q, "wallet", wallet, "trade", row, "tokenuseruid", t.token == null ? "" : t.token.uid);
	}

	Dictionary<string, object> QtradeCancel(UserState u, Dictionary<string, object> q)
	{
		Trade t = trades.Find(x => x.id == Json.I(q, "tradeid") && (x.w == u || x.r == u) && x.status != ACCEPTED);
		if (t == null) return Err(q, TRADE_BAD);
		UserState.CardRec c = t.wtype == "card" ? t.w.Card(t.wqty) : t.r.Card(t.rqty);
		if (c != null) c.status = 0;
		trades.Remove(t);
		return Ok(u, q);
	}
}
