/*
 * Shows the player's arena summary on a tutorial screen. Start first looks up the buttons, labels,
 * sprite and queue panel by their hierarchy paths. InvalidateInfo then fills them from the user
 * and arena data under App.my. The queue group is shown only while the arena result time has not
 * yet passed on the synced clock. InvalidateInfo is public so other code can call it again to
 * refresh the view, and it also sends a duel request whenever the arena info reports a result to
 * show.
 */
using UnityEngine;using System.Collections.Generic;
public class GuiTutoArena : MonoBehaviour
{
		EUIImageButton m_btn_duel_start;	// 듀얼 버튼
		EUIImageButton m_btn_reward;		// 경품 정보 보기 버튼
		EUIImageButton m_btn_rank;			// 랭킹 버튼
		EUIImageButton m_btn_back;			// 뒤로 버튼

		GuiTutoArenaInfo m_pnl_party_info;	// 파티 정보 표시
		UILabel m_lbl_arena_level;			// 계급 정보
		UILabel m_lbl_level;				// 레벨
		UILabel m_lbl_my_rank;				// 나의 순위
		UILabel m_lbl_my_rating;			// 나의 점수
		UILabel m_lbl_name;					// 이름
		UILabel lbl_arena_season;
		UILabel m_lbl_my_amount;			// 아레나 도전 횟수
		UILabel m_lbl_my_win;				// 아레나 승리 횟수
		UISprite m_dspr_arena_level;
		UIButtonMessage m_btn_devil;

		UIPanel m_grp_arena_queue;
		UILabel m_Notice;

		void Start()
		{
			// InitComponent must run first, because InvalidateInfo writes into the labels it looks
			// up.
			InitComponent();
			InvalidateInfo();			
		}

		void InitComponent()
		{
			// Each button at the given path is bound to the handler named by the string, so
			// renaming a handler also means changing this string.
			m_btn_duel_start.AddEvent(this, "pnl_bottom/grp_button/btn_duel_start", "OnBtnDuelStart");
			m_btn_reward.AddEvent(this, "pnl_bottom/grp_button/btn_reward", "OnBtnReward");
			m_btn_rank.AddEvent(this, "pnl_bottom/grp_button/btn_rank", "OnBtnRank");
			m_btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

			m_pnl_party_info = this.FGetComp<GuiTutoArenaInfo>("pnl_mid/pnl_party_info");
			m_grp_arena_queue = this.FGetComp<UIPanel>("pnl_mid/grp_arena_queue");
			m_Notice = this.FGetComp<UILabel>("pnl_mid/grp_arena_queue/lbl_help_text");
			// The notice is built only once: the localized schedule text, a space, then the result
			// time. Later InvalidateInfo calls leave it unchanged.
			m_Notice.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RESULT_SCHEDULE) + " " + App.my.arena_info.GetResultTime());
			// Hidden at start; InvalidateInfo then sets the real visibility.
			m_grp_arena_queue.SetActiveR(false);
			
			m_lbl_arena_level = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_arena_level");
			m_lbl_level = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_level");
			m_lbl_my_rank = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_my_rank");
			m_lbl_my_rating = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_my_rating");
			m_lbl_name = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_name");
			m_lbl_my_amount = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_my_amount");
			m_lbl_my_win = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_my_win");
			lbl_arena_season = this.GetComp<UILabel>("pnl_mid/grp_top/lbl_arena_season");
			m_dspr_arena_level = this.GetComp<UISprite>("pnl_mid/grp_top/grp_z/dspr_arena_level");
			m_btn_devil = this.FGetComp<UIButtonMessage>("pnl_mid/grp_top/grp_thumnail");
			// Clicking the thumbnail group sends "OnDevilClick" to this GameObject.
			m_btn_devil.AddEvent(base.gameObject, "OnDevilClick");
		}

		public void InvalidateInfo()
		{
			var user_info = App.my.user_info;
			m_lbl_name.SetText(user_info.Get_nickname());
			m_lbl_level.SetText("Lv." + user_info.Get_lvl());

			var info = App.my.arena_info;

			var rank = info.Get_rank();
			// A rank of 0 means unranked. Rank 12 shows "12" followed by the localized suffix,
			// while 0 shows the out-of-rank text.
			if (rank != 0)
				m_lbl_my_rank.SetText(rank + App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK)); // 순위 표시 뒤에 위를 붙임
			else
				m_lbl_my_rank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK)); // 순위권에 없습니다.

			m_lbl_arena_level.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), info.Get_class()));
			m_lbl_my_rating.SetText(info.Get_rating());
			// The class also selects the sprite name. Class 3 gives "arena_level_3", so a sprite
			// with that name must exist for every class value.
			m_dspr_arena_level.spriteName = string.Format("arena_level_{0}", info.Get_class());
			lbl_arena_season.SetText(info.Get_seasonid());
			
			// Total challenges are wins plus losses, e.g. 7 wins and 3 losses display 10.
			var advent = info.Get_win() + info.Get_lose();
			m_lbl_my_amount.SetText(advent);
			m_lbl_my_win.SetText(info.Get_win());

			// The comparison is inclusive, so the queue group stays visible up to and including
			// the moment the result time equals the synced UTC time.
			if (App.my.arena_info.GetResultTime() >= App.clock.GetSyncUtcTime())
			{
				m_grp_arena_queue.SetActiveR(true);
			}
			else
			{
				m_grp_arena_queue.SetActiveR(false);
			}

			// 결과가 있을 때 대전시 쿨 타임 초기화
			if (App.my.arena_info.IsShowResult())
				App.lp.ReqArenaDuel();
		}

		/// <summary>
		/// Refreshes only the party panel's PP, rank and stat labels; the card thumbnails are not
		/// redrawn here.
		/// </summary>
		void UpdateMyPartyInfo()
		{
			m_pnl_party_info.UpdateInfo();
		}
}
