using UnityEngine;

// 점령 지역 크루 순위 한 줄 (itm_guild_pvp_ranking): 순위, 심볼, 크루 이름, 레벨, 인원, 점령 포인트
public class ItmGuildPvpRanking : NScrollItem
{
	public void UpdateInfo(PvpRankingUser user)
	{
		App.fn.SetRankNum(gameObject, user.ranking);
		this.FGetComp<UISprite>("dspr_simbol").spriteName = "simbol_" + user.guild_symbol.ToString().ToLower();
		this.FGetComp<UILabel>("lbl_guild_name").SetText(user.name);
		this.FGetComp<UILabel>("lbl_level").SetText("Lv." + user.level);
		this.FGetComp<UILabel>("lbl_member").SetText(user.guild_num_now);
		this.FGetComp<UILabel>("lbl_point").SetText(user.point);
	}
}
