// Stand-in for NGUI 2 (UIScrollBar): holds a 0..1 value and calls onChange when it changes; a drag along it moves the value
// (art is blank: the bar is taken as LENGTH pixels long).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;
	float mValue;
	const float LENGTH = 300f;

	public float scrollValue
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (v == mValue) return;
			mValue = v;
			if (onChange != null) onChange(this);
		}
	}

	void OnDrag(Vector2 delta)
	{
		scrollValue += delta.x / LENGTH;
	}
}
