/*
 * Plays the normal battle-start effect as a chain of tween callbacks. InitElement caches the
 * parts, sets the tween timings and finish callbacks, and picks the background. Start resets
 * everything and plays the title tween. When the title finishes, the crash glass appears and the
 * dark title tween and the object's own animation start. When the dark title finishes, three dark
 * tweens play. OnEnable resets the parts, and the last dark tween's finish goes to the receiver
 * set by AddEvent.
 */
using UnityEngine;

public class GoBattleStart : MonoBehaviour
{
	/// <summary>
	/// These public fields are filled or overwritten by the lookups in InitElement during Awake.
	/// </summary>
	public UIPanel pnl_this;
	public Animation ani_this;

	public UISprite spr_crash_glass;
	
	public UITweener twn_battle_text_image;
	public UITweener twn_battle_text_dark;

	public UITweener twn_battle_dark_a;
	public UITweener twn_battle_dark_b;
	public UITweener twn_battle_dark_c;
	
	private float delay_dark_appear;

	void Awake ()
	{
		InitElement ();
		ResetData ();
	}

	void OnEnable()
	{
		ResetData ();
	}
	
	void InitElement()
	{
		ani_this = this.GetComp<Animation>();
		spr_crash_glass = this.GetComp<UISprite>("spr_crash_glass");
		
		twn_battle_text_image = this.GetComp<UITweener>("spr_battle_text_image");
		twn_battle_text_dark = this.GetComp<UITweener>("spr_battle_text_dark");
		
		twn_battle_dark_a = this.GetComp<UITweener>("spr_battle_dark_a");
		twn_battle_dark_b = this.GetComp<UITweener>("spr_battle_dark_b");
		twn_battle_dark_c = this.GetComp<UITweener>("spr_battle_dark_c");
		
		// The 0.25s title move is followed by the 1.0s dark title; each finish triggers the next
		// step through its callback name.
		twn_battle_text_image.duration = 0.25f;
		twn_battle_text_image.eventReceiver = gameObject;
		twn_battle_text_image.callWhenFinished = "_BattleTextMoveFinish";
		
		twn_battle_text_dark.duration = 1.0f;
		twn_battle_text_dark.eventReceiver = gameObject;
		twn_battle_text_dark.callWhenFinished = "_BattleDarkMoveFinish";
		
		//bg
		GameObject dungeon_bg = transform.FindChild("dspr_bg_dungeon").gameObject;
		
		// Copies the atlas and sprite name from the sprite at pnl_mid/grp_bg/dspr_bg_1 under the
		// object that App.sm.PeekGobj returns.
		if(IsRequesting())
		{
			//話しかけたモンスターの背景を流用する
			UISprite spr = App.sm.PeekGobj().FGetComp<UISprite>("pnl_mid/grp_bg/dspr_bg_1");
			
			dungeon_bg.FGetComp<UISprite>().atlas = spr.atlas;
			dungeon_bg.FGetComp<UISprite>().spriteName = spr.spriteName;
		}
		else
		{
			// Otherwise the background is chosen from the current dungeon id.
			AppTools.ChangeDungeonBG(dungeon_bg.transform.GetComponent<UISprite>(), App.my.dungeon.dungeon_id );
		}
		
	}
	
	/// <summary>
	/// Returns every tween to its start and hides it, and stops and rewinds the animation, so a
	/// replay begins from a blank state.
	/// </summary>
	public void ResetData()
	{
		twn_battle_text_image.Reset();
		twn_battle_text_dark.Reset();
		
		twn_battle_dark_a.Reset();
		twn_battle_dark_b.Reset();
		twn_battle_dark_c.Reset();
		
		ani_this.Stop ();
		ani_this.Rewind ();
		
		twn_battle_text_dark.gameObject.SetActive(false);
		
		twn_battle_dark_a.gameObject.SetActive(false);
		twn_battle_dark_b.gameObject.SetActive(false);
		twn_battle_dark_c.gameObject.SetActive(false);

		twn_battle_text_image.gameObject.SetActive(false);
		
		spr_crash_glass.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Public, but Unity also calls it once, before the first Update after the object is first
	/// enabled.
	/// </summary>
	public void Start()
	{
		ResetData();
		
		twn_battle_text_image.gameObject.SetActive(true);
		twn_battle_text_image.Play(true);
	}
	
	public void ShowEncounterDirecting(bool is_rare)
	{
		UISprite title = this.GetComp<UISprite>("spr_battle_text_image");
		// Rare encounters show the hard-encounter title sprite.
		title.spriteName = is_rare ? "Image_Text_Hard_Encounter" : "Image_Text_Encounter";
		
		// Activating runs OnEnable (a reset); Start follows only on the first activation.
		gameObject.SetActive(true);
	}
	
	void _BattleTextMoveFinish()
	{
		App.sound.Play(Def.SOUND.se_battle);
		
		spr_crash_glass.gameObject.SetActive(true);
		
		twn_battle_text_dark.gameObject.SetActive(true);
		twn_battle_text_dark.Play(true);
		
		ani_this.Play ();
	}
	
	void _BattleDarkMoveFinish()
	{
		twn_battle_dark_a.gameObject.SetActive(true);
		twn_battle_dark_b.gameObject.SetActive(true);
		twn_battle_dark_c.gameObject.SetActive(true);
		
		twn_battle_dark_a.Play(true);
		twn_battle_dark_b.Play(true);
		twn_battle_dark_c.Play(true);
	}
	
	bool IsRequesting()
	{
		// A dungeon id of 0 is what marks the requesting case that selects the copied background.
		return App.my.dungeon.dungeon_id == 0;
	}

	/// <summary>
	/// The last dark tween's finish is the completion signal for the whole effect.
	/// </summary>
	public void AddEvent (GameObject reciver, string fn_str)
	{
		twn_battle_dark_c.eventReceiver = reciver;
		twn_battle_dark_c.callWhenFinished = fn_str;
	}
}
