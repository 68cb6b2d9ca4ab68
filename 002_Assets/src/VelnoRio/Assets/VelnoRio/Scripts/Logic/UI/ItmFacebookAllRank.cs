// 전체 랭킹 한 줄 (itm_facebook_all_rank): 친구 랭킹 줄과 같고, 순위는 서버 순위, "더 보기"는 다음 30명을 서버에 묻는다
public class ItmFacebookAllRank : ItmFacebookRankCover
{
	public void SetItem(UserInfo ui, GoFacebookAllRank parent)
	{
		SetItem(ui, ui.Get_record_rank(), null);
	}

	public void UpdateData()
	{
		UpdateChild();
	}

	public void ShowMoreButton(int start_index)
	{
		ShowMore(start_index);
	}

	protected override void OnBtnMore()
	{
		App.lp.ReqDarknessRanker(page, 30);
	}
}
