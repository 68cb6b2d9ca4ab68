/*
 * Holds settings sent by the server: gacha costs, crew gacha costs, a service control bitmask and
 * a list of gacha ids. SetControlFlag rebuilds the bitmask from a list of 0/1 entries.
 * CheckControlFlag tests it, and PushDevilWork uses it to choose which devil work screen to open.
 * When nothing is enabled, PushDevilWork shows a server-off confirm instead.
 */
using System.Collections.Generic;
using System;

public class ServerData {
	public string serveruid;
	public string server_version;
	public class GachaCost {
		public int premium_solo;
		public int premium_daily;
		public List<object> premium_group;
		public int fp;
		public int coin;
		public int cash;

		public int combo_limit;

		public void Init( int premium_solo, List<object> premium_group, int fp, int coin, int cash, int premium_daily )
		{
			this.premium_solo = premium_solo;
			this.premium_group = premium_group;
			this.premium_daily = premium_daily;
			this.fp = fp;
			this.coin = coin;
			this.cash = cash;

			// The last index of premium_group serves as the cap for group costs. With three
			// entries, combo_limit is 2.
			combo_limit = premium_group.Count - 1;
		}

		public int Get_premium_group_cost( int cnt )
		{
			// Counts past the cap reuse the last price. With premium_group [100, 90, 80] and cnt
			// 5, the index clamps to 2 and the cost is 80.
			int index = ( cnt < combo_limit ) ? cnt : combo_limit;
			return premium_group.Get<int>( index );
		}
	}
	public GachaCost	gacha_cost = new GachaCost();

    public class CrewGachaCost
    {
        public int up;
        public int coin;
        public int cash;
        public int first;
        public void Init(int up, int coin, int cash, int first)
        {
            this.up = up;
            this.coin = coin;
            this.cash = cash;
            this.first = first;
        }
    }
    public CrewGachaCost c_gacha_cost = new CrewGachaCost();

    // 플래그
    public Def.CONTROL_FLAG control_flag;

    // 서비스 중단 시 출력 되는 알림 다이얼로그를 출력할지 여부
    public bool b_need_attend_dlg;

	// 서비스 중단관련 처리
	public void SetControlFlag( List<object> info )
	{
		int cnt = 0;
		// The flag is reset first, so bits from an earlier call never survive.
		control_flag =  Def.CONTROL_FLAG.NONE;

		foreach (object infoAtom in info ) {
			int flag = Convert.ToInt32( infoAtom );
            if (flag == 1) {
				// Entry i equal to 1 sets bit i. For example, [1, 0, 1] sets bits 0 and 2, which
				// is the value 5.
				control_flag |= (Def.CONTROL_FLAG)( (Int64)1 << cnt );
			}

			cnt ++;
			// Once 64 entries have been read, the method logs and returns, so any later entries
			// are ignored.
			if( cnt >= 64 ) {
				DebugEmptyLogger.Log("control flag has too many infos" );
				return;
			}
		}
	}

    public bool CheckControlFlag(Def.CONTROL_FLAG flag) {
        // This is true if any bit of the given flag is set, so a combined flag passes when just
        // one of its parts is enabled.
        if ( ( control_flag & flag ) != 0 ) {
            return true;
        }
        else {
            return false;    
        }
    }

    public List<int> gacha_id_lst = new List<int>();


	/// <summary>
	/// The branches are tried in order, and only the first enabled one opens a screen: merge, then
	/// skill swap, then recontract, then upgrade.
	/// </summary>
	public void PushDevilWork()
	{
		Dictionary<string, object> ctx = new Dictionary<string, object>();

		// 눈앞의 악마
        if (CheckControlFlag(Def.CONTROL_FLAG.COMBINE))
        {
            
            App.fn.PlaySoundSituation(Def.SOUND_SITUATION.MANAGEMENT_TO_ENTER_DEVEL_MERGE, true);

            // 합성
            App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.MERGE_DEVIL);
            App.sm.PushCom<ScDevilWork>("pnl_devil_work", null);
        }
        else if ( CheckControlFlag( Def.CONTROL_FLAG.SKILLSWAP ) && ( App.my.user_info.Get_lvl() >= 15 || App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ) && App.my.story_info.IsClearRequest( 10003 ) )
		{
            
            App.fn.PlaySoundSituation(Def.SOUND_SITUATION.MANAGEMENT_TO_ENTER_DEVEL_MERGE, true);

			ctx.Add( "devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP );

			// 스킬교환을 할 동료들
			ctx.Add( "Left", null );
			ctx.Add( "Right", null );

			App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.SKILL_SWAP);
			App.sm.PushCom<ScDevilWork>( "pnl_devil_work", ctx );
		}
        else if(CheckControlFlag(Def.CONTROL_FLAG.RECONTRACT) && (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan || CheckControlFlag(Def.CONTROL_FLAG.ORPVIEW)))
        {

            App.fn.PlaySoundSituation(Def.SOUND_SITUATION.MANAGEMENT_TO_ENTER_DEVEL_MERGE, true);

            ctx.Add("devil_work_state", Def.DEVIL_WORK_STATE.RECONTRACT);
            ctx.Add("recontract_state", Def.RECONTRACTSTAT.POWER);

            ctx.Add("card", null);

            App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.RECONTRACT);
            App.sm.PushCom<ScDevilWork>("pnl_devil_work", ctx);
        }
        else if ( CheckControlFlag ( Def.CONTROL_FLAG.DEVILUPGRADE ) )
        {
            // Upgrade is the only branch that plays no sound.
            App.um.SetDevilWorkState( Def.DEVIL_WORK_STATE.UPGRADE );
            App.sm.PushCom<ScDevilWork>("pnl_devil_work", null);
        }
		else {
			App.mdm.Confirm ( App.db.GetLocale( LOCALE_DB.UI_LOCALE.SERVER_OFF ), -40.0f );
		}
	}
}
