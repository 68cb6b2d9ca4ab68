// 크루 재화(실버, 강화 포인트)를 쓰는 확인 (dlg_guild_guardian_devil_option_reset): 두 줄 확인에 비용 표시를 더한 것
public class DlgGuildCostSelect : DlgSelectTwoLabel
{
	public void Init(int c_coin, int c_up, string msg_1, string msg_2, VoidFn ok_fn, CancelFn cancel_fn = null)
	{
		Init(msg_1, msg_2, ok_fn, cancel_fn);
		this.FGetComp<UILabel>("grp_cost/lbl_coin").SetText(c_coin);
		this.FGetComp<UILabel>("grp_cost/lbl_up").SetText(c_up);
	}
}
