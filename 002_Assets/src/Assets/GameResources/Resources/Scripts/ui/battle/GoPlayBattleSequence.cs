/*
 * Replays a prebuilt battle script, m_battle_seq, as on-screen card animation, then hands the
 * outcome to a result screen or a story callback. Update advances at most one script row per
 * frame. It uses ExcuteSequence, or the leaner ExcuteSequenceFast once m_speed equals FAST_SPEED,
 * unless IsProcessingAble reports a pause, loading, an open dialog or the end of the script. Each
 * registered animation or particle adds a number to playing_ani_list, and a SEPARATOR row holds
 * playback until that list empties and Finish runs. Finish, or OnBtnResult when the player jumps
 * straight to results, picks the next screen from the battle type and the win state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoPlayBattleSequence : MonoBehaviour
{
    private const int BOSS_IDX = 3; // 0 부터 시작
    /// <summary>
    /// Slot counts that Awake probes under grp_anc: P_1..P_6 for the player, E_1..E_6 for enemies,
    /// B_1..B_5 for boss slots and M_1..M_2 for support cards. A missing anchor just leaves that
    /// slot without a card, so the lists can be shorter than these maxima.
    /// </summary>
    private const int MAX_NORMAL_BATTLE = 6;
    private const int MAX_BOSS_BATTLE = 5;
    private const int MAX_MERCENARY = 2;
    /// <summary>
    /// These two values are written into m_speed. m_speed picks the interpreter in
    /// ProcessBattleSequence and also becomes the playback speed of every animation state that
    /// AddAnimationEvent touches, so fast clips run at twice the normal rate (6 against 3).
    /// </summary>
    private const float FAST_SPEED = 6f;
    private const float NORMAL_SPEED = 3f;
    /// <summary>
    /// Number of digit sprites, pnl_mid/dspr_num_1..5, that Start looks up. SetHitSprite can
    /// therefore show a hit count of at most five digits, that is up to 99999.
    /// </summary>
    private const int HIT_NUM_COUNT = 5;

    /// <summary>
    /// Stays null when pnl_bottom/btn_result_check is absent, and Start then also skips the layout
    /// change that hides it.
    /// </summary>
    private EUIImageButton btn_result_check;

    /// <summary>
    /// Cleared once OnBtnResult runs, after which SkipBattle and a pending AutoSkip both do
    /// nothing.
    /// </summary>
    private bool is_enable_skip = true;

    /// <summary>
    /// Public setup fields, expected to be set by whoever creates this component before Start.
    /// Awake also overwrites m_battle_type from the scene context whenever it finds an E_ anchor.
    /// </summary>
    public Def.BATTLE_MODE m_battle_mode;
    public Def.BATTLE_TYPE m_battle_type;
    public int m_dungeon_id;
    /// <summary>
    /// Read only in Finish for REQUEST mode: a value of 1 makes a lost battle call ReturnRequest
    /// just like a win, instead of playing dial_out and failing the request.
    /// </summary>
    public int m_continue_in_failure;

    /// <summary>
    /// Cut-in objects created on demand by the PLAY_BONUS_CUT_SCENE and PLAY_BOSS_WEAK_CUT_SCENE
    /// rows and destroyed when a BATTLE_START row is reached.
    /// </summary>
    private GoAniPartyBonus go_ani_party_bonus;
    private GoAniBossWeak go_ani_boss_weak;

    /// <summary>
    /// Script table read by Get&lt;T&gt;(row, column). Column 0 of each row is the opcode and the
    /// later columns are its operands. It must be assigned before the first Update, because
    /// IsProcessingAble calls Count() on it.
    /// </summary>
    public BattleSequence m_battle_seq;

    /// <summary>
    /// Index of the next script row. Both interpreters add exactly one at the end of each call,
    /// whatever the opcode did.
    /// </summary>
    private int line_num;

    /// <summary>
    /// Set by SEPARATOR and the two cut-scene rows and cleared only in Finish; while it is true, no
    /// row is processed.
    /// </summary>
    private bool is_paused;

    // Animation 관리
    private int ani_seq;
    /// <summary>
    /// Sequence numbers of animations and particles registered through AddAnimationEventReceiver
    /// and not yet removed through DelPlayingAni. While it is non-empty, SEPARATOR pauses and
    /// Finish returns early.
    /// </summary>
    private List<int> playing_ani_list;
    /// <summary>
    /// Receivers whose receiver field points at this object. OnBtnResult and the end-of-battle path
    /// in Finish set each one to null, so later animation events are not routed back here.
    /// </summary>
    private List<AnimationEventReceiver> ani_event_list;
    /// <summary>
    /// Objects queued by DelObject. Update destroys them only after the current row is processed,
    /// then clears the list.
    /// </summary>
    private List<GameObject> del_obj_list;
    /// <summary>
    /// Both flags are set by a BATTLE_END row. Finish starts routing to results only once
    /// is_battle_end is true, and uses is_player_win to choose the screen.
    /// </summary>
    private bool is_player_win;
    private bool is_battle_end;
    /// <summary>
    /// Every card and skill-icon sprite touched by CREATE_CARD is recorded here, null entries
    /// included, so OnDestroy can unlink its atlas.
    /// </summary>
    private List<UISprite> card_spr_list = new List<UISprite>();
    private List<UISprite> skill_spr_list = new List<UISprite>();

    // CardObject 관리
    private List<GoBattleCard> player_cards = new List<GoBattleCard>();
    private List<GoBattleCard> enemy_cards = new List<GoBattleCard>();
    /// <summary>
    /// Indexed by boss slot minus one, so B_1 is index 0 and B_3, the boss prefab slot, is index 2.
    /// An entry stays null when its anchor is missing.
    /// </summary>
    private GoBattleCard[] boss_cards = new GoBattleCard[MAX_BOSS_BATTLE];
    private List<GoBattleCard> support_cards = new List<GoBattleCard>();
    /// <summary>
    /// Scratch reference reassigned by each CREATE_CARD row. boss_image keeps the boss sprite for
    /// BOSS_RAID_PART_DESTORY to repaint.
    /// </summary>
    private UISprite card_image;
    private UISprite boss_image;

    /// <summary>
    /// Season damage shown when Start ran, read back from the label text. Each BOSS_RAID_DAMAGE row
    /// displays this value plus the row's damage, so repeated rows do not accumulate on top of each
    /// other.
    /// </summary>
    private long ori_s_dmg;
    /// <summary>
    /// Leader-skill id of the boss card, set by CREATE_CARD in the normal interpreter and used by
    /// BOSS_RAID_START_ANI to paint the intro sprites.
    /// </summary>
    private int boss_id;

    // skip and fast
    private float m_speed = NORMAL_SPEED;
    /// <summary>
    /// 0 before any card exists, 1 after a CREATE_CARD row, and 2 after the first SEPARATOR that
    /// follows in the normal interpreter; the fast interpreter never moves it to 2. SkipBattle
    /// needs at least 2.
    /// </summary>
    public int m_battle_state;
    /// <summary>
    /// Blocking sprite with a BoxCollider created by CreateModal. Finish removes it once no
    /// registered animation is left.
    /// </summary>
    private GameObject m_spr_modal;
    /// <summary>
    /// btn_quickly and spr_quickly_down sit in the same spot: Start hides the sprite, and
    /// OnFastClick hides the button and shows the sprite.
    /// </summary>
    private GameObject btn_quickly;
    private GameObject spr_quickly_down;

    /// <summary>
    /// Digit sprites for the hit counter, with index 0 holding the ones digit; see SetHitSprite.
    /// </summary>
    private UISprite[] hit_dspr = new UISprite[5];
    private UISprite spr_boss_berserker;
    /// <summary>
    /// Starts from the scene context value "hit" in Start and goes up by one on each HIT row.
    /// </summary>
    private int hit;

    // 시즌 딜
    private UILabel lbl_seasondmg_num;

    /// <summary>
    /// Looked up only when Start decides to hide it.
    /// </summary>
    private GameObject grp_season_damage;

    // 시즌 딜(연전의 경우 라운드별 총 합)
    private UILabel lbl_raid_info_damage_num;

    // 대미지 증가율
    private UILabel lbl_raid_damage_rate_num;

    // story에서 battle을 호출한 경우
    private bool has_story_callback;
    /// <summary>
    /// Set together by RegisterRequestEventHandler. When has_story_callback is true, Finish sends
    /// the outcome to callback_obj instead of opening result screens, and is_callbacked limits that
    /// to one message.
    /// </summary>
    private GameObject callback_obj;
    private string callback_func_str;
    private bool is_callbacked;

    public GoPlayBattleSequence()
    {
    }

    /// <summary>
    /// Only m_speed changes here. Animation states that are already running keep the speed they
    /// were given, while later rows use the fast interpreter and the new speed.
    /// </summary>
    private void FastBattle()
    {
        m_speed = FAST_SPEED;
    }

    /// <summary>
    /// Switching back also returns ProcessBattleSequence to the full interpreter for the rows that
    /// follow.
    /// </summary>
    private void NormalBattle()
    {
        m_speed = NORMAL_SPEED;
    }

    /// <summary>
    /// Turns every option of the first enemy card in the live battle logic into a string and opens
    /// the weakness dialog. The flag is true only for G_BATTLE and GUILD_PVP_SUHO. An open dialog
    /// raises App.mdm.Count, so IsProcessingAble halts playback while it is shown.
    /// </summary>
    private void ViewWeak()
    {

        List<string> values = App.my.dungeon.battle_logic.EnemyCards[0].all_options
            .ConvertAll(o => o.ToString());

        App.mdm.WeakDlg(values, IsGBattle() || IsGuildPvpSuhoBattle());

    }

    /// <summary>
    /// Skips the normal presentation: it switches to fast speed and snaps every living card back to
    /// its local origin, so a card caught mid step-forward or step-back returns to its resting
    /// place.
    /// </summary>
    private void SkipBattle()
    {
        if (!is_enable_skip)
        {
            return;
        }

        // Skipping stays blocked until a SEPARATOR has followed card creation in the normal
        // interpreter (m_battle_state 2).
        if (m_battle_state < 2)
        {
            return;
        }

        // Setting m_speed directly has the same effect as FastBattle, but the fast button sprites
        // are left as they are.
        m_speed = FAST_SPEED;

        // The local origin under each anchor, which CREATE_CARD also uses for enemy and boss
        // cards.
        Vector3 freq = Vector3.zero;

        foreach (GoBattleCard go_battle_card in player_cards)
        {
            if (go_battle_card.CurHP > 0)
            {
                go_battle_card.transform.localPosition = freq;
            }
        }

        foreach (GoBattleCard go_battle_card in enemy_cards)
        {
            if (go_battle_card.CurHP > 0)
            {
                go_battle_card.transform.localPosition = freq;
            }
        }

        // boss_cards is a fixed array, so slots whose anchor was missing are null and must be
        // skipped; cards with 0 HP keep their position.
        foreach (GoBattleCard go_battle_card in boss_cards)
        {
            if (null != go_battle_card && go_battle_card.CurHP > 0)
            {
                go_battle_card.transform.localPosition = freq;
            }
        }

        foreach (GoBattleCard go_battle_card in support_cards)
        {
            if (go_battle_card.CurHP > 0)
            {
                go_battle_card.transform.localPosition = freq;
            }
        }
    }

    //-----------------------------------------------------------

    void Awake()
    {
        // Builds a GoBattleCard on each slot found under grp_anc and hides it at a starting
        // offset. Awake also creates the per-battle lists, so it must run before any Update, which
        // Unity guarantees.
        Transform anc = transform.Find("grp_anc");

        // One loop covers player and enemy slots 1..6 together; a missing P_ or E_ anchor is
        // skipped without shifting the indexes of the later slots.
        for (int i = 1; i <= MAX_NORMAL_BATTLE; i++)
        {
            Transform p = anc.Find("P_" + i);
            if (p != null)
            {
                GameObject p_card = p.Find("grp_card_battle_normal").gameObject;
                player_cards.Add(p_card.AddComponent<GoBattleCard>());
                // Player cards start 560 units below their anchor. CREATE_CARD plays show_card on
                // them, while enemy and boss cards are instead moved straight to the local origin.
                p_card.transform.localPosition += new Vector3(0, -560, 0);
                p_card.SetActiveR(false);
            }

            Transform e = anc.Find("E_" + i);
            if (e != null)
            {
                GameObject e_card = e.Find("grp_card_battle_normal").gameObject;
                enemy_cards.Add(e_card.AddComponent<GoBattleCard>());
                // Enemy cards start 440 units above their anchor, until CREATE_CARD resets them to
                // the local origin.
                e_card.transform.localPosition += new Vector3(0, 440, 0);
                e_card.SetActiveR(false);

                // Runs once per enemy anchor found, each time with the same context value. With no
                // E_ anchor at all, the externally set m_battle_type stands.
                m_battle_type = (Def.BATTLE_TYPE)App.sm.PeekCTX()["battle_type"];
            }
        }

        for (int i = 1; i <= MAX_BOSS_BATTLE; i++)
        {
            Transform b = anc.Find("B_" + i);
            if (b != null)
            {
                GameObject b_card;
                // Slot B_3 (i == 3) uses the grp_card_battle_boss child, matching IsBoss, while
                // the other boss slots reuse the normal card layout.
                if (i == 3)
                {
                    b_card = b.Find("grp_card_battle_boss").gameObject;
                }
                else
                {
                    b_card = b.Find("grp_card_battle_normal").gameObject;
                }

                // The index is i minus one, so B_1..B_5 land at 0..4, the same mapping GetBossIdx
                // uses.
                boss_cards[i - 1] = b_card.AddComponent<GoBattleCard>();
                b_card.transform.localPosition += new Vector3(0, -560, 0);
                b_card.SetActiveR(false);
            }
        }

        for (int i = 1; i <= MAX_MERCENARY; i++)
        {
            Transform m = anc.Find("M_" + i);
            if (m != null)
            {
                GameObject m_card = m.Find("grp_card_battle_normal").gameObject;
                support_cards.Add(m_card.AddComponent<GoBattleCard>());
                // Support cards start 1300 units below their anchor and, like player cards, enter
                // through the show_card animation.
                m_card.transform.localPosition += new Vector3(0, -1300, 0);
                m_card.SetActiveR(false);
            }
        }

        // Playback starts at row 0, unpaused, with sequence numbering from 0.
        line_num = 0;
        is_paused = false;
        ani_seq = 0;
        playing_ani_list = new List<int>();
        ani_event_list = new List<AnimationEventReceiver>();
        del_obj_list = new List<GameObject>();
    }

    


    /// <summary>
    /// Waits the given time, which WaitForSeconds measures in scaled game time, then jumps to
    /// results unless OnBtnResult already ran and cleared is_enable_skip.
    /// </summary>
    private IEnumerator AutoSkip(float time)
    {
        yield return new WaitForSeconds(time);

        if (is_enable_skip)
        {
            OnBtnResult();
        }
    }


    // Use this for initialization
    void Start()
    {
        // Wires the bottom buttons and, for raid-like battle types, the hit counter, damage labels
        // and weakness button. The fields it reads are set before Start by the creator or in
        // Awake.
        if (this.GetGobj("pnl_bottom/btn_result_check") != null)
        {
            btn_result_check = Extensions.AddEvent(btn_result_check, this, "pnl_bottom/btn_result_check", "OnBtnResult");
        }

        btn_quickly = this.GetGobj("pnl_bottom/btn_quickly");
        spr_quickly_down = this.GetGobj("pnl_bottom/spr_quickly_down");

        if (btn_result_check != null)
        {
            // REQUEST mode, arena replays and PvP hide the result button and move both
            // fast-forward visuals to (220, -5), the same position for both.
            if (m_battle_mode == Def.BATTLE_MODE.REQUEST ||
                m_battle_type == Def.BATTLE_TYPE.ArenaReplay || m_battle_type == Def.BATTLE_TYPE.PVP) 
            {
                btn_result_check.SetActiveR(false);

                spr_quickly_down.transform.localPosition = new Vector3(220, -5, 0);
                btn_quickly.transform.localPosition = new Vector3(220, -5, 0);
            }
        }

        // Raid-like types here are B_RAID, G_BATTLE, GUILD_PVP_SUHO and GUILD_RAID. Plain RAID
        // only gets the berserker sprite in the else branch, so the raid labels stay null for it.
        if (IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())    
        {
            //pnl_mid/dspr_num_ (1~5)
            for (int i = 0; i < HIT_NUM_COUNT; ++i)
            {
                hit_dspr[i] = this.FGetComp<UISprite>("pnl_mid/dspr_num_" + (i + 1));
                hit_dspr[i].SetActiveR(false);
            }
            // Every digit sprite was hidden just above, so SetHitSprite shows only the digits of
            // the starting value.
            hit = (int)App.sm.PeekCTX()["hit"];

            SetHitSprite(hit);

            //pnl_mid/spr_berserker
            spr_boss_berserker = this.FGetComp<UISprite>("pnl_mid/spr_berserker");
            spr_boss_berserker.SetActiveR(false);

            //pnl_mid/grp_season_damage/lbl_raid_info_seasondamage_num
            lbl_seasondmg_num = this.GetComp<UILabel>("pnl_mid/grp_season_damage/lbl_raid_info_seasondamage_num");
            // The season total comes from raid_info and is parsed back from the label into
            // ori_s_dmg, so the stored base equals what the label shows.
            lbl_seasondmg_num.SetText(App.my.raid_info.Get_season_dmg());

            lbl_raid_damage_rate_num = this.GetComp<UILabel>("pnl_mid/lbl_raid_damage_rate_num");
            // Placeholder that stays until a BOSS_RAID_DAMAGE row arrives while the last recorded
            // damage is above 0.
            lbl_raid_damage_rate_num.SetText("- -%");

            ori_s_dmg = long.Parse(lbl_seasondmg_num.text);

            //pnl_mid/lbl_raid_info_damage_num
            lbl_raid_info_damage_num = this.GetComp<UILabel>("pnl_mid/lbl_raid_info_damage_num");
            lbl_raid_info_damage_num.SetText(0);

            // Of the four raid-like types, only B_RAID keeps the season damage group visible, and
            // only when the raid state is not EVENT.
            if (App.my.GetRaidTypeByRaidState() == Def.BOSS_RAID_TYPE.EVENT || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())
            {
                grp_season_damage = this.GetGobj("pnl_mid/grp_season_damage");
                App.hom.Hide(grp_season_damage);
            }

            // The damage-rate caption and value are hidden for G_BATTLE and GUILD_PVP_SUHO, though
            // BOSS_RAID_DAMAGE still writes to the hidden label.
            if (IsGBattle() || IsGuildPvpSuhoBattle())
            {
                GameObject btn_damage_rate = this.GetGobj("pnl_mid/@lbl_raid_damage_rate");
                btn_damage_rate.SetActiveR(false);
                lbl_raid_damage_rate_num.SetActiveR(false);    
            }

            // The weakness button sends ViewWeak on click, so it is wired only for the raid-like
            // types handled in this branch.
            UIButtonMessage weak_btn_message = this.FGetComp<UIButtonMessage>("pnl_bottom/btn_weaksee");
            weak_btn_message.trigger = UIButtonMessage.Trigger.OnClick;
            Extensions.AddEvent(weak_btn_message, gameObject, "ViewWeak");
        }
        else if (IsRaidBattle())
        {
            // 레이드: 무표정, 빡침표정 Express...
            spr_boss_berserker = this.FGetComp<UISprite>("pnl_mid/spr_berserker");
            spr_boss_berserker.SetActiveR(false);
        }


        // The pressed sprite starts hidden; OnFastClick swaps it in for the button.
        App.hom.Hide(spr_quickly_down);

        // The fast and skip buttons send OnFastClick and SkipBattle to this object by name, so
        // renaming those methods would break them.
        UIButtonMessage fast_btn_message = btn_quickly.AddComponent<UIButtonMessage>();
        fast_btn_message.trigger = UIButtonMessage.Trigger.OnClick;
        Extensions.AddEvent(fast_btn_message, this.gameObject, "OnFastClick");

        // 퀵배틀 넣어달라 요청옴.
        UIButtonMessage skip_btn_message = this.FGetComp<UIButtonMessage>("pnl_bottom/btn_skip");
        skip_btn_message.trigger = UIButtonMessage.Trigger.OnClick;
        Extensions.AddEvent(skip_btn_message, this.gameObject, "SkipBattle");
    }

    /// <summary>
    /// Jumps straight to the result screens without waiting for the script. It first blocks further
    /// skips and detaches every receiver so that no later animation event reaches Finish.
    /// </summary>
    private void OnBtnResult()
    {
        is_enable_skip = false;

        foreach (AnimationEventReceiver re in ani_event_list)
        {
            re.receiver = null;
        }

        // The outcome comes from the scene context value is_win here, while Finish uses the
        // script's winner. The branches below follow Finish's layout but differ in a few context
        // keys, so a change to one should be checked against the other.
        bool win = (bool)App.sm.PeekCTX()["is_win"];

        if (win)
        {
            App.sound.StopBgm();
            if (IsRaidBattle())
            {
                    Dictionary<string, object> ctx = new Dictionary<string, object>(); ;
                    ctx.Add("battle_type", m_battle_type); //제휴레이드
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
            }
            else if (IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())
            {
                // Raid results copy hit count, total damage and piece or reward values from the
                // scene context into the context of the next screen.
                int all_hits = Extensions.Get<int>(App.sm.PeekCTX(), "all_hits");
                long total_damage = Extensions.Get<long>(App.sm.PeekCTX(), "total_damage");
                int piece_id = Extensions.Get<int>(App.sm.PeekCTX(), "piece_id");
                int complete_piece = Extensions.Get<int>(App.sm.PeekCTX(), "complete_piece");
                int event_raid_reward = Extensions.Get<int>(App.sm.PeekCTX(), "event_raid_reward");


                Dictionary<string, object> ctx = new Dictionary<string, object>();
                ctx.Add("total_damage", total_damage);
                ctx.Add("all_hits", all_hits);
                ctx.Add("battle_type", m_battle_type);
                ctx.Add("piece_id", piece_id);
                ctx.Add("event_raid_reward", event_raid_reward);
                ctx.Add("complete_piece", complete_piece);
                ctx.Add("StepReward", App.my.dungeon.step_reward);

                App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
            }
            else if (IsDPvp())
            {
                Dictionary<string, object> ctx = new Dictionary<string, object>();
                ctx.Add("card", App.my.dungeon.step_reward.card);
                ctx.Add("StepReward", App.my.dungeon.step_reward);
                ctx.Add("battle_mode", m_battle_mode);
                ctx.Add("dungeon_id", m_dungeon_id);
                App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
            }
            else if (IsGuildPvpMember())
            {
                Dictionary<string, object> ctx = new Dictionary<string, object>();
                ctx.Add("StepReward", App.my.dungeon.step_reward);
                ctx.Add("battle_mode", m_battle_mode);
                ctx.Add("dungeon_id", m_dungeon_id);
                App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
            }
            else
            {
                // A unique-rarity reward card first plays the card movie. The get-card screen is
                // pushed only from the movie's completion delegate, so nothing is pushed here
                // right away.
                if (App.my.dungeon.step_reward.card.rarity == Def.RARITY.unique)
                {
                    App.movie.PlayExternal(Def.MOVIE.normal_card_get, delegate(){
                        Dictionary<string, object> get_ctx = new Dictionary<string, object>();
                        get_ctx.Add("card", App.my.dungeon.step_reward.card);
                        get_ctx.Add("battle_type", App.my.dungeon.step_reward.brt);
                        get_ctx.Add("StepReward", App.my.dungeon.step_reward);
                        get_ctx.Add("battle_mode", m_battle_mode);
                        get_ctx.Add("dungeon_id", m_dungeon_id);
                        App.sm.Push("pnl_result_getcard", get_ctx);
                    }, true);
                }
                else
                {
                    Dictionary<string, object> ctx = new Dictionary<string, object>();
                    ctx.Add("card", App.my.dungeon.step_reward.card);
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    ctx.Add("battle_mode", m_battle_mode);
                    ctx.Add("dungeon_id", m_dungeon_id);
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                }
            }
        }
        else
        {
            // Lost raid-like battles carry the same damage values onward to the lose panel; other
            // losses pass only the step reward, battle type and dungeon id.
            if (IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())
            {
                int all_hits = Extensions.Get<int>(App.sm.PeekCTX(), "all_hits");
                long total_damage = Extensions.Get<long>(App.sm.PeekCTX(), "total_damage");
                int piece_id = Extensions.Get<int>(App.sm.PeekCTX(), "piece_id");
                int complete_piece = Extensions.Get<int>(App.sm.PeekCTX(), "complete_piece");
                int event_raid_reward = Extensions.Get<int>(App.sm.PeekCTX(), "event_raid_reward");

                Dictionary<string, object> ctx = new Dictionary<string, object>();
                ctx.Add("total_damage", total_damage);
                ctx.Add("all_hits", all_hits);
                ctx.Add("battle_type", m_battle_type);
                ctx.Add("piece_id", piece_id);
                ctx.Add("event_raid_reward", event_raid_reward);
                ctx.Add("complete_piece", complete_piece);
                ctx.Add("StepReward", App.my.dungeon.step_reward);


                App.sm.Push("pnl_battle_result_lose", ctx);
            }
            else
            {
                Dictionary<string, object> ctx = new Dictionary<string, object>();
                ctx.Add("StepReward", App.my.dungeon.step_reward);
                ctx.Add("battle_type", m_battle_type);
                ctx.Add("dungeon_id", m_dungeon_id);
                App.sm.Push("pnl_battle_result_lose", ctx);
            }
        }
    }

    /// <summary>
    /// Writes the decimal digits of hit_val into hit_dspr from the right: for 123, h is "123", so
    /// index 2 gets "1", index 1 gets "2" and index 0 gets "3". Sprites beyond the current length
    /// are never hidden here; because hit only grows from its starting value, the digit count never
    /// shrinks.
    /// </summary>
    private void SetHitSprite(int hit_val)
    {
        // 히트 숫자는 5칸까지 있음
        string h = hit_val.ToString();
        // i walks the string from its first character while j walks the sprites down from h.Length
        // - 1, so the most significant digit lands in the highest-index sprite used.
        for (int i = 0, j = h.Length - 1; i < h.Length; ++i, --j)
        {
            hit_dspr[j].SetActiveR(true);
            hit_dspr[j].spriteName = "white_number_" + h[i];
            hit_dspr[j].transform.localScale = new Vector3(1, 1, 1);

            // After the scale is reset to 1, MakePixelPerfect sizes the sprite to the native size
            // of its new digit image.
            hit_dspr[j].MakePixelPerfect();
        }
    }

    /// <summary>
    /// One-way switch: the button is hidden, so the player cannot return to normal speed from the
    /// UI.
    /// </summary>
    private void OnFastClick()
    {
        App.hom.Hide(btn_quickly);
        App.hom.Show(spr_quickly_down);

        FastBattle();
    }

    // Update is called once per frame
    void Update()
    {
        // At most one script row is processed per frame, so playback speed also depends on frame
        // rate as well as on the pauses.
        ProcessBattleSequence();

        // Queued objects are destroyed after the row is processed, so a row can still reach an
        // object that was queued earlier in the same frame.
        foreach (GameObject go in del_obj_list)
        {
            Destroy(go);
        }
        del_obj_list.Clear();
    }

    private void ProcessBattleSequence()
    {
        if (!IsProcessingAble())
        {
            return;
        }

        // m_speed is only ever given one of the two constants, so the exact float comparison is
        // reliable.
        if (m_speed == FAST_SPEED)
        {
            ExcuteSequenceFast();
        }
        else
        {
            ExcuteSequence();
        }
    }

    /// <summary>
    /// Null for battle types whose Start branch did not look up the berserker sprite; the row then
    /// does nothing.
    /// </summary>
    private void BossBerserkerOn()
    {
        if (spr_boss_berserker != null)
        {
            spr_boss_berserker.SetActiveR(true);
        }
    }

    /// <summary>
    /// Playback halts while the app is paused, a loading screen is up, a SEPARATOR or cut scene has
    /// paused, or any dialog is open. It also stops once line_num passes the last row.
    /// </summary>
    private bool IsProcessingAble()
    {
        if (App.android.IsPaused)
        {
            return false;
        }

        if (App.loading.IsOn)
        {
            return false;
        }

        // Any open dialog counts, including the weakness dialog opened from ViewWeak, so viewing
        // it freezes the battle.
        if (is_paused || App.mdm.Count != 0)
        {
            return false;
        }

        // After the last row, Update keeps running but only flushes del_obj_list.
        if (line_num >= m_battle_seq.Count())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removing an unknown sequence number is a no-op. Once the list empties, the next Finish call
    /// can unpause.
    /// </summary>
    public void DelPlayingAni(int seq)
    {
        playing_ani_list.Remove(seq);
    }

    /// <summary>
    /// Destruction is deferred to the end of the next Update rather than done at once.
    /// </summary>
    public void DelObject(GameObject obj)
    {
        del_obj_list.Add(obj);
    }

    public void DelAniEvent(AnimationEventReceiver re)
    {
        ani_event_list.Remove(re);
    }

    /// <summary>
    /// Plays a clip on go's Animation, loading it from Resources/Animations/&lt;name&gt; the first
    /// time that component lacks it. Unless finish_fn is empty, AddAnimationEvent adds a finish
    /// event and registers go as playing before the clip starts.
    /// </summary>
    private void AddAnimation(GameObject go, string ani_clip_name, string finish_fn = "Finish")
    {
        Animation ani = go.FGetComp<Animation>();

        // An already-attached clip is reused, so each clip name is loaded at most once per
        // Animation component.
        if (ani.GetClip(ani_clip_name) == null)
        {
            AnimationClip clip = Resources.Load("Animations/" + ani_clip_name) as AnimationClip;
            ani.AddClip(clip, ani_clip_name);
        }

        if (finish_fn != string.Empty)
        {
            AddAnimationEvent(go, finish_fn, ani_clip_name);
        }

        ani.Play(ani_clip_name);
    }

    /// <summary>
    /// Adds an event that fires near the end of an animation and registers go as a playing
    /// animation. DontRequireReceiver keeps it from being an error when no script on the object has
    /// function_name.
    /// </summary>
    private void AddAnimationEvent(GameObject go, string function_name = null, string ani_clip_name = null)
    {
        Animation[] anis = go.GetComponentsInChildren<Animation>();
        int ani_count = anis.Count();
        float length = 0.0f;

        AnimationEvent ae = new AnimationEvent();
        ae.messageOptions = SendMessageOptions.DontRequireReceiver;
        ae.functionName = function_name;
        ae.time = 0;

        if (ani_clip_name != null)
        {
            // With a clip name, the event sits at 99.99% of that clip on the first Animation in
            // go's hierarchy: a 2 s clip gets its event at 1.9998 s. Only that clip's state gets
            // the current speed.
            ae.time = (float)(anis[0][ani_clip_name].clip.length * 0.9999f);
            anis[0][ani_clip_name].clip.AddEvent(ae);
            anis[0][ani_clip_name].speed = m_speed;

        }
        else
        {
            // Without a clip name, every state on every Animation under go gets the current speed
            // while the longest clip length is recorded.
            for (int i = 0; i < ani_count; i++)
            {
                foreach (AnimationState state in anis[i])
                {
                    state.speed = m_speed;       
                    
                    if (length < state.clip.length)
                    {
                        length = state.clip.length;
                    }
                }
            }

            // The event is added to the default clip of the first Animation at 99.99% of the
            // longest length. With child clips of 1.2 s and 2.0 s, it goes at 1.9998 s, so it
            // fires after the shorter clips are done.
            ae.time = (float)(length * 0.9999f);
            anis[0].clip.AddEvent(ae);
        }

        // Registration runs on both paths, so every caller of this method adds one entry to
        // playing_ani_list.
        AddAnimationEventReceiver(go);
    }

    /// <summary>
    /// Points the receiver on go at this object and gives it a new sequence number, which is added
    /// to playing_ani_list. Until DelPlayingAni removes that number, SEPARATOR waits and Finish
    /// does not unpause.
    /// </summary>
    private void AddAnimationEventReceiver(GameObject go)
    {
        AnimationEventReceiver re = go.FGetComp<AnimationEventReceiver>();
        re.receiver = this.gameObject;
        // ani_seq only increases, so each registration gets a unique number for the whole battle.
        re.seq = ani_seq++;

        ani_event_list.Add(re);
        playing_ani_list.Add(re.seq);
    }

    /// <summary>
    /// The four slot predicates rely on CardPos listing each group as a contiguous run: P_1..P_6,
    /// E_1..E_6, B_1..B_5 and M_1..M_2.
    /// </summary>
    private bool IsPlayerCard(BattleSequence.CardPos cp)
    {
        return (BattleSequence.CardPos.P_1 <= cp) && (cp <= BattleSequence.CardPos.P_6);
    }

    private bool IsEnemyCard(BattleSequence.CardPos cp)
    {
        return (BattleSequence.CardPos.E_1 <= cp) && (cp <= BattleSequence.CardPos.E_6);
    }

    private bool IsBossCard(BattleSequence.CardPos cp)
    {
        return (BattleSequence.CardPos.B_1 <= cp) && (cp <= BattleSequence.CardPos.B_5);
    }

    private bool IsSupportCard(BattleSequence.CardPos cp)
    {
        return (BattleSequence.CardPos.M_1 <= cp) && (cp <= BattleSequence.CardPos.M_2);
    }

    /// <summary>
    /// The raw enum value is used directly, so P_1 must be the first CardPos value, 0; the other
    /// groups subtract their first member, so E_3 gives 2.
    /// </summary>
    private int GetPlayerIdx(BattleSequence.CardPos cp)
    {
        return (int)cp;
    }

    private int GetEnemyIdx(BattleSequence.CardPos cp)
    {
        return (int)cp - (int)BattleSequence.CardPos.E_1;
    }

    private int GetBossIdx(BattleSequence.CardPos cp)
    {
        return (int)cp - (int)BattleSequence.CardPos.B_1;
    }

    private int GetSupportIdx(BattleSequence.CardPos cp)
    {
        return (int)cp - (int)BattleSequence.CardPos.M_1;
    }

    /// <summary>
    /// Only the upper bound is checked: a slot whose anchor was missing at the end of the list
    /// yields null. Callers that use the result directly, such as SetAnimation and the SET_CARD
    /// rows, need the card to exist.
    /// </summary>
    private GoBattleCard GetPlayerCard(BattleSequence.CardPos cp)
    {
        int idx = GetPlayerIdx(cp);
        if (idx >= player_cards.Count)
        {
            return null;
        }
        return player_cards[idx];
    }

    private GoBattleCard GetEnemyCard(BattleSequence.CardPos cp)
    {
        int idx = GetEnemyIdx(cp);
        if (idx >= enemy_cards.Count)
        {
            return null;
        }
        return enemy_cards[idx];
    }

    /// <summary>
    /// Besides the length check, boss_cards can hold null for a missing anchor, so null may come
    /// back for an index in range too.
    /// </summary>
    private GoBattleCard GetBossCard(BattleSequence.CardPos cp)
    {
        int idx = GetBossIdx(cp);
        if (idx >= boss_cards.Count())
        {
            return null;
        }
        return boss_cards[idx];
    }

    private GoBattleCard GetSupportCard(BattleSequence.CardPos cp)
    {
        int idx = GetSupportIdx(cp);
        if (idx >= support_cards.Count)
        {
            return null;
        }
        return support_cards[idx];
    }

    /// <summary>
    /// CreateDamage uses this to skip empty slots, which lets the zone rows loop over every
    /// position in a group.
    /// </summary>
    private bool IsCardExist(BattleSequence.CardPos cp)
    {
        if (GetGoBattleCard(cp) == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only B_3 is the boss slot, the one Awake built from grp_card_battle_boss.
    /// </summary>
    private bool IsBoss(BattleSequence.CardPos cp)
    {
        return (cp == BattleSequence.CardPos.B_3);
    }

    /// <summary>
    /// One predicate per battle type, all comparing m_battle_type, which Awake may have replaced
    /// from the scene context.
    /// </summary>
    private bool IsRaidBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.RAID);
    }

    private bool IsBossRaidBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.B_RAID);
    }

    private bool IsCrewRaidBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.GUILD_RAID);
    }

    private bool IsPvp()
    {
        return (m_battle_type == Def.BATTLE_TYPE.PVP);
    }

    private bool IsDPvp()
    {
        return (m_battle_type == Def.BATTLE_TYPE.DPVP);
    }

    private bool IsGBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.G_BATTLE);
    }

    private bool IsGuildPvpSuhoBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.GUILD_PVP_SUHO);
    }

    private bool IsGuildPvpMember()
    {
        return (m_battle_type == Def.BATTLE_TYPE.GUILD_PVP_MEMBER);
    }

    private bool IsArenaReplay()
    {
        return (m_battle_type == Def.BATTLE_TYPE.ArenaReplay);
    }

    /// <summary>
    /// Any position that is not a player, enemy or boss slot falls through to the support lookup.
    /// </summary>
    private GoBattleCard GetGoBattleCard(BattleSequence.CardPos cp)
    {
        if (IsPlayerCard(cp))
        {
            return GetPlayerCard(cp);
        }
        else if (IsEnemyCard(cp))
        {
            return GetEnemyCard(cp);
        }
        else if (IsBossCard(cp))
        {
            return GetBossCard(cp);
        }
        else
        {
            return GetSupportCard(cp);
        }
    }

    /// <summary>
    /// The normal end-of-battle path reads the winner recorded in the script; OnBtnResult reads the
    /// scene context instead.
    /// </summary>
    private bool IsWin()
    {
        return (m_battle_seq.winner == BATTLE_WINNER.PLAYER);
    }

    /// <summary>
    /// Player and support cards use the first clip name and enemy and boss cards use the second, so
    /// moves like up_card/up_card_opp can point toward the opposing side.
    /// </summary>
    private void SetAnimation(BattleSequence.CardPos cp, string player_ani_clip_name, string enemy_ani_clip_name)
    {
        GameObject go = GetGoBattleCard(cp).gameObject;
        string ani_clip_name = IsPlayerCard(cp) || IsSupportCard(cp) ? player_ani_clip_name : enemy_ani_clip_name;

        AddAnimation(go, ani_clip_name);
    }

    /// <summary>
    /// Effects parented this way move with the card; the caller's local offsets are relative to the
    /// card object.
    /// </summary>
    private void AddChild(BattleSequence.CardPos cp, GameObject go)
    {
        GameObject parent = GetGoBattleCard(cp).gameObject;
        parent.AddChild(go);
    }

    /// <summary>
    /// Covers the screen with spr_modal and a BoxCollider of the same size. The boss-raid variant
    /// sits 1134 units lower. Finish destroys it once no registered animation remains.
    /// </summary>
    private void CreateModal(bool is_boss_raid = false)
    {
        m_spr_modal = App.prefab.InstantiatePrefab("Etc/spr_modal");

        // The prefab's scale is captured before AddChild and restored after it, so the original
        // scale survives reparenting and also sets the collider size.
        Vector3 local_scale = m_spr_modal.transform.localScale;
        Extensions.AddChild(this.gameObject, m_spr_modal);
        if (is_boss_raid)
        {
            m_spr_modal.transform.localPosition = new Vector3(0, -1134, -15);
        }
        else
        {
            m_spr_modal.transform.localPosition = new Vector3(0, 0, -15);
        }

        m_spr_modal.transform.localScale = local_scale;

        BoxCollider bc = m_spr_modal.AddComponent<BoxCollider>();
        bc.center = new Vector3(0, 0, 0);
        bc.size = local_scale;
    }

    /// <summary>
    /// Shows the hit animation on an existing card. These objects are not registered, so a
    /// SEPARATOR does not wait for them.
    /// </summary>
    private void CreateDamage(BattleSequence.CardPos cp)
    {
        if (!IsCardExist(cp))
        {
            return;
        }
        if (IsBoss(cp))
        {
            // 레이드 일 경우 보스 체력바 옆에 데미지 시간이 다름으로 지워 달라고 함.
            if (IsRaidBattle() || IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())
            {
                return;
            }
			
            // The boss slot uses its own damage prefab; both prefabs start the card_death
            // animation through Animan.
            GameObject go = App.prefab.InstantiatePrefab("Motion/ani_card_damage_boss");
            Animan ani = go.FGetComp<Animan>();
            ani.PlayAnimation("card_death", true);
            AddChild(cp, go);
        }
        else
        {
            GameObject go = App.prefab.InstantiatePrefab("Motion/ani_card_damage");
            Animan ani = go.FGetComp<Animan>();
            ani.PlayAnimation("card_death", true);
            AddChild(cp, go);
        }
    }

    /// <summary>
    /// Gives every animation state under go the current m_speed, like the clip-name-free path of
    /// AddAnimationEvent but without adding any event.
    /// </summary>
    private void setChildrenAnimationSpeed(GameObject go)
    {
        Animation[] anis = go.GetComponentsInChildren<Animation>();
        int ani_count = anis.Count();

        for (int i = 0; i < ani_count; i++)
        {
            foreach (AnimationState state in anis[i])
            {
                state.speed = m_speed;
            }
        }
    }

    /// <summary>
    /// Full interpreter: it reads the opcode in column 0 of the current row, runs the matching
    /// visual and state change, then always moves on one row. A row that pauses still counts as
    /// done, so playback resumes at the row after it.
    /// </summary>
    private void ExcuteSequence()
    {
        BattleSequence.opcode op = m_battle_seq.Get<BattleSequence.opcode>(line_num, 0);

        switch (op)
        {
            // Column 1 is this round's damage. The rate is truncated to a whole percent of the
            // last recorded damage: damage 1500 against 1000 shows "150 %". These labels exist
            // only after Start's raid-like branch.
            case BattleSequence.opcode.BOSS_RAID_DAMAGE:
                {
                    long damage = m_battle_seq.Get<long>(line_num, 1);
                    long sd = ori_s_dmg + damage;

                    if (App.my.raid_info.Get_last_dmg() > 0)
                    {
                        int rate = (int)((float)damage / App.my.raid_info.Get_last_dmg() * 100);
                        lbl_raid_damage_rate_num.SetText(rate + " %");
                    }

                    lbl_raid_info_damage_num.SetText(damage);
                    lbl_seasondmg_num.SetText(sd);


                    break;
                }
            // The counter goes up before display, so a hit of 9 becomes 10 and lights two digits.
            case BattleSequence.opcode.HIT:
                    SetHitSprite(++hit);
                break;

            // Boss intro: three sprites of the prefab switch to an alpha-clip shader and show
            // boss_id's character image, which a CREATE_CARD row for the boss slot must have set
            // earlier.
            case BattleSequence.opcode.BOSS_RAID_START_ANI:
                {
                    GameObject ani = App.prefab.InstantiatePrefab("Motion/ani_raid_boss_battle");

                    UISprite boss_spr01 = ani.FGetComp<UISprite>("ani_boss/spr_boss_1");
                    UISprite boss_spr02 = ani.FGetComp<UISprite>("ani_boss/spr_boss_2");
                    UISprite boss_spr03 = ani.FGetComp<UISprite>("ani_boss/spr_boss_3");

                    boss_spr01.material.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
                    boss_spr02.material.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
                    boss_spr03.material.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");

                    AppTools.ChangeCardSpriteAtlas(boss_spr01, boss_id, Def.SPRITE_SUBSET._character_image, true);
                    AppTools.ChangeCardSpriteAtlas(boss_spr02, boss_id, Def.SPRITE_SUBSET._character_image, true);
                    AppTools.ChangeCardSpriteAtlas(boss_spr03, boss_id, Def.SPRITE_SUBSET._character_image, true);

                    // The intro is registered as playing and the lowered boss-raid modal blocks
                    // input until Finish clears it.
                    AddAnimationEvent(ani, "FinishDestroy");
                    CreateModal(true);

                    break;
                }
            case BattleSequence.opcode.BOSS_RAID_BERSERKER:
                {
                    BossBerserkerOn();

                    break;
                }
            // Column 1 is passed as the character image id, so boss_image shows a new image; it is
            // skipped when no boss card set boss_image.
            case BattleSequence.opcode.BOSS_RAID_PART_DESTORY:
                {
                    int idx = m_battle_seq.Get<int>(line_num, 1);

                    GameObject ani = App.prefab.InstantiatePrefab("Motion/ani_raid_boss_demolition");
                    AddAnimationEvent(ani, "FinishDestroy");

                    if (boss_image != null)
                    {
                        AppTools.ChangeCardSpriteAtlas(boss_image, idx, Def.SPRITE_SUBSET._character_image);
                    }

                    break;
                }


            ////////////////////////////////////
            case BattleSequence.opcode.SEPARATOR:
                // The first SEPARATOR after cards are created enables SkipBattle by raising the
                // state to 2.
                if (m_battle_state == 1)
                {
                    m_battle_state = 2;
                }
                // Pauses only while registered animations are still running; with none left, the
                // next row runs on the following frame.
                is_paused = playing_ani_list.Count > 0;
                break;

            ////////////////////////////////////
            case BattleSequence.opcode.UPDATE_CARD_INFO:
                {
                    // Column 2 replaces the Card data held by the GoBattleCard at the position in
                    // column 1.
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    GoBattleCard card = GetGoBattleCard(cp);
                    card.card  = m_battle_seq.Get<Card>(line_num, 2);
                }
                break;

            // Columns: 1 position, 2 leader-skill id used for images, 3-8 current and max AP, DP
            // and HP, 9-11 the three skill icon ids. Setting m_battle_state to 1 here lets the
            // next SEPARATOR enable skipping.
            case BattleSequence.opcode.CREATE_CARD:
                {
                    m_battle_state = 1;
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    int card_leaderskill_id = m_battle_seq.Get<int>(line_num, 2);
                    float cur_ap = m_battle_seq.Get<float>(line_num, 3);
                    float max_ap = m_battle_seq.Get<float>(line_num, 4);
                    float cur_dp = m_battle_seq.Get<float>(line_num, 5);
                    float max_dp = m_battle_seq.Get<float>(line_num, 6);
                    float cur_hp = m_battle_seq.Get<float>(line_num, 7);
                    float max_hp = m_battle_seq.Get<float>(line_num, 8);
                    int s_id_1 = m_battle_seq.Get<int>(line_num, 9);
                    int s_id_2 = m_battle_seq.Get<int>(line_num, 10);
                    int s_id_3 = m_battle_seq.Get<int>(line_num, 11);


                    GoBattleCard card = GetGoBattleCard(cp);

                    // For raid-like types, including plain RAID, boss slots draw on the spr_boss
                    // sprite; everything else uses dspr_card_battle. A missing sprite leaves
                    // card_image null and the atlas calls are skipped.
                    if ((IsRaidBattle() || IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle()) )
                    {
                        if (IsBossCard(cp)) //보스레이드 빼고는 쓰레기 데이터 탄다
                        { 
                            card_image = card.GetComp<UISprite>("spr_boss");
                        }
                        else
                        {
                            card_image = card.GetComp<UISprite>("dspr_card_battle");
                        }
                    }
                    else
                    {
                        card_image = card.GetComp<UISprite>("dspr_card_battle");
                    }

                    UISprite skill_image_01 = card.GetComp<UISprite>("dspr_icon_skill_1");
                    UISprite skill_image_02 = card.GetComp<UISprite>("dspr_icon_skill_2");
                    UISprite skill_image_03 = card.GetComp<UISprite>("dspr_icon_skill_3");

                    // Plain RAID bosses take their atlas and sprite names from the RAID_BOSS_DATA
                    // table, keyed by the leader-skill id.
                    if (IsRaidBattle() && IsBossCard(cp))
                    {
                        if (card_image != null)
                        {
                            string atlas_name = App.db.Get<string>(DATA_DB.DT.RAID_BOSS_DATA, DATA_DB.RAID_BOSS_DATA.atlas_name, card_leaderskill_id);
                            string sprite_name = App.db.Get<string>(DATA_DB.DT.RAID_BOSS_DATA, DATA_DB.RAID_BOSS_DATA.sprite_name, card_leaderskill_id);

                            AppTools.ChangeUISpriteAtlas(card_image, atlas_name, sprite_name);
                        }
                    }
                    else if ((IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle()) && IsBossCard(cp))
                    {
                        // For the other raid-like types, the boss id and sprite are kept for later
                        // intro and part-destroy rows.
                        boss_id = card_leaderskill_id;
                        boss_image = card_image;

                        if (boss_image != null)
                        {
                            AppTools.ChangeCardSpriteAtlas(boss_image, card_leaderskill_id, Def.SPRITE_SUBSET._character_image);
                        }
                    }
                    else
                    {
                        // Every non-boss card, and the boss of non-raid types, shows its battle
                        // image through the WithoutUnlinker variant.
                        if (card_image != null)
                        {
                            AppTools.ChangeCardSpriteAtlasWithoutUnlinker(card_image, card_leaderskill_id, Def.SPRITE_SUBSET._battle_image);
                        }
                    }

                    // Recorded even when null; OnDestroy skips null entries when unlinking.
                    card_spr_list.Add(card_image);

                    if (skill_image_01 != null)
                    {
                        AppTools.ChangeSkillIconAtlas(skill_image_01, s_id_1);
                    }
                    if (skill_image_02 != null)
                    {
                        AppTools.ChangeSkillIconAtlas(skill_image_02, s_id_2);
                    }
                    if (skill_image_03 != null)
                    {
                        AppTools.ChangeSkillIconAtlas(skill_image_03, s_id_3);
                    }

                    // All three icon slots are recorded whether or not they exist, for the same
                    // unlink pass.
                    skill_spr_list.Add(skill_image_01);
                    skill_spr_list.Add(skill_image_02);
                    skill_spr_list.Add(skill_image_03);

                    card.SetActiveR(true);

                    // Player and support cards slide in through show_card, which is registered and
                    // holds the next SEPARATOR. Enemy and boss cards appear at once at their local
                    // origin.
                    if (IsPlayerCard(cp) || IsSupportCard(cp))
                    {
                        AddAnimation(card.gameObject, "show_card");
                    }
                    else if (IsEnemyCard(cp))
                    {
                        card.transform.localPosition = Vector3.zero;
                        card.SetEnemyCard(m_battle_type == Def.BATTLE_TYPE.RARE);
                    }
                    else if (IsBossCard(cp))
                    {
                        card.transform.localPosition = Vector3.zero;
                    }

                    // The maxima are written first and the current values last.
                    card.MaxAP = max_ap;
                    card.MaxDP = max_dp;
                    card.MaxHP = max_hp;
                   
                    card.CurAP = cur_ap; 
                    card.CurDP = cur_dp;
                    card.CurHP = cur_hp;


                    // A card created with 0 HP gets a death overlay right away, except in B_RAID,
                    // G_BATTLE, GUILD_PVP_SUHO and GUILD_RAID. Plain RAID still gets one.
                    if (cur_hp == 0 && (!IsBossRaidBattle() && !IsGBattle() && !IsGuildPvpSuhoBattle() && !IsCrewRaidBattle()) )
                    {
                        string path = IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";
                        GameObject go = App.prefab.InstantiatePrefab(path);

                        Animation ani = go.GetComponent<Animation>();

                        // fix for setactive, load later, die soon
                        if (ani != null)
                        {
                            ani.Stop();
                            Destroy(ani);
                        }

                        // m_death is kept so a later Revive effect can destroy the overlay.
                        card.m_death = go;
                        AddChild(cp, go);
                    }
                }
                break;

            // Step-forward clips are registered through AddAnimation with the default Finish
            // event, so the next SEPARATOR waits for them.
            case BattleSequence.opcode.STEP_FORWARD_CARD:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                    SetAnimation(cp, "up_card", "up_card_opp");
                }
                break;

            // Column 2 names the particle: skill 1203 loads "Particle_fx/1203_skill_effect". No
            // animation event is added; only a receiver is registered, so the particle counts as
            // playing until its sequence number is removed.
            case BattleSequence.opcode.PLAY_SKILL_ON_CARD:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    int skill_id = m_battle_seq.Get<int>(line_num, 2);
                    string path = "Particle_fx/" + skill_id + "_skill_effect";
                    GameObject go = App.fn.ParticleInstance(path);

                    AddAnimationEventReceiver(go);
                    AddChild(cp, go);
                    go.transform.localPosition += new Vector3(0, 0, -10);

                    // The skill also shows the hit animation on the target card.
                    CreateDamage(cp);
                }
                break;

            // Column 2 is an Effect. Values below Invoke are generic option effects, Invoke up to
            // burf are special presentations, and burf and above are particles or death.
            case BattleSequence.opcode.PLAY_EFFECT_ON_CARD:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    BattleSequence.Effect effect = m_battle_seq.Get<BattleSequence.Effect>(line_num, 2);

                    if (effect != BattleSequence.Effect.None)
                    {
                        // The enum value picks the prefab: an effect whose value is 7 loads
                        // "Motion/7_option_effect".
                        if (effect < BattleSequence.Effect.Invoke)
                        {
                            string path = "Motion/" + (int)effect + "_option_effect";
                            GameObject go = App.prefab.InstantiatePrefab(path);

                            AddAnimationEvent(go, "FinishDestroy");
                            AddChild(cp, go);

                            // Revive also removes the death overlay stored by CREATE_CARD or a
                            // Death effect.
                            if (effect == BattleSequence.Effect.Revive)
                            {
                                GoBattleCard card = GetGoBattleCard(cp);
                                Destroy(card.m_death);
                                card.m_death = null;
                            }
                        }
                        else if (effect < BattleSequence.Effect.burf)
                        {
                            // Of these special effects, only Invoke and the two shakes register a
                            // playing animation; PartyBonus is parented without registration.
                            switch (effect)
                            {
                                case BattleSequence.Effect.Invoke:
                                    {
                                        GameObject go = App.prefab.InstantiatePrefab("Motion/ani_invoke_card");
                                        GameObject copy = null;

                                        AddAnimationEvent(go, "FinishDestroy");

                                        // Invoke clones the whole card object and places the copy
                                        // inside the invoke animation, which is itself parented
                                        // under the card.
                                        copy = (GameObject)Instantiate(GetGoBattleCard(cp).gameObject);

                                        AddChild(cp, go);
                                        go.AddChild(copy);
                                    }
                                    break;

                                // Attack shake uses the same clip for both sides; reaction shake
                                // moves player cards up and enemy cards down.
                                case BattleSequence.Effect.Shake_by_attack:
                                    SetAnimation(cp, "ShakeAnimation", "ShakeAnimation");
                                    break;

                                case BattleSequence.Effect.Shake_by_reaction:
                                    SetAnimation(cp, "ShakeAnimation_up", "ShakeAnimation_down");
                                    break;

                                // The bonus particle is spawned at the card's world position and
                                // then reparented to the card, so it is not registered and
                                // SEPARATOR does not wait for it.
                                case BattleSequence.Effect.PartyBonus:
                                    {
                                        string path = "Particle_fx/PartyBonus";
                                        GoBattleCard card = GetGoBattleCard(cp);
                                        Vector3 position = card.transform.position;
                                        GameObject go = App.fn.ParticleInstance(path, position);

                                        go.transform.parent = card.transform;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // These particles are registered and moved 10 units along z from the
                            // card, and attacked variants also show the hit animation.
                            switch (effect)
                            {
                                case BattleSequence.Effect.burf:
                                    {
                                        string path = "Particle_fx/burf";
                                        GameObject go = App.fn.ParticleInstance(path);

                                        AddAnimationEventReceiver(go);
                                        AddChild(cp, go);
                                        go.transform.localPosition += new Vector3(0, 0, -10);
                                    }
                                    break;

                                case BattleSequence.Effect.Attacked:
                                    {
                                        string path = "Particle_fx/normal_damage_effect";
                                        GameObject go = App.fn.ParticleInstance(path);

                                        AddAnimationEventReceiver(go);
                                        AddChild(cp, go);
                                        go.transform.localPosition += new Vector3(0, 0, -10);

                                        CreateDamage(cp);
                                    }
                                    break;

                                case BattleSequence.Effect.Cri_Attacked:
                                    {
                                        string path = "Particle_fx/cri_damage_effect";
                                        GameObject go = App.fn.ParticleInstance(path);

                                        AddAnimationEventReceiver(go);
                                        AddChild(cp, go);
                                        go.transform.localPosition += new Vector3(0, 0, -10);

                                        CreateDamage(cp);
                                    }
                                    break;

                                // The boss-slot death is skipped for RAID, B_RAID, GUILD_PVP_SUHO
                                // and GUILD_RAID; unlike the fast interpreter, G_BATTLE is not in
                                // this list.
                                case BattleSequence.Effect.Death:
                                    {
                                        if (IsBoss(cp) && (IsRaidBattle() || IsBossRaidBattle() || IsGuildPvpSuhoBattle()  || IsCrewRaidBattle()))
                                        {
                                            break;
                                        }
                                        string path = IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";
                                        GameObject go = App.prefab.InstantiatePrefab(path);

                                        // The death animation fires Finish, zeroes the card's HP
                                        // so SkipBattle leaves it in place, and is stored as
                                        // m_death for a possible Revive.
                                        AddAnimationEvent(go, "Finish");

                                        GoBattleCard card = GetGoBattleCard(cp);
                                        card.CurHP = 0;
                                        card.m_death = go;

                                        AddChild(cp, go);
                                    }
                                    break;
                            }
                        }

                    }
                }
                break;

            // Zone skill: the particle is parented to this object and registered, then placed by
            // world position, not local position, for the zone in column 1.
            case BattleSequence.opcode.PLAY_SKILL_ON_ZONE:
                {
                    BattleSequence.ZonePos zp = m_battle_seq.Get<BattleSequence.ZonePos>(line_num, 1);
                    int skill_id = m_battle_seq.Get<int>(line_num, 2);
                    string path = "Particle_fx/" + skill_id + "_skill_effect";
                    GameObject particle = App.fn.ParticleInstance(path);

                    particle.transform.parent = transform;
                    AddAnimationEventReceiver(particle);

                    Vector3 pos = Vector3.zero;
                    // Enemy zone y 450, whole field y 55, player zone y -290, all at z -15; any
                    // other zone value leaves the particle at the world origin.
                    switch (zp)
                    {
                        case BattleSequence.ZonePos.EnemyZone:
                            pos = new Vector3(0, 450, -15);
                            break;

                        case BattleSequence.ZonePos.WholeZone:
                            pos = new Vector3(0, 55, -15);
                            break;

                        case BattleSequence.ZonePos.PlayerZone:
                            pos = new Vector3(0, -290, -15);
                            break;

                        default:
                            break;
                    }

                    particle.transform.position = pos;

                    // Every slot of the affected side or sides gets the hit animation; empty slots
                    // are skipped inside CreateDamage.
                    switch (zp)
                    {
                        case BattleSequence.ZonePos.PlayerZone:
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.P_1; cp <= BattleSequence.CardPos.P_6; cp++)
                            {
                                CreateDamage(cp);
                            }
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.M_1; cp <= BattleSequence.CardPos.M_2; cp++)
                            {
                                CreateDamage(cp);
                            }
                            break;

                        case BattleSequence.ZonePos.EnemyZone:
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.E_1; cp <= BattleSequence.CardPos.E_6; cp++)
                            {
                                CreateDamage(cp);
                            }
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.B_1; cp <= BattleSequence.CardPos.B_5; cp++)
                            {
                                CreateDamage(cp);
                            }
                            break;

                        case BattleSequence.ZonePos.WholeZone:
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.P_1; cp <= BattleSequence.CardPos.P_6; cp++)
                            {
                                CreateDamage(cp);
                            }
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.M_1; cp <= BattleSequence.CardPos.M_2; cp++)
                            {
                                CreateDamage(cp);
                            }
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.E_1; cp <= BattleSequence.CardPos.E_6; cp++)
                            {
                                CreateDamage(cp);
                            }
                            for (BattleSequence.CardPos cp = BattleSequence.CardPos.B_1; cp <= BattleSequence.CardPos.B_5; cp++)
                            {
                                CreateDamage(cp);
                            }
                            break;
                    }
                }
                break;

            // Step-back clips are registered the same way as step-forward ones.
            case BattleSequence.opcode.STEP_BACKWARD_CARD:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                    SetAnimation(cp, "down_card", "down_card_opp");
                }
                break;

            // Shows a floating number and applies the change. The label prefab's own text is
            // hidden and FENVIVIADamageText draws the value, truncated toward zero, so -35.7 shows
            // -35 while DeltaAP receives -35.7.
            case BattleSequence.opcode.SET_CARD_AP:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    float delta_val = m_battle_seq.Get<float>(line_num, 2);

                    GameObject go = App.prefab.InstantiatePrefab("Motion/ani_damage_label");

                    AddAnimationEvent(go, "FinishDestroy");

                    UILabel lbl_ap = go.transform.FindChild("lbl_damage").GetComponent<UILabel>();
                    lbl_ap.SetActiveR(false);

                    FENVIVIADamageText ap = new FENVIVIADamageText();
                    ap.Create(ref go, "ap", (int)delta_val);

                    AddChild(cp, go);

                    GoBattleCard card = GetGoBattleCard(cp);
                    card.DeltaAP(delta_val);
                }
                break;

            // Same as the AP row, with a "dp" label and DeltaDP.
            case BattleSequence.opcode.SET_CARD_DP:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    float delta_val = m_battle_seq.Get<float>(line_num, 2);

                    GameObject go = App.prefab.InstantiatePrefab("Motion/ani_damage_label");

                    AddAnimationEvent(go, "FinishDestroy");

                    UILabel lbl_dp = go.transform.FindChild("lbl_damage").GetComponent<UILabel>();
                    lbl_dp.SetActiveR(false);

                    FENVIVIADamageText dp = new FENVIVIADamageText();
                    dp.Create(ref go, "dp", (int)delta_val);

                    AddChild(cp, go);

                    GoBattleCard card = GetGoBattleCard(cp);
                    card.DeltaDP(delta_val);
                }
                break;

            // Same as the AP row, with an "hp" label and DeltaHP.
            case BattleSequence.opcode.SET_CARD_HP:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    float delta_val = m_battle_seq.Get<float>(line_num, 2);

                    GameObject go = App.prefab.InstantiatePrefab("Motion/ani_damage_label");

                    AddAnimationEvent(go, "FinishDestroy");

                    UILabel lbl_hp = go.transform.FindChild("lbl_damage").GetComponent<UILabel>();
                    lbl_hp.SetActiveR(false);

                    FENVIVIADamageText hp = new FENVIVIADamageText();
                    hp.Create(ref go, "hp", (int)delta_val);

                    AddChild(cp, go);

                    GoBattleCard card = GetGoBattleCard(cp);
                    card.DeltaHP(delta_val);
                }
                break;

            // Column 1 is not read; column 2 is the caster's leader-skill id for the cut-in card
            // and column 3 the skill id.
            case BattleSequence.opcode.PLAY_SKILL_CUT_SCENE:
                {
                    int card_leaderskill = m_battle_seq.Get<int>(line_num, 2);
                    int skill_id = m_battle_seq.Get<int>(line_num, 3);
                    string path = "Motion/ani_battle_cutin";


                    GameObject go = App.prefab.InstantiatePrefab(path);
                    go.transform.parent = this.gameObject.transform;

                    GoAniBattleCutIn cutin = go.FGetComp<GoAniBattleCutIn>();
                    cutin.UpdateCard(card_leaderskill);

                    AddAnimationEvent(go, "FinishDestroy");

                    path = "Motion/ani_battle_skill_name";
                    go = App.prefab.InstantiatePrefab(path);
                    go.transform.parent = this.gameObject.transform;
                    AddAnimationEvent(go, "FinishDestroy");

                    // The skill-name sprite comes from an atlas named in the CARD_SKILL table and
                    // the sprite "effect_name_image_<skill id>"; skill 1203 uses
                    // "effect_name_image_1203".
                    UISprite spr = go.transform.FindChild("dspr_skill_name").GetComponent<UISprite>();

                    if (spr != null)
                    {
                        string card_leaderskill_atlasname = App.db.Get<string>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.atlas_name, skill_id);
                        string card_leaderskill_img = "Gstar/skill/" + card_leaderskill_atlasname;
                        string card_leaderskill_spritename = "effect_name_image_" + skill_id;

                        AppTools.ChangeUISpriteAtlas(spr, card_leaderskill_img, card_leaderskill_spritename);
                    }

                    // Cut-in, skill name and cut-in modal are all registered, so the next
                    // SEPARATOR waits for all three.
                    GameObject modal= App.prefab.InstantiatePrefab("Motion/ani_cutin_modal");
                    modal.transform.parent = this.gameObject.transform;
                    AddAnimationEvent(modal, "FinishDestroy");
                }
                break;

            // Boss weakness cut-in, built from the party-bonus prefab. It is created only when
            // column 2 is true and none exists; Play runs whenever an object exists and registers
            // Finish as its callback.
            case BattleSequence.opcode.PLAY_BOSS_WEAK_CUT_SCENE:
                {
                    List<string> enemies_all_options = m_battle_seq.Get<List<string>>(line_num, 1); // 모든 속성에 대한 데이터(장판포함)
                    bool is_effect_active = m_battle_seq.Get<bool>(line_num, 2);

                    if (is_effect_active && go_ani_boss_weak == null)
                    {
                        go_ani_boss_weak = App.prefab.InstantiatePrefab("Motion/ani_battle_party_bonus").FGetComp<GoAniBossWeak>();
                        go_ani_boss_weak.transform.parent = this.transform;
                    }

                    if (go_ani_boss_weak != null)
                    {
                        go_ani_boss_weak.Play(enemies_all_options, is_effect_active);
                        go_ani_boss_weak.AddEvent(Finish);
                    }

                    // Playback pauses whether or not a cut-in played, until a Finish call finds no
                    // registered animation left.
                    is_paused = true;
                    break;
                }

            // Column 1 holds option strings, 2 the party flag, 3 a new-bonus flag and 5 the
            // dominant element name; column 4 is not read.
            case BattleSequence.opcode.PLAY_BONUS_CUT_SCENE:
                {
                    List<string> options = m_battle_seq.Get<List<string>>(line_num, 1);
                    bool is_party = m_battle_seq.Get<bool>(line_num, 2);
                    bool is_new = m_battle_seq.Get<bool>(line_num, 3);
                    string max_element_name = m_battle_seq.Get<string>(line_num, 5);
                        
                    if (is_party)
                    {
                        // A new party bonus replaces any existing cut-in; a non-party row only
                        // replays an existing one and plays nothing if none exists yet.
                        if (go_ani_party_bonus == null || is_new)
                        {
                            if (is_new && go_ani_party_bonus != null)
                            {
                                Destroy(go_ani_party_bonus.gameObject);
                            }

                            go_ani_party_bonus = App.prefab.InstantiatePrefab("Motion/ani_battle_party_bonus").FGetComp<GoAniPartyBonus>();
                            go_ani_party_bonus.transform.parent = this.transform;
                        }
                    }

                    if (go_ani_party_bonus != null)
                    {
                        go_ani_party_bonus.Play(options, is_party, is_new, max_element_name);
                        go_ani_party_bonus.AddEvent(Finish);
                    }

                    // As with the weakness cut-in, playback waits for Finish.
                    is_paused = true;
                    break;
                }

            // Column 1 is stored as an int and cast to Def.SOUND.
            case BattleSequence.opcode.PLAY_SOUND:
                {
                    Def.SOUND snd = (Def.SOUND)m_battle_seq.Get<int>(line_num, 1);
                    App.sound.Play(snd);
                }
                break;

            // Start banner: two registered animations parented here, any earlier cut-in objects
            // destroyed, and a modal until Finish runs.
            case BattleSequence.opcode.BATTLE_START:
                {
                    Animation battle_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_battle");
                    Animation start_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_start");

                    battle_ani.transform.parent = this.gameObject.transform;
                    start_ani.transform.parent = this.gameObject.transform;

                    AddAnimationEvent(battle_ani.gameObject, "FinishDestroy");
                    AddAnimationEvent(start_ani.gameObject, "FinishDestroy");

                    // Destroyed cut-in objects compare equal to null under Unity's overloaded
                    // equality, so later rows treat them as absent and create new ones.
                    if (go_ani_party_bonus != null)
                    {
                        Destroy(go_ani_party_bonus.gameObject);
                    }

                    if (go_ani_boss_weak != null)
                    {
                        Destroy(go_ani_boss_weak.gameObject);
                    }

                    CreateModal();

                    // When the dungeon is on auto progress, results open 1.5 s later through
                    // AutoSkip unless skipping was already disabled.
                    if (App.my.dungeon != null && App.my.dungeon.auto_progress != Def.AUTO_PROGRESS.none)
                    {
                        StartCoroutine(AutoSkip(1.5f));
                    }
                }
                break;

            // Plays the win or lose banner with a modal and sets is_battle_end, so the Finish call
            // that sees no remaining animation routes to the result screens.
            case BattleSequence.opcode.BATTLE_END:
                {
                    is_player_win = IsWin();

                    if (is_player_win)
                    {
                        Animation win_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_win");

                        AddAnimationEvent(win_ani.gameObject, "FinishDestroy");
                        this.gameObject.AddChild(win_ani.gameObject);
                        CreateModal();
                    }
                    else
                    {
                        Animation lose_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_lose");

                        AddAnimationEvent(lose_ani.gameObject, "FinishDestroy");
                        this.gameObject.AddChild(lose_ani.gameObject);
                        CreateModal();
                    }
                    is_battle_end = true;
                }
                break;
        }

        // Increment after every opcode, known or not, so an unhandled row is simply passed over.
        ++line_num;
    }

    /// <summary>
    /// Fast interpreter, used once m_speed is FAST_SPEED. It handles only a subset of opcodes;
    /// step-forward, skill effects, zone skills, cut scenes, sound, part destruction and every
    /// effect except Death are passed over with no visual.
    /// </summary>
    private void ExcuteSequenceFast()
    {
        BattleSequence.opcode op = m_battle_seq.Get<BattleSequence.opcode>(line_num, 0);

        switch (op)
        {
            case BattleSequence.opcode.BOSS_RAID_BERSERKER:
                {
                    BossBerserkerOn();

                    break;
                }

            case BattleSequence.opcode.BOSS_RAID_DAMAGE:
                {
                    long damage = m_battle_seq.Get<long>(line_num, 1);
                    long sd = ori_s_dmg + damage;

                    if (App.my.raid_info.Get_last_dmg() > 0)
                    {
                        int rate = (int)((float)damage / App.my.raid_info.Get_last_dmg() * 100);
                        lbl_raid_damage_rate_num.SetText(rate + " %");
                    }

                    lbl_raid_info_damage_num.SetText(damage);
                    lbl_seasondmg_num.SetText(sd);


                    break;
                }
            case BattleSequence.opcode.HIT:
                {
                    SetHitSprite(++hit);
                }
                break;

            // Only the intro animation plays here; the boss sprites are not repainted and no modal
            // is created.
            case BattleSequence.opcode.BOSS_RAID_START_ANI:
                {
                    Animation ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_raid_boss_battle");
                    AddAnimationEvent(ani.gameObject, "FinishDestroy");

                    break;
                }

            ////////////////////////////////////
            case BattleSequence.opcode.SEPARATOR:
                // Unlike the normal interpreter, this SEPARATOR never raises m_battle_state to 2.
                is_paused = playing_ani_list.Count > 0;
                break;

            ////////////////////////////////////
            case BattleSequence.opcode.UPDATE_CARD_INFO:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    GoBattleCard card = GetGoBattleCard(cp);
                    card.card = m_battle_seq.Get<Card>(line_num, 2);
                }
                break;


            // Same columns as the normal CREATE_CARD. Checked case by case, every path here picks
            // dspr_card_battle with the _battle_image subset, and boss_id and boss_image are not
            // set.
            case BattleSequence.opcode.CREATE_CARD:
                {
                    m_battle_state = 1;
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    int card_leaderskill = m_battle_seq.Get<int>(line_num, 2);
                    float cur_ap = m_battle_seq.Get<float>(line_num, 3);
                    float max_ap = m_battle_seq.Get<float>(line_num, 4);
                    float cur_dp = m_battle_seq.Get<float>(line_num, 5);
                    float max_dp = m_battle_seq.Get<float>(line_num, 6);
                    float cur_hp = m_battle_seq.Get<float>(line_num, 7);
                    float max_hp = m_battle_seq.Get<float>(line_num, 8);
                    int show_icon_skill_1 = m_battle_seq.Get<int>(line_num, 9);
                    int show_icon_skill_2 = m_battle_seq.Get<int>(line_num, 10);
                    int show_icon_skill_3 = m_battle_seq.Get<int>(line_num, 11);


                    GoBattleCard card = GetGoBattleCard(cp);

                    if ((IsRaidBattle() || IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() ))
                    {
                        if(IsEnemyCard(cp) && IsCrewRaidBattle())
                        {
                            card_image = card.GetComp<UISprite>("spr_boss");
                        }
                        else
                        {
                            card_image = card.GetComp<UISprite>("dspr_card_battle");
                        }
                    }
                    else
                    {
                        card_image = card.GetComp<UISprite>("dspr_card_battle");
                    }

                    UISprite skill_image_01 = card.GetComp<UISprite>("dspr_icon_skill_1");
                    UISprite skill_image_02 = card.GetComp<UISprite>("dspr_icon_skill_2");
                    UISprite skill_image_03 = card.GetComp<UISprite>("dspr_icon_skill_3");

                    if (IsRaidBattle() || IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle())
                    {
                        if (IsEnemyCard(cp) && IsCrewRaidBattle())
                        {
                            if (card_image != null)
                            {
                                AppTools.ChangeCardSpriteAtlasWithoutUnlinker(card_image, card_leaderskill, Def.SPRITE_SUBSET._character_image);
                            }
                        }
                        else
                        {
                            if (card_image != null)
                            {
                                AppTools.ChangeCardSpriteAtlasWithoutUnlinker(card_image, card_leaderskill, Def.SPRITE_SUBSET._battle_image);
                            }
                        }
                    }
                    else
                    {
                        if (card_image != null)
                        {
                            AppTools.ChangeCardSpriteAtlasWithoutUnlinker(card_image, card_leaderskill, Def.SPRITE_SUBSET._battle_image);
                        }
                    }

                    card_spr_list.Add(card_image);

                    if (skill_image_01 != null)
                    {
                        // Skill icons are set with the extra true argument, which the normal
                        // interpreter does not pass.
                        AppTools.ChangeSkillIconAtlas(skill_image_01, show_icon_skill_1, true);
                    }
                    if (skill_image_02 != null)
                    {
                        AppTools.ChangeSkillIconAtlas(skill_image_02, show_icon_skill_2, true);
                    }
                    if (skill_image_03 != null)
                    {
                        AppTools.ChangeSkillIconAtlas(skill_image_03, show_icon_skill_3, true);
                    }

                    skill_spr_list.Add(skill_image_01);
                    skill_spr_list.Add(skill_image_02);
                    skill_spr_list.Add(skill_image_03);

                    card.SetActiveR(true);

                    if (IsPlayerCard(cp) || IsSupportCard(cp))
                    {
                        AddAnimation(card.gameObject, "show_card");
                    }
                    else if (IsEnemyCard(cp))
                    {
                        card.transform.localPosition = Vector3.zero;
                        card.SetEnemyCard(m_battle_type == Def.BATTLE_TYPE.RARE);
                    }
                    else if (IsBossCard(cp))
                    {
                        card.transform.localPosition = Vector3.zero;
                    }

                    card.MaxAP = max_ap;
                    card.MaxDP = max_dp;
                    card.MaxHP = max_hp;
                   
                    card.CurAP = cur_ap; 
                    card.CurDP = cur_dp;
                    card.CurHP = cur_hp;

                    // Same rule as the normal interpreter: a card created with 0 HP gets a static
                    // death overlay outside the four damage-tracking raid types.
                    if (cur_hp == 0 && (!IsBossRaidBattle() && !IsGBattle() && !IsGuildPvpSuhoBattle() && !IsCrewRaidBattle()))
                    {
                        string path = IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";
                        GameObject go = App.prefab.InstantiatePrefab(path);
                        Animation ani = go.GetComponent<Animation>();

                        // fix for Time.scale 0, that is the time paused
                        if (ani != null)
                        {
                            ani.Stop();
                            Destroy(ani);
                        }

                        card.m_death = go;
                        AddChild(cp, go);
                    }
                }
                break;

            ////////////////////////////////////
            case BattleSequence.opcode.PLAY_EFFECT_ON_CARD:
                {
                    // Only Death is acted on; for raid-like battles, including G_BATTLE here, the
                    // boss slot is skipped.
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    BattleSequence.Effect effect = m_battle_seq.Get<BattleSequence.Effect>(line_num, 2);

                    if (effect == BattleSequence.Effect.Death)
                    {
                        if (IsBoss(cp) && (IsRaidBattle() || IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle()  || IsCrewRaidBattle()))
                        {
                            break;
                        }

                        string path = IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";
                        GameObject go = App.prefab.InstantiatePrefab(path);

                        AddAnimationEvent(go, "Finish");

                        // The overlay is not stored in m_death on this path.
                        GetGoBattleCard(cp).CurHP = 0;
                        AddChild(cp, go);
                    }
                }
                break;

            case BattleSequence.opcode.STEP_BACKWARD_CARD:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                    SetAnimation(cp, "down_card", "down_card_opp");
                }
                break;

            // Fast stat rows apply the change without any floating label.
            case BattleSequence.opcode.SET_CARD_AP:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    float delta_val = m_battle_seq.Get<float>(line_num, 2);
                    GoBattleCard card = GetGoBattleCard(cp);
                    card.DeltaAP(delta_val);
                }
                break;

            case BattleSequence.opcode.SET_CARD_DP:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    float delta_val = m_battle_seq.Get<float>(line_num, 2);
                    GoBattleCard card = GetGoBattleCard(cp);
                    card.DeltaDP(delta_val);
                }
                break;

            case BattleSequence.opcode.SET_CARD_HP:
                {
                    BattleSequence.CardPos cp = m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);
                    float delta_val = m_battle_seq.Get<float>(line_num, 2);
                    GoBattleCard card = GetGoBattleCard(cp);
                    card.DeltaHP(delta_val);
                }
                break;

            // The banners are not parented here, the cut-ins are removed, and the modal blocks
            // input; AutoSkip is not started on this path.
            case BattleSequence.opcode.BATTLE_START:
                {
                    Animation battle_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_battle");
                    Animation start_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_start");

                    AddAnimationEvent(battle_ani.gameObject, "FinishDestroy");
                    AddAnimationEvent(start_ani.gameObject, "FinishDestroy");

                    if (go_ani_party_bonus != null)
                    {
                        Destroy(go_ani_party_bonus.gameObject);
                    }

                    if (go_ani_boss_weak != null)
                    {
                        Destroy(go_ani_boss_weak.gameObject);
                    }

                    CreateModal();
                }
                break;

            case BattleSequence.opcode.BATTLE_END:
                {
                    is_player_win = IsWin();

                    if (is_player_win)
                    {
                        Animation win_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_win");

                        AddAnimationEvent(win_ani.gameObject, "FinishDestroy");
                        this.gameObject.AddChild(win_ani.gameObject);
                        CreateModal();
                    }
                    else
                    {
                        Animation lose_ani = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_lose");

                        AddAnimationEvent(lose_ani.gameObject, "FinishDestroy");
                        this.gameObject.AddChild(lose_ani.gameObject);
                        CreateModal();
                    }
                    is_battle_end = true;
                }
                break;
        }

        // One row per call, as in the normal interpreter.
        ++line_num;
    }

    /// <summary>
    /// Called when animations or cut-ins end; it returns at once while any registered sequence
    /// number remains. Otherwise it unpauses, removes the modal and, after BATTLE_END, routes the
    /// outcome once.
    /// </summary>
    void Finish()
    {
        if (playing_ani_list.Count > 0)
        {
            return;
        }

        // Unpausing happens here only; SEPARATOR and the cut scenes rely on this call to continue.
        is_paused = false;

        if (m_spr_modal != null)
        {
            // The modal is unparented before Destroy so it leaves the hierarchy at once, since
            // Destroy takes effect only at the end of the frame.
            m_spr_modal.transform.parent = null;
            Destroy(m_spr_modal);
            m_spr_modal = null;
        }

        // Before BATTLE_END, the call only resumes playback.
        if (!is_battle_end)
        {
            return;
        }

        // Detaching the receivers stops later animation events from calling back after routing.
        foreach (AnimationEventReceiver re in ani_event_list)
        {
            re.receiver = null;
        }

        // A story caller gets the result through SendMessage and no result screen is opened.
        if (has_story_callback)
        {
            RequestProcess(is_player_win);
            return;
        }

        {
            // In REQUEST mode, a win, or a loss with m_continue_in_failure equal to 1, returns to
            // the request; otherwise the dial_out animation plays and CallBack fails the request.
            if (m_battle_mode == Def.BATTLE_MODE.REQUEST)
            {
                if (is_player_win)
                {
                    App.sm.PeekComp<GoRequestFuncMgr>().ReturnRequest();
                }
                else
                {
                    if (m_continue_in_failure == 1)
                    {
                        App.sm.PeekComp<GoRequestFuncMgr>().ReturnRequest();
                    }
                    else
                    {
                        UIPanelAlpha up = gameObject.FGetComp<UIPanelAlpha>();
                        Animan ani = gameObject.FGetComp<Animan>();

                        ani.PlayAnimation("dial_out");

                        ani.AddCallBack(CallBack);
                    }
                }
            }
            else if (IsArenaReplay())
            {
                // Arena replays simply pop back to the previous scene.
                App.sm.Pop();
            }
            else if (IsPvp())
            {
                // PvP shows fame before and after from the scene context in a dialog, and
                // refreshes the PvP list when that dialog closes.
                Dictionary<string, object> ctx = App.sm.PeekCTX();

                int before_fame_point = ctx.Get<int>("before_fame_point");
                int after_fame_point = ctx.Get<int>("after_fame_point");

                DlgComp com = App.mdm.Push("dlg_pvp_result", null, -40);
                App.mdm.PeekComp<DlgPvpResult>().InvalidateLabel(before_fame_point, after_fame_point);
                com.AddOutEndEvent(delegate()
                    {
                        App.lp.ReqPvpList(true);
                    });
            }
            else if (is_player_win)
            {
                // Win routing mirrors OnBtnResult, apart from the DPvp context, which also passes
                // the reward's brt as battle_type.
                App.sound.StopBgm();
                if (IsRaidBattle())
                {
                    Dictionary<string, object> ctx = new Dictionary<string, object>(); ;
                    ctx.Add("battle_type", m_battle_type); //제휴레이드
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                }
                else if (IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())
                {
                    int all_hits = Extensions.Get<int>(App.sm.PeekCTX(), "all_hits");
                    long total_damage = Extensions.Get<long>(App.sm.PeekCTX(), "total_damage");
                    int piece_id = Extensions.Get<int>(App.sm.PeekCTX(), "piece_id");
                    int complete_piece = Extensions.Get<int>(App.sm.PeekCTX(), "complete_piece");
                    int event_raid_reward = Extensions.Get<int>(App.sm.PeekCTX(), "event_raid_reward");


                    Dictionary<string, object> ctx = new Dictionary<string, object>();
                    ctx.Add("total_damage", total_damage);
                    ctx.Add("all_hits", all_hits);
                    ctx.Add("battle_type", m_battle_type);
                    ctx.Add("piece_id", piece_id);
                    ctx.Add("event_raid_reward", event_raid_reward);
                    ctx.Add("complete_piece", complete_piece);
                    ctx.Add("StepReward", App.my.dungeon.step_reward);

                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                }
                else if (IsDPvp())
                {
                    Dictionary<string, object> ctx = new Dictionary<string, object>();
                    ctx.Add("card", App.my.dungeon.step_reward.card);
                    ctx.Add("battle_type", App.my.dungeon.step_reward.brt);
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    ctx.Add("battle_mode", m_battle_mode);
                    ctx.Add("dungeon_id", m_dungeon_id);
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                }
                else if (IsGuildPvpMember())
                {
                    Dictionary<string, object> ctx = new Dictionary<string, object>();
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    ctx.Add("battle_mode", m_battle_mode);
                    ctx.Add("dungeon_id", m_dungeon_id);
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                }
                else
                {
                    if (App.my.dungeon.step_reward.card.rarity == Def.RARITY.unique)
                    {
                        App.movie.PlayExternal(Def.MOVIE.normal_card_get, delegate()
                        {
                            Dictionary<string, object> get_ctx = new Dictionary<string, object>();
                            get_ctx.Add("card", App.my.dungeon.step_reward.card);
                            get_ctx.Add("battle_type", App.my.dungeon.step_reward.brt);
                            get_ctx.Add("StepReward", App.my.dungeon.step_reward);
                            get_ctx.Add("battle_mode", m_battle_mode);
                            get_ctx.Add("dungeon_id", m_dungeon_id);
                            App.sm.Push("pnl_result_getcard", get_ctx);
                        }, true);
                    }
                    else
                    {
                        Dictionary<string, object> ctx = new Dictionary<string, object>();
                        ctx.Add("card", App.my.dungeon.step_reward.card);
                        ctx.Add("StepReward", App.my.dungeon.step_reward);
                        ctx.Add("battle_mode", m_battle_mode);
                        ctx.Add("dungeon_id", m_dungeon_id);
                        App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                    }
                }

            }
            else
            {
                // Lose routing for the raid-like types also passes dungeon_id, which OnBtnResult's
                // version leaves out.
                if (IsBossRaidBattle() || IsGBattle() || IsGuildPvpSuhoBattle() || IsCrewRaidBattle())
                {
                    int all_hits = Extensions.Get<int>(App.sm.PeekCTX(), "all_hits");
                    long total_damage = Extensions.Get<long>(App.sm.PeekCTX(), "total_damage");
                    int piece_id = Extensions.Get<int>(App.sm.PeekCTX(), "piece_id");
                    int complete_piece = Extensions.Get<int>(App.sm.PeekCTX(), "complete_piece");
                    int event_raid_reward = Extensions.Get<int>(App.sm.PeekCTX(), "event_raid_reward");

                    
                    
                    Dictionary<string, object> ctx = new Dictionary<string, object>();
                    ctx.Add("total_damage", total_damage);
                    ctx.Add("all_hits", all_hits);
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    ctx.Add("battle_type", m_battle_type);
                    ctx.Add("piece_id", piece_id);
                    ctx.Add("event_raid_reward", event_raid_reward);
                    ctx.Add("complete_piece", complete_piece);
                    ctx.Add("dungeon_id", m_dungeon_id);

                    App.sm.Push("pnl_battle_result_lose", ctx);
                }
                else
                {
                    Dictionary<string, object> ctx = new Dictionary<string, object>();
                    ctx.Add("StepReward", App.my.dungeon.step_reward);
                    ctx.Add("battle_type", m_battle_type);
                    ctx.Add("dungeon_id", m_dungeon_id);
                    App.sm.Push("pnl_battle_result_lose", ctx);
                }
            }
        }
    }

    /// <summary>
    /// The component destroys its own game object and then reports the failed request; Destroy is
    /// deferred, so the second call still runs.
    /// </summary>
    private void CallBack()
    {
        Destroy(gameObject);
        App.sm.PeekComp<GoRequestFuncMgr>().EndRequestFail();
    }

    /// <summary>
    /// Destroys the game object of each card in the list and sets the caller's field to null; a
    /// null field returns at once, so a second call does nothing.
    /// </summary>
    private void ClearBattleCards(ref List<GoBattleCard> bcs)
    {
        if (bcs == null)
        {
            return;
        } 

        bcs.ForEach(bc => Destroy(bc.gameObject));
        bcs = null;
    }

    /// <summary>
    /// Boss cards are destroyed in place, with null slots skipped, while the three lists are set to
    /// null through the ref overload.
    /// </summary>
    private void ClearBattleCards()
    {
        ClearBattleCards(ref player_cards);
        ClearBattleCards(ref enemy_cards);
        foreach (GoBattleCard bc in boss_cards)
        {
            if (bc != null)
            {
                Destroy(bc.gameObject);
            }
        }
        ClearBattleCards(ref support_cards);
    }

    /// <summary>
    /// Registers the object and method name that Finish will message with the win flag, and
    /// switches Finish from result screens to that callback.
    /// </summary>
    public void RegisterRequestEventHandler(GameObject callback_obj, string callback_func_str)
    {
        this.callback_obj = callback_obj;
        this.callback_func_str = callback_func_str;
        has_story_callback = true;
    }

    /// <summary>
    /// Guarded by is_callbacked so that repeated Finish calls send at most one message;
    /// DontRequireReceiver means a missing method raises no error.
    /// </summary>
    private void RequestProcess(bool is_player_win)
    {
        if (is_callbacked)
        {
            return;
        }

        callback_obj.SendMessage(callback_func_str, is_player_win, SendMessageOptions.DontRequireReceiver);
        is_callbacked = true;
    }

    /// <summary>
    /// Unlinks, one call per recorded sprite, the atlas of each card and skill sprite recorded by
    /// CREATE_CARD, so a shared atlas gets one call for each sprite that used it. Unity's boolean
    /// test skips null or already destroyed sprites and sprites without an atlas.
    /// </summary>
    private void OnDestroy()
    {
        foreach (UISprite card in card_spr_list)
        {
            if (card && card.atlas)
            {
                App.am.UnlinkAtlas(card.atlas.name);
            }
        }
        card_spr_list.Clear();

        foreach (UISprite skill in skill_spr_list)
        {
            if (skill && skill.atlas)
            {
                App.am.UnlinkAtlas(skill.atlas.name);
            }
        }
        skill_spr_list.Clear();
    }
}
