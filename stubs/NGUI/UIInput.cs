// Stand-in for NGUI 2 (UIInput): holds typed text (shown by its label); Submit sends functionName to eventReceiver.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public int maxChars;
	UILabel mLabel;
	string mText;

	public UILabel label
	{
		get { if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(); return mLabel; }
		set { mLabel = value; }
	}

	public string text
	{
		get { return mText ?? ""; }	// the label's default text is not the input's text
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			if (label != null) label.text = mText;
		}
	}

	// Enter pressed: no receiver set (the prefab's inspector value is not shipped) -> the nearest parent that has the method
	public void Submit()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = eventReceiver != null ? eventReceiver : NGUITools.FindReceiver(gameObject, functionName);
		if (go != null) go.SendMessage(functionName, text, SendMessageOptions.DontRequireReceiver);
	}
}
