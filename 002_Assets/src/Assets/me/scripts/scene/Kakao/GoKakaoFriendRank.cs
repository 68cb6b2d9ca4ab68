using System.Collections.Generic;
using UnityEngine;

// 카카오 친구 랭킹 탭 (grp_friends_rank): 페이스북 친구 랭킹과 같고, SDK 친구 목록으로 하트 알림 메시지를 보낸다
public class GoKakaoFriendRank : GoFacebookFriendRank
{
	List<KakaoFriend> sdk_friends = new List<KakaoFriend>();

	public void UpdateFriendRank_from_SDK(List<KakaoFriend> f_list)
	{
		sdk_friends = f_list;
	}

	public void UpdateHeartCooltime(int uid, uint time)
	{
		UpdateHeartCooltime(uid.ToString(), time);
	}

	// 하트를 받은 친구에게 카카오 메시지 (친구 줄의 party_rank 자리에 카카오 id가 있다)
	public void SendKakaoList(List<object> uids)
	{
		string msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_HEART_SEND_MSG);
		foreach (ItmFacebookRankCover itm in GetComponentsInChildren<ItmFacebookRankCover>())
		{
			if (itm.user_info == null || !uids.Exists(u => u.ToString() == itm.user_info._useruid))
				continue;
			string kkuid = itm.user_info.Get_party_rank();
			KakaoFriend f = sdk_friends.Find(k => k.kkuid == kkuid);
			if (f == null || !f.is_kakaoMsgBlocked)
				App.pc.SendMessage(kkuid, msg);
		}
	}

	// 친구 신청을 보냈다 (Rwritefriendmail)
	public void ClearRequestFriend()
	{
		send_user = new UserInfo();
	}

	public void UpdateMyInfo_item()
	{
		App.fn.UpdateKakaoMyInfo(this.GetGobj("my_rank_info"), Def.KAKAO_STATE.FRIEND_RANKING);
	}
}
