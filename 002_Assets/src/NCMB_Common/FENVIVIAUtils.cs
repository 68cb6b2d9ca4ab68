using UnityEngine;

// Helpers of the FENVIVIA UI kit.
public static class FENVIVIAUtils
{
	// adds NGUI components set up in one call
	public static class AddNGUI
	{
		public static TweenPosition AddNGUITweenPosition(GameObject go, UITweener.Method method, UITweener.Style style,
			float delay, float duration, int tween_group, Vector3 from, Vector3 to)
		{
			TweenPosition twn = go.FGetComp<TweenPosition>();
			twn.method = method;
			twn.style = style;
			twn.delay = delay;
			twn.duration = duration;
			twn.from = from;
			twn.to = to;
			return twn;
		}
	}
}
