/*
 * Counts down a boost item's end time on a label, refreshing once a second against the synced
 * clock. Once the time has passed, it sends ResetBoostItemList with the item to the object given
 * to init.
 */
using System;
using UnityEngine;

public class GoBuff : MonoBehaviour
{
	DateTime end_time;
	UILabel lbl_time;

	/// <summary>
	/// Starting at 1 makes the first Update refresh at once.
	/// </summary>
	float total_time = 1f;

	GameObject Gobj;
	BoostItem boost_item;
	public void init(GameObject _Gobj, BoostItem _boost_item)
	{
		this.lbl_time = gameObject.GetComponentInChildren<UILabel>();
		this.Gobj = _Gobj;
		this.end_time = _boost_item.end_time;
		boost_item = _boost_item;
	}

	private void Update()
	{
		total_time += Time.deltaTime;
		if(total_time >= 1)
		{
			SetTimeAndCheck();
			total_time -= 1;
		}
	}

	void SetTimeAndCheck()
	{
		DateTime now_time = App.clock.GetSyncUtcTime();

		if(end_time.CompareTo(now_time)>0)
		{
			TimeSpan ts = end_time - now_time;
			this.lbl_time.text = string.Format("{0:00}:{1:00}",ts.Hours,ts.Minutes);
		}
		else
		{
			Gobj.SendMessage("ResetBoostItemList",boost_item);
		}
	}

	void OnClick()
	{
		App.mdm.BuffCheck(end_time,boost_item.boost_type,boost_item.rate,-40f);
	}
}
