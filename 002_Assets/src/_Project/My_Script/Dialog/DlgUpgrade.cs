/*
 * Builds an upgrade confirmation dialog. Awake wires the OK and cancel buttons by child path and
 * fills the price and point labels from App.um.GetUpgradeInfo(). It also sets four fixed
 * thumbnails. OK closes the dialog and then sends the upgrade request, while cancel only closes
 * it.
 */
using UnityEngine;

public class DlgUpgrade : DlgComp
{
	void Awake()
	{
		InitComponent();
	}

	void InitComponent()
	{
		EUIImageButton	btn_ok		= default(EUIImageButton);
		btn_ok		= btn_ok	.AddEvent(this, "grp_down/btn_ok", "OnBtnOk");
		EUIImageButton	btn_cancel	= default(EUIImageButton);
		btn_cancel	= btn_cancel.AddEvent(this, "grp_down/btn_cancel", "OnBtnCancel");

		UILabel lbl_price = this.FGetComp<UILabel>("grp_down/lbl_price");
		UILabel lbl_point = this.FGetComp<UILabel>("grp_need_point/lbl_point");

		// GetUpgradeInfo() is read once per label, so both labels show whatever it returns at
		// Awake time and are not refreshed afterwards.
		lbl_price.SetText(App.um.GetUpgradeInfo().cost);
		lbl_point.SetText(App.um.GetUpgradeInfo().upgrade_point);

		UISprite card_1 = this.FGetComp<UISprite>("grp_up_2/grp_card_1/spr_card_thumbnail");
		UISprite card_2 = this.FGetComp<UISprite>("grp_up_2/grp_card_2/spr_card_thumbnail");
		UISprite card_3 = this.FGetComp<UISprite>("grp_up_2/grp_card_3/spr_card_thumbnail");
		UISprite card_4 = this.FGetComp<UISprite>("grp_up_2/grp_card_4/spr_card_thumbnail");

		AppTools.ChangeCardSpriteAtlas(card_1, 506, Def.SPRITE_SUBSET._thumbnail_image, true);
		AppTools.ChangeCardSpriteAtlas(card_2, 507, Def.SPRITE_SUBSET._thumbnail_image, true);
		AppTools.ChangeCardSpriteAtlas(card_3, 508, Def.SPRITE_SUBSET._thumbnail_image, true);
		AppTools.ChangeCardSpriteAtlas(card_4, 530, Def.SPRITE_SUBSET._thumbnail_image, true);
	}

	void Start () {
	
	}

	private void OnBtnOk()
	{
		// The dialog is popped before the request is sent, so this dialog is gone whatever the
		// request leads to.
		App.mdm.Pop();
		App.um.SendReqUpgradeMsg();
	}

	private void OnBtnCancel()
	{
		App.mdm.Pop();
	}
}
