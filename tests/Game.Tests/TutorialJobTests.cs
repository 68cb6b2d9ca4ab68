using System.IO;
using Xunit;

// the first-run tutorial: a brand-new member (the server's tutorial range) plays stories 0, 1 and 10000, then reaches the lobby
public class TutorialJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public TutorialJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// a tap once the screen has settled, then what the command shows when it holds the text
	static string Tap(PlayerSession p, string path, string cmd, string text)
	{
		p.Run("wait 2");
		p.Run("click " + path);
		return p.WaitFor(cmd, text);
	}

	// one story of the first run: its start panel, the clear mark, the reward dialog
	static string PlayStory(PlayerSession p, string start_panel)
	{
		Tap(p, start_panel, "dump pnl_request", "ani_touch_screen");
		// lbl_fp shows that the reward dialog has filled.
		return Tap(p, "pnl_request", "dump dlg_request_clear", "lbl_fp");
	}

	// story 1: its walk (a card picked at each cell, a battle among them), its boss shown and fought (lost, as the story has it)
	static string PlayStoryWalk(PlayerSession p)
	{
		Tap(p, "pnl_start_story", "dump pnl_dungeon", "btn_card_0");
		// The loop is bounded at 40 steps and ends when the touch prompt of the clear is shown.
		for (int i = 0; i < 40 && !p.Run("dump pnl_request").Contains("ani_touch_screen"); i++)
		{
			// GoBattleStartBoss means the boss intro is up; that panel is tapped, otherwise the
			// first card.
			p.Run("click " + (p.Run("dump pnl_battle_start_boss").Contains("GoBattleStartBoss") ? "pnl_battle_start_boss" : "btn_card_0"));
			p.Run("wait 2");
		}
		return Tap(p, "pnl_request", "dump dlg_request_clear", "lbl_fp");
	}

	// a swipe on the tutorial lobby, then its dump once it holds the text
	static void Swipe(PlayerSession p, int dx, string text)
	{
		p.Run("drag pnl_main_slide_tuto/grid " + dx + " 0");
		p.WaitFor("dump pnl_main_slide_tuto", text);
	}

	// taps one after another, each "PATH|COMMAND|TEXT": the tap, then what the command shows once it holds the text;
	// a dungeon's cards take their turn up before they can be picked
	static void Walk(PlayerSession p, params string[] steps)
	{
		foreach (string step in steps)
		{
			// Every step needs two '|'; with fewer, s[2] throws.
			string[] s = step.Split('|');
			// The four seconds come on top of the two that Tap already waits.
			if (s[0].StartsWith("btn_card")) p.Run("wait 4");
			Tap(p, s[0], s[1], s[2]);
		}
	}

	[Fact]
	public void NewMemberPlaysTheFirstRunStoriesThenReachesTheLobby()
	{
		// Member 3500 falls in the server's tutorial range.
		using (PlayerSession p = new PlayerSession(server, 3500))
		{
			p.WaitFor("screen", "dlg_confirm");
			p.Tap("dlg_confirm");
			p.WaitFor("screen", "pnl_title");
			// The title is tapped up to 30 times until the first request panel shows.
			for (int i = 0; i < 30 && !p.Run("screen").Contains("pnl_request"); i++)
			{
				p.Run("click pnl_title");
				p.Run("wait 1");
			}
			// the prologue's scripted battle, won as its sequence has it, then story 0 and its battle
			p.WaitFor("dump pnl_battle_boss", "\"0%\"\n        dspr_card_battle [UISprite] (461_battle_image)");
			Tap(p, "pnl_start_story", "dump pnl_battle_normal", "ScBattleNormal");
			p.WaitFor("dump pnl_request", "ani_touch_screen");
			// Story 0 rewards 10 fp.
			Assert.Contains("lbl_fp [UILabel] \"10\"", Tap(p, "pnl_request", "dump dlg_request_clear", "lbl_fp"));
			Tap(p, "dlg_request_clear", "dump dlg_confirm", "lbl_content");
			Tap(p, "dlg_confirm", "dump pnl_start_story", "GuiTutoStart");
			string story1 = PlayStoryWalk(p);	// its reward: silver and a card
			Assert.Contains("lbl_coin [UILabel] \"300\"", story1);
			Assert.Contains("lbl_item_name [UILabel] \"Pixie\"", story1);
			Tap(p, "dlg_request_clear", "dump dlg_confirm", "lbl_content");
			Tap(p, "dlg_confirm", "dump pnl_start_tutorial", "GuiTutoStart");
			// the guided lobby tour (Tutorial_1-17): a swipe to each page an arrow points to; that page's buttons are shown
			Tap(p, "pnl_start_tutorial", "dump pnl_main_slide_tuto", "ani_tutorial_effect_arrow_right");
			Swipe(p, -400, "pnl_main_management(Clone)");
			Swipe(p, 400, "ani_tutorial_effect_arrow_left");
			// The arrow now follows a clone entry, which tells this page apart from the previous
			// step that showed the same arrow.
			Swipe(p, 400, "(Clone)\n      ani_tutorial_effect_arrow_left");
			Swipe(p, -400, "ani_tutorial_effect(Clone)");
			// the guided first dungeon (Tutorial_18-21, 51-53, 60-62): three cells, a battle and its drop, the party potion, a battle, the clear
			Walk(p, "btn_explore|dump pnl_explore|ani_tutorial_effect", "btn_dungeon_1|dump pnl_explore|itm_dungeon",
				"itm_dungeon|dump pnl_dungeon|198_thumbnail_image", "btn_card_0|dump pnl_dungeon|\"25%\"", "btn_card_0|dump pnl_dungeon|\"50%\"",
				"btn_card_0|dump pnl_result_getcard|\"Gargoyle\"", "btn_decision|dump pnl_battle_result_win|lbl_exp [UILabel] \"200\"", "btn_ok|dump pnl_dungeon|\"75%\"",
				"btn_party_potion|dump dlg_select_yuki|btn_ok", "dlg_select_yuki/btn_ok|dump pnl_dungeon|ani_tutorial_effect(Clone)\n  ani_tutorial_effect(Clone)",
				"btn_card_0|dump pnl_result_getcard|\"Kobold\"", "btn_decision|dump pnl_battle_result_win|btn_ok", "btn_ok|dump pnl_dungeon|ani_touch_screen",
				"ani_container|dump dlg_dungeon_clear|\"Gacha Ticket\"", "dlg_dungeon_clear|dump pnl_main_slide_tuto|ani_tutorial_effect(Clone)");
			// the gacha (22-24, 56-58), the party (25-27, 59): a drawn card into the party
			Walk(p, "btn_gacha|dump pnl_gacha|ani_tutorial_effect", "btn_premium_gachax1|dump pnl_card_get_result|\"Succubus\"");
			// The draw result needs time before its tap is taken.
			p.Run("wait 3");
			Walk(p, "pnl_card_get_result|dump pnl_main_slide_tuto|ani_tutorial_effect_arrow_left");
			Swipe(p, 400, "ani_tutorial_effect(Clone)");
			// The three-cell dungeon above reads 25%, 50% and 75% as each cell is cleared; the
			// three-cell one below reads 33% and 66%.
			Walk(p, "btn_edit_party|dump pnl_edit_party|\"Belial\"", "pnl_edit_party/pnl_mid/grp_top/grp_card/card_2|dump pnl_edit_party|btn_change_btn_2",
				"btn_change_btn_2|dump pnl_own_card_list|\"Succubus\"", "grp_tuto/grp_card_front|dump pnl_edit_party|\"6470\"",
				"pnl_edit_party/pnl_bottom/grp_button/btn_decision|dump dlg_confirm|Save party", "dlg_confirm|screen|input on",
				"pnl_edit_party/pnl_bottom/grp_button/btn_back|dump pnl_main_slide_tuto|pnl_main_explore(Clone)");
			// the second dungeon (28-31): a battle, the boss with a supporter, the level-up, the clear
			Swipe(p, -400, "ani_tutorial_effect(Clone)");
			// The step on "input on" waits until the screen takes input again after the save.
			Walk(p, "btn_explore|dump pnl_explore|ani_tutorial_effect", "btn_dungeon_1|dump pnl_explore|itm_dungeon",
				"itm_dungeon|dump pnl_dungeon|207_thumbnail_image", "btn_card_0|dump pnl_dungeon|\"33%\"", "btn_card_0|dump pnl_result_getcard|\"Wraith\"",
				"btn_decision|dump pnl_battle_result_win|btn_ok", "btn_ok|dump pnl_dungeon|\"66%\"", "btn_card_0|dump pnl_battle_start_boss|\"Behemoth\"",
				"pnl_battle_start_boss|dump dlg_boss_support|itm_mercenary", "itm_mercenary|dump dlg_boss_support|btn_ok",
				"dlg_boss_support/btn_ok|dump pnl_result_getcard|\"Goblin\"", "btn_decision|dump dlg_level_up|\"Lv.2\"",
				"dlg_level_up|dump pnl_battle_result_win|btn_ok", "btn_ok|dump pnl_dungeon|ani_touch_screen", "ani_container|dump dlg_dungeon_clear|\"HP Potion\"",
				"dlg_dungeon_clear|dump pnl_request|ani_touch_screen", "pnl_request|dump dlg_request_clear|lbl_fp");
			// the tutorial done: the full patch, the title again, login, the lobby
			Tap(p, "dlg_request_clear", "screen", "pnl_title");
			p.StartToLobby(true);
			// The completion flag is stored in the player's prefs file.
			Assert.Contains("COMPLETE_FIRST_TUTORIAL", File.ReadAllText(Path.Combine(p.DataDir, "PlayerPrefs.txt")));
		}
	}

	// a level-15 member (the server's 3740-3749 range) is offered the merge, arena and skill-swap tutorials in turn on arrival; each
	// plays its guided steps to its clear and back to the lobby
	[Fact]
	public void LevelFifteenMemberPlaysTheMergeArenaAndSkillSwapTutorials()
	{
		// Member 3740 falls in the level-15 range.
		using (PlayerSession p = new PlayerSession(server, 3740))
		{
			p.StartToLobby();
			Assert.Contains("lbl_ap_total [UILabel] \"1125\"", p.PlayMergeTutorial());	// the evolved card
			Assert.Contains("lbl_level [UILabel] \"Lv.15\"", p.PlayArenaTutorial());
			string swapped = p.PlaySkillSwapTutorial();	// the base card's skill 10 swapped for the sub card's skill 2
			Assert.Contains("dspr_skill_icon_1 [UISprite] (skill_10)\n      dspr_skill_icon_2 [UISprite] (skill_2)", swapped);
			// The login event dialog follows the last tutorial.
			p.WaitFor("screen", "dlg_login_event");
		}
	}
}
