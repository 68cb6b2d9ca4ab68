/*
 * Fakes a walking step on a two-layer dungeon background while the whole group bobs up and down.
 * Awake builds both layers and sets up the bob tween. PlayWalkEffect runs one step, and the first
 * layer's scale tween calls OnFinishedStep, which forwards a message to the receiver registered
 * through AddEvent. FinishStep stops both layers and puts the group back at the origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class FENVIVIAWalkEffect : MonoBehaviour {

	public GameObject	grp_bg_parent;
	public GameObject	prefab_current_bg;
	public GameObject	receiver;
	public string		receive_func;
	private TweenPosition	twn_pos;
	private List<ObjectBG>	bg_list = new List<ObjectBG>();
	#region intrinsic methods

	private void Awake()
	{
		// The group parent is always this object, replacing any value assigned beforehand, so both
		// sprite lookups below search the same object.
		grp_bg_parent = gameObject;
		NewBG("bg_dungeon_10");
		twn_pos = grp_bg_parent.FGetComp<TweenPosition>();
		twn_pos.enabled = false;
		twn_pos.method = UITweener.Method.EaseInOut;
		twn_pos.style = UITweener.Style.PingPong;
		twn_pos.duration = 0.3f;
		twn_pos.from = new Vector3(0.0f, 0.0f, 0.0f);
		twn_pos.to = new Vector3(0.0f, 60.0f, 0.0f);
	}


	#endregion

	#region local methods
	private void NewBG(string name_spr)
	{
		GameObject big_bg = this.GetGobj("dspr_bg_dungeon_1");
		// Sprites are re-skinned only once a dungeon id is known. Event dungeons use the event's
		// background id instead of the dungeon id.
		if (IsRequesting() == false)
		{
			if (App.em.Is_Dun_Event() && App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.EVENT)
			{
				int eid = App.em.GetEventDungeonBG_ID();
				AppTools.ChangeDungeonBG(big_bg.transform.GetComponent<UISprite>(), eid);
			}
			else
				AppTools.ChangeDungeonBG(big_bg.transform.GetComponent<UISprite>(), App.my.dungeon.dungeon_id);
		}
		ObjectBG new_bg = new ObjectBG(big_bg, name_spr);

		bg_list.Add(new_bg);
		big_bg = grp_bg_parent.GetGobj("dspr_bg_dungeon_2");

		if (IsRequesting() == false)
		{
			if (App.em.Is_Dun_Event() && App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.EVENT)
			{
				int eid = App.em.GetEventDungeonBG_ID();
				AppTools.ChangeDungeonBG(big_bg.transform.GetComponent<UISprite>(), eid);
			}
			else
				AppTools.ChangeDungeonBG(big_bg.transform.GetComponent<UISprite>(), App.my.dungeon.dungeon_id);
		}
		new_bg = new ObjectBG(big_bg, name_spr);
		bg_list.Add(new_bg);


		// Only layer 0 reports completion, so each step sends exactly one message.
		bg_list[0].twn_scale.eventReceiver = gameObject;
		bg_list[0].twn_scale.callWhenFinished = "OnFinishedStep";
		// Play advances both layers. On the first step layer 0 goes 0→1 (front, fading) and layer
		// 1 goes 1→2, which wraps to 0 (back). Each later step swaps them again.
		bg_list[0].SetStep(0);
		bg_list[1].SetStep(1);
	}

	private bool IsRequesting()
	{
		// A dungeon id of 0 is treated as data not yet loaded.
		return App.my.dungeon.dungeon_id == 0;
	}

	#endregion

	#region public methods
	public void PlayWalkEffect()
	{
		bg_list[0].Play();
		bg_list[1].Play();
		twn_pos.enabled = true;
		// PingPong over 0.3 s raises the group 60 units and brings it back.
		twn_pos.Play(true);
	}

	public void OnFinishedStep()
	{
		receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
	}

	public void FinishStep()
	{
		bg_list[0].Stop();
		bg_list[1].Stop();
		gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		twn_pos.enabled = false;
	}

	public void AddEvent(GameObject receiver, string receive_func)
	{
		this.receiver = receiver;
		this.receive_func = receive_func;
	}
	#endregion

	#region internal class
	private class ObjectBG
	{
		UIPanelAlpha	pnl_alpha;
		public TweenScale	twn_scale;
		Animation		ani_this;
		GameObject		go_this;
		UISprite		spr_bg;
		int		step;

		public ObjectBG(GameObject new_bg, string name_spr)
		{
			go_this = new_bg;
			pnl_alpha = go_this.AddComponent<UIPanelAlpha>();
			twn_scale = go_this.AddComponent<TweenScale>();
			ani_this = go_this.AddComponent<Animation>();
			spr_bg = go_this.GetComponent<UISprite>();
			twn_scale.duration = 0.9f;
			go_this.transform.localScale = new Vector3(962.0f, 1280.0f, 1.0f);
			AnimationClip clip_alpha = Resources.Load("Animations/BGAlphaAnimation0") as AnimationClip;
			ani_this.AddClip(clip_alpha, "BGAlphaAnimation0");
			Stop();
		}

		public void SetStep(int _step)
		{
			// There are only two steps, so 2 wraps to 0.
			if (_step > 1)
				_step = 0;
			step = _step;
			Vector3 scale = new Vector3(962.0f, 1280.0f, 1.0f);
			switch (step)
			{
			case 0:
				spr_bg.depth = 0;
				pnl_alpha.alpha = 1.0f;
				pnl_alpha.mLevel = 2;
				twn_scale.from = scale * 0.85f;
				// Multiplying the vector also scales z, so z is set back to 1.
				twn_scale.from.z = 1f;
				twn_scale.to = scale;
				twn_scale.Reset();
				go_this.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				Stop();
				break;

			case 1:
				spr_bg.depth = 1;
				pnl_alpha.alpha = 1.0f;
				pnl_alpha.mLevel = 2;
				twn_scale.from = scale;
				twn_scale.to = scale * 1.5f;
				twn_scale.to.z = 1.0f;
				go_this.transform.localPosition = new Vector3(0, 0.0f, 1f);
				twn_scale.Reset();
				ani_this.Rewind();
				ani_this.Stop();
				break;
			}
		}

		private void SetNextStep()
		{
			// This increments the field before SetStep wraps it.
			SetStep(step += 1);
		}

		public void Play()
		{
			SetNextStep();
			twn_scale.Play(true);
			// Only the front layer plays the alpha animation.
			if (step == 1)
				ani_this.Play("BGAlphaAnimation0");
		}

		public void Stop()
		{
			twn_scale.enabled = false;
			ani_this.Stop();
		}
	}
	#endregion
}
