/*
 * Stores the player's asset counters (fp, friend, card and storage counts, pp, trade box, mileage,
 * jackpot) and works out when the current jackpot slot ends. GetNextJackpotTime reads
 * jackpot_time, a list of server-local hours expected in ascending order, and finds the first hour
 * later than the current server hour. It converts that boundary back to UTC and sets
 * jackpot_length to the gap in seconds since the previous listed hour. SetJackpotEndTime accepts a
 * server end time only if it still lies in the future.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AssetInfo
{
	private int _fp;
	private int _numfriend;
	private int _numcard;
	private int _numstorage;
	private int _pp;
	private int _tradebox;
	private int _mileage;
	private int _jackpot;
	public float mileage_temp;
	public List<object> jackpot_time;
	/// <summary>
	/// Starts at Clock._base_unix_time until an end time is computed or set.
	/// </summary>
	private System.DateTime jackpot_end_time = Clock._base_unix_time;
	public float jackpot_length;

	public int Get_fp () { return _fp; }
	public int Get_numfriend () { return _numfriend; }	
	public int Get_numcard () { return _numcard; }
	public void Add_numcard (int addr) {	_numcard += addr; }	
	public int Get_numstorage () { return _numstorage; }	
	public int Get_pp () { return _pp; }		
	public void Set_pp (int pp) { _pp = pp; }
	public int Get_tradebox () { return _tradebox; }
	public void Add_tradebox (int addr) {	_tradebox += addr; }
	public int Get_mileage() {return _mileage;}
	public int Get_jackpot() { return _jackpot;}	
	
	public void Set_fp (int fp) { _fp = fp; }
	public void Set_numstorage (int num) {_numstorage = num;}
	public void Set_mileage(int mileage) {_mileage = mileage;}
	public void Set_jackpot(int jackpot) { _jackpot = jackpot;}	
	
	
	public void Add_pp (int pp) {	_pp += pp; }	
	public void Add_fp (int fp) {	_fp += fp; }	
	public void Init (int fp, int numfriend, int numcard, int pp, int tradebox) {
		_fp = fp;
		_numfriend = numfriend;
		_numcard = numcard;
		_pp = pp;
		_tradebox = tradebox;
		}
	public void SetJackpotTime(List<object> jackpot_time) {
		this.jackpot_time = jackpot_time;
	}
	public DateTime GetNextJackpotTime() {
		DateTime server_time = App.clock.GetServerLocalTime(App.clock.GetSyncUtcTime());
		// Midnight of the current server-local day; the slot hour is added to it below.
		DateTime end_time = new DateTime(server_time.Year, server_time.Month, server_time.Day);
		int next_index = 0;
		int current_hour = server_time.Hour;
		// Example: with hours [0, 8, 16] at 10 o'clock, the loop skips 0 and 8 and stops at index
		// 2. The slot ends at 16, and jackpot_length is (16-8)*3600 = 28800.
		while(next_index < jackpot_time.Count && current_hour >= (int)jackpot_time[next_index]) {
			next_index++;
		}
		// Past the last hour of the day, the boundary is the first hour of tomorrow, and the gap
		// wraps across midnight: (0 - 16 + 24)*3600 = 28800.
		if(next_index >= jackpot_time.Count) {
			end_time = end_time.AddDays(1);
			next_index = 0;
			jackpot_length = (((int)jackpot_time[0]) - ((int)jackpot_time[jackpot_time.Count - 1]) + 24) * 3600;
		} else if(next_index == 0) {
			jackpot_length = (((int)jackpot_time[0]) - ((int)jackpot_time[jackpot_time.Count - 1]) + 24) * 3600;
		} else {
			jackpot_length = (((int)jackpot_time[next_index]) - ((int)jackpot_time[next_index-1])) * 3600;
		}
		current_hour =(int)jackpot_time[next_index];
		end_time = end_time.AddHours(current_hour );
		// Shifts the server-local boundary back by App.clock.TimeZone seconds so it can be
		// compared with the synced UTC clock.
		end_time = end_time.AddSeconds(-1 * App.clock.TimeZone);
		jackpot_end_time = end_time;
		return jackpot_end_time;
	}
	public DateTime SetJackpotEndTime(uint time) {
		// A time already passed is ignored, and the previous end time is returned unchanged.
		if(App.clock.GetSyncUtcTime() < App.clock.GetDateTimeFromUnixTime(time)) {
			jackpot_end_time= App.clock.GetDateTimeFromUnixTime(time);
		}
			return jackpot_end_time;
	}
	public DateTime GetJackpotEndTime() {
		return jackpot_end_time;
	}
	
}
