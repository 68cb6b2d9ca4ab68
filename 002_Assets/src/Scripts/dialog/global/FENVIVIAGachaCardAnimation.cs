/*
 * Plays the card-reveal half of the gacha animation as a chain of timed coroutines. Play shows the
 * particle group and, one second later, the soul animation. When that clip ends, the soul fades at
 * half speed, the floating card appears and OnEnding is sent to go_controller_class. Two seconds
 * after that, the card-get animation plays with the touch label and a sound, followed by a pong
 * animation. Awake and ResetData put the objects back into their hidden starting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FENVIVIAGachaCardAnimation : MonoBehaviour 
{
	/// <summary>
	/// Gets the OnEnding message once the soul animation ends, so it must be assigned before Play
	/// runs; the controller assigns it in its own Awake.
	/// </summary>
	public GameObject go_controller_class;
	
	Animation ani_card_soul;
	Animation ani_backlight;
	Animation ani_card_get;
	
	GameObject grp_floating_card;
	GameObject grp_particle_moon_energe;
	GameObject go_touch_label;
	
	UISprite dspr_illust_card_sample;

	void Awake()
	{
		// Each child is found by a fixed name, so renaming a child in the prefab makes the chained
		// GetComponent throw a NullReferenceException.
		ani_card_soul = transform.FindChild("grp_card_soul").GetComponent<Animation>();
		
		grp_floating_card = transform.FindChild("grp_card").FindChild("ani_floating_card").gameObject;
		ani_backlight     = grp_floating_card.transform.FindChild("ani_backlight").GetComponent<Animation>();
		
		grp_particle_moon_energe = transform.FindChild("pts_moon_energe").gameObject;
		
		ani_card_get = transform.FindChild("grp_card_get").GetComponent<Animation>();
		go_touch_label = transform.FindChild("ani_touch_screen").gameObject;

		dspr_illust_card_sample = this.FGetComp<UISprite>("grp_card/ani_floating_card/grp_card_front/dspr_illust_card");
		
		// Stopping and hiding every part here keeps the objects invisible until the coroutine
		// chain reveals them one by one.
		ani_card_soul.Stop();
		ani_backlight.Stop();
		
		ani_card_soul.gameObject.SetActive(false);
		grp_floating_card.SetActive(false);
		ani_backlight.gameObject.SetActive(false);
		grp_particle_moon_energe.SetActive(false);
		ani_card_get.gameObject.SetActive(false);
		go_touch_label.gameObject.SetActive(false);
	}

	public void SetCardImg(int id)
	{
		AppTools.ChangeCardSpriteAtlas(dspr_illust_card_sample, id, Def.SPRITE_SUBSET._card, true);
	}
	
	public void Play()
	{
		go_touch_label.SetActive(false);
		grp_particle_moon_energe.SetActive(true);
		// The one-second wait lets the particle effect run on its own before the soul appears.
		StartCoroutine(WaitPlay(1.0f));
	}
	
	IEnumerator WaitPlay( float time )
	{
		yield return new WaitForSeconds(time);
		
		ani_card_soul.gameObject.SetActive(true);
		ani_card_soul.Play("GachaCardSoulAnimation");
		// Waiting for exactly the clip length starts the next step when the soul animation
		// finishes.
		StartCoroutine(WaitSoul(ani_card_soul.GetClip("GachaCardSoulAnimation").length));
	}
	
	IEnumerator WaitSoul( float time )
	{
		yield return new WaitForSeconds(time);
		
		// Half speed doubles the clip's duration, so a 1-second fade lasts 2 seconds.
		ani_card_soul["AlphaSlowDownAnimation"].speed = 0.5f;
		ani_card_soul.Play("AlphaSlowDownAnimation");
		grp_floating_card.SetActive(true);
		// DontRequireReceiver lets this call pass without error when no component on the target
		// handles OnEnding.
		go_controller_class.SendMessage("OnEnding",SendMessageOptions.DontRequireReceiver);
		StartCoroutine(WaitStartCardGet(2.0f));
	}
	
	IEnumerator WaitStartCardGet( float time )
	{
		yield return new WaitForSeconds(time);
		
		ani_card_get.gameObject.SetActive(true);
		
		// Rewind returns the clip to its first frame, so the animation starts from the beginning
		// even after an earlier run.
		ani_card_get.Rewind();
		ani_card_get.Play("GachaCardGetAnimation");
		
		go_touch_label.SetActive(true);
		
		StartCoroutine(WaitCardGetAni(ani_card_get.GetClip("GachaCardGetAnimation").length));

		App.sound.Play("falling_star");
	}
	
	IEnumerator WaitCardGetAni( float time )
	{
		yield return new WaitForSeconds(time);
		
		ani_card_get.Rewind();
		ani_card_get.Play("GachaCardGetPongAnimation");
	}
	
	public void ResetData()
	{
		ani_card_soul.GetComponent<UIPanelAlpha>().alpha  = 1.0f;		// 魂の光
		ani_card_soul.GetComponent<UIPanelAlpha>().mLevel = 2;
		
		ani_card_soul.Stop();
		ani_backlight.Stop();
		
		ani_card_soul.gameObject.SetActive(false);
		grp_floating_card.SetActive(false);
		ani_backlight.gameObject.SetActive(false);
		grp_particle_moon_energe.SetActive(false);
		ani_card_get.gameObject.SetActive(false);
		
		// Zero scale leaves the soul collapsed until its animation is played again.
		ani_card_soul.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
	}
}
