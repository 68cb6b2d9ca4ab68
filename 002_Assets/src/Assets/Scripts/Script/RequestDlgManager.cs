/*
 * Shows and animates the story player's talk bubbles. Slot finds each position's object under the
 * ScRequest panel once and caches it in dlgs. Active fills a bubble and starts CoType on the
 * ScRequest, which types the line one character every 0.03 seconds. typing_lbl and typing_text
 * hold the line being typed: IsActing reports it, and QuickActEnd writes the whole line at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Talk bubbles of the story player (ScRequest): one slot per screen position (pnl_mid/grp_talk/<pos>);
// a line types out and QuickActEnd shows it whole.
public class RequestDlgManager
{
	private Dictionary<RequestSequence.TARGET_POS, GameObject> dlgs = new Dictionary<RequestSequence.TARGET_POS, GameObject>();
	private UILabel typing_lbl;
	private string typing_text;
	/// <summary>
	/// Each Active bumps this, so a coroutine from an earlier line sees a different number and
	/// stops instead of typing over the new one.
	/// </summary>
	private int typing_gen;

	private GameObject Slot(RequestSequence.TARGET_POS pos)
	{
		GameObject go;
		if (!dlgs.TryGetValue(pos, out go))
		{
			go = App.sm.PeekComp<ScRequest>().GetGobj("pnl_mid/grp_talk/" + pos.ToString().ToLower());
			dlgs[pos] = go;
		}
		return go;
	}

	public void Show(int dlg_seq, RequestSequence.TARGET_POS pos)
	{
		GameObject go = Slot(pos);
		go.SetActiveR(true);
		go.FGetComp<UILabel>("lbl_text").SetText(string.Empty);
	}

	public void Hide(int dlg_seq, RequestSequence.TARGET_POS pos)
	{
		Slot(pos).SetActiveR(false);
	}

	// character speaks: name and face of chara_id, then the line (a string, or a UI_LOCALE id)
	public void Active(int dlg_seq, RequestSequence.TARGET_POS pos, int chara_id, object line)
	{
		GameObject go = Slot(pos);
		go.SetActiveR(true);
		go.FGetComp<UILabel>("lbl_name").SetText(App.db.GetLocale(LOCALE_DB.LT.CHARACTER_NAME_LOCALE, chara_id));
		go.FGetComp<UISprite>("dspr_face").color = Color.white;
		// Finishes any line still typing before the new label is taken, for example when a second
		// character speaks at another position.
		QuickActEnd();
		typing_lbl = go.FGetComp<UILabel>("lbl_text");
		typing_text = line is string ? (string)line : App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, System.Convert.ToInt32(line));
		typing_gen++;
		App.sm.PeekComp<ScRequest>().StartCoroutine(CoType(typing_lbl, typing_text));
	}

	IEnumerator CoType(UILabel lbl, string text)
	{
		int gen = typing_gen;
		// Stops early once QuickActEnd clears typing_lbl or a newer Active changes the generation;
		// for "Hi" the label shows "H", then "Hi".
		for (int i = 1; i <= text.Length && typing_lbl == lbl && typing_gen == gen; i++)
		{
			lbl.SetText(text.Substring(0, i));
			yield return new WaitForSeconds(0.03f);
		}
		// Only the current line's coroutine clears typing_lbl, so IsActing turns false when that
		// line is fully shown.
		if (typing_lbl == lbl && typing_gen == gen)
			typing_lbl = null;
	}

	// the character stops speaking: shown darker
	public void Disable(RequestSequence.TARGET_POS pos)
	{
		Slot(pos).FGetComp<UISprite>("dspr_face").color = Color.gray;
	}

	public void RunAway(RequestSequence.TARGET_POS pos)
	{
		GameObject go = Slot(pos);
		// Moves the bubble 800 further toward the side it is already on: left if its x is below 0,
		// otherwise right.
		TweenPosition.Begin(go, 0.3f, go.transform.localPosition + new Vector3(go.transform.localPosition.x < 0 ? -800f : 800f, 0f, 0f));
	}

	public void FadeAway(RequestSequence.TARGET_POS pos)
	{
		GameObject go = Slot(pos);
		go.FGetComp<UIPanelAlpha>();
		Animan ani = go.FGetComp<Animan>();
		ani.AddCallBack(() => go.SetActiveR(false));
		ani.PlayAnimation("dial_out", false, false);
	}

	public bool IsActing()
	{
		return typing_lbl != null;
	}

	public void QuickActEnd()
	{
		if (typing_lbl != null)
			typing_lbl.SetText(typing_text);
		typing_lbl = null;
	}

	public void Clear()
	{
		QuickActEnd();
		foreach (GameObject go in dlgs.Values)
			if (go != null)
				go.SetActiveR(false);
		// After the cache is emptied, the next Slot call looks each position's object up again.
		dlgs.Clear();
	}
}
