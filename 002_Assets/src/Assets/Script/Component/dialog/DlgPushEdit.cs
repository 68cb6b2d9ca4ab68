/*
 * Lets the player edit a push notification time window as four separate values: start hour, start
 * minute, end hour and end minute. On start it reads all four from App.my.push_info and passes
 * each through UpdateText, which caches the value in a field and shows it zero-padded. Each time
 * button opens a wheel-list dialog through InitTimeList, with the range and step allowed for that
 * value. Edits stay in the cached fields until OK writes all four back to push_info.
 */
using UnityEngine;

public class DlgPushEdit : DlgComp
{
	// labels
	private UILabel lbl_start_hour;
	private UILabel lbl_start_minute;
	private UILabel lbl_end_hour;
	private UILabel lbl_end_minute;
	
	//-----------------------
	// UIWidgets
	//-----------------------

	private EUIImageButton btn_cancel;
	private EUIImageButton btn_ok;
	private EUIImageButton btn_start_time_hour;
	private EUIImageButton btn_start_time_minute;
	private EUIImageButton btn_end_time_hour;
	private EUIImageButton btn_end_time_minute;

	// ------------------------

	private int start_hour;
	private int start_minute;
	private int end_hour;
	private int end_minute;

	private void Awake()
	{
		InitComponent();
	}
	
	private void Start()
	{
		// Looping over every PUSH_TIME_TYPE fills both the labels and the cached fields, so OK
		// saves the loaded values rather than zeros for anything left untouched; an enum value
		// that has no case in UpdateText changes nothing.
		foreach (Def.PUSH_TIME_TYPE push_time_type in System.Enum.GetValues(typeof(Def.PUSH_TIME_TYPE)))
		{
			UpdateText(push_time_type, App.my.push_info.GetPushTimeInfo(push_time_type));
		}
	}

	/// <summary>
	/// Click handlers are bound by child path and method name, and the four value labels are found
	/// under the same button groups, so renaming a handler or a child object breaks the binding.
	/// </summary>
	private void InitComponent()
	{
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");

		btn_start_time_hour.AddEvent(this, "grp_start/btn_time", "OnBtnStartHour");
		btn_start_time_minute.AddEvent(this, "grp_start/btn_min", "OnBtnStartMinute");
		btn_end_time_hour.AddEvent(this, "grp_end/btn_time", "OnBtnEndHour");
		btn_end_time_minute.AddEvent(this, "grp_end/btn_min", "OnBtnEndMinute");
		
		lbl_start_hour = this.FGetComp<UILabel>("grp_start/btn_time/lbl_time");
		lbl_start_minute = this.FGetComp<UILabel>("grp_start/btn_min/lbl_min");
		lbl_end_hour = this.FGetComp<UILabel>("grp_end/btn_time/lbl_time");
		lbl_end_minute = this.FGetComp<UILabel>("grp_end/btn_min/lbl_min");
	}

	/// <summary>
	/// Public entry point for setting one of the four values; the assignment inside Format updates
	/// the cached field and the label in one step, and {0:00} pads single digits, e.g. 5 shows as
	/// 05.
	/// </summary>
	public void UpdateText(Def.PUSH_TIME_TYPE push_time_type, int time)
	{
		switch(push_time_type)
		{
			case Def.PUSH_TIME_TYPE.START_TIME_HOUR:
				lbl_start_hour.SetText(string.Format("{0:00}", start_hour = time));
				break;
			case Def.PUSH_TIME_TYPE.START_TIME_MINUTE:
				lbl_start_minute.SetText(string.Format("{0:00}", start_minute = time));
				break;
			case Def.PUSH_TIME_TYPE.END_TIME_HOUR:
				lbl_end_hour.SetText(string.Format("{0:00}", end_hour = time));
				break;
			case Def.PUSH_TIME_TYPE.END_TIME_MINUTE:
				lbl_end_minute.SetText(string.Format("{0:00}", end_minute = time));
				break;
		}
	}

