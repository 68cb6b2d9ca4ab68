/*
 * Plays the boss-battle intro, and it runs in a fixed order. Awake caches the tweeners and links
 * the first text tween's finish to OnTextMoveFinish. It also adds an EndShake event at the end of
 * the shake clip, and picks what EndShake will run from the scene context's battle mode. Play
 * swaps in the boss image, plays both text tweens and the boss tween, and the first text finishing
 * starts the shake. When the shake ends, either the support dialog opens or the three dark tweens
 * play. The third dark tween's finish goes to whatever receiver AddEvent set.
 */
using UnityEngine;
using System.Collections.Generic;

public class FENVIVIABattleStartEffectBoss : MonoBehaviour
{
	private UITweener twn_boss;
	/// <summary>
	/// One clip name is shared by the stop, rewind and play calls and by the lookup of the clip
	/// that gets the end event.
	/// </summary>
	private string ani_clip_name = "ShakeAnimation";
	
	private UITweener twn_text1;
	private UITweener twn_text2;
	
	private UITweener twn_dark_1;
	private UITweener twn_dark_2;
	private UITweener twn_dark_3;
	
	private Animation shake;
	/// <summary>
	/// Set once ShowDlg has pushed its dialog; ShowDlg will not push again while it is set, and
	/// PlayDark pops that dialog first when it is set.
	/// </summary>
	private bool act = false;
	
	void Awake ()
	{
		twn_boss = this.GetComp<UITweener>("grp_appear", "dspr_boss");
		
		twn_text1 = this.GetComp<UITweener>("grp_appear", "spr_boss_text_image_1");
		twn_text2 = this.GetComp<UITweener>("grp_appear", "spr_boss_text_image_2");
		
		twn_dark_1 = this.GetComp<UITweener>("grp_dark", "spr_battle_dark_a");
		twn_dark_2 = this.GetComp<UITweener>("grp_dark", "spr_battle_dark_b");
		twn_dark_3 = this.GetComp<UITweener>("grp_dark", "spr_battle_dark_c");

		// Text 1 (0.5s) finishes before text 2 (0.7s), so the shake starts while text 2 is still
		// moving; Play times the boss tween from text 2's duration.
		twn_text1.duration = 0.5f;
		twn_text2.duration = 0.7f;
		
		twn_text1.eventReceiver = gameObject;
		twn_text1.callWhenFinished = "OnTextMoveFinish";
		
		shake = GetComponent<Animation>();
		// Rewind and then stop leaves the clip at its first frame and not playing until
		// OnTextMoveFinish.
		shake.Rewind(ani_clip_name);
		shake.Stop ();
		// The context is read once here, so the end-of-shake action is fixed for this instance's
		// lifetime.
		AddAnimationEvent(shake, ani_clip_name, "EndShake", GetEndShakeFunc(App.sm.PeekCTX()));

		ResetData();
	}

	private delegate void VoidFunc();

	private VoidFunc GetEndShakeFunc(Dictionary<string, object> ctx)
	{
		// A null context takes the ShowDlg branch.
		if (ctx != null && (int)ctx["battle_mode"] == (int)BattleMode.EVENT_BOSS)
		{
			// アリーナで最終アタックの準備が手間取ってしまった（InitBattle が遅延評価になっているため）ので暫定対応を入れる
			return new VoidFunc(PlayDark);
		}
		else
		{
			return new VoidFunc(ShowDlg);
		}
	}


	
	void OnEnable()
	{
		ResetData();
	}
	
	public void ResetData()
	{
		twn_boss.Reset();
		twn_text1.Reset();
		twn_text2.Reset();
		twn_dark_1.Reset();
		twn_dark_2.Reset();
		twn_dark_3.Reset();
		
		
		twn_boss.gameObject.SetActive(false);
		twn_text1.gameObject.SetActive(false);
		twn_text2.gameObject.SetActive(false);
		twn_dark_1.gameObject.SetActive(false);
		twn_dark_2.gameObject.SetActive(false);
		twn_dark_3.gameObject.SetActive(false);

		shake.Stop (ani_clip_name);
		shake.Rewind(ani_clip_name);
	}

