// Stand-in for NGUI 2 (UILabel): a widget holding its text.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { if (value != null) mText = value; }
	}

	// size in font-size units: widest line (about half a unit per character) by line count
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int w = 0;
			foreach (string l in lines) if (l.Length > w) w = l.Length;
			return new Vector2(w * 0.5f, lines.Length);
		}
	}
}
