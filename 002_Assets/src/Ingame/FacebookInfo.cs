/*
 * Holds the heart and invite state from the server; InitInfo copies the server values, then
 * derives the heart and invite limits from row 1 of KAKAO_REWARD.
 */
using System.Collections.Generic;
using System.Linq;

// The user's Facebook friend-ranking state (Qfacebookinfo reply); the limits come from KAKAO_REWARD as for Kakao.
public class FacebookInfo
{
	public int heart_cnt;
	public int heart_max;
	public uint heart_cool_time;
	public int total_invite_count;
	public int invite_count_max;
	public uint invite_cool_time;
	public uint last_invite_time;
	public uint season_over_time;

	public void InitInfo(int heart_cnt, uint heart_cool_time, int total_invite_count, uint invite_cool_time, uint last_invite_time, uint season_over_time)
	{
		this.heart_cnt = heart_cnt;
		this.heart_cool_time = heart_cool_time;
		this.total_invite_count = total_invite_count;
		this.invite_cool_time = invite_cool_time;
		this.last_invite_time = last_invite_time;
		this.season_over_time = season_over_time;

		int heart_limit = App.db.Get<int>(DATA_DB.DT.KAKAO_REWARD, DATA_DB.KAKAO_REWARD.heart_limit, 1);
		invite_count_max = App.db.Get<int>(DATA_DB.DT.KAKAO_REWARD, DATA_DB.KAKAO_REWARD.invite_limit, 1);
		Dictionary<string, object> items = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.KAKAO_REWARD, DATA_DB.KAKAO_REWARD.yuki_send, 1);
		// With yuki_send missing or empty the cap is heart_limit; otherwise it is the value under
		// the first key enumerated times heart_limit, e.g. a limit of 10 and one entry worth 2
		// gives 20.
		heart_max = (items == null || items.Count == 0) ? heart_limit : items.Get<int>(items.Keys.First()) * heart_limit;
	}
}
