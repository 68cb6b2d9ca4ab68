/*
 * Shows the arena battle intro screen. Awake plays the yellow-tape animation. InvalidateData fills
 * the bottom half with the local player's portrait, name, level, greeting, title and crew, and the
 * top half with the opponent's. When the animation ends, FinishAni arms the screen for dismissal.
 * OnClick ignores clicks until finish_ani is set, then hands control to a SendMessage receiver or
 * a delegate and destroys this object. In a dungeon auto-progress mode the click is simulated one
 * second after the animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoArenaBattleStart : MonoBehaviour {

	public delegate void VoidFn();

	/// <summary>
	/// Callback run on dismissal when no receiver is set; assigned by the delegate overload of
	/// AddArenaBattleEvent.
	/// </summary>
	private		VoidFn				click_fn;
	/// <summary>
	/// Object sent the receive_func message on dismissal; it is checked before click_fn, so it wins
	/// if both are set.
	/// </summary>
	private		GameObject			receiver;
	private		string				receive_func;

	private		GameObject			ani_grp_yellow_tape_1;
	/// <summary>
	/// Becomes true only once the tape animation has ended, either directly in FinishAni or later
	/// in AutoClick; until then OnClick ignores clicks.
	/// </summary>
	private		bool				finish_ani;
	
	private		UISprite			dspr_user_top;
	private		UISprite			dspr_user_bot;
	
	private		UILabel				lbl_my_guild_name;
	private		UILabel				lbl_my_nickname;
	private		UILabel				lbl_my_lvl;
	private		UILabel				lbl_my_msg;
	private		UILabel				lbl_my_crew_pvp_rate;
	private		UILabel				lbl_my_guild_name2;
	private		UISprite			spr_my_crew_pvp_tier;
		
	private		UILabel				lbl_user_guild_name;
	private		UILabel				lbl_user_nickname;
	private		UILabel				lbl_user_lvl;
	private		UILabel				lbl_user_msg;
	private		UILabel				lbl_user_crew_pvp_rate;
	private		UILabel				lbl_user_guild_name2;
	private		UISprite			spr_user_crew_pvp_tier;
	
	void Awake()
	{
		ani_grp_yellow_tape_1	= this.GetGobj("grp_top_bg/ani_grp_yellow_tape");
		
		var ani_grp_yellow_tape_1_ani 	= ani_grp_yellow_tape_1.FGetComp<Animan>();
 		ani_grp_yellow_tape_1_ani.PlayAnimation("ani_grp_yellow_tape_replay_arena", false, false);
		// FinishAni is registered as the animation's callback, and that callback is what later
		// lets the screen be dismissed.
		ani_grp_yellow_tape_1_ani.AddCallBack(FinishAni);
	}
	
	public void InvalidateData(int my_party_leader, int user_party_leader,
								string user_nickname, int user_lvl, string user_msg,
								int dst_titleid, string crew_name,
								bool guild_pvp,
								int crew_enemy_pvp_rate = -1, Def.CREW_PVP_TIER crew_enemy_pvp_tier = Def.CREW_PVP_TIER.NONE,
								int crew_my_pvp_rate = -1, Def.CREW_PVP_TIER crew_my_pvp_tier = Def.CREW_PVP_TIER.NONE,
								bool is_show_crew_pvp_rate = false
								)
	{
		
		// 일단 hide 시킨 후에 다시 setting
		GameObject guildGroupObj1	= this.GetGobj("ani_user_info_bot/grp_1");
		GameObject guildGroupObj2	= this.GetGobj("ani_user_info_bot/grp_4");
		GameObject guildGroupObj3	= this.GetGobj("ani_user_info_top/grp_1");
		GameObject guildGroupObj4	= this.GetGobj("ani_user_info_top/grp_4");
		// In both panels grp_1 holds the title row and grp_4 the guild row. All four start hidden
		// so a repeated call does not leave stale rows from earlier data, and each is re-shown
		// below only when its data exists.
		guildGroupObj1.SetActiveR(false);
		guildGroupObj2.SetActiveR(false);
		guildGroupObj3.SetActiveR(false);
		guildGroupObj4.SetActiveR(false);
		
		// Widgets are looked up again on every call rather than cached in Awake; "my" fields point
		// into the bottom panel and "user" fields into the top panel.
		lbl_my_guild_name		= this.FGetComp<UILabel>("ani_user_info_bot/grp_4/lbl_guild_name");
		lbl_my_nickname 		= this.FGetComp<UILabel>("ani_user_info_bot/grp_2/lbl_user_card_name");
		lbl_my_lvl				= this.FGetComp<UILabel>("ani_user_info_bot/grp_2/lbl_user_level");
		lbl_my_msg				= this.FGetComp<UILabel>("ani_user_info_bot/grp_3/lbl_user_msg");
		lbl_my_crew_pvp_rate	= this.FGetComp<UILabel>("ani_user_info_bot/grp_5/lbl_my_rating");
		lbl_my_guild_name2		= this.FGetComp<UILabel>("ani_user_info_bot/grp_5/lbl_guild_name");
		spr_my_crew_pvp_tier 	= this.FGetComp<UISprite>("ani_user_info_bot/grp_5/dspr_arena_level");
		
		lbl_user_guild_name 	= this.FGetComp<UILabel>("ani_user_info_top/grp_4/lbl_guild_name");
		lbl_user_nickname 		= this.FGetComp<UILabel>("ani_user_info_top/grp_2/lbl_user_card_name");
        lbl_user_lvl 			= this.FGetComp<UILabel>("ani_user_info_top/grp_2/lbl_user_level");
		lbl_user_msg			= this.FGetComp<UILabel>("ani_user_info_top/grp_3/lbl_user_msg");
		lbl_user_crew_pvp_rate	= this.FGetComp<UILabel>("ani_user_info_top/grp_5/lbl_my_rating");
		lbl_user_guild_name2	= this.FGetComp<UILabel>("ani_user_info_top/grp_5/lbl_guild_name");
		spr_user_crew_pvp_tier 	= this.FGetComp<UISprite>("ani_user_info_top/grp_5/dspr_arena_level");
		
		dspr_user_top			= this.FGetComp<UISprite>("ani_user_top/dspr_user_top");
		dspr_user_bot			= this.FGetComp<UISprite>("ani_user_bot/dspr_user_bot");
		
		{ // guild info
			// me
			if ( App.gm.m_GuildInfo.guildUid != -1 )
			{
				// A guildUid of -1 means the local player has no guild, so grp_4 stays hidden.
				guildGroupObj2.SetActiveR(true);
				lbl_my_guild_name.SetText( App.gm.m_GuildInfo.guildName );
				
			}
			
			// opp
			if ( string.IsNullOrEmpty(crew_name) == false )
			{
				// An opponent with a null or empty crew_name gets no guild row.
				guildGroupObj4.SetActiveR(true);
				lbl_user_guild_name.SetText( crew_name );
			}
		}
		
		// The local player's party leader is drawn in the bottom portrait and the opponent's in
		// the top one.
		AppTools.ChangeCardSpriteAtlas( dspr_user_bot, my_party_leader, Def.SPRITE_SUBSET._character_image, true );
		AppTools.ChangeCardSpriteAtlas( dspr_user_top, user_party_leader, Def.SPRITE_SUBSET._character_image, true );
		
		lbl_my_nickname.SetText(App.my.user_info.Get_nickname());
		lbl_my_lvl.SetText("Lv." + App.my.user_info.Get_lvl());
		lbl_my_msg.SetText(App.my.user_info.Get_greeting());
		
		if (App.my.user_info.Get_Title() > 0)
		{
			// 타이틀 visible
			guildGroupObj1.SetActiveR(true);
			
			// 내 타이틀 id
			int titleId = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.id,
						App.my.user_info.Get_Title());
			// The stored title value is mapped through TITLE_LIST to an id, and that id's color
			// column prefixes the localized name as markup, e.g. color ffcc00 gives
			// "[ffcc00]Name". An id of 0 or less leaves the label empty while grp_1 stays visible.
			string titleColor = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.color, titleId.ToString() );
			string titleText;
			if (titleId > 0)
			{
				titleText = "[" + titleColor + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, titleId.ToString());
			}
			else
			{
				titleText = string.Empty;
			}
			this.GetComp<UILabel>("ani_user_info_bot/grp_1/lbl_user_title").SetText(titleText);
		}
		
		lbl_user_nickname.SetText(user_nickname);
		lbl_user_lvl.SetText("Lv." + user_lvl);
		lbl_user_msg.SetText(user_msg);
		 	
		if (dst_titleid > 0)
		{
			guildGroupObj3.SetActiveR(true);
			// 상대방 타이틀 id
			int titleId = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.id,
						dst_titleid);
			// Same lookup as the local title, but driven by dst_titleid and written to the top
			// panel's label.
			string titleColor = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.color, titleId.ToString() );
			string titleText;
			if (titleId > 0)
			{
				titleText = "[" + titleColor + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, titleId.ToString());
			}
			else
			{
				titleText = string.Empty;
			}
			this.GetComp<UILabel>("ani_user_info_top/grp_1/lbl_user_title").SetText(titleText);
		}
		
		// 크루 pvp
		if ( guild_pvp )
		{
			// Crew PvP replaces the title and guild rows entirely, so all four groups are hidden
			// again even if they were shown above. grp_5 carries the crew names instead.
			guildGroupObj1.SetActiveR(false);
			guildGroupObj2.SetActiveR(false);
			guildGroupObj3.SetActiveR(false);
			guildGroupObj4.SetActiveR(false);
			
			this.GetGobj("ani_user_info_bot/grp_5").SetActiveR(true);
			this.GetGobj("ani_user_info_top/grp_5").SetActiveR(true);
			
			lbl_my_guild_name2.SetActiveR(true);
			lbl_user_guild_name2.SetActiveR(true);
			
			lbl_my_guild_name2.SetText(App.gm.m_GuildInfo.guildName);
			lbl_user_guild_name2.SetText(crew_name);
			
			App.hom.Show( spr_my_crew_pvp_tier.gameObject );		// tier
			App.hom.Show( spr_user_crew_pvp_tier.gameObject );		// tier
			
			// BRONZE maps to arena_level_5, SILVER to arena_level_4 and GOLD to arena_level_2. A
			// tier with no case keeps the sprite's current name and stays shown.
			switch (crew_my_pvp_tier)
			{
				case Def.CREW_PVP_TIER.NONE: // 안 보여준다. show/hide만 해야 componet가 살아있다..;ㅠ
					App.hom.Hide( spr_my_crew_pvp_tier.gameObject );
					break;
				case Def.CREW_PVP_TIER.BRONZE:
					spr_my_crew_pvp_tier.spriteName = "arena_level_5";
					break;
				case Def.CREW_PVP_TIER.SILVER:
					spr_my_crew_pvp_tier.spriteName = "arena_level_4";
					
					break;
				case Def.CREW_PVP_TIER.GOLD:
					spr_my_crew_pvp_tier.spriteName = "arena_level_2";
					break;
			}
			
			switch (crew_enemy_pvp_tier)
			{
				case Def.CREW_PVP_TIER.NONE: // 안 보여준다. show/hide만 해야 componet가 살아있다..;ㅠ
					App.hom.Hide( spr_user_crew_pvp_tier.gameObject );
					break;
				case Def.CREW_PVP_TIER.BRONZE:
					spr_user_crew_pvp_tier.spriteName = "arena_level_5";
					break;
				case Def.CREW_PVP_TIER.SILVER:
					spr_user_crew_pvp_tier.spriteName = "arena_level_4";
					
					break;
				case Def.CREW_PVP_TIER.GOLD:
					spr_user_crew_pvp_tier.spriteName = "arena_level_2";
					break;
			}
			
			// rank나 rate
			GameObject lblOcRankObj1 = this.GetGobj("ani_user_info_bot/grp_5/@lbl_occupied_rank");
			GameObject lblOcRankObj2 = this.GetGobj("ani_user_info_top/grp_5/@lbl_occupied_rank");
			// Rates appear as the raw integer plus a percent sign, e.g. 57 becomes "57 %". When
			// rates are hidden, the occupied-rank labels are hidden with them.
			if ( is_show_crew_pvp_rate )
			{
				App.hom.Show( new GameObject[]{lbl_my_crew_pvp_rate.gameObject, lbl_user_crew_pvp_rate.gameObject, lblOcRankObj1, lblOcRankObj2} );
				lbl_my_crew_pvp_rate.SetText(crew_my_pvp_rate + " %");
				lbl_user_crew_pvp_rate.SetText(crew_enemy_pvp_rate + " %");
			}
			else
			{
				App.hom.Hide( new GameObject[]{lbl_my_crew_pvp_rate.gameObject, lbl_user_crew_pvp_rate.gameObject, lblOcRankObj1, lblOcRankObj2} );
			}
		}
		
		// The warning sound plays on every call, in both normal and crew PvP modes.
		App.sound.Play( Def.SOUND.se_warning );
	}
	
	public void AddArenaBattleEvent(GameObject recevier, string fn_str)
	{
		// fn_str must name a method on recevier; with DontRequireReceiver, SendMessage does
		// nothing if that method is absent.
		receiver = recevier;
		receive_func = fn_str;
	}
	
	public void AddArenaBattleEvent(VoidFn click_fn)
	{
		this.click_fn = click_fn;
	}
	
	void FinishAni()
	{
		// The touch prompt is spawned as a child of this screen, then moved 580 units down and 70
		// units back along its own axes.
		GameObject touch_screen_ani = App.prefab.InstantiatePrefab("Motion/ani_touch_screen", new Vector3(0, 0, 1000));
		gameObject.AddChild(touch_screen_ani);
		touch_screen_ani.transform.Translate(Vector3.up * -580);
		touch_screen_ani.transform.Translate(Vector3.forward * -70);
		
		if (App.my.dungeon != null)
		{
			// In any auto-progress mode other than NONE, finish_ani stays false, so manual clicks
			// are ignored until AutoClick fires a second later.
			if (App.my.dungeon.auto_progress != Def.DUNGEON_AUTO_PROGRESS.NONE)
			{
				StartCoroutine( AutoClick(1.0f) );
				return;
			}
		}
		
		finish_ani = true;
	}
	
	IEnumerator AutoClick(float time)
	{
		yield return new WaitForSeconds(time);
		
		// finish_ani must be set before OnClick, otherwise the simulated click would be rejected.
		finish_ani = true;
		OnClick();
	}
	
	void OnClick()
	{
		if (finish_ani)
		{
			// After dispatching, this object is destroyed so the screen closes. If neither
			// receiver nor click_fn is set, the click does nothing and the screen remains.
			if (receiver != null)
			{
				receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
				UnityEngine.Object.DestroyObject(gameObject);
				
				return;
			}
			
			if (click_fn != null)
			{
				click_fn();
				UnityEngine.Object.DestroyObject(gameObject);
				
				return;
			}
		}
	}
}