	/// <summary>
	/// Stored by AddAnimationEvent and invoked by EndShake; while it is null, EndShake does
	/// nothing.
	/// </summary>
	private VoidFunc _shake_end_func;

	void AddAnimationEvent(Animation ani ,string ani_clip_name, string function_name, VoidFunc endfunc)
	{
		DebugEmptyLogger.Log("[AddAnimationEvent] " + ani_clip_name);

		// Adding a Custom Events
		// official help
		// http://docs.unity3d.com/ja/current/Manual/animeditor-AnimationEvents.html
		AnimationEvent shakeEvent = new AnimationEvent();
		
		// off set 0.0001フレームずらしてます。
		shakeEvent.time= ani[ani_clip_name].clip.length * 0.9999f;
		
		// The event does not raise an error when no component on the object has a method with this
		// name.
		shakeEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
		
		shakeEvent.functionName= function_name;
		
		// Add the event to the clip
		AnimationClip clip = ani[ani_clip_name].clip;
		// The event is added only if no event on the clip already calls this function name, so
		// running setup again does not make EndShake fire twice per play.
		if (!System.Array.Exists(clip.events, e => e.functionName == function_name))
		{
			clip.AddEvent(shakeEvent);
		}

		// The delegate is replaced even when the event already existed, so the latest choice is
		// the one that runs.
		_shake_end_func = endfunc;
	}

	void EndShake()
	{
		if (_shake_end_func == null)
		{
			return;
		}
		
		_shake_end_func ();
	}
	
	public void Play (int boss_id) 
	{
		AppTools.ChangeCardSpriteAtlas(twn_boss.GetComponent<UISprite>(), boss_id, Def.SPRITE_SUBSET._character_image, true);
		App.sound.Play (Def.SOUND.se_warning);
		
		// The reset runs after the sprite swap, so every tween starts from its beginning with all
		// pieces hidden before three of them are shown again.
		ResetData();
		
		twn_text1.gameObject.SetActive(true);
		twn_text2.gameObject.SetActive(true);
		twn_boss.gameObject.SetActive(true);
		
		twn_boss.transform.localScale = new Vector3 (1f, 1f, 1f);
		
		twn_text1.Play(true);
		twn_text2.Play(true);
						
		// This makes the boss tween end together with text 2; for example, a 0.3s boss tween gets
		// a 0.4s delay and ends at 0.7s.
		twn_boss.delay = twn_text2.duration - twn_boss.duration;
		
		twn_boss.Play(true);
	}

	public void OnTextMoveFinish()
	{
		App.sound.Play (Def.SOUND.se_battle);
		
		shake.Play (ani_clip_name);
		DebugEmptyLogger.Log ("OnTextMoveFinish");
	}

	private void ShowDlg()
	{
		// act が立っている時に呼ばれても動作は未定義だが、
		// アリーナで戦闘時間が長過ぎて通信遅延となり、actがfalseで2回呼ばれてしまう事象が発生した。
		// はっきりとした原因が不明だが、ガード実装を入れておく
		if (act)
		{
			return;
		}

		App.mdm.PushComp<DlgPnlBossBattleEvt>("dlg_boss_support");
		act = true;
	}
	
	public void PlayDark()
	{
		// Only pops when ShowDlg has pushed its dialog.
		if (act)
			App.mdm.Pop (); // boss_event_dlg
		
		twn_dark_1.gameObject.SetActive(true);
		twn_dark_2.gameObject.SetActive(true);
		twn_dark_3.gameObject.SetActive(true);
		
		twn_dark_1.Play(true);
		twn_dark_2.Play(true);
		twn_dark_3.Play(true);
	}
	
	/// <summary>
	/// Only the third dark tween reports completion, so this receiver hears about the end of the
	/// whole effect through it.
	/// </summary>
	public void AddEvent (GameObject reciver, string fn_str)
	{
		twn_dark_3.eventReceiver = reciver;
		twn_dark_3.callWhenFinished = fn_str;
	}

	public void End ()
	{

	}
}
