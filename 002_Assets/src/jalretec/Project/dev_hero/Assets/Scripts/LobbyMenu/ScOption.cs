/*
 * Runs the options screen: sound volumes, push alerts, push time window, vibration and the dungeon
 * auto mode. Awake finds the controls by path and binds their handlers. Start then reads the
 * current settings and sets the controls and icons to match. Changes to sound, vibration and auto
 * mode take effect, and are stored, right away. Push changes only set check_edit and are sent to
 * the server in one request when the back button closes the screen.
 */
using UnityEngine;

public class ScOption : MonoBehaviour {
	/// <summary>
	/// These statics are shared by all instances. Start overwrites them with the current sound
	/// manager and option values.
	/// </summary>
	static float master_volume = 1f;
	static float bgm_volume = 0.2f;
	static float effect_volume = 1f;

	/// <summary>
	/// Push time label color used while the time window is on: opaque yellow. The off color below
	/// is white at about half alpha.
	/// </summary>
	readonly Color push_on_color = new Color(1f, 0.894117656f, 0f, 1f);
	readonly Color push_off_color = new Color(1f, 1f, 1f, 0.509803951f);

	void Awake()
	{
		InitComponent();
	}

	void Start()
	{
		// Start keeps the push type and the time string it opens with. The handlers change
		// push_type, and UpdatePushTimeLabel compares against last_push_time to detect an edit.
		push_type = App.my.push_info.push_type;	///최초의 푸시 설정 상태를 저장해둠
		master_volume = GoSoundManager.Inst.MasterVolume;
		// The BGM level is read from the stored option "bgm_volume", with 0.6 as the default. The
		// master and effect levels come from GoSoundManager.
		bgm_volume = Option.GetFloat("bgm_volume", 0.6f);
		effect_volume = GoSoundManager.Inst.EffectVolume;
		last_push_time = App.my.push_info.GetPushTimeInfoString();

		scb_scroll_bar_bgm_vol.scrollValue = bgm_volume;
		scb_scroll_bar_master_vol.scrollValue = master_volume;
		scb_scroll_bar_sound_vol.scrollValue = effect_volume;

		InvalidateBgmOffIcon(scb_scroll_bar_bgm_vol.scrollValue);
		InvalidateMasterOffIcon(scb_scroll_bar_master_vol.scrollValue);
		InvalidateSoundOffIcon(scb_scroll_bar_sound_vol.scrollValue);

		// The vibration handlers also write "vibrate_on" to PlayerPrefs, so opening the screen
		// stores the current state again.
		if(App.vibration.is_vibrate_on) OnBtnVibeOn();
		else OnBtnVibeOff();
		this.UpdatePushState();

		auto_type = Option.GetInt("auto_type", 0);
		// The stored auto mode is applied through the same handler the buttons use. That handler
		// also writes "auto_type" back.
		OnChangeAutoOption((DUNGEON.AutoProgress)auto_type);

		UpdatePushTimeLabel();
 	}

	private void UnuseAlramTitle()
	{
		//알림 타이틀 제거
		this.GetGobj("pnl_mid/grp_drag/pnl_option_alarm/spr_sub_title_bar").SetActiveR(false);
		this.GetGobj("pnl_mid//grp_dragpnl_option_alarm/spr_text_image_alarm").SetActiveR(false);
	}
	private void UnuseVibration()
	{
		//진동 기능 제외
		this.GetGobj("pnl_mid/grp_drag/pnl_option_alarm/pnl_vibe").SetActiveR(false);
	}	

	private void UnusePushOption()
	{
		this.GetGobj("pnl_mid/grp_drag/pnl_option_alarm/pnl_push").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_drag/pnl_option_alarm/pnl_option_push").SetActiveR(false);
	}

