/*
 * Applies server replies for story progress, card recontracts, album rewards, jackpots, dungeon
 * entry and movement, revenge and raid battles, and the arena. Every handler first passes the
 * decoded reply dictionary to CheckError and returns when that does not report success. Otherwise
 * it copies fields into the shared player state under App.my and then moves the screen stack
 * (App.sm) or dialog stack (App.mdm). Many replies pack records as lists read by position, so the
 * index order in each handler must match the server's field order. Several handlers expect a
 * specific screen to be on top of the stack when the reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PreviewLabs;

public partial class NorroviaProtocol : HttpCaller
{
    /// <summary>
    /// Handles the story list reply. It stores the completed story ids, then either routes the
    /// player to the next uncleared request story or finishes the post-tutorial setup.
    /// </summary>
    private void Rstorylist(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }
        List<System.Object> storys = dic.Get<List<System.Object>>("storys");
        // Each entry is unboxed straight to int, so the list must contain boxed ints; an entry of
        // another numeric type would make the cast throw.
        List<int> completes = storys.ConvertAll(s => (int)s);
        App.my.story_info.SetCompletedIds(completes);

        // With two or fewer completed stories, the request stories are checked in a fixed order:
        // 0, then 1, then 10000. The first uncleared one replaces the current screen. If all three
        // are cleared, nothing is shown.
        if (App.my.story_info.GetCompletedCount() <= 2) //0, 10000
        {
            // request (1. 크루전투 튜토리얼, 2. 길드던전 튜토리얼, 3. 가챠 튜토리얼)
            if (!App.my.story_info.IsClearRequest(0))
            {
                App.sm.Replace("pnl_request", new Dictionary<string, System.Object>() { { "story_id", 0 } });
            }
            else if (!App.my.story_info.IsClearRequest(1))
            {
                App.sm.Replace("pnl_request", new Dictionary<string, System.Object>() { { "story_id", 1 } });
            }
            else if (!App.my.story_info.IsClearRequest(10000))
            {
                App.sm.Replace("pnl_request", new Dictionary<string, System.Object>() { { "story_id", 10000 } });
            }
        }
        else
        {
            // echo stays -1 when the reply carries no echo key, and -1 leads to the
            // ReqMainExplore(1) path below.
            int echo = -1;
            if (dic.ContainsKey("echo"))
            {
                echo = dic.Get<int>("echo");
            }

            // echo 10000 ends the handler early. It skips the explore request and the attendance
            // check that the other echo values reach.
            if (echo == 10000)
            {
            // 최초 성공

                if(App.conf.country_code != Conf.LOCALE_COUNTRY.China && App.conf.country_code != Conf.LOCALE_COUNTRY.Korean)
                {
                    // For countries other than China and Korea, the patch type is set before the
                    // MD5 check panel is pushed, and login is marked as passed. The other two
                    // countries skip the check and go straight to the title panel.
                    App.patch.SetPatchType(Def.PATCHTYPE.GAMEIMAGE);
                    App.sm.PushCom<ScMD5>("pnl_md5_check");
                    App.patch.is_pass_login = true;
                }
                else
                {
                    App.patch.is_pass_login = true;
                    App.sm.Replace("pnl_title");
                }

                // Save Tutorial Complete Flag
                PlayerPrefs.SetInt("COMPLETE_FIRST_TUTORIAL", 2);
                // Flush writes the flag immediately rather than waiting for a later save.
                PlayerPrefs.Flush();
                return;
            }
            else
            {
                // Save Tutorial Complete Flag
                if (PlayerPrefs.GetInt("COMPLETE_FIRST_TUTORIAL") != 2)
                {
                    // The flag is written only when it does not already hold 2, so repeated
                    // replies do not rewrite it each time.
                    DebugEmptyLogger.Log("save playerprefs COMPLETE_FIRST_TUTORIAL");
                    PlayerPrefs.SetInt("COMPLETE_FIRST_TUTORIAL", 2);
                    PlayerPrefs.Flush();
                }
            }

            // Only echo values 10001, 10002 and 10003 request the main explore data with argument
            // 0. Any other value, including the default -1, uses 1.
            if (echo == 10001 || echo == 10003 || echo == 10002) // 튜토리얼 생성 후 오는 신호 && 가챠 튜토리얼 && 크루던전 튜토리얼 && 길드던전 튜토리얼
            {
                ReqMainExplore(0);
            }
            else
            {
                ReqMainExplore(1);
            }

            // 합성 튜토리얼이 진행 중인지 확인
            if (!MergeTutorial() && !ArenaTutorial() && !SkillSwapTutorial())
            {
                // 출석체크 호출
                ReqCheckAttendance();
            }
        }
    }
    /// <summary>
    /// Passes the whole reply to the GoRequestFuncMgr component of the top screen, which must be on
    /// top when the reply arrives.
    /// </summary>
    private void Rclearstory(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        App.sm.PeekComp<GoRequestFuncMgr>().ClearReq(dic);
    }
    /// <summary>
    /// Passes GetOut as the error callback, then hands the reply to the merge group of the
    /// ScDevilWork screen on top of the stack.
    /// </summary>
    private void RcardCombine(Dictionary<string, System.Object> dic)
    {
        // Returns unless CheckError yields 0.
        if (CheckError(dic, delegate { GetOut(); }) != 0)
        {
            return;
        }
        App.sm.PeekComp<ScDevilWork>().grp_merge_devil.CardCombineReq(dic);
    }
    /// <summary>
    /// Only the nickname is taken from the nested userinfo dictionary; other keys in it are
    /// ignored.
    /// </summary>
    private void Rsetuserinfo(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        Dictionary<string, System.Object> userinfo = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("userinfo");
        string nickname = userinfo.Get<string>("nickname");
        App.my.user_info.SetNickname(nickname);
    }
    /// <summary>
    /// The ScEditParty screen must be on top. On an error, GetOut is passed as the callback to
    /// CheckError.
    /// </summary>
    private void Rsetparty(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic, delegate { GetOut(); }) != ERROR_CODE.SUCCESS)
        {
            return;
        }
        ScEditParty editparty = App.sm.PeekComp<ScEditParty>();
        editparty.SetPartyReq(dic);
    }

    private void Rminialbumlist(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }
        // The reply key is albumlist. The ids are stored before the album panel is pushed, so the
        // panel can read them when it opens.
        List<System.Object> minialbumlist = dic.Get<List<System.Object>>("albumlist");
        App.my.SetRewardedAlbumIds(minialbumlist);
        App.sm.PushCom<ScMiniAlbum>("pnl_mini_album");
    }
    /// <summary>
    /// Handles an album reward claim: updates the wallet, shows a confirmation, records the album
    /// as rewarded and refreshes the album panel.
    /// </summary>
    private void Ralbumreward(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);
        App.my.InvalidateInfoPanel();

        // 획득했습니다
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT), -40.0f);

        // The echo field carries the album id. It is added to the rewarded list before
        // CheckNewAlbumReward runs, so that check already sees this album as claimed.
        int album_id = dic.Get<int>("echo");
        App.my.rewared_album_ids.Add(album_id);
        App.my.CheckNewAlbumReward();

        // ScMiniAlbum must be the top screen. Rewarded and TabSwitch are both called on it, and
        // the tab moves to the completed state.
        App.sm.PeekComp<ScMiniAlbum>().Rewarded(album_id);
        App.sm.PeekComp<ScMiniAlbum>().TabSwitch(Def.MINI_ALBUM_STATE.COMPLETE);
    }

    /// <summary>
    /// Handles a card recontract. The card's new stats are applied in place to the card held in
    /// App.my.cardlist, and the before and after cards are passed to the result screen once the
    /// movie finishes.
    /// </summary>
    private void Rrecontract(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic, delegate { GetOut(); }) != 0)
        {
            return;
        }

        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);

        string partyrank = dic.Get<string>("partyrank");
        // The party rank is only overwritten when the reply carries a non-empty value. A missing
        // or empty value keeps the current rank.
        if (partyrank != String.Empty && partyrank != null)
        {
            App.my.user_info.Set_party_rank(partyrank);
        }

        // The card list is positional: index 0 uid, 1 ap, 2 dp, 3 hp, 4 power.
        List<System.Object> newCard = dic.Get<List<System.Object>>("card");
        int carduid = newCard.Get<int>(0);
        Card beforeCard = App.my.cardlist.Find(delegate (Card c) { return c.carduid == carduid;});
      
        // Two copies of the found card are made. tempCard collects the new stats, and
        // tempBeforeCard keeps the old stats for the result screen, because beforeCard itself is
        // overwritten by init below.
        Card tempCard = new Card(beforeCard);
        Card tempBeforeCard = new Card(beforeCard);
        tempCard.ap = newCard.Get<int>(1); ;
        tempCard.dp = newCard.Get<int>(2);
        tempCard.hp = newCard.Get<int>(3);
        tempCard.power = (Def.POWER)newCard.Get<int>(4);
        // Vibration plays when the new power value is 0 or negative.
        if ((int)tempCard.power <= 0)
        {
            App.vibration.Play();
        }

        // Copying the new values into beforeCard updates the instance held in the card list, so
        // other code that holds that card sees the new stats.
        beforeCard.init(tempCard);

        string echo = dic.Get<string>("echo");

        // An echo of "rti" selects the ticket achievement; any other echo string selects the cash
        // achievement.
        Def.ACHIEVE_CLEAR_TYPE type = (echo.Equals("rti") ? Def.ACHIEVE_CLEAR_TYPE.BUY_100_TICKET_BY_RECONTRACT : Def.ACHIEVE_CLEAR_TYPE.BUY_500_CASH_BY_RECONTRACT);
        App.acm.CheckAchieve(type);

        // The result panel is pushed from the movie's callback, so it appears only after the
        // recontract movie has played.
        App.movie.PlayExternal(Def.MOVIE.recontract, delegate()
         {
             var parameters = new Dictionary<string, System.Object>();
             parameters.Add("before_card", tempBeforeCard);
             parameters.Add("new_card", beforeCard);
             App.sm.PushCom<ScRecontractResult>("pnl_recontract_result", parameters);
         });
    }

    /// <summary>
    /// Handles an option recontract. It updates the option counts, wallet and achievement, rewrites
    /// the card's stats and four options in place, then shows the result after the movie.
    /// </summary>
    private void RoptionRecontract(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic, delegate { GetOut(); }) != 0)
        {
            return;
        }

        Dictionary<string, System.Object> count = dic.Get<Dictionary<string, System.Object>>("count");
        App.my.SetOptRecontractCnt(count);

        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);

        string echo = dic.Get<string>("echo");

        // Here "cash" selects the cash achievement and any other echo selects the ticket one,
        // which is the opposite test from the plain recontract handler.
        Def.ACHIEVE_CLEAR_TYPE type = (echo.Equals("cash") ? Def.ACHIEVE_CLEAR_TYPE.BUY_30_CASH_BY_RECONTRACT_OPTION : Def.ACHIEVE_CLEAR_TYPE.BUY_100_TICKET_BY_RECONTRACT_OPTION);
        App.acm.CheckAchieve(type);

        string partyrank = dic.Get<string>("partyrank");
        if (partyrank != String.Empty && partyrank != null)
        {
            App.my.user_info.Set_party_rank(partyrank);
        }

        // Positional card list: 0 uid, 1 ap, 2 dp, 3 hp, 4 to 7 the four option values written to
        // options[0] through options[3].
        List<System.Object> newCard = dic.Get<List<System.Object>>("card");
        int carduid = newCard.Get<int>(0);
        Card beforeCard = App.my.cardlist.Find(delegate (Card c) { return c.carduid == carduid;});
      
        Card tempCard = new Card(beforeCard);
        tempCard.ap = newCard.Get<int>(1); ;
        tempCard.dp = newCard.Get<int>(2);
        tempCard.hp = newCard.Get<int>(3);
        tempCard.options[0] = newCard.Get<int>(4);
        tempCard.options[1] = newCard.Get<int>(5);
        tempCard.options[2] = newCard.Get<int>(6);
        tempCard.options[3] = newCard.Get<int>(7);

        beforeCard.init(tempCard);

        App.movie.PlayExternal(Def.MOVIE.recontract, delegate ()
        {
            var parameters = new Dictionary<string, System.Object>();
            parameters.Add("new_card", beforeCard);
            App.sm.PushCom<ScOptionRecontractResult>("pnl_option_recontract_result", parameters);
        });
    }

    /// <summary>
    /// Stores the jackpot amount and wallet, then tells the ScPnlGacha screen on top to play its
    /// jackpot step.
    /// </summary>
    private void Rjackpot(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        int jackpot = dic.Get<int>("jackpot");
        App.my.asset_info.Set_jackpot(jackpot); // 잭팟량
        uint jackpot_time = dic.Get<uint>("jackpot_time");
        // A jackpot_time of 0 leaves the stored end time unchanged; only a non-zero time replaces
        // it.
        if(jackpot_time != 0)
        {
            App.my.asset_info.SetJackpotEndTime(jackpot_time);
        }

        var wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);
        App.sm.PeekComp<ScPnlGacha>().JackPot();
    }

    /// <summary>
    /// Handles dungeon entry. It builds a fresh dungeon state on App.my from the reply and the echo
    /// list, links it to the entry info of the screen on top, and pushes the dungeon animation
    /// panel.
    /// </summary>
    private void Rentdun(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }
        // The echo list is read by position: 0 dungeon id, 2 entry count, 3 world map id, 4 draft.
        List<System.Object> echo = dic.Get<List<System.Object>>("echo");
        int dungeon_id = echo.Get<int>(0);
        int ent_count = echo.Get<int>(2);
        int worldmap_id = echo.Get<int>(3);
        int draft = echo.Get<int>(4);

        //[수치 확인]무한 던전 5회, 타임 던전 5회, 히든 던전 1회, 크루 던전 1회
        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.DUGEON_ENTER, dungeon_id);

        // Only when draft is 0 is the ent_dungeon flag set, on the guild screen for world map 10
        // or on the explore screen otherwise. That screen must be on top.
        if (draft == 0)
        {
            if (worldmap_id == 10)
            {
                App.sm.PeekComp<ScGuild>().ent_dungeon = true;
            }
            else
            {
                App.sm.PeekComp<ScExplore>().ent_dungeon = true;
            }
        }

        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);

        int duntype = dic.Get<int>("duntype");
        int cell_num = dic.Get<int>("cellnum");
        int cell_meter = dic.Get<int>("cellmeter");
        int missionid = dic.Get<int>("missionid");

        string root = App.db.Get<string>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.m_group, dungeon_id);
        // The mission column count is the last character of the dungeon's m_group string read as a
        // digit. A string ending in "3" gives 3. A non-digit last character makes GetNumericValue
        // return -1, so the column count becomes -1.
        int col_count = (int)char.GetNumericValue(root[root.Length - 1]);

        DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();
        // A new Dungeon object replaces any previous one, so state from an earlier run is
        // discarded rather than reset field by field.
        App.my.dungeon = dungeon;
        App.my.dungeon.is_clear = false;
        App.my.dungeon.is_levelup = false;
        App.my.dungeon.dungeon_id = dungeon_id;
        App.my.dungeon.dun_type = (DUNGEON.DUN_TYPE)duntype;
        App.my.dungeon.world_map_id = worldmap_id;
        App.my.dungeon.mission = new DUNGEON.Mission { colum = col_count, id = missionid };
        App.my.dungeon.explorer = new Explorer();
        // The random seed is reset from the time for each new dungeon.
        App.rand.ResetSeed_Time();

        // max_p takes the entry count from echo index 2, while cur_p and cur_meter start from the
        // cell position the server reports.
        App.my.dungeon.max_p = ent_count;
        App.my.dungeon.cur_p = cell_num;
        App.my.dungeon.cur_meter = cell_meter;

        ScreenItem last_screen_item = App.sm.Peek();

        // Entry info is taken from whichever of pnl_explore or pnl_dungeon is on top. From any
        // other screen ent_info stays unset and the admission counter below is not touched.
        if (last_screen_item.pnl_name.Equals("pnl_explore"))
        {
            ScExplore scene = App.sm.PeekComp<ScExplore>();
            if (scene != null)
            {
                App.my.dungeon.ent_info = scene.ent_info;
            }
        }
        else if (last_screen_item.pnl_name.Equals("pnl_dungeon"))
        {
            ScDungeon scene = App.sm.PeekComp<ScDungeon>();
            if (scene != null)
            {
                App.my.dungeon.ent_info = scene.ent_info;
            }
        }

        // The admission count rises by one only while entries remain. With a remaining count of 0
        // it stays as it is.
        if (App.my.dungeon.ent_info != null && App.my.dungeon.ent_info.GetRemainCnt() > 0)
        {
            App.my.dungeon.ent_info.cur_admission_cnt++;
        }

        //무한 던전 5회 첫 입장, 타임 던전 5회 첫 입장, 히든 던전 1회 첫 입장, 크루 던전 1회 첫 입장
        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.DUGEON_ENTER, dungeon_id, 1, false);

        App.sm.PushCom<ScAniDungeon>("pnl_ani_dungeon");
    }
    /// <summary>
    /// Handles the dungeon list reply. It parses every dungeon row and stores the lists, costs and
    /// records, then either returns to the crew (world 10) flow or opens or updates the explore
    /// screen.
    /// </summary>
    private void Rdunlist(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        long crewRaidGauge = dic.Get<long>("crew_raid_gauge");
        GuildManager.instance.m_GuildInfo.crewRaidGauge = crewRaidGauge;

        List<System.Object> dunlist = dic.Get<List<System.Object>>("dungeon");
        List<DungeonData> dungeonDatalist = new List<DungeonData>();
        List<int> new_normal_dun_ids = new List<int>();
        // Each row is a positional list of 17 values read in sequence by the post-incremented
        // startIdx. Inserting or removing a read shifts every later field.
        foreach (System.Object dun in dunlist)
        {
            int startIdx = 0;

            List<System.Object> data = dun as List<System.Object>;
            int num         = data.Get<int>(startIdx++);
            int type        = data.Get<int>(startIdx++);
            int d_id        = data.Get<int>(startIdx++);
            
            // The open and clear flags arrive as ints and become true for any non-zero value.
            bool isOpen     = Convert.ToBoolean(data.Get<int>(startIdx++));
            bool isClear    = Convert.ToBoolean(data.Get<int>(startIdx++));
            int jampack       = data.Get<int>(startIdx++);
            int battleType  = data.Get<int>(startIdx++);
            int emptyCount  = data.Get<int>(startIdx++);
            int gPlag       = data.Get<int>(startIdx++);
            int directLink  = data.Get<int>(startIdx++);
            int pp          = data.Get<int>(startIdx++);
            int coin        = data.Get<int>(startIdx++);
            int challenge_count = data.Get<int>(startIdx++); // 하드 모드 도전 횟수
            int dun_count   = data.Get<int>(startIdx++); // 던전내 몬스터 수
            Dictionary<string, System.Object> challengeTimes  = data.Get<Dictionary<string, System.Object>>(startIdx++);
            int new_normal_dun = data.Get<int>(startIdx++);
            int challenge_cost = data.Get<int>(startIdx++); // 하드 모드 코스트

            dungeonDatalist.Add(new DungeonData(num, type, d_id, isOpen, isClear, jampack, battleType, emptyCount, gPlag, directLink, pp, coin, challengeTimes, challenge_count, dun_count, challenge_cost));

            // A dungeon id is added once even if several rows flag it, so the hidden dungeon list
            // holds no duplicates.
            if (new_normal_dun != 0 && !new_normal_dun_ids.Contains(d_id))
                new_normal_dun_ids.Add(d_id);
        }

        // The echo value is forwarded to the explore screen under the losetype key.
        int error_type = dic.Get<int>("echo");
        int world_id = dic.Get<int>("world_id");

        Dictionary<string, System.Object> area_leader = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("area_leader");

        var parameters = new Dictionary<string, System.Object>();
        parameters["losetype"] = error_type;
        parameters["world_id"] = world_id;
        parameters["area_leader"] = area_leader;

        App.my.dungeon_admition_info.SetDengeonList(dungeonDatalist);
        App.my.dungeon_admition_info.SetHiddenDungeonList(new_normal_dun_ids);

        Dictionary<string, System.Object> event_area = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("event_area");
        App.my.dungeon_admition_info.SetBuffDungeonDic(event_area);

        List<System.Object> boost_item = (List<System.Object>)dic.Get<List<System.Object>>("boost_item");
        App.my.ResetBoostList(boost_item);

        Dictionary<string, System.Object> relayCost = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("relay_cost");

        int root_of_darkness = (int)dic.Get<int>("root_of_darkness");
        int root_of_darkness_relay = (int)dic.Get<int>("root_of_darkness_relay");

        App.my.root_of_darkness_relay = root_of_darkness_relay;

        App.my.dungeon_admition_info.SetPremiumCost(relayCost);
        App.my.user_info.Set_dungeon_record(root_of_darkness);

        int crackDungeon = (int)dic.Get<int>("crack_reward");
        App.my.user_info.CrackDungeon(crackDungeon);

        int crack = (int)dic.Get<int>("crack_retry");
        App.my.user_info.Set_crack_retry(crack);

        // 던전에서 넘어온 경우
        if (world_id == 10)
        {
            if (App.sm.Peek().pnl_name == "pnl_guild")
            {
                //크루 던전 정상 출입 도달    
                App.sm.PeekComp<ScGuild>().ShowDungeonList();
                // After the dungeon list is shown, the guild screen selects dungeon 40000 for its
                // description.
                App.sm.PeekComp<ScGuild>().ShowDungeonDesc(40000);
            }
            else
            {
                //크루 던전 예외 출입
                App.lp.ReqCrewExplore();
            }
            // Open dialogs are cleared on this early-return path as well as at the end of the
            // handler.
            App.mdm.PopAll();
            return;
        }

        bool bTimeDungeon = (bool)dic.Get<bool>("time_dungeon_flag");
        App.my.time_dungeon = bTimeDungeon;
        if (bTimeDungeon)
        {
            uint time_dungeon_end_time = (uint)dic.Get<uint>("time_dungeon_end_time");
            // The end time is stored only when the flag is set; otherwise the previous end time is
            // left in place, alongside time_dungeon being false.
            App.my.time_dungeon_end_time = App.clock.GetDateTimeFromUnixTime(time_dungeon_end_time);
        }

        // 특수 처리
        if (App.kakao.is_kakao_special)
        {
            // The branches are tested in order: the special case replaces the screen with explore,
            // then a dark-root dungeon pushes a social panel chosen by country. If explore is
            // already on top, only its world map effect changes; otherwise explore is pushed with
            // the parameters.
            App.sm.ReplaceCom<ScExplore>("pnl_explore", parameters);
        }
        else if (App.my.dungeon != null && App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.DARK_ROOT)
        {
            // 대영웅 소환 스테이지를 넘어온 경우
            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean)
            {
                var paramsa = new Dictionary<string, System.Object>();
                paramsa["mail_list_state"] = Def.LETTER_LIST_STATE.MAIL_BOX;
                App.sm.Push("pnl_kakao_talk", paramsa);
            }
            else
            {
                App.sm.Push("pnl_facebook");
            }
        }
        // 던전에 입장 또는 그냥 넘어온 경우
        else if (App.sm.Peek().pnl_name == "pnl_explore")
        {
            App.sm.PeekComp<ScExplore>().ChangeWorldMapEffect(world_id);
        }
        else
        {
            //던전에서 넘어온 게 아니라 단순히 월드맵 정상 출입
            App.sm.PushCom<ScExplore>("pnl_explore", parameters);
        }
        App.mdm.PopAll();
    }

    /// <summary>
    /// 다음 셀로 이동한다
    /// </summary>
    private void Rnextcell(Dictionary<string, System.Object> dic)
    {
        // Moves the dungeon to the reported cell, records step reward data from the cell, adds the
        // walked distance to an achievement and ends the walking animation on the ScDungeon
        // screen.
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        int cell_num    = dic.Get<int>("cellnum"); // 현재 칸
        int cell_meter  = dic.Get<int>("cellmeter"); // 누적 미터

        Dictionary<string, System.Object> cell = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("cell");
        string type = cell.Get<string>("type");

        // A cell of type "RB" also triggers vibration.
        if (type.Equals("RB"))
        {
            App.vibration.Play();
        }

        if (cell != null)
        {
            SetCellData(cell, type);
            int is_jackpot = dic.Get<int>("is_jackpot");
            // is_jackpot is narrowed to short and used as a flag set. When bit 0 is set, the
            // jackpot reward list is read. For example, 3 has bit 0 set and reads the list, while
            // 2 does not.
            App.my.dungeon.step_reward.jackpot_type = (Def.JACKPOT_TYPE)((short)is_jackpot);
            if (((short)App.my.dungeon.step_reward.jackpot_type & 1) != 0)
            {
                App.my.dungeon.step_reward.jackpot_reward = dic.Get<List<System.Object>>("jackpot_type");
            }
        }

        App.my.dungeon.cur_p        = cell_num;
        // The previous meter value must be read before cur_meter is overwritten, because the
        // distance below is the difference between them.
        int beforeLength            = App.my.dungeon.cur_meter;                         // 가기 전 누적 미터
        App.my.dungeon.cur_meter    = cell_meter;
        ScDungeon script            = App.sm.PeekComp<ScDungeon>();
        
        if (cell_meter != 0)
        {
            // The distance is the new total minus the old. For example, going from 120 to 150
            // reports 30. A reply with cellmeter 0 reports nothing.
            int result = cell_meter - beforeLength;
            App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.DARKNESS_DISTANCE, -1, result, false);
        }        
        script.EndWalking();
    }

    /// <summary>
    /// 리벤지 전투결과를 전달해옵니다.
    /// </summary>
    private void Rresultrevenge(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        // is_levelup is set from the reply even when the wallet is missing; the wallet is applied
        // only when present.
        App.my.dungeon.is_levelup = dic.Get<bool>("levelup");
        if (wallet != null)
        {
            App.my.SetWallet(wallet);
        }

        bool missionclear = dic.Get<bool>("missionclear");
        // The mission becomes cleared only on its first clear. is_checked is reset so the clear is
        // treated as new; a mission that is already cleared is left as it is.
        if (!App.my.dungeon.mission.is_clear && missionclear)
        {
            App.my.dungeon.mission.is_clear = true;
            App.my.dungeon.mission.is_checked = false;
        }

        bool clear = dic.Get<bool>("clear");
        App.my.dungeon.is_clear = clear;
        App.my.dungeon.step_reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.REVENGE;
        App.mdm.Pop();

        bool result = (bool)dic.Get<bool>("echo");
        var parameters = new Dictionary<string, System.Object>();
        parameters["battle_mode"] = Def.BATTLE_MODE.BATTLE;
        parameters["battle_type"] = App.my.dungeon.step_reward.brt;
        parameters["dungeon_id"]  = App.my.dungeon.dungeon_id;
        parameters["is_win"]      = result;

        // The battle screen replaces the current one before the party cards are updated, so the
        // update loop below runs after the screen change.
        App.sm.Replace("pnl_battle_normal", parameters);

        // Each src_party row is positional: position, nid, card uid, ap, dp, hp.
        List<System.Object> srcCards = dic.Get<List<System.Object>>("src_party");
        if(srcCards != null)
        {
            foreach (System.Object param in srcCards)
            {
                List<System.Object> data = param as List<System.Object>;
                int startIdx = 0;

                int pos     = data.Get<int>(startIdx++);
                int nid     = data.Get<int>(startIdx++);
                int cuid    = data.Get<int>(startIdx++);
                int ap      = data.Get<int>(startIdx++);
                int dp      = data.Get<int>(startIdx++);
                int hp      = data.Get<int>(startIdx++);

                App.my.UpdatePartyCard(pos, nid, cuid, ap, dp, hp);
            }
        }

        App.my.InvalidateInfoPanel();
    }

    /// <summary>
    /// 레이드 보스전 대상을 선택하여 전투에 참여합니다.
    /// </summary>
    private void RselectraidBoss(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        Dictionary<string, System.Object> cell = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("cell");
        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");

        // A boss is entered only when select is true and a cell is present. Otherwise the dungeon
        // screen is refreshed and its process check runs again.
        bool select = dic.Get<bool>("select");

        if (select && cell != null)
        {
            if (wallet != null)
            {
                App.my.SetWallet(wallet);
            }
            NextCell_Corop_Battle(cell);

            ScDungeon script = App.sm.PeekComp<ScDungeon>();
            if(script != null)
            {
                script.InitDungeon();
            }
        }
        else
        {
            ScDungeon script = App.sm.PeekComp<ScDungeon>();
            if (script != null)
            {
                script.UpdateDungeon();                
                script.CheckingProcess();
            }
        }
    }
    
    /// <summary>
    /// 던전에 진행중에 보기2장카드 결과를 받습니다.
    /// </summary>
    private void Rresultcell(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        // The full reply is handed to the top ScDungeon, which must be present.
        ScDungeon script = App.sm.PeekComp<ScDungeon>();
        script.Resultcell(dic);
    }
    
    /// <summary>
    /// 던전 전투에서 사망시 일어나는 프로토콜을 처리합니다
    /// </summary>
    private void Rloseaction(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        string act = (string)dic.Get<string>("act");
        // The act string selects the action. An unknown act, like "giveup", does nothing.
        switch( act )
        {
            case "retry":
                {
                    Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
                    App.my.SetWallet(wallet);
                    // The stack is popped back to pnl_dungeon, and the retry work is deferred to
                    // on_load_fn so it runs only once that screen has loaded. The closure keeps
                    // dic and wallet for that later call.
                    ScreenItem screen_item = App.sm.PopUntil("pnl_dungeon");
                    screen_item.on_load_fn = delegate ()
                    {
                        App.sm.PeekComp<ScDungeon>().CardDisable();
                        Dictionary<string, System.Object> cell = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("cell");

                        if (cell != null)
                        {
                            string type = (string)cell.Get<string>("type");
                            if (cell != null)
                            {
                                SetCellData(cell, type, true);
                            }

                            // Any cell type other than "b" refreshes the dungeon and finishes the
                            // explore card; "b" restarts the boss battle with the cell.
                            if (type != "b")
                            {
                                App.my.SetWallet(wallet);
                                ScDungeon script = App.sm.PeekComp<ScDungeon>();
                                script.UpdateDungeon();
                                script.FinishExploreCard();
                            }
                            else
                            {
                                RetryBossBattle(cell);
                            }
                        }
                    };
                }
                break;
            case "giveup":
                    break;
            case "revenge":
                {
                    // The dialog is pushed first so that PeekComp returns the new revenge dialog,
                    // which is then filled with the revenge list.
                    App.mdm.Push("dlg_battle_revenge", 
                                        null,
                                        z_addition       : -40.0f);

                    DlgBattleRevenge script = App.mdm.PeekComp<DlgBattleRevenge>();
                    List<System.Object> revengeList = dic.Get<List<System.Object>>("revengelist");
                    script.AddItem(revengeList);
                }
                break;
        }       
    }

    /// <summary>
    /// 리벤지 전투 enemy 셀템 선택 후 결과 프로토콜
    /// </summary>
    private void RselectRevenge(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        // wallet
        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);

        // cell
        Dictionary<string, System.Object> cell = (Dictionary<string, System.Object>)dic.Get<Dictionary<string, System.Object>>("cell");
        // cell is dereferenced for its type and reward before the null check below, so the reply
        // must include a cell.
        string type = cell.Get<string>("type");

        // step_reward is filled only when a reward dictionary is present; its fields use the short
        // reply keys wp, ec, en and so on.
        Dictionary<string, System.Object> reward = (Dictionary<string, System.Object>)cell.Get<Dictionary<string, System.Object>>("reward");
        StepReward step_reward = new StepReward();
        if (reward != null)
        {
            step_reward.watchpoint = reward.Get<int>("wp");

            step_reward.goods.exp = reward.Get<int>("exp");
            step_reward.goods.fp = reward.Get<int>("fp");
            step_reward.goods.eventcoin = reward.Get<int>("ec");
            step_reward.goods.PP = reward.Get<int>("pp");
            step_reward.goods.coin = reward.Get<int>("coin");

            step_reward.energy = reward.Get<int>("en");

            List<System.Object> card = (List<System.Object>)reward.Get<List<System.Object>>("card");
            if (card != null)
            {
                step_reward.card = App.fn.GetCard(card);
            }
            step_reward.type_string = type;
            step_reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.REVENGE;
            step_reward.brt = App.fn.ConvertStringToBattleType(type);
        }

        if (cell != null)
        {
            NextCell_Revenge(cell);
        }
    }

    /// <summary>
    /// 아레나 본인 정보
    /// </summary>
    private void RarenaMyinfo(Dictionary<string, System.Object> dic)
    {
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            return;
        }

        // myinfo is positional. Indices 4 to 9 hold rank, win streak, total wins, total losses,
        // grade id and score; earlier indices are not read here.
        List<System.Object> myinfo = (List<System.Object>)dic.Get<List<System.Object>>("myinfo");
        int rank = myinfo.Get<int>(4);
        int winningStreak = myinfo.Get<int>(5);
        int winningTotal = myinfo.Get<int>(6);
        int losingTotal = myinfo.Get<int>(7);
        int gradeid = myinfo.Get<int>(8);
        int score = myinfo.Get<int>(9);

        int result_time = dic.Get<int>("resulttime");
        int battleCount = dic.Get<int>("dailycount");

        // Init takes its first argument as a literal 0; the other values come from myinfo, and
        // battle count and result time are set afterwards.
        App.my.arena_info.Init(0, gradeid, score, rank, winningTotal, losingTotal);
        App.my.arena_info.Set_battleCount(battleCount);
        App.my.arena_info.SetResultTime((uint)result_time);

        App.sm.PushCom<ScArenaMain>("pnl_arena_main");
    }

    private void RarenaParticipation(Dictionary<string, System.Object> dic)
    {
        // On failure the arena screen is still released with FreezeOff before returning, so both
        // paths end with FreezeOff on ScArenaMain.
        if (CheckError(dic) != ERROR_CODE.SUCCESS)
        {
            ScArenaMain controller = App.sm.PeekComp<ScArenaMain>();
            controller.FreezeOff();
            return;
        }

        Dictionary<string, System.Object> wallet = dic.Get<Dictionary<string, System.Object>>("wallet");
        App.my.SetWallet(wallet);
        App.my.InvalidateInfoPanel();

        int result_time = dic.Get<int>("resulttime");
        // The result time arrives as int and is stored as uint, so a negative value would wrap to
        // a large unsigned number.
        App.my.arena_info.SetResultTime((uint)result_time);

        ScArenaMain script = App.sm.PeekComp<ScArenaMain>();
        script.FreezeOff();
        // The queue is opened only after FreezeOff on the same ScArenaMain instance.
        script.OpenArenaQueue();
    }
}
