/*
 * Runs a timed tap minigame after a dungeon, where each tap on the character builds a bonus until
 * the timer runs out. Awake loads the tap thresholds, illustrations and per-stage rewards for the
 * current bonus id, then labels the reward kind. Update drains the timer and moves the slider.
 * OnClick counts each tap, adds the current stage's reward, advances the stage at each threshold
 * and plays feedback. Quit is reached either by timeout or by hitting the last threshold. It sends
 * the tap count once and then stops both the timer and taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DlgDungeonBonus : DlgComp
{
    /// <summary>
    /// These values are matched against App.my.dungeon.bonus_evt_type. An unlisted value leaves the
    /// reward-kind label unchanged.
    /// </summary>
    public enum BONUS_TYPE
    {
        bt_silver = 1,
        bt_upgrade_point = 2,
        bt_option_point = 3,
        bt_fame_point = 4
    }

    private float m_limit_time;      // : 제한 시간
    private float m_remain_time;     // : 남은 시간
    private int m_touch_count;       // : 터치 카운트
    private int m_reward;            // : 획득 보상
    private int m_grade;             // : 현재 단계
    private int m_bonus_id;          // : 보너스 ID
    /// <summary>
    /// All three lists are read by stage index. The touch entries are compared with the running tap
    /// total, so they act as cumulative thresholds.
    /// </summary>
    private List<object> m_touch_list;        // : 보상 단계별 히트 포인트
    private List<object> m_illust_list;       // : 보상 단계별 캐릭터 일러스트
    private List<object> m_reward_list;       // : 보상 단계별 보상

    private bool is_quit;           // : 종료 여부

    //===========================================================================
    // Components
    //===========================================================================
    private UISprite dspr_character_img;     // : 캐릭터 이미지
    private UISlider pgb_gaze;               // : 시간 체크 슬라이더
    private TweenScale twn_scale_character;  // : 캐릭터 터치 시 축소 효과

    private UILabel lbl_hit_point;           // : 터치 카운트
    private UILabel lbl_reward_point;        // : 보너스 보상
    private UILabel lbl_get_point;           // : 보너스 항목

    //===========================================================================
    // MonoBehaviour
    //===========================================================================
    private void Awake()
    {
        // [ 초기화 ] ==========================================================
        m_bonus_id = App.my.dungeon.bonus_evt_id;
        List<object> bonus_info = App.db.GetRow(DATA_DB.DT.BD_TOUCH, m_bonus_id);
        m_limit_time = bonus_info.Get<int>(DATA_DB.BD_TOUCH.bd_timer);
        m_illust_list = bonus_info.Get<List<object>>(DATA_DB.BD_TOUCH.bd_illust);
        m_touch_list = bonus_info.Get<List<object>>(DATA_DB.BD_TOUCH.bd_touch);
        m_reward_list = bonus_info.Get<List<object>>(DATA_DB.BD_TOUCH.bd_reward);

        // [ 시간 체크 ] =======================================================
        m_remain_time = m_limit_time;

        // [ 터치 카운트 | 보상 단계 ]==========================================
        m_touch_count = 0;
        // m_grade keeps its default of 0, so the first illustration is shown below.
        m_reward = 0;

        // [ 컴포넌트 셋업 ] ===================================================
        dspr_character_img = this.FGetComp<UISprite>("dspr_character_img");
        pgb_gaze = this.GetComp<UISlider>("pgb_gaze");

        // [ 이펙트 셋업 ] =====================================================
        Vector3 prev_scale = dspr_character_img.transform.localScale;
        twn_scale_character = dspr_character_img.FGetComp<TweenScale>();
        twn_scale_character.method = UITweener.Method.EaseOut;
        twn_scale_character.duration = 0.15f;
        // Each tap replays a pop from 70% to full size in x and y over 0.15 seconds, with z
        // unchanged.
        twn_scale_character.from = new Vector3(0.7f * prev_scale.x, 0.7f * prev_scale.y, 1f * prev_scale.z);
        twn_scale_character.to = new Vector3(1f * prev_scale.x, 1f * prev_scale.y, 1f * prev_scale.z);

        // [ 게임 종료 여부 ] ==================================================
        is_quit = false;

        // [ 텍스트 셋업 ] =====================================================
        lbl_hit_point = this.FGetComp<UILabel>("lbl_hit_point");
        lbl_reward_point = this.FGetComp<UILabel>("lbl_reward_point");
        lbl_get_point = this.FGetComp<UILabel>("lbl_get_point");


        // [ 캐릭터 이미지 셋업 ]================================================
        ChangeCharacterSpriteAtlas(m_grade);

        // [ 획득 항목 텍스트 등록 ] ===========================================
        switch((BONUS_TYPE)App.my.dungeon.bonus_evt_type)
        {
            case BONUS_TYPE.bt_silver:
                lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SILVER_POINT));
                break;
           case BONUS_TYPE.bt_upgrade_point:
                lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_POINT));
                break;
            case BONUS_TYPE.bt_option_point:
                lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OPTION_POINT));
                break;
            case BONUS_TYPE.bt_fame_point:
                lbl_get_point.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FAME_POINT));
                break;
        }
    }

    private void Update()
    {
        // [ 게임 종료 체크 ] ==================================================
        if (is_quit == false)
        {
            m_remain_time -= Time.deltaTime;

            if (m_remain_time > 0)
            {
                // The slider falls from 1 toward 0: 3 seconds left out of 10 gives 0.3.
                pgb_gaze.sliderValue = m_remain_time / m_limit_time;
            }
            else
            {
                Quit();
            }
        }
    }

    private void OnClick()
    {
        if (is_quit == false)
        {
            m_touch_count++;

            lbl_hit_point.SetText(m_touch_count);
            TouchEffect("Particle_fx/normal_damage_effect");
            TouchSound(Def.SOUND.se_normal_damage);
            TweenScaleCharacter();

            // Below the current threshold, a tap adds this stage's reward. At the threshold it
            // adds the reward and moves to the next stage. With thresholds 5,10,20 and rewards
            // 1,2,3, taps 1-5 add 1 each, 6-10 add 2 and 11-20 add 3, for a total of 45.
            if (m_touch_count < m_touch_list.Get<int>(m_grade))
            {
                CalcReward(m_grade);
            }
            else if (m_grade < m_touch_list.Count)
            {
                CalcReward(m_grade);
                // The stage only advances while m_illust_list has a later entry, so the length of
                // that list caps m_grade.
                if (m_grade < m_illust_list.Count - 1)
                {
                    ChangeCharacterSpriteAtlas(++m_grade);
                }
            }

            // Reaching the last threshold ends the game before the timer does.
            if (m_touch_count >= m_touch_list.Get<int>(m_touch_list.Count-1))
            {
                Quit();
            }
        }
    }

    /// <summary>
    /// 보상 계산
    /// </summary>
    /// <param name="curr_grade">현재 단계</param>
    void CalcReward(int curr_grade)
    {
        // m_reward is a running total. Each call adds one stage's reward, so a tap's value depends
        // on the stage it lands in.
        m_reward += m_reward_list.Get<int>(curr_grade);
        lbl_reward_point.SetText(m_reward);
    }

    /// <summary>
    /// 터치 이펙트
    /// </summary>
    private void TouchEffect(string prefab_name)
    {
        GameObject effect = App.fn.ParticleInstance(prefab_name);
        // The first touch's screen position is placed at this object's z, then ScreenToWorldPoint
        // converts it so the particle appears under the finger.
        Vector3 touch_pos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, transform.position.z);
        effect.transform.position = Camera.main.ScreenToWorldPoint(touch_pos);
    }

    private void TouchSound(Def.SOUND snd)
    {
        Def.SOUND touch_sound = snd;
        App.sound.Play(touch_sound);
    }

    private void TweenScaleCharacter()
    {
        twn_scale_character.Reset();
        twn_scale_character.Play(true);
        StartCoroutine(WaitTweenScaleCharacter(twn_scale_character.duration));
    }


    private IEnumerator WaitTweenScaleCharacter(float time)
    {
        yield return new WaitForSeconds(time);
    }

    private void ChangeCharacterSpriteAtlas(int next_grade)
    {
        // The stage's illustration id is loaded as a character image onto the same sprite.
        AppTools.ChangeCardSpriteAtlas(dspr_character_img, (int)m_illust_list.Get<int>(next_grade), Def.SPRITE_SUBSET._character_image, true);
    }
    /// <summary>
    /// 게임 종료
    /// </summary>
    private void Quit()
    {
        // Only the tap count is sent. In this code m_reward is used only for display.
        App.lp.Reqtouchresult(m_touch_count);

        // Setting is_quit stops later taps and timer ticks, so the result is requested once.
        is_quit = true;
    }
}
