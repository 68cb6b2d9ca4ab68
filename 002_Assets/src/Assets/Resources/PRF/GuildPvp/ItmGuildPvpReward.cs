using System.Collections.Generic;
using UnityEngine;

// 점령전 보상 한 줄 (itm_guild_pvp_reward): 보상 아이콘/이름, 순위 구간, 설명, 받을 보상 표시; 카드 보상은 상세를 볼 수 있다
public class ItmGuildPvpReward : NScrollItem
{
	public Card card;

	protected UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	// is_rank: 개인 순위 보상(true) / 크루 보상(false)
	public void UpdateData(Dictionary<string, object> reward, string reward_str, string rank_str, string desc, bool valid, bool is_rank)
	{
		SetReward(reward);
		this.FGetComp<UILabel>("lbl_name").SetText(reward_str);
		this.FGetComp<UILabel>("lbl_contribution_num").SetText(rank_str);
		this.FGetComp<UILabel>("lbl_msg").SetText(desc);
		this.FGetComp<UISprite>("spr_get").SetActiveR(valid);
	}

	// {"card":[get, card id, level]} 이면 카드를, 아니면 {아이템: 수량} 아이콘을 보여준다
	protected void SetReward(Dictionary<string, object> reward)
	{
		card = null;
		if (reward == null || reward.Count == 0)
			return;
		UISprite icon = this.FGetComp<UISprite>("dspr_card_thumbnail");
		if (reward.ContainsKey("card"))
		{
			List<object> stat = reward.Get<List<object>>("card");
			int cid = stat.Get<int>(1);
			card = new Card(cid);
			card.level = stat.Get<int>(2);
			AppTools.ChangeCardSpriteAtlas(icon, cid, Def.SPRITE_SUBSET._thumbnail_image);
		}
		else
		{
			foreach (string key in reward.Keys)
			{
				AppTools.ChangeUIThumnail(icon, key);
				break;
			}
		}
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