	/** 모든 컴포넌트를 세팅한다. */
	private void InitComponent()
	{
		string sub_path = "pnl_bottom/grp_button"; // ScMenu/pnl_bottom/grp_button
		btn_back.AddEvent(this, sub_path+"/btn_back", "OnBtnBack");
		btn_push_off = btn_push_off.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_push/btn_push_off", "OnBtnPushOff");
		btn_push_on = btn_push_on.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_push/btn_push_on", "OnBtnPushOn");
		btn_vibe_off = btn_vibe_off.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_vibe/btn_vibe_off", "OnBtnVibeOff");
		btn_vibe_on = btn_vibe_on.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_vibe/btn_vibe_on", "OnBtnVibeOn");
		btn_push_time_on = btn_push_time_on.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_option_push/btn_push_on", "OnBtnPushTimeOn");
		btn_push_time_off = btn_push_time_off.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_option_push/btn_push_off", "OnBtnPushTimeOff");
		btn_push_time_set = btn_push_time_set.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_option_push/btn_push_edit", "OnBtnPushTimeSet");
		btn_push_detail = btn_push_detail.AddEvent(this, "pnl_mid/grp_drag/pnl_option_alarm/pnl_push/btn_push_detail", "OnBtnPushDetail");
		lbl_time = this.FGetComp<UILabel>("pnl_mid/grp_drag/pnl_option_alarm/pnl_option_push/lbl_time");
		
		scb_scroll_bar_bgm_vol = this.FGetComp<UIScrollBar>("pnl_mid/grp_drag/pnl_option_sound/grp_bgm/scb_scroll_bar_bgm_vol");
		scb_scroll_bar_master_vol = this.FGetComp<UIScrollBar>("pnl_mid/grp_drag/pnl_option_sound/grp_master/scb_scroll_bar_master_vol");
		scb_scroll_bar_sound_vol = this.FGetComp<UIScrollBar>("pnl_mid/grp_drag/pnl_option_sound/grp_sound/scb_scroll_bar_sound_vol");

		scb_scroll_bar_bgm_vol.onChange = OnChangeBGM;
		scb_scroll_bar_master_vol.onChange = OnChangeMaster;
		scb_scroll_bar_sound_vol.onChange = OnChangeEffect;

		this.FGetComp<UIButtonMessage>("pnl_mid/grp_drag/pnl_option_sound/grp_bgm/btn_phone").AddEvent(gameObject, "OnBtnBGM");
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_drag/pnl_option_sound/grp_master/btn_phone").AddEvent(gameObject, "OnBtnMaser");
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_drag/pnl_option_sound/grp_sound/btn_phone").AddEvent(gameObject, "OnBtnSound");

		spr_icon_off_bgm = this.FGetComp<UISprite>("pnl_mid/grp_drag/pnl_option_sound/grp_bgm/btn_phone/spr_icon_off");
		spr_icon_off_master = this.FGetComp<UISprite>("pnl_mid/grp_drag/pnl_option_sound/grp_master/btn_phone/spr_icon_off");
		spr_icon_off_sound = this.FGetComp<UISprite>("pnl_mid/grp_drag/pnl_option_sound/grp_sound/btn_phone/spr_icon_off");
		spr_icon_off_bgm.SetActiveR(false);
		spr_icon_off_master.SetActiveR(false);
		spr_icon_off_sound.SetActiveR(false);

		for (int i = 0; i < 3; i++)
		{
			// Index i is wired to object btn_{i+1} and to handler OnChangeAutoOption{i+1}. For
			// example, i = 0 gives btn_1 and OnChangeAutoOption1, which is FULLAUTO. Index 1 is
			// SEMIAUTO and index 2 is NONE, matching OnChangeAutoOption.
			btn_auto_type[i] = btn_auto_type[i].AddEvent(this, "pnl_mid/grp_drag/pnl_option_auto/btn_" + (i+1), "OnChangeAutoOption" + (i+1));
		}
	}

	#region 사운드 이벤트
	void OnChangeBGM(UIScrollBar sb)
	{
		App.sound.SetBgmVolume(sb.scrollValue);
		bgm_volume = sb.scrollValue;
		InvalidateBgmOffIcon(sb.scrollValue);
	}

	void OnChangeMaster(UIScrollBar sb)
	{
		// A master level of 0 also zeroes the effect level and moves the effect slider to 0.
		if(sb.scrollValue == 0f) {
			effect_volume = 0f;
			scb_scroll_bar_sound_vol.scrollValue = 0f;
		}

		// After the master level is set, the stored BGM and effect levels are passed to the sound
		// manager again.
		App.sound.SetMasterVolume(sb.scrollValue);
		App.sound.SetBgmVolume(bgm_volume);
		App.sound.SetEffectVolume(effect_volume);
		master_volume = sb.scrollValue;
		InvalidateMasterOffIcon(sb.scrollValue);
		// The effect off icon follows the sound manager's effect volume, not the effect slider.
		InvalidateSoundOffIcon(GoSoundManager.Inst.EffectVolume);
	}

	void OnChangeEffect(UIScrollBar sb)
	{
		App.sound.SetEffectVolume(sb.scrollValue);
		effect_volume = sb.scrollValue;
		InvalidateSoundOffIcon(sb.scrollValue);
	}

