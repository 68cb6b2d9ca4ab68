// Stand-in for NGUI 2 (SpringPanel): springs a panel's position to target over game time, shifting its clip range.
using System;
using UnityEngine;

/// <summary>
/// Each frame, moves localPosition toward target by 1 − e^(−strength·dt) of the gap, snaps and
/// disables once within 0.001, and shifts clipRange by the same step; it runs on Time.deltaTime,
/// unlike NGUI's real-time spring.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		float k = 1f - (float)Math.Exp(-strength * Time.deltaTime);
		Vector3 before = transform.localPosition;
		Vector3 d = new Vector3((target.x - before.x) * k, (target.y - before.y) * k, (target.z - before.z) * k);
		Vector3 after = new Vector3(before.x + d.x, before.y + d.y, before.z + d.z);
		float left = Math.Abs(target.x - after.x) + Math.Abs(target.y - after.y) + Math.Abs(target.z - after.z);
		if (left < 0.001f) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= after.x - before.x;
			clip.y -= after.y - before.y;
			panel.clipRange = clip;
		}
		if (left < 0.001f) enabled = false;
	}
}
