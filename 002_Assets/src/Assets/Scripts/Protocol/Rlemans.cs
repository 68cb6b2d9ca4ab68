/*
 * Handles server responses for arena, PvP, user battles, skill swap, attendance, the main explore
 * screen, raid bosses, item use and bonus gacha, with each private method taking the decoded
 * response dictionary. Most handlers run CheckError first and return early on any code other than
 * NONE. They then copy fields out of positional lists or keyed dictionaries into shared state on
 * App.my, App.acm, App.em, App.gm and similar objects, and push, pop or refresh a screen
 * component. The arena handlers run in sequence. RarenaDuel simulates every duel on the client,
 * stores the outcomes in App.my.arena_info.result_view_info and sends them through
 * App.lp.ReqArenaResult, and RarenaResult later reads that stored result_data to fill the result
 * dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class NorroviaProtocol : HttpCaller
{
    //=======================================================================================
    // 황아네스 (arena)
    //=======================================================================================

    // arenaDuel
    private void RarenaDuel(Dictionary<string, object> dic)
    {
        // On an error, the arena main screen is unfrozen before returning, so the screen does not
        // stay frozen when no duel will follow.
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
        {
            ScArenaMain main_comp = App.sm.PeekComp<ScArenaMain>();
            main_comp.FreezeOff();
            return;
        }

        // 내 파티
        List<object> src = dic.Get<List<object>>("src_party");
        // Built once and shared by reference as src_party on every opponent entry. The battles
        // themselves use fresh copies built inside the loop.
        List<BattleCard> src_party = new List<BattleCard>();
        foreach (var item in src)
        {
            List<object> po = item as List<object>;
            Card pc = App.fn.GetCard(po);
            src_party.Add(new BattleCard(pc));
        }

        // 상대 유저들
        List<object> enemy = dic.Get<List<object>>("enemylist");
        List<DlgRankResult.ResultData> enemylist = new List<DlgRankResult.ResultData>();
        // Each enemy entry is a positional list. Indices 0, 2 to 6 and 9 to 15 are read, while 1,
        // 7 and 8 are skipped. For every opponent a whole battle is simulated on the client, and
        // its win or loss is recorded.
        for (int i = 0; i < enemy.Count; i++)
        {
            List<object> data = enemy.Get<List<object>>(i);
            DlgRankResult.ResultData item;

            item = new DlgRankResult.ResultData();
            item.m_useruid = data.Get<string>(0);
            item.m_nickname = data.Get<string>(2);
            item.m_party_leader = data.Get<int>(3);
            item.m_level = data.Get<int>(4);
            item.m_class = data.Get<int>(5);
            item.m_rating = data.Get<int>(6);
            // The server-supplied seed, which is fed to App.rand just before this opponent's
            // battle starts.
            item.m_br_seed = data.Get<int>(9);
            item.m_greeting = data.Get<string>(10);

            item.src_party = src_party;
            item.dst_titleid = data.Get<int>(11);
            List<object> dst_party = data.Get<List<object>>(12);
            List<object> dst_guild_bonus = data.Get<List<object>>(13);
            item.dst_guildname = data.Get<string>(14);
            item.m_profile = data.Get<int>(15);

            // 상대 파티
            List<BattleCard> dp_list = new List<BattleCard>();
            foreach (var c in dst_party)
            {
                List<object> pl = c as List<object>;
                Card dp = App.fn.GetCard(pl);
                dp_list.Add(new BattleCard(dp));
            }
            item.dst_party = dp_list;

            // Overwritten on every pass, so after the loop App.my.dst_title holds the title of the
            // last opponent in the list.
            App.my.dst_title = item.dst_titleid;
            // The player's party is rebuilt from the raw src data for each opponent, so each
            // simulated battle gets its own BattleCard objects rather than ones already used by a
            // previous battle.
            List<BattleCard> u1 = new List<BattleCard>();
            foreach (var item1 in src)
            {
                List<object> po = item1 as List<object>;
                Card pc = App.fn.GetCard(po);
                u1.Add(new BattleCard(pc));
            }

            BattleLogic.BATTLE_USER_INFO my_info;
            my_info.cards = u1;
            my_info.title_id = App.my.user_info.Get_Title();
            my_info.guild_bonus = App.gm.GetGuildBonus(true);
            my_info.guild_name = App.gm.m_GuildInfo.guildName;

            BattleLogic.BATTLE_USER_INFO o_info;
            o_info.cards = item.dst_party;
            o_info.title_id = item.dst_titleid;
            // The opponent's guild bonus starts empty and is filled from the positional pairs in
            // dst_guild_bonus. The player's own bonus comes from App.gm instead.
            o_info.guild_bonus = new Dictionary<int, int>();
            o_info.guild_name = item.dst_guildname;

            // 전투 클라이언트 계산
            foreach (List<object> o_data in dst_guild_bonus)
            {
                // Each bonus entry is [key, value]. Dictionary.Add throws if the same key appears
                // twice in one opponent's list.
                int k = o_data.Get<int>(0);
                int v = o_data.Get<int>(1);
                o_info.guild_bonus.Add(k, v);
            }

            BattleLogic bl = new BattleLogic();

            // Reseeding right before InitBattle makes this battle's random draws start from the
            // server's seed for this opponent, not from whatever state the previous battle left
            // behind.
            App.rand.ResetSeed(item.m_br_seed);
            bl.InitBattle(my_info, o_info, false, false, true);
            // StepAll runs the whole battle at once. A true result is stored as 1 (win) and false
            // as 0 (loss), and RarenaResult counts exactly these two values.
            item.m_result = bl.StepAll() ? 1 : 0;

            item.battle_seq = bl.battle_seq;
            enemylist.Add(item);
        }

        // The request payload holds one [useruid, 0/1] pair per opponent, in the same order as
        // enemylist. For example, three duels won, lost and won send [[a,1],[b,0],[c,1]].
        List<List<object>> result = new List<List<object>>();
        foreach (var enemy_data in enemylist)
        {
            List<object> data = new List<object>();
            data.Add(enemy_data.m_useruid);
            data.Add(enemy_data.m_result);
            result.Add(data);
        }

        // Stored here so RarenaResult can build the result dialog and the win and loss counts once
        // the server answers. This line must run before that response is handled.
        App.my.arena_info.result_view_info.result_data = enemylist;
        App.lp.ReqArenaResult(result);
    }

    // arenaResult
    private void RarenaResult(Dictionary<string, object> dic)
    {
        // Only res 0 is handled as a success. Any other value, -2521 included, just resets the
        // fighting state and shows nothing.
        int res = dic.Get<int>("res");
        switch (res)
        {
            case 0:
                Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
                App.my.SetWallet(wallet);

                int arenarank = dic.Get<int>("arenarank");
                int arenaclass = dic.Get<int>("arenaclass");
                Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
                // The reward amounts feed only the result dialog. The stored arena point total
                // comes from wallet's arep further down.
                int arep = reward.Get<int>("arep");
                int energy = reward.Get<int>("en");
                int fp = reward.Get<int>("fp");

                int dailycount = dic.Get<int>("dailycount");

                // The daily battle count is taken as the server sends it, not added to the local
                // count.
                App.my.arena_info.Set_battleCount(dailycount);

                // 결과 화면
                ArenaInfo.ResultDlgViewInfo result = App.my.arena_info.result_view_info;
                result.energy = energy;
                result.fp = fp;
                result.arep = arep;

                //- 승리 포인트 추출
                int win_cnt = result.result_data.FindAll(liItem => liItem.m_result == 1).Count;
                int lose_cnt = result.result_data.FindAll(liItem => liItem.m_result == 0).Count;

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("result_data", result.result_data);
                param.Add("en", result.energy);
                param.Add("fp", result.fp);
                param.Add("winpoint", result.arep);

                // The dialog receives the opponent list and the three reward values through param,
                // and then UpdateData is called on it.
                DlgRankResult dlg = App.mdm.PushComp<DlgRankResult>("dlg_rank_result", param, -40f);
                dlg.UpdateData();

                // The achievement progress amount is the number of opponents fought in this round,
                // not the number of wins.
                App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ARENA_ENTER, -1, result.result_data.Count, false); // 업적
                App.my.arena_info.Add_Win(win_cnt);
                App.my.arena_info.Add_Lose(lose_cnt);
                // Rank and class come from the top level of the response, and the arena point
                // total from the updated wallet.
                App.my.arena_info.UpdateInfo(arenarank, wallet.Get<int>("arep"), arenaclass);

                ScArenaMain main_comp = App.sm.PeekComp<ScArenaMain>();
                main_comp.InvalidateInfo();

                App.my.InvalidateInfoPanel();
                break;

            case -2521:
            default:
                App.my.arena_info.ResetFighting();
                break;
        }
    }

    // arenaRanker
    private void RarenaRanker(Dictionary<string, object> dic)
    {
        // The ranking list is built only when the response carries no error.
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        List<object> ranker = dic.Get<List<object>>("ranker");
        List<ScRankInfo.RankerInfo> _ranker_list = new List<ScRankInfo.RankerInfo>();

        // Each ranker is a positional list. The block comment below covers indices 0 to 7, and
        // indices 8, 9 and 10 (wins, losses, VIP flag) are read as well.
        for (int i = 0; i < ranker.Count; i++)
        {
            List<object> data = ranker.Get<List<object>>(i);
            ScRankInfo.RankerInfo _team_userinfo;

            /*
            User:
              0: rank
              1: useruid
              2: rating
              3: nickname  
              4: party_leader
              5: partyrank
              6: level
              7: class
            */
            _team_userinfo = new ScRankInfo.RankerInfo();
            _team_userinfo._user_id = data.Get<int>(1);
            _team_userinfo._name = data.Get<string>(3);
            _team_userinfo._party_leader = data.Get<int>(4);
            // Party rank is read as a string, while every other numeric column is read as an int.
            _team_userinfo._party_rank = data.Get<string>(5);
            _team_userinfo._class = data.Get<int>(7);
            _team_userinfo._rating = data.Get<int>(2);
            _team_userinfo._level = data.Get<int>(6);
            _team_userinfo._rank = data.Get<int>(0);
            _team_userinfo._win = data.Get<int>(8);
            _team_userinfo._lose = data.Get<int>(9);
            _team_userinfo._is_vip = data.Get<int>(10);

            _ranker_list.Add(_team_userinfo);
        }

        int next = dic.Get<int>("next");

        //-
        if (App.sm.Peek().pnl_name.Equals("pnl_rank_info"))
        {
            Dictionary<string, object> ctx = App.sm.PeekCTX();
            List<ScRankInfo.RankerInfo> ranker_list = ctx.Get<List<ScRankInfo.RankerInfo>>("ranker_info");
            // The list held in the context is emptied before the context entry is pointed at the
            // new list.
            ranker_list.Clear();
            ctx["ranker_info"] = _ranker_list;
            ctx["next"] = next;
            App.sm.PeekComp<ScRankInfo>().InvalidateRankList();
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("ranker_info", _ranker_list);
            param.Add("next", next);
            App.sm.Push("pnl_rank_info", param);
        }
    }

    //=======================================================================================
    // 경개산 (pvp)
    //======================================================================================= 
    // pvpList
    private void Rpvplist(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        int pvp_last_value = dic.Get<int>("pvp_last_value");
        // Both time values are read as unsigned ints and handed to PvpInfo unchanged.
        uint pvp_last_update = dic.Get<uint>("pvp_last_update");
        uint pvp_end_time = dic.Get<uint>("pvp_end_time");
        int user_fame_point = dic.Get<int>("user_fame_point");
        List<object> pvp_userlist = dic.Get<List<object>>("pvp_userlist");
        // echo picks the navigation. Without it the PvP main panel is pushed as a new screen, and
        // with it the current screen is popped and param is passed back to the one below.
        bool echo = dic.Get<bool>("echo");
        DebugEmptyLogger.Log("battle_reuslt : " + echo);

        // The honor point balance in the wallet is replaced with the server's fame point value
        // before the panel is built.
        App.my.wallet_info.Set_honor_point(user_fame_point);

        ScPvpMainList.PvpInfo pvp_info = new ScPvpMainList.PvpInfo(pvp_last_value, pvp_last_update, pvp_end_time, user_fame_point, pvp_userlist);

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "pvp_info", pvp_info },
        };

        if (!echo)
            App.sm.Push("pnl_pvp_main", param);
        else
            App.sm.Pop(param);
    }

    // pvpBattle
    private void Rpvpbattle(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        // All battle setup is delegated to the PvP list component, which must be the top screen
        // when this response arrives.
        App.sm.PeekComp<ScPvpMainList>().ReqBattleStart(dic);
    }

    // pvpResult
    private void Rpvpresult(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        // Result handling is likewise delegated to the PvP list component on top of the stack.
        App.sm.PeekComp<ScPvpMainList>().ReqResult(dic);
    }

    //=======================================================================================
    // 손님 (user)
    //======================================================================================= 
    // 유저 배틀
    private void Ruserbattle(Dictionary<string, object> dic)
    {

        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        // User battle data is passed whole to the user info screen, which is expected to be on
        // top.
        App.sm.PeekComp<ScUserInfo>().ReqUserBattle(dic);
    }

    //=======================================================================================
    // 기술교체 (skillswap)
    //======================================================================================= 
    // pre_swap
    private void RpreSkillswap(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        // The preliminary swap data goes to the skill swap group of the top ScDevilWork screen.
        App.sm.PeekComp<ScDevilWork>().grp_skill_swap.SwapPre(dic);
    }

    // skillswap
    private void Rskillswap(Dictionary<string, object> dic)
    {
        // Unlike the other handlers here, this one passes GetOut as CheckError's second argument.
        if (CheckError(dic, GetOut) != Def.EXCEPTION_CODE.NONE)
            return;

        // The success sound plays before the result screen processes the swap data.
        App.sound.Play(Def.SOUND.se_skill_success);
        App.sm.PeekComp<ScSkillSwapResult>().SkillSwapReq(dic);
    }

    //=======================================================================================
    // 출석 (attendance)
    //=======================================================================================
    // checkAttendance
    private void Rcheckattendance(Dictionary<string, object> dic)
    {
        // res is read directly, not through CheckError, so no generic error handling runs for this
        // response.
        int res = dic.Get<int>("res");

        // For -2801 a navigation request is sent. The code then falls through, and the success
        // block below runs only if res equals NONE.
        if (res == -2801)
            App.lp.ReqNavigation();

        if (res == (int)Def.EXCEPTION_CODE.NONE)
        {
            // 출석체크 횟수
            int attendance = dic.Get<int>("attendance");
            App.my.daily_event.daily_evt_check_cnt = attendance;
            // The login event dialog is opened as soon as the attendance count is stored, before
            // the remaining daily fields are read.
            GoScreenManager.Inst.CoOpenLoginEventDlg();

            int firstdarkness = dic.Get<int>("firstdarkness");
            App.my.daily_event.first_darkness = firstdarkness;

            int sticker = dic.Get<int>("sticker");
            App.my.wallet_info.Set_sticker(sticker);

            Dictionary<string, object> recontract_dic = dic.Get<Dictionary<string, object>>("dailycount");
            App.my.SetOptRecontractCnt(recontract_dic);

            int first_daily = dic.Get<int>("first_daily_gacha");
            App.my.daily_event.first_dialy_gacha = first_daily;

            int cardgift_count = dic.Get<int>("cardgift_count");
            App.my.wallet_info._cardgift_count = cardgift_count;

            int crew_division = dic.Get<int>("crew_division");
            App.my.com_info.crew_division = crew_division;
            ScMainSlide main_comp = App.sm.PeekComp<ScMainSlide>();
            // The crew division value is stored and the community panel on the main slide is
            // refreshed. This assumes ScMainSlide is the top screen.
            main_comp.pnl_main_community.InvalidateCrewDivisionEffect();

            // 업적
            Dictionary<string, object> achieve = dic.Get<Dictionary<string, object>>("achieve");
            List<object> doings = achieve.Get<List<object>>("doings");
            List<object> dones = achieve.Get<List<object>>("dones");

            // 완료된 업적 리스트 갱신
            App.acm.complete_achieve_lst = dones.ConvertAll<int>(o => (int)o);

            // 리스트 갱신
            List<AchieveManager.Achieve> achieve_lst = new List<AchieveManager.Achieve>();
            List<AchieveManager.Achieve> daily_achieve_lst = new List<AchieveManager.Achieve>();
            List<AchieveManager.Achieve> normal_achieve_lst = new List<AchieveManager.Achieve>();

            // Each doing entry is [id, progress list]. The achievement type is looked up in the
            // ACHIEVEMENT_LIST table by id and decides which list the entry joins. Types other
            // than DAILY, NORMAL and MAIN are dropped.
            for (int i = 0; i < doings.Count; i++)
            {
                List<object> lst = doings.Get<List<object>>(i);
                int achieve_id = lst.Get<int>(0);
                List<int> progress_lst = lst.Get<List<object>>(1).ConvertAll<int>(o => (int)o);
                AchieveManager.Achieve achieve_data = new AchieveManager.Achieve(achieve_id, progress_lst);

                Def.ACHIEVE_TYPE achieve_tp = (Def.ACHIEVE_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.type, achieve_id);
                switch (achieve_tp)
                {
                    case Def.ACHIEVE_TYPE.DAILY:
                        daily_achieve_lst.Add(achieve_data);
                        break;
                    case Def.ACHIEVE_TYPE.NORMAL:
                        normal_achieve_lst.Add(achieve_data);
                        break;
                    case Def.ACHIEVE_TYPE.MAIN:
                        achieve_lst.Add(achieve_data);
                        break;
                }
            }

            // Each list replaces the manager's list and is then sorted by ascending id. For ids 7
            // and 3 the comparer returns 7 - 3 = 4, which is positive, so 3 comes first.
            App.acm.m_achieve_lst = achieve_lst;
            // id별 sort.
            App.acm.m_achieve_lst.Sort(
            (AchieveManager.Achieve x, AchieveManager.Achieve y) =>
            {
                return x.id - y.id;
            }
            );
            App.acm.d_achieve_lst = daily_achieve_lst;
            App.acm.d_achieve_lst.Sort(
            (AchieveManager.Achieve x, AchieveManager.Achieve y) =>
            {
                return x.id - y.id;
            }
            );

            App.acm.n_achieve_lst = normal_achieve_lst;
            App.acm.n_achieve_lst.Sort(
          (AchieveManager.Achieve x, AchieveManager.Achieve y) =>
          {
              return x.id - y.id;
          }
          );
        }
    }

    private void RtodaycardReward(Dictionary<string, object> dic)
    {
        // Only the error check runs; the rest of the response is not read.
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;
    }

    private void RmainExplore(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        // 서버에서 읽을 수 있는 우편함 개수 읽기 (수령자격, 소식)
        List<object> mailcnt_li = dic.Get<List<object>>("mailcount");
        // The mailcount list is positional, indices 0 to 6. InitInfo below takes these values in a
        // different order, with mediator (index 6) first and receive_all after jackpot.
        int rewards = mailcnt_li.Get<int>(0);
        int mails = mailcnt_li.Get<int>(1);
        int friends = mailcnt_li.Get<int>(2);
        int delete_mail = mailcnt_li.Get<int>(3);
        int receive_all = mailcnt_li.Get<int>(4);
        int shop_michel = mailcnt_li.Get<int>(5);
        int mediator = mailcnt_li.Get<int>(6);

        int tradecount = dic.Get<int>("tradecount");
        int raidbosscount = dic.Get<int>("raidbosscount");
        int jackpot = dic.Get<int>("jackpot");

        int crew_division = dic.Get<int>("crew_division");
        int dungeon_record = dic.Get<int>("root_of_darkness");
        App.my.user_info.Set_dungeon_record(dungeon_record);

        // server_time is used twice: to get the local date for the supply box month check and to
        // detect a day change that triggers the attendance request.
        uint server_time = dic.Get<uint>("server_time");

        int global_raid = dic.Get<int>("globalraid");
        App.my.SetBossRaidState(global_raid);

        int grb_season_id = dic.Get<int>("grb_season_id");
        App.my.raid_season_id = grb_season_id;

        // Control Flag
        List<object> control_flag = dic.Get<List<object>>("control_flag");
        App.sv.SetControlFlag(control_flag);

        // Booster List
        List<object> boost_item = dic.Get<List<object>>("boost_item");
        App.my.ResetBoostList(boost_item);

        App.my.com_info.InitInfo(mediator, rewards, mails, friends, delete_mail, shop_michel, tradecount, raidbosscount, jackpot, receive_all, crew_division);

        int crewuid = dic.Get<int>("crewuid");
        // Crew uid and name are written through GuildManager.instance, while the crew bonus below
        // is written through App.gm.
        GuildManager.instance.m_GuildInfo.guildUid = crewuid;
        string crewname = dic.Get<string>("crewname");
        GuildManager.instance.m_GuildInfo.guildName = crewname;

        int crb_status = dic.Get<int>("crb_status");
        // Any nonzero crb_status enables guild raid, so 0 means false and 1 or 2 both mean true.
        bool bGuildRaidEnable = crb_status == 0 ? false : true;
        GuildManager.instance.m_GuildInfo.bGuildRaidEnable = bGuildRaidEnable;


        Dictionary<string, object> evt = dic.Get<Dictionary<string, object>>("event");
        int main_event_id = evt.Get<int>("main");
        int main_event_banner = evt.Get<int>("event_banner_id");
        int daily_card_exp = evt.Get<int>("daily_card_exp");
        int main_event_type = evt.Get<int>("main_event_type");
        int daily_devilpoint = evt.Get<int>("daily_devilpoint");

        List<object> event_notice = dic.Get<List<object>>("event_notice");
        App.em.event_notice = event_notice.ConvertAll<int>(m => (int)m);

        // 유저 Gold 정보 갱신
        if (ScreenItem.pnl_info != null)
        {
            // The gold effect on the info panel is refreshed only when that panel exists.
            ScreenItem.pnl_info.FGetComp<ScPnlInfo>().InvalidateGoldEffect();
        }

        // Guild Bonus
        if (dic.Get<List<object>>("crew_bonus") != null)
        {
            Dictionary<int, int> guild_bonus = new Dictionary<int, int>();
            foreach (var data in dic.Get<List<object>>("crew_bonus"))
            {
                List<object> gbData = data as List<object>;
                int guild_buff_id = gbData.Get<int>(0);
                int guild_buff_val = gbData.Get<int>(1);

                guild_bonus.Add(guild_buff_id, guild_buff_val);
            }
            App.gm.m_GuildInfo.guildBonus = guild_bonus;
        }

        List<object> my_disuse_bonus = dic.Get<List<object>>("disuse_crew_bonus");
        App.gm.SetMyDisuseBonus(my_disuse_bonus);

        // The event gacha list is rebuilt from scratch on every explore response, so entries from
        // an earlier response never carry over.
        App.em.event_gacha.Clear();
        Dictionary<string, object> gacha = evt.Get<Dictionary<string, object>>("gacha");
        Dictionary<string, object> gacha_type = evt.Get<Dictionary<string, object>>("event_gacha_type");
        Dictionary<string, object> gacha_cost = evt.Get<Dictionary<string, object>>("event_gacha_cost");
        List<int> gacha_rate = new List<int>();
        gacha_rate.Add(gacha.Get<int>("event1"));
        gacha_rate.Add(gacha.Get<int>("event2"));

        // Only slots with a rate above zero get an entry, and the key for slot i is "event" + (i +
        // 1). For example, event1 = 0 and event2 = 30 yield one GachaEvent built from the "event2"
        // type and cost.
        for (int i = 0; i < gacha_rate.Count; ++i)
        {
            int gacha_prb = gacha_rate[i];
            if (gacha_prb > 0)
            {
                string key = string.Format("{0}{1}", "event", i + 1);
                int gacha_tp = gacha_type.Get<int>(key);
                string use_rsc_tp_key = string.Empty;
                int gacha_cost_v = 0;

                Dictionary<string, object> gacha_cost_dic = gacha_cost.Get<Dictionary<string, object>>(key);
                // The first key of the cost dictionary names the resource type, and its value is
                // the cost. An empty cost dictionary leaves an empty key and a cost of 0.
                if (gacha_cost_dic.Keys.Count != 0)
                {
                    use_rsc_tp_key = gacha_cost_dic.Keys.First();
                    gacha_cost_v = gacha_cost_dic.Get<int>(use_rsc_tp_key);
                }

                EventManager.GachaEvent gacha_data = new EventManager.GachaEvent(gacha_prb, gacha_tp, use_rsc_tp_key, gacha_cost_v);
                App.em.event_gacha.Add(gacha_data);
            }
        }

        // 메인 이벤트, 메인이벤트 배너, 일일기력 카드 경치치, 메인 이벤트 타입, 일일 악마의 포인트 초기화
        App.em.Init(main_event_id, main_event_banner, daily_card_exp, main_event_type, daily_devilpoint);

        // 보급상자 Reward 갱신처리
        DateTime now = App.clock.GetServerLocalTime(server_time);
        // When the server's local month differs from the stored one, the month is updated and the
        // supply box rewards are reinitialized for the new date.
        if (App.my.daily_event.CheckNextMonth(now.Month))
        {
            App.my.daily_event.this_month = now.Month;
            App.my.daily_event.InitReward(now);
        }

        // Coming from the title or request panel, that panel is replaced by the explore panel.
        // From anywhere else the stack is popped back down to an existing explore panel.
        string cur_pnl_name = App.sm.Peek().pnl_name;
        bool replace_flag = false;
        switch (cur_pnl_name)
        {
            case "pnl_title":
            case "pnl_request":
                replace_flag = true;
                break;
        }

        if (replace_flag)
            App.sm.Replace("pnl_main_explore");
        else
            App.sm.PopUntil("pnl_main_explore");

        // 메인 화면 도착
        if (App.my.user_info.Get_lvl() >= 5 && !App.my.story_info.IsClearRequest(10001))
        {
            // Lv5에서 4레벨 파편석 슬롯이 개방되면 의뢰를 수행하지 않고 신입 아이템 합성 튜토리얼에 진입할 수 있음
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_MERGE_START), App.sm.PeekGobj(), "TutorialMergeStart");
        }
        else if (App.my.user_info.Get_lvl() >= 10 && !App.my.story_info.IsClearRequest(10002))
        {
            // Lv10에서 마교축제 아레나가 개방되면 의뢰를 수행하지 않고 황아네스 튜토리얼에 진입할 수 있음
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_ARENA_START), App.sm.PeekGobj(), "TutorialArenaStart");
        }
        else if (App.my.user_info.Get_lvl() >= 15 && !App.my.story_info.IsClearRequest(10003))
        {
            // Lv15에서 기술칩 교체 기능이 개방되면 의뢰를 수행하지 않고 악마 작업장 튜토리얼에 진입할 수 있음
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_SKILLSWAP_START), App.sm.PeekGobj(), "TutorialSkillSwapStart");
        }
        else if (App.clock.CheckDayChanged(server_time))    // 날짜 변경 확인
            ReqCheckAttendance();
    }

    //=======================================================================================
    // 타이탄 공략 (raid)
    //=======================================================================================

    #region 글로벌 보스 레이드
    private void RraidBosslist(Dictionary<string, object> dic)
    {
        // The finder list is built only when the response carries no error.
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        List<object> boss_list = dic.Get<List<object>>("boss_list");
        List<Finder> finders = new List<Finder>();
        bool echo = dic.Get<bool>("echo");
        // Each boss entry is a positional list whose indices 0 to 13 map one to one onto the
        // Finder fields set here.
        foreach (var item in boss_list)
        {
            List<object> data = item as List<object>;
            finders.Add(new Finder
            {
                uid = data.Get<int>(0),
                name = data.Get<string>(1),
                leader_id = data.Get<int>(2),
                utime = data.Get<uint>(3),
                raid_boss_uid = data.Get<int>(4),
                raid_boss_id = data.Get<int>(5),
                raid_boss_lvl = data.Get<int>(6),
                raid_boss_hp_max = data.Get<int>(7),
                raid_boss_hp_cur = data.Get<int>(8),
                join_cnt = data.Get<int>(9),
                lvl = data.Get<int>(10),
                status = data.Get<int>(11),           // 0 = ready 1 = alive 2 = dead 전투 결과가 승리
                profile = data.Get<int>(12),
                reward_cards = data.Get<List<object>>(13)
            });
        }

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "finders", finders },
        };

        // Without echo the raid list panel is pushed as a new screen. With echo the stack is
        // popped back to the existing raid list panel, which receives the new finders.
        if (!echo)
            App.sm.Push("pnl_raid_main_list", param);
        else
            App.sm.PopUntil("pnl_raid_main_list", param);
    }

    private void RentraidBoss(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        // Entry handling is delegated to the raid list component, which must be the top screen.
        App.sm.PeekComp<ScRaidMainList>().EntRaidBoss(dic);
    }

    private void RresultraidBoss(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
        // The wallet is applied only when the response includes one.
        if (wallet != null)
        {
            App.my.SetWallet(wallet);
        }

        bool echo = dic.Get<bool>("echo");
        bool levelup = dic.Get<bool>("levelup");

        App.my.dungeon.is_levelup = levelup;
        // Each raid boss result adds 1 to the raid entry achievement progress, whichever path
        // follows.
        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.RAID_ENTER, -1, 1, false);

        // echo decides which screen handles the result: the raid list screen when set, the dungeon
        // screen otherwise. Each is used only if it is the top component.
        if (echo)
        {
            if (App.sm.PeekComp<ScRaidMainList>())
            {
                App.sm.PeekComp<ScRaidMainList>().ResultRaidBoss();
            }
        }
        else
        {
            if (App.sm.PeekComp<ScDungeon>())
            {
                App.sm.PeekComp<ScDungeon>().EvtBattleRaidBoss();
            }
        }

        App.my.InvalidateInfoPanel();
    }

    private void Ruseitem(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
        App.my.SetWallet(wallet);

        ScDungeon dungeon_comp;

        // The effect to apply is chosen by which known potion keys appear in the returned wallet.
        // If several keys match, each matching branch runs in turn.
        foreach (var key in wallet.Keys)
        {
            switch (key)
            {
                case "hpo": // 보통 하트 포션
                    {
                        // The heart potion refreshes party data from cell, applies it to the
                        // selected target through the potion dialog if one is open, then updates
                        // the dungeon party display.
                        Dictionary<string, object> cell = dic.Get<Dictionary<string, object>>("cell");
                        UpdatePartyInfo(cell);

                        int target = dic.Get<int>("target");
                        DlgPotionSelect select_dlg = App.mdm.PeekComp<DlgPotionSelect>();
                        if (select_dlg != null)
                        {
                            select_dlg.ApplyPotion(target);
                        }

                        dungeon_comp = App.sm.PeekComp<ScDungeon>();
                        if (dungeon_comp != null)
                        {
                            dungeon_comp.UpdatePartyStatus();
                            dungeon_comp.InvalidatePotionLabel();
                        }

                        DebugEmptyLogger.Log("item use : " + key);
                    }
                    break;

                case "phpo": // 파편 하트 포션
                    {
                        Dictionary<string, object> cell = dic.Get<Dictionary<string, object>>("cell");
                        UpdatePartyInfo(cell);

                        dungeon_comp = App.sm.PeekComp<ScDungeon>();
                        if (dungeon_comp != null)
                        {
                            // The shard potion calls ApplyPotion_Without_Death with 0 instead of
                            // using a target from the response.
                            dungeon_comp.ApplyPotion_Without_Death(0);
                            dungeon_comp.UpdatePartyStatus();
                            dungeon_comp.InvalidatePotionLabel();
                        }

                        DebugEmptyLogger.Log("item use : " + key);
                    }
                    break;

                case "wppo": // 시청 포인트 포션
                    {
                        dungeon_comp = App.sm.PeekComp<ScDungeon>();
                        // The watch point potion sets watch_point to 100 directly, without reading
                        // a value from the response.
                        App.my.dungeon.watch_point = 100;
                        if (dungeon_comp != null)
                        {
                            dungeon_comp.UpdateDungeonStatus();
                            dungeon_comp.InvalidatePotionLabel();
                        }

                        App.sound.Play(Def.SOUND.se_dungeon_full_charge);
                        DebugEmptyLogger.Log("Get Watch Point : 100!");
                    }
                    break;

                // Same as the heart potion, except the target is applied through the dungeon
                // screen rather than the potion selection dialog.
                case "rpo":
                    {
                        Dictionary<string, object> cell = dic.Get<Dictionary<string, object>>("cell");
                        UpdatePartyInfo(cell);

                        int target = dic.Get<int>("target");
                        dungeon_comp = App.sm.PeekComp<ScDungeon>();
                        if (dungeon_comp != null)
                        {
                            dungeon_comp.ApplyPotion(target);
                            dungeon_comp.UpdatePartyStatus();
                            dungeon_comp.InvalidatePotionLabel();
                        }

                        DebugEmptyLogger.Log("item use : " + key);
                    }
                    break;
                case "epo":
                    {
                        // The top modal is popped before the confirmation is shown, and the shop
                        // count is refreshed only when the shop panel is on top.
                        App.mdm.Pop();
                        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_POTION_USE), -40f);
                        if (App.sm.Peek().pnl_name == "pnl_shop")
                        {
                            App.sm.PeekComp<ScShop>().UpdateCount();
                        }
                        App.sound.Play(Def.SOUND.se_tatoo);

                        DebugEmptyLogger.Log("item use : " + key);
                    }
                    break;
                case "lpo":
                    {
                        // The luck potion is handled entirely by the luck potion dialog, which
                        // must be the top modal.
                        App.mdm.PeekComp<DlgLuckPotion>().UseLuckPotion(dic);
                    }
                    break;
            }
        }

        // The info panel is refreshed once after all matching wallet keys have been handled.
        App.my.InvalidateInfoPanel();
    }

    private void RbonusGacha(Dictionary<string, object> dic)
    {
        // The crew-not-found code is checked first, through a call with a null second argument. In
        // that case any returned wallet is still applied and a server error confirmation is shown
        // before returning.
        if (CheckError(dic, null) == Def.EXCEPTION_CODE.XP_CREW_NOT_FOUND)
        {
            Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
            if (wallet != null)
            {
                App.my.SetWallet(wallet);
            }
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
            return;
        }

        // Every other error code goes through the standard check, which returns before any reward
        // is handled.
        if (CheckError(dic) != Def.EXCEPTION_CODE.NONE)
            return;

        Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
        Dictionary<string, object> wallet_ = dic.Get<Dictionary<string, object>>("wallet");
        if (wallet_ != null)
        {
            App.my.SetWallet(wallet_);
        }
        DlgBonusItemGacha comp = App.mdm.PeekComp<DlgBonusItemGacha>();
        // The reward dictionary is handed unchanged to the bonus gacha dialog, which must be the
        // top modal.
        comp.OnGetGacha(reward);
        App.my.InvalidateInfoPanel();
    }
    #endregion
}
