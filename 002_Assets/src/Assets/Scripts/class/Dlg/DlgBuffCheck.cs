/*
 * Shows an active boost's icon, name and remaining time. Init stores the end time and picks the
 * icon and rate text for the boost type. Update refreshes the time about once a second and pops
 * the dialog once the synced UTC clock reaches the end time.
 */
using UnityEngine;
using System;

public class DlgBuffCheck : DlgComp
{

    UILabel lbl_time;
    UILabel lbl_item_name;
    UISprite dspr_item;

    DateTime end_time;

    /// <summary>
    /// Starting at 1.0 makes the first Update refresh the time at once.
    /// </summary>
    float total_time = 1.0f;
	void Awake () {
        lbl_time = transform.FindChild("lbl_time").GetComponent<UILabel>();
        lbl_item_name = transform.FindChild("lbl_item_name").GetComponent<UILabel>();
        dspr_item = transform.FindChild("dspr_item").GetComponent<UISprite>();
	}

    public void Init(DateTime _end_time, Def.BOOST_ITEM_TYPE _buff_type, float _rate)
    {
        end_time = _end_time;
        switch (_buff_type)
        {
            case Def.BOOST_ITEM_TYPE.EXP_BOOST:
                AppTools.ChangeUIThumnail(dspr_item, "ebst");
                lbl_item_name.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_BUFF_EXP),_rate));
                break;
            case Def.BOOST_ITEM_TYPE.SILVER_BOOST:
                AppTools.ChangeUIThumnail(dspr_item, "cbst");
                lbl_item_name.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_BUFF_SILVER),_rate));                
                break;
            case Def.BOOST_ITEM_TYPE.BOSS_DROP_BOOST:
                AppTools.ChangeUIThumnail(dspr_item, "bbst");
                lbl_item_name.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BOOST_BUFF_BOSS_DROP),_rate));                
                break;
        }
    }

    //時間表示.
    void Update()
    {
        total_time += Time.deltaTime;
        if (total_time >= 1.0f)
        {
            SetTimeAndCheck();
            // Subtracting one keeps the leftover (1.02 becomes 0.02), so refreshes stay near one
            // second apart.
            total_time--;
        }
    }

    //時間更新.
    void SetTimeAndCheck()
    {
        var now_time = App.clock.GetSyncUtcTime();

        if (end_time.CompareTo(now_time) > 0)
        {
            TimeSpan time = end_time - now_time;
            // Only hours and minutes are printed; 2 h 5 min left shows "02:05".
            lbl_time.text = string.Format("{0:00}:{1:00}", time.Hours, time.Minutes);
        }
        else
        {
            App.mdm.Pop();
        }
    }

    void OnClick()
    {
        App.mdm.Pop();
    }
}
