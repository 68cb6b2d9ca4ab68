/*
 * Shows a boss intro that waits for a tap. Awake starts the tape animation and registers FinishAni
 * to run when it ends. When it ends, a touch prompt is added, taps are allowed, the AddEvent
 * receiver is notified, and in auto mode a tap is simulated after one second. A tap reaches the
 * AddClickEvent receiver only after the animation has finished, and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class GoBattleStartBoss : MonoBehaviour 
{
	private GameObject receiver;
	private string receive_func;
	
	private UISprite dspr_boss;
	
	private GameObject ani_grp_yellow_tape_1;
	
	private UILabel lbl_boss_name;

	private GameObject click_receiver;
	private string click_receive_func;

	/// <summary>
	/// Stays false until FinishAni runs, so taps during the tape animation are ignored.
	/// </summary>
	private bool finish_ani;

	void Awake () 
	{
		dspr_boss = this.FGetComp<UISprite>("grp_boss/ani_boss/dspr_boss");
		
		
		ani_grp_yellow_tape_1 = this.GetGobj("grp_top_bg/ani_grp_yellow_tape_1");
		Animan ani = ani_grp_yellow_tape_1.FGetComp<Animan> ();
		// The animation starts in Awake, before Play sets the boss image and name.
		ani.PlayAnimation ("ani_grp_yellow_tape_1", false, false);
		ani.AddCallBack (new Animan.VoidFn (FinishAni));
		
		lbl_boss_name = this.FGetComp<UILabel>("lbl_boss_name");
		lbl_boss_name.SetText (string.Empty);
	}
	
	/// <summary>
	/// Waits the given seconds, then goes through the same checks as a real tap.
	/// </summary>
	IEnumerator AutoClick(float time )
	{
		yield return new WaitForSeconds(time);
		OnClick ();
	}
	public void AddEvent (GameObject receiver, string fn_str)
	{
		this.receiver = receiver;
		receive_func = fn_str;
	}
	
	public void AddClickEvent (GameObject receiver, string fn_str)
	{
		click_receiver = receiver;
		click_receive_func = fn_str;
	}
	
	public void Play (int boss_id) 
	{
		AppTools.ChangeCardSpriteAtlas (dspr_boss, boss_id, Def.SPRITE_SUBSET._character_image, true);
		
		string card_name = App.fn.GetCardName (boss_id);
		lbl_boss_name.SetText (card_name);
		
		App.sound.Play (Def.SOUND.se_warning);
	}

	void OnClick ()
	{
		if (click_receiver != null)
		{
			if (finish_ani)
			{
				click_receiver.SendMessage (click_receive_func, SendMessageOptions.DontRequireReceiver);
				
				// Destroying right after sending makes the tap act once.
				Destroy (gameObject);
			}
		}
	}
	
	private void FinishAni ()
	{
		//touch prefab
		GameObject touch_prefab = App.prefab.InstantiatePrefab ("Motion/ani_touch_screen", new Vector3(0f, 0f, 1000f));
		gameObject.AddChild (touch_prefab);
		// Translate defaults to the object's own axes: 580 units down, then 15 units back along z.
		touch_prefab.transform.Translate (Vector3.up * -580f);
		touch_prefab.transform.Translate (Vector3.forward * -15f);
		
		finish_ani = true;
		
		if (receiver != null)
		{
			receiver.SendMessage (receive_func, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		// With no dungeon set, no automatic tap is scheduled.
		if (App.my.dungeon != null) {
			if (App.my.dungeon.auto_progress != AUTO_MODE_STATUS.AUTO_UNABLE) {
				StartCoroutine(AutoClick(1.0f));
			}
		}
	}

	public delegate void VoidFn();
}