	/// <summary>
	/// Saves the cached fields, not the label text, so whatever UpdateText last received is what is
	/// stored.
	/// </summary>
	private void SetPushTimeInfo()
	{
		App.my.push_info.SetPushTimeInfo(Def.PUSH_TIME_TYPE.START_TIME_HOUR, start_hour);
		App.my.push_info.SetPushTimeInfo(Def.PUSH_TIME_TYPE.START_TIME_MINUTE, start_minute);
		App.my.push_info.SetPushTimeInfo(Def.PUSH_TIME_TYPE.END_TIME_HOUR, end_hour);
		App.my.push_info.SetPushTimeInfo(Def.PUSH_TIME_TYPE.END_TIME_MINUTE, end_minute);
	}

	/// <summary>
	/// The order is save, then refresh the option screen, then close; Cancel skips the save, so
	/// values changed through UpdateText are dropped from push_info.
	/// </summary>
	private void OnBtnOk()
	{
		// setting save
		SetPushTimeInfo();

		//ui update
		App.sm.PeekComp<ScOption>().UpdatePushTimeLabel();

		App.mdm.Pop();
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}

	/// <summary>
	/// Hours 0 to 23 in steps of 1; the wheel is positioned on the saved push_info value, not on
	/// the cached field that may already hold an unsaved edit.
	/// </summary>
	private void OnBtnStartHour()
	{
		int first_time = 0;
		int end_time = 23;
		int time_interval = 1;
		int current_time = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.START_TIME_HOUR);
		InitTimeList(first_time, end_time,	time_interval, current_time, Def.PUSH_TIME_TYPE.START_TIME_HOUR);
	}

	/// <summary>
	/// Minutes 0 to 50 in steps of 10.
	/// </summary>
	private void OnBtnStartMinute()
	{
		int first_time = 0;
		int end_time = 50;
		int time_interval = 10;
		int current_time = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.START_TIME_MINUTE);
		InitTimeList(first_time, end_time,  time_interval, current_time, Def.PUSH_TIME_TYPE.START_TIME_MINUTE);
	}

	/// <summary>
	/// The end hour starts at 1 and can reach 24, so an end of 24:00 is possible while 0 is not.
	/// </summary>
	private void OnBtnEndHour()
	{
		int first_time = 1;
		int end_time = 24;
		int time_interval = 1;
		int current_time = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.END_TIME_HOUR);

		// 24시이고 분 숫자가 0이상일때는 24:10, 24:20.. 등으로 하지 않기 위함
		if (end_minute > 0)
		{
			// For example, with end_minute 30 the list stops at 23, so 24:30 cannot be picked;
			// this uses the cached field and so sees unsaved edits.
			end_time = 23;
		}
		
		InitTimeList(first_time, end_time, time_interval, current_time, Def.PUSH_TIME_TYPE.END_TIME_HOUR);
	}

	private void OnBtnEndMinute()
	{
		int first_time = 0;
		int end_time = 50;
		int time_interval = 10;
		int current_time = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.END_TIME_MINUTE);

		// 24시이고 분 리스트는 0~0이페 한다
		if (end_hour == 24)
		{
			// With end_hour 24 the range becomes 0 to 0, leaving only 00, so the end time can be
			// at most 24:00.
			end_time = 0;
		}

		InitTimeList(first_time, end_time, time_interval, current_time, Def.PUSH_TIME_TYPE.END_TIME_MINUTE);
	}
	
	// ---------------------------------------------------------------

	private void InitTimeList(int first_time, int end_time, int time_interval, int current_time, Def.PUSH_TIME_TYPE type)
	{
		// The wheel dialog is pushed and configured at once, but moving it to current_time is
		// deferred to an end event registered on the new top dialog; the lambda captures dlg and
		// current_time.
		DlgWheelingListPushTime dlg = App.mdm.PushComp<DlgWheelingListPushTime>("dlg_wheeling_list");
		dlg.SetInfo(first_time, end_time, time_interval, type);
		
		App.mdm.Peek().AddInEndEvent(() => 
		{ 
		    int index = dlg.GetIndexForTime(current_time);
		    dlg.Move(index); 
		});
	}

}
