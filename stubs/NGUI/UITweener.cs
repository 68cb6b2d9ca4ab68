// Stand-in for NGUI 2 (UITweener, not abstract here so a blank prefab can carry one): runs a 0..1 factor over game time, eased; when a Once run ends sends callWhenFinished to eventReceiver.
using System;
using UnityEngine;

/// <summary>
/// After delay, each Update moves the factor by dt/duration in the current direction; Loop wraps
/// it, PingPong bounces it, and Once clamps it and stops; the factor is then eased and passed to
/// OnUpdate.
/// </summary>
public class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public GameObject eventReceiver;
	public string callWhenFinished;
	bool mStarted;
	float mWait;
	float mFactor;
	float mDir = 1f;

	void Start()
	{
		Update();
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; return; }
		mFactor += (duration > 0f ? dt / duration : 1000f) * mDir;
		if (style == Style.Loop && mFactor > 1f)
			mFactor -= (float)Math.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDir = -mDir;
		}
		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 1f : 0f;
			Sample(mFactor);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor);
	}

	void Sample(float f)
	{
		double v = f;
		if (method == Method.EaseIn) v = 1.0 - Math.Sin(0.5 * Math.PI * (1.0 - f));
		else if (method == Method.EaseOut) v = Math.Sin(0.5 * Math.PI * f);
		else if (method == Method.EaseInOut) v = f - Math.Sin(f * 2.0 * Math.PI) / (2.0 * Math.PI);
		OnUpdate((float)v);
	}

	protected virtual void OnUpdate(float factor) { }

	public void Play(bool forward)
	{
		mDir = forward ? 1f : -1f;
		enabled = true;
	}

	// (re)starts a Once, Linear tween of type T on go, without receiver
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		// Unlike NGUI's Begin, a duration of zero or less does not sample the end and stop at once
		// here; Update steps the factor by 1000·dt instead.
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDir = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.method = Method.Linear;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	public void Reset()
	{
		mStarted = false;
		mFactor = mDir < 0f ? 1f : 0f;
		Sample(mFactor);
	}
}
