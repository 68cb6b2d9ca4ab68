/*
 * Shows one achievement's description, its progress for each condition and its reward list, and
 * lets the player claim it. Awake reads the achievement and its state from the context App.mdm
 * currently holds, then binds labels and buttons. Start fills the text from the achievement table
 * and records reward_type. Pressing OK closes a completed achievement and is refused while the
 * achievement control flag is off. Otherwise it runs ClearCheck over the progress counts, and on
 * success a confirm dialog calls ReqAchieveReward, which pops a dialog and sends the claim
 * request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DlgAchievementInfo : DlgComp
{
    UILabel lbl_achievement_info;
    UILabel lbl_condition;
    UILabel lbl_difficulty;
    UILabel lbl_progress;

    UILabel lbl_msg;

    EUIImageButton btn_ok;
    EUIImageButton btn_cancel;

    AchieveManager.Achieve achieve;

    Def.ACHIEVEMENT_STAT achievement_state;
    Def.ACHIEVEMENT_REWARD_TYPE reward_type;

    List<int> count_list;
    List<int> clear_count_lst;
    Dictionary<string, object> achive_reward_info;

    /// <summary>
    /// InitInfo must run first, because InitComponent reads achievement_state to decide the button
    /// layout.
    /// </summary>
    void Awake()
    {
        InitInfo();
        InitComponent();
    }

    void InitInfo()
    {
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        // The context must hold both keys; a missing key makes the dictionary indexer throw.
        achieve = (AchieveManager.Achieve)ctx["achieve"];
        achievement_state = (Def.ACHIEVEMENT_STAT)(int)ctx["achieve_state"];
    }

    void InitComponent()
    {
        lbl_achievement_info = this.FGetComp<UILabel>(new string[] { "grp_achievement/lbl_achievement_info" });
        lbl_condition = this.FGetComp<UILabel>(new string[] { "grp_achievement/lbl_condition" });
        lbl_difficulty = this.FGetComp<UILabel>(new string[] { "grp_achievement/lbl_difficulty" });
        lbl_progress = this.FGetComp<UILabel>(new string[] { "grp_achievement/lbl_progress" });

        lbl_msg = this.FGetComp<UILabel>(new string[] { "grp_reward/lbl_msg" });

        // The returned button is stored because btn_ok is repositioned below.
        btn_ok = btn_ok.AddEvent(this, "grp_reward/btn_complete", "OnBtnOk");
        btn_cancel = btn_cancel.AddEvent(this, "grp_reward/btn_cancel", "OnBtnCancel");

        // A completed achievement only needs a close button: OK takes cancel's place and cancel is
        // hidden, and OnBtnOk then just pops.
        if (achievement_state == Def.ACHIEVEMENT_STAT.COMPLATE)
        {
            btn_ok.transform.localPosition = btn_cancel.transform.localPosition;
            btn_cancel.SetActiveR(false);
        }
    }

    void Start()
    {
        Def.ACHIEVE_TYPE achieve_type = (Def.ACHIEVE_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.type, achieve.id);
        
        count_list = achieve.count_lst;
        clear_count_lst = achieve.clear_count_lst;
        
        int condition_locale = App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.condition_locale, achieve.id);
        int desc_locale = App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.desc_locale, achieve.id);

        string msg = null;

        // Types other than DAILY and NORMAL leave lbl_difficulty's text untouched.
        if (achieve_type == Def.ACHIEVE_TYPE.DAILY)
        {
            lbl_difficulty.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAILY));
        }
        else if (achieve_type == Def.ACHIEVE_TYPE.NORMAL)
        {
            lbl_difficulty.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORMAL));
        }

        lbl_condition.SetText(App.db.GetLocale(LOCALE_DB.LT.ACHIEVEMENT_CONDITION_LOCALE, condition_locale));
        lbl_achievement_info.SetText(App.db.GetLocale(LOCALE_DB.LT.ACHIEVEMENT_DESC_LOCALE, desc_locale));

        // Builds one line per condition, using the same condition text each time; for example,
        // count 3 and target 5 give "<condition> ( 3 / 5 )". Concatenating onto null gives just
        // the new text, and an empty target list leaves msg null. count_list must be at least as
        // long as clear_count_lst.
        for (int i = 0; i < clear_count_lst.Count; ++i)
        {
            msg += string.Format(App.db.GetLocale(LOCALE_DB.LT.ACHIEVEMENT_CONDITION_LOCALE, condition_locale) + " ( {0} / {1} )\n", count_list[i], clear_count_lst[i]); 
        }

        lbl_progress.SetText(msg);

        Dictionary<string, object> normal_reward = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.normal_reward, achieve.id);
        Dictionary<string, object> card_reward = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.card_reward, achieve.id);
		int pp_reward = App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.card_cnt, achieve.id);
        Dictionary<string, object> boost_item_reward = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.boost_reward, achieve.id);
        Dictionary<string, object> title_reward = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.title_reward, achieve.id);

        msg = null;

        // Each non-null block overwrites reward_type, so the last of normal, boost and title wins;
        // for example, normal plus title rewards give TITLE. Card rewards never set it.
        if (normal_reward != null)
        {
            reward_type = Def.ACHIEVEMENT_REWARD_TYPE.NORMAL;

            foreach (var item in normal_reward)
                msg += string.Format("{0} x {1}\n", App.fn.GetItemLocale(item.Key), item.Value);
        }

		if (card_reward != null)
		{
			foreach (var item in card_reward)
			{
				List<object> ctm = item.Value as List<object>;
				// The card id is element 1 of each entry's list.
				int card_id = ctm.Get<int>(1);
				int rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);

				string rank_string = rank + App.db.GetLocale(LOCALE_DB.UI_LOCALE.RANK);

				// Every card line shows the same pp_reward count, read from card_cnt.
				msg += string.Format("{0} {1} x {2}\n", rank_string, App.fn.GetCardName(card_id), pp_reward);
			}
		}

        if (boost_item_reward != null)
        {
            reward_type = Def.ACHIEVEMENT_REWARD_TYPE.BOOST_ITEM;

            foreach (var item in boost_item_reward)
                msg += string.Format("{0} {1}{2}\n", GetBoostItemLocale(item.Key), item.Value, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MINUTE));
        }
        if (title_reward != null)        
        {
            reward_type = Def.ACHIEVEMENT_REWARD_TYPE.TITLE;
            foreach (var item in title_reward)
                msg += string.Format("{0} {1}\n", App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, (int)item.Value), App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_TITLE));
			
        }

        lbl_msg.SetText(msg);
    }

    void OnBtnCancel()
    {
        App.mdm.Pop();
    }

    void OnBtnOk()
    {

        if (achievement_state == Def.ACHIEVEMENT_STAT.COMPLATE)
        {
            App.mdm.Pop();
            return;
        }
        if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.ACHIEVEMENT))
        {            
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40f);            
            return;
        }

        if (ClearCheck())
        {
            // NORMAL and TITLE share one prompt and BOOST_ITEM uses the gift box prompt; any other
            // reward_type shows no dialog.
            switch (reward_type)
            {
                case Def.ACHIEVEMENT_REWARD_TYPE.NORMAL:
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_REWARD_SELECT), ReqAchieveReward, null, -40f);
                    break;
                case Def.ACHIEVEMENT_REWARD_TYPE.BOOST_ITEM:
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_BOOST_SEND_GIFTBOX), ReqAchieveReward, null, -40f);
                    break;
                case Def.ACHIEVEMENT_REWARD_TYPE.TITLE:
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_REWARD_SELECT), ReqAchieveReward, null, -40f);
                    break;
            }
        }
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_UNQUALIFIED), -40f);
        }
    }

    void ReqAchieveReward()
    {
        // Pops one dialog before sending the claim request for this achievement id.
        App.mdm.Pop();
        App.lp.ReqAchieveReward(achieve.id);
    }

    string GetBoostItemLocale(string key)
    {        
        // The table amount is scaled by 0.01 for display; for example, 50 becomes 0.5.
        float amount = App.db.Get<int>(DATA_DB.DT.BOOST_ITEM, DATA_DB.BOOST_ITEM.amount, key) * 0.01f;
        // The text before the first underscore picks the locale. Keys with other prefixes return
        // null, which string.Format in Start prints as empty.
        string boost_key = key.Split('_')[0];        

        if (boost_key == "ebst")
        {
            return string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_BUFF_EXP), amount);
        }
        else if (boost_key == "cbst")
        {
            return string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_BUFF_SILVER), amount);        }
        else if (boost_key == "bbst")
        {
            return string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_BUFF_BOSS_DROP), amount);        }

        return null;
    }

    /// <summary>
    /// Returns true only when every count reaches its target; an empty target list counts as
    /// cleared.
    /// </summary>
    bool ClearCheck()
    {
        for (int i = 0; i < clear_count_lst.Count; ++i)
        {
            if (count_list[i] < clear_count_lst[i])
                return false;
        }
        return true;
    }
}
