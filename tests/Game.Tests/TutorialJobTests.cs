using System.IO;
using Xunit;

// J11 the first-run tutorial: a brand-new member (the server's tutorial range) plays stories 0, 1 and 10000, then reaches the lobby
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
		return Tap(p, "pnl_request", "dump dlg_request_clear", "lbl_fp");
	}

	// story 1: its walk (a card picked at each cell, a battle among them), its boss shown and fought (lost, as the story has it)
	static string PlayStoryWalk(PlayerSession p)
	{
		Tap(p, "pnl_start_story", "dump pnl_dungeon", "btn_card_0");
		for (int i = 0; i < 40 && !p.Run("dump pnl_request").Contains("ani_touch_screen"); i++)
		{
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

	[Fact]
	public void NewMemberPlaysTheFirstRunStoriesThenReachesTheLobby()
	{
		using (PlayerSession p = new PlayerSession(server, 3500))
		{
			p.WaitFor("screen", "dlg_confirm");
			p.Tap("dlg_confirm");
			p.WaitFor("screen", "pnl_title");
			for (int i = 0; i < 30 && !p.Run("screen").Contains("pnl_request"); i++)
			{
				p.Run("click pnl_title");
				p.Run("wait 1");
			}
			Tap(p, "pnl_start_story", "dump pnl_battle_normal", "ScBattleNormal");	// story 0's battle
			p.WaitFor("dump pnl_request", "ani_touch_screen");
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
			Swipe(p, 400, "(Clone)\n      ani_tutorial_effect_arrow_left");
			p.Run("drag pnl_main_slide_tuto/grid -400 0");
			p.WaitFor("dump pnl_request", "ani_touch_screen");
			Tap(p, "pnl_request", "dump dlg_request_clear", "lbl_fp");
			// the tutorial done: the full patch, the title again, login, the lobby
			Tap(p, "dlg_request_clear", "screen", "pnl_title");
			p.StartToLobby(true);
			Assert.Contains("COMPLETE_FIRST_TUTORIAL", File.ReadAllText(Path.Combine(p.DataDir, "PlayerPrefs.txt")));
		}
	}

	// a level-15 member (the server's 3740-3749 range) is offered the merge, arena and skill-swap tutorials in turn on arrival; each
	// plays its guided steps to its clear and back to the lobby
	[Fact]
	public void LevelFifteenMemberPlaysTheMergeArenaAndSkillSwapTutorials()
	{
		using (PlayerSession p = new PlayerSession(server, 3740))
		{
			p.StartToLobby();
			Assert.Contains("lbl_ap_total [UILabel] \"1125\"", p.PlayMergeTutorial());	// the evolved card
			Assert.Contains("lbl_level [UILabel] \"Lv.15\"", p.PlayArenaTutorial());
			string swapped = p.PlaySkillSwapTutorial();	// the base card's skill 10 swapped for the sub card's skill 2
			Assert.Contains("dspr_skill_icon_1 [UISprite] (skill_10)\n      dspr_skill_icon_2 [UISprite] (skill_2)", swapped);
			p.WaitFor("screen", "dlg_login_event");
		}
	}
}
