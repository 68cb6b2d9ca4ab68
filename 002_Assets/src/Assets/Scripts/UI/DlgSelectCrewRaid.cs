using System.Collections.Generic;

// 크루 레이드 참가 확인 (dlg_raid_boss_join_yuki): 보스 레이드 참가 확인과 같고 콤보 시간이 없다
public class DlgSelectCrewRaid : DlgSelectBossRaid
{
	public void Init(int try_count, int hit, Dictionary<string, object> cost, VoidFn ok_fn, CancelFn cancel_fn = null)
	{
		Init(try_count, 0, hit, cost, ok_fn, cancel_fn);
	}
}
