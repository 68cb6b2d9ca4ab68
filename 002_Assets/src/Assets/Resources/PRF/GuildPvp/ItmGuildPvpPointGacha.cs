using System.Collections.Generic;

// 점령 포인트 뽑기 상품 한 줄 (itm_guild_pvp_point_gacha): 보상 행과 같고 이름과 설명만 다르다
public class ItmGuildPvpPointGacha : ItmGuildPvpReward
{
	public void UpdateData(Dictionary<string, object> reward, int desc_locale)
	{
		SetReward(reward);
		App.fn.UpdateItemInfo(reward, this.FGetComp<UISprite>("dspr_card_thumbnail"), this.FGetComp<UILabel>("lbl_name"));
		this.FGetComp<UILabel>("lbl_msg").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, desc_locale));
	}
}
