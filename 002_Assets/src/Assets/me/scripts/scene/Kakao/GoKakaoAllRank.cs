using System.Collections.Generic;

// 카카오 전체 랭킹 탭 (grp_all_rank): 페이스북 전체 랭킹과 같고, 내 순위는 카카오 정보에서 읽는다
public class GoKakaoAllRank : GoFacebookAllRank
{
	public void UpdateRankList(List<object> list, bool exist)
	{
		UpdateRankList(list, exist, App.my.kakao_info.mykko.rank);
	}
}
