using Xunit;

// guild (crew) membership and management, as a player without a guild runs it
public class GuildJobTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public GuildJobTests(ServerFixture server)
	{
		this.server = server;
	}

	// a tap once the screen takes input again (dialogs and requests hold it while they run)
	public static void Tap(PlayerSession p, string path)
	{
		// Waiting for input before each click keeps a click from being lost to a busy screen.
		p.WaitFor("screen", "input on");
		p.Run("click " + path);
	}

	// taps the lobby's guild button (again while the lobby is still busy) until the screen shows what it opens
	static void TapGuildButton(PlayerSession p, string opens)
	{
		// The guild button is tried at most 30 times, 1 s apart; the WaitFor after the loop fails
		// the test if the screen never comes.
		for (int i = 0; i < 30 && !p.Run("screen").Contains(opens); i++)
		{
			p.Run("click pnl_main_community/pnl_bottom/grp_button/btn_guild");
			p.Run("wait 1");
		}
		p.WaitFor("screen", opens);
	}

	// lobby -> guild button -> search -> the row's guild -> join; its (made-up) leader takes the application at once
	public static void JoinGuild(PlayerSession p, string row)
	{
		TapGuildButton(p, "dlg_guild_join_check");
		Tap(p, "dlg_guild_join_check/btn_crew_search");
		p.WaitFor("dump pnl_guild_search", row);
		Tap(p, row);
		Tap(p, "pnl_guild_search/pnl_bottom/grp_button/btn_join");
		p.WaitFor("screen", "dlg_guild_join");
		Tap(p, "dlg_guild_join/btn_basic_set");
		p.WaitFor("dump dlg_confirm", "Application completed");
		Tap(p, "dlg_confirm");
		Tap(p, "pnl_guild_search/pnl_bottom/grp_button/btn_back");
		// The newline picks pnl_guild itself, not pnl_guild_search or other names that start with
		// it.
		TapGuildButton(p, "pnl_guild\n");
	}

	// a level-10 member (the server's 3750-3799 range) plays the merge and arena tutorials offered on arrival (as the arena job
	// test does), makes a guild and stands on its home
	public static void CreateGuild(PlayerSession p, string name)
	{
		// The tutorials come first because they are offered on arrival and would otherwise cover
		// the guild screens.
		p.PlayLevelTenTutorials();
		TapGuildButton(p, "dlg_guild_join_check");
		Tap(p, "dlg_guild_join_check/btn_crew_create");
		// This waits for the name prompt before typing into it.
		p.WaitFor("dump dlg_guild_set_up", "Crew insert crew name");
		p.WaitFor("screen", "input on");
		p.Run("type dlg_guild_set_up/grp_guild_name/ipt_guild_name " + name);
		Tap(p, "dlg_guild_set_up/grp_guild_simbol/btn_simbol_devil");
		Tap(p, "dlg_guild_set_up/btn_ok");
		// The confirm text carries the guild name the server accepted.
		p.WaitFor("dump dlg_confirm", "Crew create " + name);
		Tap(p, "dlg_confirm");
		TapGuildButton(p, "pnl_guild\n");
	}

	// the leader sees the application with its message and takes it: the applicant is a member
	[Fact]
	public void LeaderCreatesAGuildAndAcceptsAnApplication()
	{
		// 3760 is in the level-10 range, the level the guild setup asks for.
		using (PlayerSession lead = new PlayerSession(server, 3760))
		using (PlayerSession p = new PlayerSession(server))
		{
			lead.StartToLobby();
			CreateGuild(lead, "Larks");
			// The applicant starts only after the guild exists, so the search lists it.
			p.StartToLobby();
			TapGuildButton(p, "dlg_guild_join_check");
			Tap(p, "dlg_guild_join_check/btn_crew_search");
			p.WaitFor("dump pnl_guild_search", "\"Larks\"");
			// Row 2 is taken to be Larks, after the guilds in rows 0 and 1.
			Tap(p, "itm_guild_list_2");
			Tap(p, "pnl_guild_search/pnl_bottom/grp_button/btn_join");
			p.WaitFor("screen", "dlg_guild_join");
			p.WaitFor("screen", "input on");
			p.Run("type dlg_guild_join/ipt_msg I explore every day");
			Tap(p, "dlg_guild_join/btn_basic_set");
			p.WaitFor("dump dlg_confirm", "Application completed");
			Tap(lead, "pnl_guild/pnl_bottom/grp_button/btn_guild_management");
			Tap(lead, "pnl_guild_management/pnl_mid/btn_crew_join_list");
			Assert.Contains("lbl_msg [UILabel] \"I explore every day\"", lead.WaitFor("dump pnl_crew_join_list", "itm_mail_list_0"));
			Tap(lead, "pnl_guild_management/pnl_bottom/grp_button/grp_tab_3/btn_accept");
			Tap(lead, "dlg_select/btn_ok");
			lead.WaitFor("dump dlg_confirm", "Crew join approve");
			Tap(lead, "dlg_confirm");
			// Once accepted, the application leaves the join list.
			Assert.DoesNotContain("itm_mail_list_0", lead.Run("dump pnl_crew_join_list"));
			Tap(lead, "pnl_guild_management/pnl_mid/btn_crew_user_information");
			// A second member row means the applicant has joined.
			lead.WaitFor("dump pnl_crew_user_information", "itm_guild_user_1");
		}
	}

	[Fact]
	public void PlayerJoinsAGuildAndSeesItsHomeAndMembers()
	{
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			JoinGuild(p, "itm_guild_list_0");
			Assert.Contains("lbl_guild_name [UILabel] \"Night Owls\"", p.Run("dump pnl_guild/pnl_mid/grp_info"));
			Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_management");
			p.WaitFor("screen", "pnl_guild_management");
			Tap(p, "pnl_guild_management/pnl_mid/btn_crew_user_information");
			string members = p.WaitFor("dump pnl_guild_management/pnl_mid/pnl_crew_user_information", "\"tester\"");
			Assert.Contains("\"Ren\"", members);
			Assert.Contains("\"Crew leader\"", members);
		}
	}

	// a level-15 member (the server's 3800-3849 range: 1000 upgrade points) donates; the guild buys the bonus of its own symbol
	// at the next level's CREW_LEVEL cost less the data's discount
	[Fact]
	public void MemberDonatesAndTheGuildBuysABonus()
	{
		using (PlayerSession p = new PlayerSession(server, 3801))
		{
			p.StartToLobby();
			JoinGuild(p, "itm_guild_list_0");
			Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_management");
			Tap(p, "pnl_guild_management/pnl_mid/btn_crew_user_information");
			Tap(p, "pnl_guild_management/pnl_bottom/grp_button/grp_tab_2/btn_guild_donate");
			p.WaitFor("screen", "input on");
			p.Run("type dlg_guild_donate/grp_guild_up 1000");
			p.Run("type dlg_guild_donate/grp_guild_coin 9000");
			Tap(p, "dlg_guild_donate/btn_ok");
			Tap(p, "dlg_confirm");
			Tap(p, "pnl_guild_management/pnl_bottom/grp_button/btn_back");
			Tap(p, "pnl_guild/pnl_bottom/grp_button/btn_guild_bonus");
			Tap(p, "pnl_guild_bonus/pnl_mid/btn_skypia_bonus");
			Tap(p, "itm_guild_bonus_0");
			Tap(p, "itm_guild_bonus_0");
			// 900 is the next level's cost less the data's discount, as the confirm dialog shows
			// it.
			Assert.Contains("lbl_guild_up [UILabel] \"900\"", p.WaitFor("dump dlg_guild_bonus_first", "lbl_guild_up"));
			Tap(p, "dlg_guild_bonus_first/btn_ok");
			p.WaitFor("dump dlg_confirm", "Crew bonus upgrade Banner of Guard Lv1");
			Assert.Contains("lbl_level [UILabel] \"Lv.1\"", p.Run("dump pnl_guild_bonus/pnl_mid/grp_grid"));
		}
	}

	[Fact]
	public void CreatingAGuildBelowItsLevelIsRefused()
	{
		// A default session is below the level 10 that creating a guild needs.
		using (PlayerSession p = new PlayerSession(server))
		{
			p.StartToLobby();
			TapGuildButton(p, "dlg_guild_join_check");
			Tap(p, "dlg_guild_join_check/btn_crew_create");
			p.WaitFor("dump dlg_guild_set_up", "Crew insert crew name");
			// The setup dialog shows 10 as the required level.
			Assert.Contains("\"10\"", p.Run("dump dlg_guild_set_up/grp_livel"));
			p.WaitFor("screen", "input on");
			p.Run("type dlg_guild_set_up/grp_guild_name/ipt_guild_name Larks");
			Tap(p, "dlg_guild_set_up/grp_guild_simbol/btn_simbol_devil");
			Tap(p, "dlg_guild_set_up/btn_ok");
			p.WaitFor("dump dlg_confirm", "\"Level insufficient\"");
			// The refusal also closes the setup dialog.
			Assert.DoesNotContain("dlg_guild_set_up", p.Run("screen"));
		}
	}
}