	void OnBtnBGM()
	{
		bgm_volume = 0f;
		scb_scroll_bar_bgm_vol.scrollValue = 0f;
		this.OnChangeBGM(scb_scroll_bar_bgm_vol);
	}

	/// <summary>
	/// The master mute button zeroes the master slider and then the effect slider, running each
	/// change handler. The BGM level is left as it was.
	/// </summary>
	void OnBtnMaser()
	{
		master_volume = 0f;
		scb_scroll_bar_master_vol.scrollValue = 0f;
		this.OnChangeMaster(scb_scroll_bar_master_vol);
		scb_scroll_bar_sound_vol.scrollValue = 0f;
		this.OnChangeEffect(scb_scroll_bar_sound_vol);
	}

	void OnBtnSound()
	{
		effect_volume = 0f;
		scb_scroll_bar_sound_vol.scrollValue = 0f;
		this.OnChangeEffect(scb_scroll_bar_sound_vol);
	}
	#endregion

	#region 버튼 누르기 이벤트
	void OnBtnPushOn()
	{
		push_type = Def.PUSH_TYPE.ON;
		UpdatePushState();

		check_edit = true;
	}

	void OnBtnPushOff()
	{
		push_type = Def.PUSH_TYPE.OFF;
		UpdatePushState();

		check_edit = true;
	}

	
	public void UpdatePushState()
	{
		// The button for the current push type is disabled, which marks it as selected, and the
		// other two stay enabled. In the DETAIL case the detail button's BoxCollider is also
		// enabled.
		switch(push_type) {
		case Def.PUSH_TYPE.ON:
			btn_push_on.isEnabled = false;
			btn_push_off.isEnabled = true;
			btn_push_detail.isEnabled = true;
			break;
		case Def.PUSH_TYPE.OFF:
			btn_push_on.isEnabled = true;
			btn_push_off.isEnabled = false;
			btn_push_detail.isEnabled = true;
			break;
		case Def.PUSH_TYPE.DETAIL:
			btn_push_on.isEnabled = true;
			btn_push_off.isEnabled = true;
			btn_push_detail.isEnabled = false;
			
			btn_push_detail.FGetComp<BoxCollider>().enabled = true;
			break;
		}

		if(App.my.push_info.switch_on) {	// 푸시 시간 적용 버튼
			btn_push_time_on.isEnabled = false;
			btn_push_time_off.isEnabled = true;
			lbl_time.color = push_on_color;
		} else {
			btn_push_time_on.isEnabled = false;
			btn_push_time_off.isEnabled = true;
			lbl_time.color = push_on_color;
		}

		// This block sets the final state. With the time window on, the on button is disabled and
		// the label is yellow. With it off, the off button is disabled and the label is faded.
		if(App.my.push_info.switch_on) {	// 푸시 시간 적용 버튼
			btn_push_time_on.isEnabled = false;
			btn_push_time_off.isEnabled = true;
			lbl_time.color = push_on_color;
		} else {
			btn_push_time_on.isEnabled = true;
			btn_push_time_off.isEnabled = false;
			lbl_time.color = push_off_color;
		}
	}

	void OnBtnVibeOn()
	{
		App.vibration.is_vibrate_on = true;
		btn_vibe_on.isEnabled = false;
		btn_vibe_off.isEnabled = true;

		// The vibration choice is stored as 1 or 0 under "vibrate_on".
		PreviewLabs.PlayerPrefs.SetInt("vibrate_on", 1);
	}

	void OnBtnVibeOff()
	{
		App.vibration.is_vibrate_on = false;
		btn_vibe_on.isEnabled = true;
		btn_vibe_off.isEnabled = false;

		PreviewLabs.PlayerPrefs.SetInt("vibrate_on", 0);
	}
	#endregion

