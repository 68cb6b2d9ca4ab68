// Stand-in for NGUI 2 (UIPanelAlpha): fades every widget under its object by one alpha.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the first Update, records every widget below it, inactive ones too, with its alpha; each
/// change of alpha then sets each widget to its recorded alpha times alpha.
/// </summary>
public class UIPanelAlpha : MonoBehaviour
{
	public float alpha = 1f;
	public int mLevel = 2;
	float mLast = -1f;
	List<UIWidget> mWidgets = new List<UIWidget>();
	List<float> mBase = new List<float>();

	public void Refresh()
	{
		mWidgets.Clear();
		mBase.Clear();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
		{
			mWidgets.Add(w);
			mBase.Add(w.color.a);
		}
		mLast = -1f;
	}

	void Update()
	{
		if (mLevel > 0) { Refresh(); mLevel = 0; }
		if (alpha == mLast) return;
		mLast = alpha;
		for (int i = 0; i < mWidgets.Count; i++)
		{
			if (mWidgets[i] == null) continue;
			Color c = mWidgets[i].color;
			c.a = mBase[i] * alpha;
			mWidgets[i].color = c;
		}
	}
}
