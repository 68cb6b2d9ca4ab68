/*
 * Tracks energy as a last known value plus the unix time it was taken. One point refills every 180
 * seconds, up to the level-based maximum from UserInfo.GetMaxEnerge. GetCurrEnerge folds whole
 * elapsed intervals into the stored value and advances the stored time by the same amount, so a
 * partial interval carries over to the next call. ApplyLevelup refills to the new maximum and
 * restarts the timer, while SetEnergy takes a server value as it is.
 */
using System;
using System.Linq;
using UnityEngine;

public class EnergyInfo
{
	private int _energy_cur;
	private int _energy_max;
	private int _energy_last_value;
	private uint _energy_last_update;
	

	public int Get_energy_max() { return _energy_max;}
	public uint Get_energy_last_update() { return _energy_last_update;}

	public void Init (int lvl, int energy_last_value, uint energy_last_update)
	{
		// The maximum comes from App.my.user_info, so that object's level must be set before Init.
		_energy_max = App.my.user_info.GetMaxEnerge();
		_energy_last_value = energy_last_value;
		_energy_last_update = energy_last_update;
	}
	
	public void ApplyLevelup() {
		int max_energy = App.my.user_info.GetMaxEnerge();
		_energy_max = max_energy;
		_energy_last_value = max_energy;
		_energy_last_update = App.clock.GetSyncUtcUnixTime();
	}

	
	public int GetCurrEnerge() {
		uint uc_now = App.clock.GetSyncUtcUnixTime();

		// A last-update time ahead of the synced clock leaves the value untouched.
		if(_energy_last_update > uc_now)
			return _energy_last_value;

		// Example: 400 seconds after the last update gives 2 intervals. That adds 2 energy and
		// moves the update time forward 360 seconds, leaving 40 seconds counted toward the next
		// point.
		int time_pass = (int)((uc_now - _energy_last_update) / 180u); // 경과한 시간 계산//
		// The value is capped at the maximum, but the stored time still advances.
		_energy_last_value = Math.Min(_energy_max, _energy_last_value + time_pass * 1);
		_energy_last_update += (uint)(time_pass * 180);

		return _energy_last_value;
	}
	
	private int EnergeReplenish(int lasted_refilled_energy, uint lasted_refilled_time, int max_energe, int refill_interval_sec, int refill_interval_hp, uint check_time)
	{
		if ( lasted_refilled_time > check_time )  return lasted_refilled_energy;

		var pass_time = check_time - lasted_refilled_time;
		var pass_count = (int)(pass_time / refill_interval_sec );
		var imaginary_energe = lasted_refilled_energy + pass_count * refill_interval_hp;

		return (int)Math.Min( max_energe, imaginary_energe );
	}
	
	//누적치가 될 경우불일치 문제 발생 현재 기준으로 시간을 가져와서 빼서 계산하는게 정답.//
	public TimeSpan GetRestTime() {

		// Seconds left until the next point: 180 after the last update, minus now.
		uint time = _energy_last_update + 180u - App.clock.GetSyncUtcUnixTime();
		TimeSpan ts = new TimeSpan(0, 0, (int)time);
		return ts;
	}

	public void SetEnergy(int update_value, uint update_time) {
		_energy_last_value = update_value;
		_energy_last_update = update_time;
	}
}
