/*
 * Configures the normal battle scene from the context dictionary on top of the scene stack. Awake
 * hands that context to Dispatch, which starts the battle music, copies mode, type, dungeon id,
 * retry count and sequence onto the GoPlayBattleSequence on the same object, and picks the
 * boss-panel background. GetUserLevel reads the same context again to find a level.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using DlgLobbyType = DlgLobbyMenu.LOBBY_TYPE;




public class ScBattleNormal : MonoBehaviour
{
	GoPlayBattleSequence m_play_battle_sequence;

	void Awake () 
	{
		this.Dispatch (App.sm.PeekCTX ());
	}

	void Dispatch (Dictionary<string, object> ctx)
	{
	    // Without a context or a battle_mode key the scene is left unconfigured; dungeon_id, by
	    // contrast, must be present or the lookup throws.
	    if (null == ctx)
	    {
	        return;
	    }

	    if (false == ctx.ContainsKey("battle_mode"))
	    {
	        return;
	    }
        
        Def.BATTLE_MODE battle_mode = (Def.BATTLE_MODE)(int)ctx["battle_mode"];

        int dungeon_id = (int)ctx["dungeon_id"];

        // A missing battle_type is filled from the dungeon's step reward and written back, so
        // later readers of this dictionary see it too.
        if (false == ctx.ContainsKey("battle_type")) ctx["battle_type"] = App.my.dungeon.step_reward.brt;
        Def.BATTLE_TYPE battle_type = (Def.BATTLE_TYPE)(int)ctx["battle_type"];

        int continue_in_failure = 0;
       	        
        // Only REQUEST mode reads continue_in_failure; other modes keep 0.
        if( battle_mode == Def.BATTLE_MODE.REQUEST ) 
        {
           	continue_in_failure = (int)ctx["continue_in_failure"];
        }

		App.sound.Play ("bg_battle");
		
		m_play_battle_sequence = gameObject.FGetComp<GoPlayBattleSequence>();

		if (ctx.ContainsKey ("seq")) 
		{
			m_play_battle_sequence.m_battle_seq = (BattleSequence)ctx ["seq"];
			// A passed sequence is consumed here, so a later Dispatch on this context falls back
			// to the dungeon's own battle sequence.
			ctx.Remove ("seq");
		}
		else 
		{
			m_play_battle_sequence.m_battle_seq = App.my.dungeon.battle_logic.battle_seq;
		}
		
		m_play_battle_sequence.m_battle_type = battle_type;
        m_play_battle_sequence.m_battle_mode = battle_mode;

		m_play_battle_sequence.m_dungeon_id = dungeon_id;
		m_play_battle_sequence.m_continue_in_failure = continue_in_failure;

		if (battle_type == Def.BATTLE_TYPE.ArenaReplay || battle_type == Def.BATTLE_TYPE.PVP) 
		{
			// Only pvp and arena map to a background name; any other value leaves it empty.
			string battle_bg = (string)ctx ["bg"];
			string ret_val = string.Empty;

			if (battle_bg.Equals ("pvp"))
				ret_val = "bg_pvp";
			else if (battle_bg.Equals ("arena"))
				ret_val = "bg_arena_battle";

			UISprite pvp_arena_bg = this.FGetComp<UISprite>(new[]{"pnl_mid/dspr_bg_battle_boss"});
			AppTools.ChangeUISpriteAtlas(pvp_arena_bg,"Gstar/bg/"+ret_val,ret_val);
		} 
		else if (battle_type != Def.BATTLE_TYPE.ArenaReplay && battle_type != Def.BATTLE_TYPE.PVP && this.IsRequesting()) 
		{
			UISprite bg_battle_uisprite = this.FGetComp<UISprite>(new[]{"pnl_mid/dspr_bg_battle_boss"});
			int background_id = App.sm.PeekComp<ScRequest>().background_id;
			App.am.Link_request_bg_N(bg_battle_uisprite, background_id);
		} 
	    else
	    {
            AppTools.ChangeDungeonBG(transform.FindChild("pnl_mid/dspr_bg_battle_boss").GetComponent<UISprite>(), dungeon_id);
        }
	}

	/// <summary>
	/// A dungeon_id of 0 marks a request battle rather than a dungeon run.
	/// </summary>
	private bool IsRequesting()
	{
		return App.my.dungeon.dungeon_id == 0;
	}
		
	/// <summary>
	/// absorb_level in the context wins; otherwise the dungeon's pvp_user_info level if above 0;
	/// otherwise 0.
	/// </summary>
	public int GetUserLevel()
	{
		int user_level = 0;
		Dictionary<string, object> ctx = App.sm.PeekCTX();

		if (ctx != null && ctx.ContainsKey("absorb_level")) 
		{
			user_level = (int)ctx["absorb_level"];
		} 
		else if (App.my.dungeon != null && App.my.dungeon.pvp_user_info.Get_lvl () > 0) 
		{
			user_level = App.my.dungeon.pvp_user_info.Get_lvl ();	
		}

		return user_level;
	}
}
