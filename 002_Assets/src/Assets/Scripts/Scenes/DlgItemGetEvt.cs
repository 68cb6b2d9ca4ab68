/*
 * PlayMeetEvent fills the exp and coin gains and shows the dark or normal background. It fills the
 * item slot with the card when there is one, otherwise from the looting type through GetItemKey
 * and GetItemCount. It then starts WaitEnd, which waits wait_time seconds and sends the end
 * message to the receiver registered by AddEndEvent.
 */
using UnityEngine;
using System.Collections;

// 탐색 중 발견/루팅 이벤트 (dlg_dungeon_event): 얻은 것을 잠시 보여주고 끝 이벤트를 부른다
public class DlgItemGetEvt : DlgComp
{
	GameObject receiver;
	string receive_func;

	public void PlayMeetEvent(StepReward reward, float wait_time, bool is_darkness)
	{
		UISprite dspr_item = this.FGetComp<UISprite>("dspr_item");
		UILabel lbl_item = this.FGetComp<UILabel>("lbl_item_name");

		this.FGetComp<UILabel>("lbl_exp").SetText("+" + reward.goods.exp);
		this.FGetComp<UILabel>("lbl_coin").SetText("+" + reward.goods.coin);
		this.GetGobj("spr_bg_darkness").SetActiveR(is_darkness);
		this.GetGobj("spr_bg_normal").SetActiveR(!is_darkness);

		if (reward.card != null)
		{
			AppTools.ChangeCardSpriteAtlas(dspr_item, reward.card.id, Def.SPRITE_SUBSET._thumbnail_image);
			lbl_item.SetText(App.fn.GetCardName(reward.card.id));
		}
		else
		{
			string key = GetItemKey(reward.lrt);
			int cnt = GetItemCount(reward);
			// An hp_potion reward with hpo 3 shows the "hpo" thumbnail and "<name> X3". A looting
			// type that is not mapped, or a count of 0, hides the icon and blanks the name.
			if (key != null && cnt != 0)
			{
				AppTools.ChangeUIThumnail(dspr_item, key);
				lbl_item.SetText(App.fn.GetItemLocale(key) + " X" + cnt);
			}
			else
			{
				dspr_item.SetActiveR(false);
				lbl_item.SetText(string.Empty);
			}
		}

		StartCoroutine(WaitEnd(wait_time));
	}

	public void AddEndEvent(GameObject receiver, string fn_str)
	{
		this.receiver = receiver;
		this.receive_func = fn_str;
	}

	IEnumerator WaitEnd(float wait_time)
	{
		yield return new WaitForSeconds(wait_time);

		// Without a registered receiver the wait ends and no end message is sent.
		if (receiver != null)
		{
			receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Must map the same looting types as GetItemCount. A type it does not map gives null, and the
	/// item slot is then hidden.
	/// </summary>
	static string GetItemKey(Def.LOOTING_TYPE lrt)
	{
		switch (lrt)
		{
		case Def.LOOTING_TYPE.coin: return "coin";
		case Def.LOOTING_TYPE.user_exp: return "exp";
		case Def.LOOTING_TYPE.event_coin: return "eventcoin";
		case Def.LOOTING_TYPE.hp_potion: return "hpo";
		case Def.LOOTING_TYPE.party_hp_potion: return "phpo";
		case Def.LOOTING_TYPE.watch_potion: return "wppo";
		case Def.LOOTING_TYPE.energy_potion: return "epo";
		case Def.LOOTING_TYPE.transfer_potion: return "lpo";
		case Def.LOOTING_TYPE.cash: return "cash";
		}
		return null;
	}

	static int GetItemCount(StepReward reward)
	{
		StepReward.Goods g = reward.goods;
		switch (reward.lrt)
		{
		case Def.LOOTING_TYPE.coin: return g.coin;
		case Def.LOOTING_TYPE.user_exp: return g.exp;
		case Def.LOOTING_TYPE.event_coin: return g.eventcoin;
		case Def.LOOTING_TYPE.hp_potion: return g.hpo;
		case Def.LOOTING_TYPE.party_hp_potion: return g.phpo;
		case Def.LOOTING_TYPE.watch_potion: return g.wppo;
		case Def.LOOTING_TYPE.energy_potion: return g.epo;
		case Def.LOOTING_TYPE.transfer_potion: return g.lpo;
		case Def.LOOTING_TYPE.cash: return g.cash;
		}
		return 0;
	}
}