	#region 버튼 이벤트
	void OnBtnBack()
	{
		int push_time_hour_start = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.START_TIME_HOUR);
		int push_time_minute_start = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.START_TIME_MINUTE);
		int push_time_hour_end = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.END_TIME_HOUR);
		int push_time_minute_end = App.my.push_info.GetPushTimeInfo(Def.PUSH_TIME_TYPE.END_TIME_MINUTE);

		// Times are formatted as two-digit hours and minutes with zero seconds. For example, a
		// start of 9 and 5 gives "09:05:00".
		string s_time = string.Format("{0:00}:{1:00}:00", push_time_hour_start, push_time_minute_start);
		string e_time = string.Format("{0:00}:{1:00}:00", push_time_hour_end, push_time_minute_end);
		bool is_push_time_use = App.my.push_info.switch_on;

		// The push settings are sent only if something was edited after Start. The screen is
		// popped in either case.
		if(check_edit)
			App.lp.ReqSetpush(PostOffice.Instance().regid,
			                     (int)push_type,
			                     s_time,
			                     e_time,
			                     is_push_time_use,
			                     (int)push_type);

		App.sm.Pop();
	}

	void OnChangeAutoOption(DUNGEON.AutoProgress type)
	{
		// The selected mode's button is disabled to mark it as chosen, and the other two are
		// enabled.
		btn_auto_type[0].isEnabled = type == DUNGEON.AutoProgress.FULLAUTO ? false : true;
		btn_auto_type[1].isEnabled = type == DUNGEON.AutoProgress.SEMIAUTO ? false : true;
		btn_auto_type[2].isEnabled = type == DUNGEON.AutoProgress.NONE ? false : true;
		
		PreviewLabs.PlayerPrefs.SetInt("auto_type", (int)type);
	}
	void OnChangeAutoOption1()
	{
		OnChangeAutoOption(DUNGEON.AutoProgress.FULLAUTO);
	}
	void OnChangeAutoOption2()
	{
		OnChangeAutoOption(DUNGEON.AutoProgress.SEMIAUTO);
	}
	void OnChangeAutoOption3()
	{
		OnChangeAutoOption(DUNGEON.AutoProgress.NONE);
	}
	#endregion


	private void InvalidateBgmOffIcon(float scrollValue)
	{
		spr_icon_off_bgm.SetActiveR(scrollValue == 0f);
	}

	private void InvalidateMasterOffIcon(float scrollValue)
	{
		spr_icon_off_master.SetActiveR(scrollValue == 0f);
	}

	private void InvalidateSoundOffIcon(float scrollValue)
	{
		spr_icon_off_sound.SetActiveR(scrollValue == 0f);
	}

	void OnBtnPushTimeOn() {
		// The time window flag is written straight to App.my.push_info. Only the server request
		// waits for the back button.
		App.my.push_info.switch_on = true;
		UpdatePushState();

		check_edit = true;
	}

	void OnBtnPushTimeOff() {
		App.my.push_info.switch_on = false;
		UpdatePushState();

		check_edit = true;
	}

	void OnBtnPushTimeSet() {
		App.mdm.Push("dlg_push_edit");
	}

	public void UpdatePushTimeLabel() {
		string s = App.my.push_info.GetPushTimeInfoString();
		lbl_time.SetText(s);

		// The label text is compared with the string saved in Start. Any difference counts as an
		// edit, even if the user changed the time and then changed it back.
		if(string.Compare(last_push_time, s) != 0)
			check_edit = true;
	}

	public void OnBtnPushDetail() {
		App.mdm.Push("dlg_push_detail");
	}

	public void SelectedBtnPushDetail() {
		// Sets the push type to DETAIL, refreshes the push buttons and marks the settings as
		// edited.
		push_type = Def.PUSH_TYPE.DETAIL;
		this.UpdatePushState();

		check_edit = true;
	}

	#region Components
		/** 뒤로 버튼 */
		private EUIImageButton btn_back;

		private EUIImageButton btn_push_off;
		private EUIImageButton btn_push_on;
		private EUIImageButton btn_push_detail;
		private EUIImageButton btn_vibe_off;
		private EUIImageButton btn_vibe_on;

		private EUIImageButton btn_push_time_on;
		private EUIImageButton btn_push_time_off;
		private EUIImageButton btn_push_time_set;

		private UIScrollBar scb_scroll_bar_bgm_vol;
		private UIScrollBar scb_scroll_bar_master_vol;
		private UIScrollBar scb_scroll_bar_sound_vol;

		private UISprite spr_icon_off_bgm;
		private UISprite spr_icon_off_master;
		private UISprite spr_icon_off_sound;

		private UILabel lbl_time;
	#endregion Components

	/// <summary>
	/// The push time string read in Start, used to tell whether the time window changed.
	/// </summary>
	private string last_push_time;
	Def.PUSH_TYPE push_type = Def.PUSH_TYPE.ON;	/* 푸시 설정 상태 */
	private EUIImageButton[] btn_auto_type = new EUIImageButton[3];
	private int auto_type = 0;
	/// <summary>
	/// Set by every push or time-window change. OnBtnBack reads it to decide whether to send the
	/// settings request.
	/// </summary>
	private bool check_edit = false;	
}
