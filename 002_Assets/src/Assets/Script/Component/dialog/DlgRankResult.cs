/*
 * Shows arena battle results in a scroll list and lets the player replay a selected battle, view
 * that user's info, open gacha or close. UpdateData reads the dialog context, fills the point
 * labels and adds one list item per ResultData. The replay, identify and battle start handlers all
 * read the latest selected list item, so a selection has to exist first. Replay runs in two steps:
 * OnArenaReplay loads atlases and shows a start popup, and the popup's event calls BattleStart,
 * which sets up the battle and pushes the battle screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgRankResult : DlgComp
{
	/// <summary>
	/// One arena match record: a user's identity and display fields, both parties, and the
	/// BattleSequence that the replay passes to the battle screen.
	/// </summary>
	public struct ResultData
	{
		public string					m_useruid;
		public int						m_class;
		public int						m_party_leader;
		/// <summary>
		/// Invalidate treats 1 as a win and any other value as a loss.
		/// </summary>
		public int						m_result;
		public int						m_level;
		public int						m_rating;
		public string					m_nickname;
		public int 						m_br_seed;
		public string 					m_greeting;
		public List<BattleCard> 		src_party;
		public List<BattleCard> 		dst_party;
		public BattleSequence 			battle_seq;
		public int						dst_titleid;
		public string					dst_guildname;
		public int						m_profile;

		private ResultData(string _useruid, int _class, int _party_reader, int _result, int _level, 
		                   int _rating, string _nickname, int _br_seed, string _m_greeting,
		                   List<BattleCard> _src_party, List<BattleCard> _dst_party, BattleSequence _battle_seq,
		                   int _titleid, string _dst_guildname, int _profile)
		{
			m_useruid = _useruid;
			m_class = _class;
			m_party_leader = _party_reader;
			m_result = _result;
			m_level = _level;
			m_rating = _rating;
			m_nickname = _nickname;
			m_br_seed = _br_seed;
			m_greeting = _m_greeting;
			src_party = _src_party;
			dst_party = _dst_party;
			battle_seq = _battle_seq;
			dst_titleid = _titleid;
			dst_guildname = _dst_guildname;
			m_profile = _profile;
		}
	}

	/// <summary>
	/// Widget references for one result row; Invalidate copies a ResultData into them and picks the
	/// arena sprite by name, e.g. class 3 selects arena_level_3.
	/// </summary>
	public struct ResultDataUI
	{
		public UISprite		m_dspr_arena_level;
		public UISprite		m_dspr_card_thumbnail;
		public UISprite		m_dspr_text_image_result;
		public UILabel		m_lbl_level;
		public UILabel		m_lbl_my_rating;
		public UILabel 		m_lbl_name;
		public UILabel 		m_lbl_my_arena_level;

		public void Invalidate(ResultData rd)
		{
			m_dspr_arena_level.spriteName = string.Format("arena_level_{0}", rd.m_class);
			AppTools.ChangeCardSpriteAtlas(m_dspr_card_thumbnail, rd.m_party_leader,  Def.SPRITE_SUBSET._thumbnail_image, true);

			if (rd.m_result == 1) {
				m_dspr_text_image_result.spriteName = "text_image_win";
			} else {
				m_dspr_text_image_result.spriteName = "text_image_lose";
			}

			m_lbl_level.SetText(rd.m_level.ToString());
			m_lbl_my_rating.SetText(rd.m_rating.ToString());
			m_lbl_name.SetText(rd.m_nickname);
			m_lbl_my_arena_level.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), rd.m_class));
		}
	}

	// 투기장에 표시되는 결과 카드 최대 개수
	private const int MAX_RESULT_COUNT = 3;

	// ui
	private UILabel m_lbl_fp;
	private UILabel m_lbl_win_point;
	private UILabel m_lbl_energy;

	private NScrollList			scroll_list;

	private EUIImageButton		btn_cancel;
	private EUIImageButton		btn_gacha;
	private EUIImageButton		btn_arena_battle_replay;
	private EUIImageButton		btn_arena_enemy_identify;

	void Awake()
	{
		InitComponent();
	}

	void Start()
	{

	}

	void InitComponent()
	{
		m_lbl_fp           = this.GetComp<UILabel>("pnl_bottom/grp_fp/lbl_fp");
		m_lbl_win_point    = this.GetComp<UILabel>("pnl_bottom/grp_win_int/lbl_win_int");
		m_lbl_energy       = this.GetComp<UILabel>("pnl_bottom/grp_energy/lbl_energy");

		// The list uses the itm_arena_rank prefab, and SelectList is registered by name as the
		// confirm callback on this game object.
		scroll_list = this.FGetComp<NScrollList>("grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_arena_rank"), 1);
		scroll_list.AddConfirmEvt(this.gameObject, "SelectList");

		// buttons
		btn_cancel.AddEvent(this, "btn_close", "OnClose");
		btn_gacha.AddEvent(this, "btn_gacha", "OnGacha");
		btn_arena_battle_replay.AddEvent(this, "btn_arena_battle_replay", "OnArenaReplay");
		btn_arena_enemy_identify.AddEvent(this, "btn_arena_enemy_identify", "OnArenaIdentify");
	}

	/// <summary>
	/// Hides the top dialog, starts loading the battle atlases and the character atlases for the
	/// first src_party card and for m_party_leader, then shows the start popup filled from the
	/// record.
	/// </summary>
	void OnArenaReplay()
	{
		App.hom.Hide(App.mdm.Peek().gameObject);
		
		var selected = scroll_list.GetLatestSelectedItem<ItmArenaResult>();
		var replay_data = selected.result_data;

		StartCoroutine(GoScreenManager.Inst.CoBattleAtlasLoding());
		List<string> lst_character_atlas = new List<string>();
		
		
		// Atlas names follow the pattern id_character_image, e.g. id 1001 gives
		// 1001_character_image; indexing my_party[0] needs src_party to hold at least one card.
		var my_party		= replay_data.src_party;
		int my_party_leader = replay_data.m_party_leader;

		
		// atlas lading
		lst_character_atlas.Add(
			string.Format("{0}_character_image", my_party[0].id));
		lst_character_atlas.Add(
			string.Format("{0}_character_image", my_party_leader));
		
		StartCoroutine(GoScreenManager.Inst.SingleAtlasLoding(lst_character_atlas));
		
		// battlestart popup 출력 (콜백함수 포함)
		GameObject battle_popup = App.prefab.InstantiatePrefab("Panels/pnl_battle_start_arena_replay");
		
		// The popup's collider is resized to a 2000 by 2000 area and offset to z -100, giving it a
		// large input area placed forward of the popup.
		BoxCollider bc = battle_popup.FGetComp<BoxCollider>();
		bc.center = new Vector3(0f, 0f, -100f);
		bc.size = new Vector3(2000f, 2000f, 1f);
		
		GoArenaBattleStart comp = battle_popup.FGetComp<GoArenaBattleStart>();
		
		comp.InvalidateData(my_party[0].id, replay_data.m_party_leader,
		                    replay_data.m_nickname, replay_data.m_level,
		                    replay_data.m_greeting, replay_data.dst_titleid, replay_data.dst_guildname, false, -1, Def.CREW_PVP_TIER.NONE, -1, Def.CREW_PVP_TIER.NONE, false);
		
		// BattleStart is called by name on this game object when the popup's battle event fires,
		// so renaming that method breaks replay.
		comp.AddArenaBattleEvent(gameObject, "BattleStart");
	}

	/// <summary>
	/// Reads the selected item again instead of receiving data from the popup, so the selection
	/// must not change between the two steps.
	/// </summary>
	void BattleStart()
	{
		var selected = scroll_list.GetLatestSelectedItem<ItmArenaResult>();
		var replay_data = selected.result_data;

		// A new Dungeon is stored on App.my before InitBattle, because battle_logic is reached
		// through App.my.dungeon.
		DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();
		App.my.dungeon = dungeon;
		
		// The player side takes src_party from the record but the title, guild bonus and guild
		// name of the logged-in user; the opponent side gets the record's title and guild name and
		// an empty guild bonus.
		BattleLogic.BATTLE_USER_INFO user, opponent;
		
		user.cards		= replay_data.src_party;
		user.title_id 	= App.my.user_info.Get_Title();
		user.guild_bonus = App.gm.GetGuildBonus(true);
		user.guild_name = App.gm.m_GuildInfo.guildName;
		
		opponent.cards		= replay_data.dst_party;
		opponent.title_id 	= replay_data.dst_titleid;
		opponent.guild_bonus = new Dictionary<int, int>();
		opponent.guild_name = replay_data.dst_guildname;
		
		App.my.dungeon.battle_logic.InitBattle(user, opponent, false, false, true);
		
		// The battle screen receives the stored battle_seq and the record's m_level through this
		// context.
		var ctx = new Dictionary<string, object>
		{
			{"battle_mode", Def.BATTLE_MODE.BATTLE},
			{"battle_type", Def.BATTLE_TYPE.ArenaReplay},
			{"seq", replay_data.battle_seq},
			{"dungeon_id", 5},
			{"bg", "arena"},
			{"absorb_level", replay_data.m_level},
		};
		
		App.sm.Push("pnl_battle_normal" , ctx);
		App.mdm.Pop();

	}

	/// <summary>
	/// Closes the dialog first, then requests the selected record's user info by m_useruid.
	/// </summary>
	void OnArenaIdentify()
	{
		App.mdm.Pop();

		var selected = scroll_list.GetLatestSelectedItem<ItmArenaResult>();
		var replay_data = selected.result_data;

		App.lp.ReqUserInfo(replay_data.m_useruid, 2);
	}

	/// <summary>
	/// Both close and gacha clear arena_info.result_view_info before popping, so the results are
	/// discarded on either path.
	/// </summary>
	void OnClose()
	{
		App.my.arena_info.result_view_info.Clear();
		
		App.mdm.Pop();
	}

	void OnGacha()
	{
		App.my.arena_info.result_view_info.Clear();
		
		App.mdm.Pop();
		
		// If the gacha control flag is off, the dialog is already closed and only a server-off
		// notice is shown.
		if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.GACHA) == false)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}

		// Copies the current mileage into mileage_temp before the gacha screen is pushed.
		App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
		App.sm.PushCom<ScPnlGacha>("pnl_gacha", null);
	}

	// ui
	public void UpdateData()
	{
		// Expects the top dialog's context to hold int values under fp, en and winpoint and a List
		// of ResultData under result_data; a missing key or a value of the wrong type throws at
		// the indexer or the casts.
		Dictionary<string, object> ctx = App.mdm.PeekCTX();

		m_lbl_fp.SetText((int)ctx["fp"]);
		m_lbl_energy.SetText((int)ctx["en"]);
		m_lbl_win_point.SetText((int)ctx["winpoint"]);
		
		var results = ctx.Get<List<ResultData>>("result_data");
		foreach(ResultData rd in results)
		{
			var itm = scroll_list.Add().FGetComp<ItmArenaResult>();
			itm.UpdateData(rd);
		}
	}
}
