/*
 * Holds the player's currencies and points: cash, coin, upgrade and honor points, event coins and
 * their maximum, stickers, op, card gift count and expc. Init and the Set methods replace values
 * whole, and the Add methods apply deltas.
 */
using UnityEngine;

public class WalletInfo
{
	/// <summary>
	/// These fields are long, but Init and the Add methods take int, so a single call passes at
	/// most int.MaxValue.
	/// </summary>
	private long _cash;
	private long _coin;
	private long _upgrade_point;
	private long _honor_point;
	private int _event_coin;
	private int _event_coin_max;
	private int _sticker;
	private int _op;
	public int _cardgift_count;
	private int _expc;

	public bool is_cardskill_swap_ok;
	public long Get_cash () { return _cash; }
	public long Get_coin () { return _coin; }
	public long Get_upgradepoint() { return _upgrade_point; }
	public long Get_honor_point() { return _honor_point; }
	public int Get_event_coin() { return _event_coin; }
	public int Get_event_coin_max() { return _event_coin_max; }
	public int Get_sticker() { return _sticker; }
	public int Get_op() { return _op; }
	public int Get_expc() { return _expc; }

	public void Set_sticker (int sticker) { _sticker = sticker; }
	public void Set_cash (long cash) { _cash = cash; }
	public void Set_upgradepoint (long up) { _upgrade_point = up; }
	public void Set_honor_point(long honor_point) { _honor_point = honor_point; }
	public void Set_event_coin(int event_coin) { _event_coin = event_coin; }
	public void Set_event_coin_max(int event_coin) { _event_coin_max = event_coin; }
	public void Set_coin (long coin) { _coin = coin; }
	public void Set_op (int op) { _op = op; }
	public void Set_expc (int expc) { _expc = expc; }
	/// <summary>
	/// The int is widened before the addition, so the sum is computed in long.
	/// </summary>
	public void Add_coin (int coin) { _coin  = _coin + coin; }
	public void Add_cash (int cash) { _cash  = _cash + cash; }
	public void Add_event_coin(int _add) { _event_coin += _add; }
	public void Add_event_coin_max(int _add) { _event_coin_max += _add; }
	public void Add_op (int op) { _op += op; }
	public void Add_expc (int expc) { _expc += expc; }

	/// <summary>
	/// The honor point and is_cardskill_swap_ok keep their previous values.
	/// </summary>
	public void Init (int cash, int coin, int event_coin, int event_coin_max, int sticker, int upgrade_point, int op, int cardgift_count, int expc)
	{
		_cash = cash; 
		_coin = coin;
		_upgrade_point = upgrade_point;
		_event_coin = event_coin;
		_event_coin_max = event_coin_max;
		_sticker = sticker;
		_op = op;
		_cardgift_count = cardgift_count;
		_expc = expc;
	}
}
