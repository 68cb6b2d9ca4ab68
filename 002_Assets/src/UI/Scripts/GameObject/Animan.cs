/*
 * Plays a named animation clip, loading it from Resources/Animations when the Animation component
 * does not have it, and runs end-of-clip work after a timed wait. Each wait takes a new _uid, and
 * only the latest wait, whose uid still matches, fires OnAnimationEnd, so a speed change replaces
 * the earlier timer. At the end it calls the delegate and SendMessage callbacks, then destroys the
 * object or just this component, depending on the flags.
 */
using System.Collections;
using UnityEngine;


public class Animan : UnityEngine.MonoBehaviour
{
	public delegate void VoidFn();

	Animation _ani;
	string _ani_clip_name;
	float _ani_start_time;
	bool _is_self_death;
	bool _is_script_keep;

	GameObject callback_obj;
	string callback_fn_str;
	object callback_val;
	VoidFn callback_fn;

	int _uid;

	private void Awake()
	{
		_ani = gameObject.FGetComp<Animation>();
	}

	public void AddCallBack(VoidFn callback_fn) { this.callback_fn = callback_fn; }
	public void AddCallBack(GameObject callback_obj, string callback_fn_str,
		object callback_val = null)
	{
		this.callback_obj = callback_obj;
		this.callback_fn_str = callback_fn_str;
		this.callback_val = callback_val;
	}

	public void PlayAnimation(string ani_clip_name, bool is_self_death = false, bool _is_script_keep = false)
	{
		PlayAnimation(_ani, ani_clip_name);
		this._ani_clip_name = ani_clip_name;
		this._ani_start_time = Time.timeSinceLevelLoad;
		this._is_self_death = is_self_death;
		this._is_script_keep = _is_script_keep;

		AnimationState ani_state = _ani[this._ani_clip_name];
		WaitAnimation(ani_state.length + 0.1f);
	}

	public void SetSpeed(float speed)
	{
		if (this._ani == null)
		{
			return;
		}

		AnimationState ani_state = this._ani[this._ani_clip_name];
		if (ani_state == null || speed == ani_state.speed)
		{
			return;
		}
		float current_progress = Time.timeSinceLevelLoad - this._ani_start_time;
		ani_state.speed = speed;
		// Reschedules from the time left: a 2 s clip that is 0.5 s in and set to speed 2 waits (2
		// - 0.5) / 2 = 0.75 s.
		WaitAnimation(((ani_state.length - current_progress) / speed));
	}

	void PlayAnimation(Animation ani, string ani_clip_name)
	{
		if (ani.GetClip(ani_clip_name) == null)
		{
			AnimationClip aniclip = Resources.Load("Animations/" + ani_clip_name) as AnimationClip;
			ani.AddClip(aniclip, ani_clip_name);
		}
		ani.Play(ani_clip_name);
	}

	System.Predicate<int> GenPredicate(int uid)
	{
		return (int uuid) =>
		{
			return uid == uuid;
		};
	}

	void WaitAnimation(float seconds)
	{
		StartCoroutine(CoWaitAnimation(seconds));
	}

	IEnumerator CoWaitAnimation(float seconds)
	{
		// The increment makes every older pending wait stale.
		System.Predicate<int> pred = GenPredicate(_uid = _uid + 1);

		yield return new WaitForSeconds(seconds);

		if (pred(_uid))
			OnAnimationEnd();
	}

	void OnAnimationEnd()
	{
		if (this.callback_fn != null)
			this.callback_fn();

		if (this.callback_obj != null)
			this.callback_obj.SendMessage(this.callback_fn_str, this.callback_val);

		// With neither flag set, only this component is removed. _is_script_keep leaves it
		// attached.
		if (_is_self_death)
			GameObject.Destroy(gameObject);
		else
		{
			if (!_is_script_keep)
				GameObject.Destroy(this);
		}
	}
}
