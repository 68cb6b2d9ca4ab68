/*
 * Holds the heart-sending and invite counters for the friend messaging features, plus reward
 * limits read from row 1 of the KAKAO_REWARD table. InitInfo must run before the Enable checks and
 * GerRemainHeartReward, because it loads heart_limited, invite_limited, heart_type and
 * heart_amount.
 */
using System.Collections.Generic;
using System.Linq;

public class KakaoInfo {
	
	public uint heartcool_max;
	public uint invitecool_max;
	public int heart_send_cnt;
	public int total_invite_send_cnt; // 초대보낸회수// 
	public int invite_send_cnt;
	public uint seasonovertime;

	public int heart_limited;
	public int invite_limited;
	public int heart_amount; // 콘수량// 
	public int heart_max; // 받을수 있는 하트 양// 
	public string heart_type;

	public KakaoFriend mykko = new KakaoFriend();

	public void InitInfo(uint h_cool, uint i_cool, int h_send, int t_i_send, int i_send, uint time, bool is_able, int meter) {
		heartcool_max = h_cool;
		invitecool_max = i_cool;
		heart_send_cnt = h_send;
		total_invite_send_cnt = t_i_send;
		invite_send_cnt = i_send;
		seasonovertime = time;
		mykko.is_giftable = is_able;
		mykko.process = meter;
		heart_limited = App.db.Get<int>(DATA_DB.DT.KAKAO_REWARD,DATA_DB.KAKAO_REWARD.heart_limit,1);
		invite_limited = App.db.Get<int>(DATA_DB.DT.KAKAO_REWARD,DATA_DB.KAKAO_REWARD.invite_limit,1);	
		
		Dictionary<string,object> items = App.db.Get<Dictionary<string,object>> (DATA_DB.DT.KAKAO_REWARD, DATA_DB.KAKAO_REWARD.yuki_send, 1);
		// The reward type is the first key of the yuki_send dictionary. That dictionary needs at
		// least one entry, because First throws on an empty one.
		heart_type = items.Keys.First();
		heart_amount = items.Get<int>(heart_type);
		// Example: 3 per heart with a limit of 10 gives heart_max 30.
		heart_max = heart_amount * heart_limited;

	}

	public bool EnableInvate() {
		return invite_send_cnt < invite_limited;
	}

	public bool EnableSendHeart() {
		return heart_send_cnt < heartcool_max;
	}

	public int GerRemainHeartReward() {
		// With those numbers and 4 hearts sent, 30 - 12 = 18 remains.
		return heart_max - (heart_send_cnt * heart_amount);
	}
}
