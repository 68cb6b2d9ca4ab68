/*
 * Holds the player's arena season standing (season, class, rating, rank, win and loss counts) and
 * tracks whether a battle result is waiting to be shown. SetResultTime arms a pending flag along
 * with the time the result becomes available. IsShowResult returns true once, on the first poll
 * after the synced UTC clock reaches that time, and clears the flag so the result is shown only
 * once. Init and ResetFighting also clear the flag. ResultDlgViewInfo carries the data for the
 * result dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaInfo
{
	private int _seasonid;
	private int _class;
	private int _rating;
	private int _rank;
	private int _win;
	private int _lose;
	private int _battle_count;
	BattleResult battle_result;
	DateTime result_time;
	bool is_fighting = false;

	public class ResultDlgViewInfo
	{
		public List<DlgRankResult.ResultData> result_data ;
		public int energy;
		public int fp;
		public int arep;

		public void Init(List<DlgRankResult.ResultData> _result_data, int _en, int _fp, int _arep) {
			result_data = _result_data;
			energy = _en;
			fp = _fp;
			arep = _arep;
		}

		/// <summary>
		/// Clear calls Clear on the list before nulling it, so Init must have run with a non-null
		/// list first.
		/// </summary>
		public void Clear() {
			result_data.Clear();
			result_data = null;
			energy = 0 ;
			fp = 0;
			arep = 0;
		}
	}
	public ResultDlgViewInfo result_view_info = new ResultDlgViewInfo();
	
	public int Get_seasonid() { return _seasonid; }
	public int Get_class() { return _class; }
	public int Get_rating() { return _rating; }
	public int Get_rank() { return _rank; }
	public int Get_win() { return _win; }
	public int Get_lose() { return _lose; }
	public int Get_battleCount() { return _battle_count;}

	public void Set_battleCount(int count) { _battle_count = count; }
	public void Set_rating(int rating) { _rating = rating; }
	
	public void Add_Win(int _add) { _win += _add; }
	public void Add_Lose(int _add) { _lose += _add; }
	
	public void Init (int seasonid, int class_, int rating, int rank, int win, int lose)
	{
		_seasonid = seasonid;
		_class = class_;
		_rating = rating;
		_rank = rank;
		_win = win;
		_lose = lose;
		is_fighting = false;
	}

	public void SetResultTime(uint result_time) {
		// A zero result time means no battle is pending; any other value arms the flag.
		is_fighting = result_time != 0;
		// The result becomes showable one second after the given unix time.
		this.result_time = App.clock.GetDateTimeFromUnixTime(result_time + 1u);
	}

	public bool IsFighting() {
		return is_fighting;
	}

	public void ResetFighting() {
		is_fighting = false;
	}

	public bool IsShowResult() {
		if(!is_fighting) {
			return false;
		}
		if(App.clock.GetSyncUtcTime() < result_time) {
			return false;
		}
		// Clearing the flag makes this a one-shot check: the next call returns false until
		// SetResultTime arms it again.
		is_fighting = false;
		return true;
	}

	public void UpdateInfo(int rank, int rating, int class_) {
		_rank = rank;
		_rating = rating;
		_class = class_;
	}

	public DateTime GetResultTime() {
		return result_time;
	}
}
