/*
 * Shows the defeat result screen after a dungeon battle: it keeps one middle panel and one bottom
 * button group visible, chosen by the battle type in the current dungeon's step reward, and fills
 * that panel with lost coin, experience and battle figures. Awake binds the normal-group buttons,
 * runs the level-up check and clears dungeon auto-progress. Start then lays out the screen, wires
 * buttons to handlers by method name and fills the experience bar. While a level-up animation and
 * dialog play, the level_up_ani flag makes the exit, retry and assistance handlers return early.
 * The exit handler also branches on battle type, either sending server requests or popping the
 * scene stack back to a named panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-----------------------------------------------
// 나비몬고개에서 패배하였을 경우 나오는 씬  /   응석동굴에서 패배하였을 경우 나오는 씬
//-----------------------------------------------

public class ScBattleResultLose : MonoBehaviour
{
    /// <summary>
    /// Experience bar widgets for the top detail area. They are looked up at the end of Start and
    /// written by update_exp, which also runs again from the level-up animation callback.
    /// </summary>
    UISlider pgb_exp;
    UILabel lbl_until_next_exp;
    UILabel lbl_exp_percent;

    UISprite dspr_card_piece;

    EUIImageButton btn_request_assistance;
    EUIImageButton btn_request_explore_stop;
    EUIImageButton btn_retry;
	EUIImageButton btn_gacha;
    EUIImageButton btn_ok;

    /// <summary>
    /// Set when a level-up animation starts and cleared only when the level-up dialog's out-end
    /// event fires. While it is true, OnExit, OnRetry and OnRequestAssistance do nothing, so the
    /// player cannot leave mid-animation.
    /// </summary>
    bool level_up_ani = false;

    // ▶Awake
    void Awake()
    {
        // Only the normal-group buttons are bound here. In the normal branch of Start, AddEvent is
        // called on these fields with the same paths.
        btn_request_assistance = this.FGetComp<EUIImageButton>("pnl_bottom/grp_button_battle_normal/btn_request_assistance");
        btn_request_explore_stop = this.FGetComp<EUIImageButton>("pnl_bottom/grp_button_battle_normal/btn_request_explore_stop");
        btn_retry = this.FGetComp<EUIImageButton>("pnl_bottom/grp_button_battle_normal/btn_retry");

        // Runs in Awake, so the level-up check and its possible animation start before Start
        // builds the result panels.
        CheckLevelUp();

        if (App.my.dungeon != null)
        {
            // Any automatic dungeon progress is switched off after a loss.
            if(App.my.dungeon.auto_progress != DUNGEON.AutoProgress.NONE)
				App.my.dungeon.auto_progress = DUNGEON.AutoProgress.NONE;
        }
    }

	// ▶Start
    void Start()
    {
        // Every branch below reads the step reward, and its brt battle type picks which layout is
        // shown.
        StepReward sr = App.my.dungeon.step_reward;

        Def.BATTLE_TYPE brt = App.my.dungeon.step_reward.brt;

        // All candidate groups are fetched up front so that each branch can hide every group
        // except its own pair of middle panel and button group.
        GameObject grp_battle_normal = this.GetGobj("pnl_mid/grp_battle_normal");
        GameObject grp_battle_raid = this.GetGobj("pnl_mid/grp_battle_raid");
        GameObject grp_button_battle_normal = this.GetGobj("pnl_bottom/grp_button_battle_normal");
        GameObject grp_button_battle_raid = this.GetGobj("pnl_bottom/grp_button_battle_raid");
        GameObject grp_button_battle_guild = this.GetGobj("pnl_bottom/grp_button_battle_guild");
        GameObject grp_battle_raid_boss = this.GetGobj("pnl_mid/grp_battle_raid_boss");
        GameObject grp_battle_event_raid_boss = this.GetGobj("pnl_mid/grp_battle_event_raid_boss");
        GameObject grp_battle_guild_pvp = this.GetGobj("pnl_mid/grp_battle_guild_pvp");
        GameObject grp_battle_guild_raid = this.GetGobj("pnl_mid/grp_battle_guild_raid");

        // ▶레이드 몬스터 패배 화면
        if (brt == Def.BATTLE_TYPE.RAID)
        {
            int lose_fp = sr.lose_reward.fp;
            int lose_coin = sr.lose_reward.coin;
            int lose_exp = sr.lose_reward.exp;

            // Raid loss: keeps grp_battle_raid and grp_button_battle_raid visible and shows the
            // fixed lose_reward amounts.
            App.hom.Hide(grp_battle_normal, grp_button_battle_normal, grp_button_battle_guild, grp_battle_raid_boss, grp_battle_event_raid_boss, grp_battle_guild_pvp, grp_battle_guild_raid);

            UILabel fp = grp_battle_raid.FGetComp<UILabel>("grp_msg/lbl_fp");
            UILabel lbl_msg = grp_battle_raid.FGetComp<UILabel>("grp_msg/lbl_msg");
            UILabel coin = grp_battle_raid.FGetComp<UILabel>("lbl_coin");
            UILabel exp = grp_battle_raid.FGetComp<UILabel>("lbl_exp");

            fp.SetText(lose_fp);
            lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FLEE_THE_DEMON_IS_TOO_POWERFUL));

            coin.SetText(lose_coin);
            exp.SetText(lose_exp);

            // Both raid buttons are wired to paths under grp_button_battle_raid, not the normal
            // group the field was bound to in Awake.
            btn_request_explore_stop.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "OnExit");
            btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_gacha", "OnGacha");
        }
        // ▶길드 배틀 패배
        else if (brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO)
        {
            // Guardian-side guild battle: it reuses the grp_battle_guild_raid middle panel
            // together with the guild button group.
            App.hom.Hide(grp_button_battle_normal, grp_button_battle_raid, grp_battle_normal, grp_battle_raid, grp_battle_raid_boss, grp_battle_event_raid_boss, grp_battle_guild_pvp);

            UISprite dspr_bg = this.FGetComp<UISprite>("pnl_mid/grp_battle_guild_raid/dspr_bg");
            AppTools.ChangeDungeonBG(dspr_bg, App.my.dungeon.dungeon_id);

            UILabel coin = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_raid/grp_coin/lbl_coin");
            UILabel exp = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_raid/grp_exp/lbl_exp");
            UILabel point = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_raid/grp_point/lbl_point");

            UILabel lbl_msg = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_raid/lbl_msg");

            // Guild battle losses use lose_goods, which also carries the point value c_p, rather
            // than lose_reward.
            coin.SetText(sr.lose_goods.coin);
            exp.SetText(sr.lose_goods.exp);

            point.SetText(sr.lose_goods.c_p);


            // Hit count and total damage are read from the context at the top of the scene stack,
            // under the keys all_hits and total_damage.
            Dictionary<string, object> ctx = App.sm.PeekCTX();
            int all_hits = ctx.Get<int>("all_hits");
            long total_damage = ctx.Get<long>("total_damage");

            string msg = "HIT " + all_hits + "\n" + App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAMAGE) + " " + total_damage;
            lbl_msg.SetText(msg);

            btn_ok.AddEvent(this, "pnl_bottom/grp_button_battle_guild/btn_ok", "OnExit");
        }
        else if (brt == Def.BATTLE_TYPE.GUILD_PVP_MEMBER)
        {
            // Member-side guild battle: it uses grp_battle_guild_pvp, shows coin, experience and
            // points, and has no hit/damage message.
            App.hom.Hide(grp_button_battle_normal, grp_button_battle_raid, grp_battle_normal, grp_battle_raid, grp_battle_raid_boss, grp_battle_event_raid_boss, grp_battle_guild_raid);

            UISprite dspr_bg = this.FGetComp<UISprite>("pnl_mid/grp_battle_guild_pvp/dspr_bg");
            AppTools.ChangeDungeonBG(dspr_bg, App.my.dungeon.dungeon_id);

            UILabel coin = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_pvp/grp_coin/lbl_coin");
            UILabel exp = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_pvp/grp_exp/lbl_exp");
            UILabel point = this.FGetComp<UILabel>("pnl_mid/grp_battle_guild_pvp/grp_point/lbl_point");

            coin.SetText(sr.lose_goods.coin);
            exp.SetText(sr.lose_goods.exp);
            point.SetText(sr.lose_goods.c_p);

            btn_ok.AddEvent(this, "pnl_bottom/grp_button_battle_guild/btn_ok", "OnExit");
        }
        // ▶바위숲, 응석동굴 패배
        else if (brt == Def.BATTLE_TYPE.B_RAID || brt == Def.BATTLE_TYPE.G_BATTLE || brt == Def.BATTLE_TYPE.GUILD_RAID)
        {
            // Boss-raid style losses read several values from the scene context: the card piece
            // id, a completion flag, an event reward card id, the hit count and the total damage.
            Dictionary<string, object> ctx = App.sm.PeekCTX();
            int piece_id = ctx.Get<int>("piece_id");
            int complete_piece = ctx.Get<int>("complete_piece");
            int event_raid_reward = ctx.Get<int>("event_raid_reward");
            int all_hits = ctx.Get<int>("all_hits");
            long total_damage = ctx.Get<long>("total_damage");

            int lost_coin = sr.lose_reward.coin;
            int lost_exp = sr.lose_reward.exp;

            UILabel coin = null;
            UILabel exp = null;
            string obj;

            // The raid state decides between the event boss layout and the regular boss layout.
            // obj holds the chosen group name so the shared coin and experience code below can
            // build paths under it.
            if (App.my.GetRaidTypeByRaidState() == Def.BOSS_RAID_TYPE.EVENT)
            {
                obj = "grp_battle_event_raid_boss";
                App.hom.Hide(grp_button_battle_normal, grp_button_battle_guild, grp_battle_normal, grp_battle_raid, grp_battle_raid_boss, grp_battle_guild_pvp, grp_battle_guild_raid);

                UILabel lbl_damage_num = grp_battle_event_raid_boss.FGetComp<UILabel>("lbl_damage_num");
                UILabel lbl_hit_num = grp_battle_event_raid_boss.FGetComp<UILabel>("lbl_hit_num");
                coin = this.FGetComp<UILabel>("pnl_mid/" + obj + "/grp_coin/lbl_coin");
                exp = this.FGetComp<UILabel>("pnl_mid/" + obj + "/grp_exp/lbl_exp");

                lbl_damage_num.SetText(total_damage);
                lbl_hit_num.SetText(all_hits);

                // A nonzero event_raid_reward is treated as a card id and shown face-up. Zero
                // hides the card instead.
                if (event_raid_reward != 0)
                {
                    GoCard goCard = grp_battle_event_raid_boss.FGetComp<GoCard>("dlg_card_front");
                    Card card = new Card(event_raid_reward);
                    goCard.SetCard(card, Def.SPRITE_SUBSET._card, false);
                }
                else
                {
                    GoCard goCard = grp_battle_event_raid_boss.FGetComp<GoCard>("dlg_card_front");
                    goCard.SetActiveR(false);
                }
            }
            else
            {
                obj = "grp_battle_raid_boss";
                App.hom.Hide(grp_button_battle_guild, grp_button_battle_normal, grp_battle_normal, grp_battle_raid, grp_battle_event_raid_boss, grp_battle_guild_pvp, grp_battle_guild_raid);

                // The piece sprite and its caption start hidden and are shown only when a piece
                // was earned, as checked below.
                dspr_card_piece = this.FGetComp<UISprite>("pnl_mid/grp_battle_raid_boss/dspr_card_piece");
                dspr_card_piece.SetActiveR(false);

                UILabel lbl_raid_puzzle_get = this.GetComp<UILabel>("pnl_mid/grp_battle_raid_boss/@lbl_raid_puzzle_get");
                lbl_raid_puzzle_get.SetActiveR(false);

                UILabel lbl_msg = grp_battle_raid_boss.FGetComp<UILabel>("lbl_msg");
                UILabel lbl_damage_num = grp_battle_raid_boss.FGetComp<UILabel>("lbl_damage_num");
                UILabel lbl_hit_num = grp_battle_raid_boss.FGetComp<UILabel>("lbl_hit_num");
                coin = this.FGetComp<UILabel>("pnl_mid/" + obj + "/grp_coin/lbl_coin");
                exp = this.FGetComp<UILabel>("pnl_mid/" + obj + "/grp_exp/lbl_exp");

                // Guardian test battles get their own end message, and the other boss-raid types
                // share the flee message.
                if(brt == Def.BATTLE_TYPE.G_BATTLE)
                {
                    lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUARDIAN_TEST_BATTLE_END));
                }
                else
                {
                    lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FLEE_THE_DEMON_IS_TOO_POWERFUL));
                }

                lbl_damage_num.SetText(total_damage);
                lbl_hit_num.SetText(all_hits);

                // Sprite name is built from the piece id, e.g. piece_id 12 gives "piece_12" in the
                // ui_raid atlas.
                string s = "piece_" + piece_id.ToString();

                // Guild raids never show a piece, even when piece_id is nonzero.
                if(piece_id != 0 && brt != Def.BATTLE_TYPE.GUILD_RAID)
                {
                    lbl_raid_puzzle_get.SetActiveR(true);
                    dspr_card_piece.SetActiveR(true);
                    AppTools.ChangeUISpriteAtlas(dspr_card_piece, "Dalvera/UI/ui_raid", s);
                }
            }

            // A zero amount hides its whole group instead of showing 0.
            if (lost_coin == 0)
            {
                App.hom.Hide(this.GetGobj("pnl_mid/" + obj + "/grp_coin"));
            }
            else
            {
                coin.SetText(lost_coin);
            }

            if (lost_exp == 0)
            {
                App.hom.Hide(this.GetGobj("pnl_mid/" + obj + "/grp_exp"));
                // When no experience was lost, the top experience detail area is hidden as well.
                App.hom.Hide(this.GetGobj("pnl_mid/grp_detail_info_top"));
            }
            else
            {
                exp.SetText(lost_exp);
            }

            // A complete_piece value of exactly 1 triggers the reward dialog call.
            if (complete_piece == 1)
            {
                App.mdm.Reward(-40);
            }

            btn_request_explore_stop.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "OnExit");
            btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_gacha", "OnGacha");
        }
        // ▶일반축 전투 패배
        else
        {
            // Normal losses show amounts computed by App.fn.GetLost from the battle's goods, not a
            // fixed lose_reward.
            int lost_coin = App.fn.GetLost(sr.goods.coin);
            int lost_exp = App.fn.GetLost(sr.goods.exp);

            App.hom.Hide(grp_battle_raid, grp_button_battle_raid, grp_battle_raid_boss, grp_battle_event_raid_boss, grp_battle_guild_pvp, grp_battle_guild_raid, grp_button_battle_guild);

            UILabel lbl_msg = grp_battle_normal.FGetComp<UILabel>("grp_msg/lbl_msg");
            UILabel coin = grp_battle_normal.FGetComp<UILabel>("lbl_coin");
            UILabel exp = grp_battle_normal.FGetComp<UILabel>("lbl_exp");

            lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BATTLE_LOSE_MSG));
            coin.SetText(lost_coin);
            exp.SetText(lost_exp);

            btn_request_assistance.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_request_assistance", "OnRequestAssistance");
            btn_request_explore_stop.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_request_explore_stop", "OnExit");
            btn_retry.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_retry", "OnRetry");

            // isTwo picks which of two gacha button slots to use, depending on how many other
            // buttons remain visible.
            bool isTwo = true;
            // Boss fights and the Japan and Taiwan country settings hide only the assistance
            // button. The REVENGE check is in an else-if, so a revenge step that is also a boss
            // fight keeps its retry button.
            if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.BOSS || 
                App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || 
                App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
            {
                App.hom.Hide(this.GetGobj("pnl_bottom/grp_button_battle_normal/btn_request_assistance"));
                isTwo = false;
            }
            else if (App.my.dungeon.step_reward.step_type == DUNGEON.DUNGEON_STEP_TYPE.REVENGE)
            {
                App.hom.Hide(btn_request_assistance.gameObject);
                App.hom.Hide(btn_retry.gameObject);
                isTwo = false;
            }

            // AddEvent's return value is stored in btn_gacha, so the field refers to whichever
            // slot was wired.
            if (isTwo)
            {
                App.hom.Hide(this.GetGobj("pnl_bottom/grp_button_battle_normal/btn_gacha_1"));
                btn_gacha = btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_gacha_2", "OnGacha");
            }
            else
            {
                App.hom.Hide(this.GetGobj("pnl_bottom/grp_button_battle_normal/btn_gacha_2"));
                btn_gacha = btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_gacha_1", "OnGacha");
            }

            UISprite dspr_bg = this.FGetComp<UISprite>("pnl_mid/grp_battle_normal/dspr_bg");
            AppTools.ChangeDungeonBG(dspr_bg, App.my.dungeon.dungeon_id);

			// The event coin panel appears only when the event manager reports event coins for
			// this battle result. It shows the current and maximum event coins from the wallet.
			if(App.em.ResultBattleEventCoinGet())
			{
				UIPanel panel_event = this.GetComp<UIPanel>("pnl_mid/grp_battle_normal/grp_event");
				UILabel cos_get_now = this.GetComp<UILabel>("pnl_mid/grp_battle_normal/grp_event/lbl_now");
				UILabel cos_get_sum = this.GetComp<UILabel>("pnl_mid/grp_battle_normal/grp_event/lbl_sum");
				UILabel cos_get = this.GetComp<UILabel>("pnl_mid/grp_battle_normal/grp_event/lbl_add");
				
				panel_event.SetActiveR(true);
				cos_get_now.SetText(App.my.wallet_info.Get_event_coin());
				cos_get_sum.SetText("/" + App.my.wallet_info.Get_event_coin_max());
				
				if(sr.goods.eventcoin != 0)
				{
					// Half the battle's event coins is shown, using integer division, e.g. 30
					// gives 15 and 7 gives 3.
					int event_cost = (int)sr.goods.eventcoin / 2;
					cos_get.SetText(event_cost);
				}
				else
				{
					cos_get.SetActiveR(false);
				}
			}

        }

        // Fetched after the branch work so update_exp can fill the bar for every battle type.
        pgb_exp = this.GetComp<UISlider>("pnl_mid/grp_detail_info_top/pgb_exp");
        lbl_until_next_exp = this.GetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp");
        lbl_exp_percent = this.GetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp_percent");

        update_exp();
    }
    
    /// <summary>
    /// Fills the experience bar from the stored level and experience. The level is first recomputed
    /// from experience, so a pending level-up is reflected.
    /// </summary>
    void update_exp()
    {
        UserInfo ui = App.my.user_info;

        int lvl = ui.Get_lvl();
        int exp = ui.Get_exp();

        lvl = App.fn.GetLevelFromExp(lvl, exp);

        int exp_min = App.fn.GetMinExp(lvl);
        int exp_max = App.fn.GetMaxExp(lvl);

        // Worked example: exp_min 100, exp_max 300, exp 250 gives range 200, gap 150, percent 0.75
        // and next_exp 50, shown as "75%" and " 50".
        int range = exp_max - exp_min;
        int gap = exp - exp_min;
        float percent = (float)gap / (float)range;
        int next_exp = range - gap;

        // At max level, or when no experience remains to the next level, the bar and both labels
        // are zeroed. This branch also keeps a zero range from reaching the displayed values.
        if (lvl < App.my.user_info.Get_MAX_LEVEL() && next_exp > 0)
        {
            pgb_exp.sliderValue = percent;
            // Truncation keeps the percent from rounding up, so 0.999 shows 99% rather than 100%.
            lbl_exp_percent.SetText(string.Format("{0}%", Math.Truncate(percent * 100f)));
            lbl_until_next_exp.SetText(string.Format("{0,3}", next_exp));
        }
        else
        {
            pgb_exp.sliderValue = 0f;
            lbl_exp_percent.SetText(0);
            lbl_until_next_exp.SetText(0);
        }
    }

    // ▶Assistance요청 버튼 체크
    void OnRequestAssistance()
    {
        if (level_up_ani)
            return;

        // Sends the server lose action "revenge".
        App.lp.ReqLoseAction("revenge");
    }


    // ▶끝 버튼 체크
    void OnExit()
    {
        if (level_up_ani)
            return;

        // Guild battles return straight to the dungeon panel without any server request here.
        if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_SUHO ||
            App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_PVP_MEMBER)
        {
            App.sm.PopUntil("pnl_dungeon");
            return;
        }
        // ▶몬스터 레이드 끝이면...
        if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.RAID)
        {
            // When is_ent_raid is false, the dungeon list is requested again. Otherwise the raid
            // boss list is requested, and the flag and the whole dungeon reference are cleared, so
            // App.my.dungeon is null afterwards.
            if (App.my.dungeon.is_ent_raid == false)
                App.lp.ReqDungunList(App.my.dungeon.world_map_id, (int)App.my.dungeon.step_reward.brt);
            else
            {
                App.lp.ReqRaidBossList(true);
                App.my.dungeon.is_ent_raid = false;
                App.my.dungeon = null;
            }
        }
        else if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.B_RAID)
        {
            ExitToRaidMain();
        }
        else if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.GUILD_RAID)
        {
            ExitToCrewRaidMain();
        }
        else if (App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.G_BATTLE)
        {
            // Guardian battles pop back to the guardian panel.
            App.sm.PopUntil("pnl_guild_guardian_devil");
        }

        // ▶만약 그냥 몹이라면...
        else
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.QUESTION_DUNGEON_END), Exit);
    }

    void OnGacha()
    {
        // Unlike the other handlers, this one has no level_up_ani check and opens the confirmation
        // dialog directly.
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MOVE_GACHA), MoveGacha);
    }

    void MoveGacha()
    {
        // Closes the confirmation dialog before checking whether gacha is enabled on the server.
        App.mdm.Pop();

        if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.GACHA) == false)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
            return;
        }

        // The current mileage is copied into mileage_temp just before the gacha panel is pushed.
        App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();

        App.sm.PushCom<ScPnlGacha>("pnl_gacha");
    }

    void ExitToRaidMain()
    {
        // B_RAID exits by requesting global raid info with an argument of 20.
        App.lp.ReqGlobalRaidInfo(20);
    }

    void ExitToCrewRaidMain()
    {
        App.lp.ReqCrewRaidInfo();
    }

    /// <summary>
    /// Confirm callback for leaving a normal dungeon after a loss. It sends a give-up lose action,
    /// exits the dungeon and requests the dungeon list for the current world map and battle type,
    /// then closes the dialog.
    /// </summary>
    void Exit()
    {
        // ▶서버에게 나가는 액션 보내기
        App.lp.ReqLoseAction("giveup");
        App.lp.ReqExitDun();
        App.lp.ReqDungunList(App.my.dungeon.world_map_id, (int)App.my.dungeon.step_reward.brt);
        
        App.mdm.Pop();
    }

    // ▶리트라이
    void OnRetry()
    {
        if (level_up_ani)
            return;

		// Opens the retry dialog on the dialog stack, which then handles the retry.
		App.mdm.PushComp<DlgRetry>("dlg_retry");
    }
    // ▶리퀘스트
    void OnRequest()
    {
    }

    // ▶레블업 체크
    void CheckLevelUp()
    {
        // next_lvl climbs by one for each USER_EXP threshold the current experience meets,
        // stopping at the max level. Example: level 5 with 1000 exp, threshold 800 for level 6 and
        // 1200 for level 7, gives next_lvl 6.
        int lvl = App.my.user_info.Get_lvl();
        int check_lvl = lvl;
        int exp = App.my.user_info.Get_exp();
        int next_lvl = lvl;

        while (check_lvl < App.my.user_info.Get_MAX_LEVEL() && exp >= App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, ++check_lvl))
        {
            next_lvl++;
        }

		// The animation and dialog run only when the dungeon is flagged for level-up. next_lvl is
		// computed either way.
		if(App.my.dungeon.is_levelup)
		{
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV, -1, 1);

            level_up_ani = true;

			GameObject ani_level_up = App.prefab.InstantiatePrefab("Motion/ani_level_up");
			Animan ani = ani_level_up.FGetComp<Animan>();

			// The callback added below runs when the animation finishes and does the actual
			// level-up work.
			ani.PlayAnimation("ani_level_up",false,false);

            ani.AddCallBack(delegate() 
            {
                App.sound.Play(Def.SOUND.se_levelup);

                Vector3 v = ani.transform.localPosition;
                // Moves the animation to z -110 before the level-up dialog is pushed.
                v.z = -110.0f;
                ani.transform.localPosition = v;

                DlgComp dlg_comp = App.mdm.PushTouchScreen("dlg_level_up");
                // The dialog's out-end event is the only place that clears level_up_ani, which
                // re-enables the exit, retry and assistance buttons.
                dlg_comp.AddOutEndEvent(delegate() {
                    level_up_ani = false;
                });

                dlg_comp.AddEvent (gameObject, "CheckClearDungeon");
                
                GoAniLevelUp goani = dlg_comp.gameObject.FGetComp<GoAniLevelUp> ();
                goani.Levelup (lvl, next_lvl);
                
                // The level-up is applied only after the dialog shows the old and new levels.
                // update_exp then redraws the bar, and the dungeon flag is cleared so the level-up
                // is not played twice.
                App.my.ApplyLevelUp (next_lvl);

                update_exp ();
				
				App.my.dungeon.is_levelup = false;
                
            }); // end   Animant callback
        }
    }
}
