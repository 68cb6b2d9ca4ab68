/*
 * Init sets the text, shows up to two reward cards and stores the callbacks. OK only calls ok_fn;
 * Cancel calls cancel_fn and then pops the dialog.
 */
using UnityEngine;

// 탐색 중 레이드 보스 발견: 보상 카드 두 장을 보여주고 도전/포기를 고른다 (dlg_select_raid_N)
public class DlgSelectRaid : DlgComp
{
	public delegate void VoidFn();
	public delegate void CancelFn();

	EUIImageButton btn_ok;
	EUIImageButton btn_cancel;
	VoidFn ok_fn;
	CancelFn cancel_fn;

	void Awake()
	{
		btn_ok.AddEvent(this, "btn_ok", "OnBtnOk");
		btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
	}

	public void Init(string content, int card_1, int card_2, VoidFn ok_fn, CancelFn cancel_fn = null)
	{
		this.ok_fn = ok_fn;
		this.cancel_fn = cancel_fn;
		this.FGetComp<UILabel>("lbl_text").SetText(content);

		int[] cards = { card_1, card_2 };
		for (int i = 0; i < cards.Length; i++)
		{
			string path = "grp_card_" + (i + 1);
			// A card id of 0 hides its slot, so Init(text, id, 0, ...) shows only grp_card_1.
			this.GetGobj(path).SetActiveR(cards[i] != 0);
			if (cards[i] != 0)
			{
				AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>(path + "/dspr_card_thumbnail"), cards[i], Def.SPRITE_SUBSET._thumbnail_image);
				this.FGetComp<UILabel>(path + "/lbl_name").SetText(App.fn.GetCardName(cards[i]));
			}
		}
	}

	void OnBtnOk()
	{
		if (ok_fn != null)
			ok_fn();
	}

	void OnBtnCancel()
	{
		if (cancel_fn != null)
			cancel_fn();

		App.mdm.Pop();
	}
}
