/*
 * Drives one day cell of the attendance calendar. Awake caches the icon, the count label and the
 * check stamp, then hides the stamp. SetItem shows the reward. SetCheck shows the stamp plainly,
 * and LoginAnimation shows it with a shrink and a sound.
 */
using UnityEngine;

// One day cell of the attendance calendar (dlg_login_event): reward icon, count and check stamp.
public class GoGrpLoginEvent : MonoBehaviour
{
	private UISprite dspr_item;
	private UILabel lbl_cnt;
	private GameObject spr_check;

	void Awake()
	{
		dspr_item = this.FGetComp<UISprite>("dspr_item");
		lbl_cnt = this.FGetComp<UILabel>("lbl_cnt");
		spr_check = this.GetGobj("spr_check");
		spr_check.SetActiveR(false);
	}

	public void SetItem(DailyEvent.DailyEventReward reward)
	{
		// Card rewards show the card's thumbnail. Other rewards use the enum name of item_type as
		// the sprite name.
		if (reward.IsRewardCard())
			AppTools.ChangeCardSpriteAtlas(dspr_item, reward.card_id, Def.SPRITE_SUBSET._thumbnail_image, suffix: true);
		else
			dspr_item.spriteName = ((Def.ITEM_ICON_FILE_NAME)reward.item_type).ToString();
		lbl_cnt.SetText("x" + reward.cnt);
	}

	public void SetCheck()
	{
		spr_check.SetActiveR(true);
	}

	// today's stamp
	public void LoginAnimation()
	{
		spr_check.SetActiveR(true);
		// The stamp starts at 3x scale and tweens to 1 over 0.3 s.
		spr_check.transform.localScale = new Vector3(3f, 3f, 1f);
		TweenScale.Begin(spr_check, 0.3f, Vector3.one);
		App.sound.Play(Def.SOUND.se_click);
	}
}
