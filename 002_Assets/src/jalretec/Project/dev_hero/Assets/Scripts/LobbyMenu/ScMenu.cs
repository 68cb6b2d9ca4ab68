/*
 * Builds the lobby menu screen: it loads App.tv data, finds each child button by its hierarchy
 * path and binds it to a click handler. Each handler either sends a request through App.lp, pushes
 * another screen through App.sm, or opens a NortatorSDK UI page. Start runs after Awake's wiring
 * and sets the mini-album "new" badge from App.my. The build and git labels start hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScMenu : MonoBehaviour {
	void Awake()
	{
		// App.tv is loaded before the components are wired, because LoadData later reads its
		// build_info and git_info.
		App.tv.Load();
		InitComponent();
	}

	/** 모든 컴포넌트를 세팅한다. */
	private void InitComponent()
	{
		// Each AddEvent call gets a path relative to this object, so a button renamed or moved in
		// the hierarchy no longer reaches its handler, which is named here as a string.
		string sub_path = "pnl_bottom/grp_button"; // ScMenu/pnl_bottom/grp_button
		btn_exit.AddEvent(this, sub_path+"/btn_exit", "OnBtnExit");

		sub_path = "pnl_mid"; // ScMenu/pnl_mid
		btn_all_card_list.AddEvent(this, sub_path+"/btn_all_card_list", "OnBtnAllCardList");
		btn_event_banner.AddEvent(this, sub_path+"/btn_event_banner", "OnBtnEventBanner");
		btn_noti_banner.AddEvent(this, sub_path+"/btn_noti_banner", "OnBtnNotyBanner");
		btn_game_option.AddEvent(this, sub_path+"/btn_game_option", "OnBtnGameOption");
		btn_help.AddEvent(this, sub_path+"/btn_help", "OnBtnHelp");
		btn_mini_album.AddEvent(this, sub_path+"/btn_mini_album", "OnBtnMiniAlbum");
		btn_search_user.AddEvent(this, sub_path+"/btn_search_user", "OnBtnSearchUser");

		// The palmple button is wired only when its object exists under pnl_mid. It is shown for
		// every country code except Korean.
		GameObject pple_btn = this.GetGobj(sub_path+"/btn_noti_palmple");
		if(pple_btn != null) {
			btn_noti_palmple = btn_noti_palmple.AddEvent(this, sub_path+"/btn_noti_palmple", "OnBtnPalmPle");
			btn_noti_palmple.SetActiveR(App.conf.country_code != Conf.LOCALE_COUNTRY.Korean);
		}

		lbl_build_option = this.FGetComp<UILabel>(sub_path+"/lbl_build_option");
		lbl_git_option = this.FGetComp<UILabel>(sub_path+"/lbl_git_option");
		// Both labels stay hidden after setup. LoadData fills their text but does not show them.
		lbl_build_option.SetActiveR(false);
		lbl_git_option.SetActiveR(false);
	}

	void LoadData() {
		lbl_build_option.SetText(App.tv.build_info);
		lbl_git_option.SetText(App.tv.git_info);
	}

	void Start()
	{
		InvalidateMiniAlbumNewIcon();
	}

	/// <summary>
	/// The badge sprite follows App.my.new_mini_album_reward each time this runs. It is called
	/// once, from Start.
	/// </summary>
	void InvalidateMiniAlbumNewIcon()
	{
		this.FGetComp<UISprite>("pnl_mid/btn_mini_album/dspr_new_icon").enabled = App.my.new_mini_album_reward;
	}

	#region Click Events
	private void OnBtnExit() {
		App.lp.ReqMainExplore();
	}

	private void OnBtnAllCardList() {
		App.sm.PushCom<ScAllCardList>("pnl_all_card_list");
	}

	private void OnBtnEventBanner() {
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_WEB_EVENT);
	}

	private void OnBtnNotyBanner() {
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_WEB_GAMENEWS);
	}

	private void OnBtnGameOption() {
		App.sm.Push("pnl_option");
	}

	private void OnBtnHelp() {
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_WEB_FAQ);
	}

	private void OnBtnMiniAlbum() {
		App.lp.ReqMiniAlbumList();
	}

	/// <summary>
	/// Opens the friend search screen with two values: mail_list_state set to 2 and menu set to
	/// true.
	/// </summary>
	private void OnBtnSearchUser() {
		var info = new Dictionary<string, object>();
		info.Add("mail_list_state", 2);
		info.Add("menu", true);
		App.sm.Push("pnl_friend_search", info);
	}

	private void OnBtnPalmPle() {
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_PROFILE_MAIN);
	}
	#endregion

	#region Components
		/// <summary> 나가기 버튼 </summary>
		private EUIImageButton btn_exit;

		/// <summary> 전체 교령 도감 화면으로 이동하는 버튼 </summary>
		private EUIImageButton btn_all_card_list;

		/// <summary> 이벤트 화면으로 이동 </summary>
		private EUIImageButton btn_event_banner;

		/// <summary> 공지 화면으로 이동 </summary>
		private EUIImageButton btn_noti_banner;

		/// <summary> 옵션 화면으로 이동 </summary>
		private EUIImageButton btn_game_option;

		/// <summary> 도움말 화면으로 이동 </summary>
		private EUIImageButton btn_help;

		/// <summary> 미니 앨범 화면으로 이동 </summary>
		private EUIImageButton btn_mini_album;

		/// <summary> 친구 검색 화면으로 이동 </summary>
		private EUIImageButton btn_search_user;

		/// <summary> 팰쁠 화면으로 이동 </summary>
		private EUIImageButton btn_noti_palmple;


		private UILabel lbl_build_option;
		private UILabel lbl_git_option;
	#endregion Components
}
