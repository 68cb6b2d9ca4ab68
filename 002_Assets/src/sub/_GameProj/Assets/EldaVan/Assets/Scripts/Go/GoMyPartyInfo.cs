/*
 * Shows a summary of the player's deck in slot 0: cost used against the maximum, a party rank
 * sprite derived from summed strength, AP/DP/HP icons chosen by that rank with summed stats, and
 * up to six card views. Start caches every widget in InitComponent before the two update methods
 * run, since both read those fields. UpdateInfo and UpdatePartyView are public so callers can
 * refresh the panel after the deck changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoMyPartyInfo : MonoBehaviour {
	
	private		UILabel			m_lbl_pp_now;
	private		UILabel			m_lbl_pp_total;
	private		UISprite		m_dspr_rank;
	private		GoGrpCardParty[]	m_party_view; // 현재 파티의 뷰.
	
	private		UISprite		m_dspr_ap;
	private		UISprite		m_dspr_dp;
	private		UISprite		m_dspr_hp;
	
	private		UILabel			m_lbl_ap;
	private		UILabel			m_lbl_dp;
	private		UILabel			m_lbl_hp;
	
	void Start()
	{
		InitComponent();
		
		UpdateInfo();
		UpdatePartyView();
	}
	
	
	void InitComponent()
	{
		m_lbl_pp_now	= this.GetComp<UILabel>("grp_pp_point/lbl_pp_now");
		m_lbl_pp_now.SetText(0);
		m_lbl_pp_total	= this.GetComp<UILabel>("grp_pp_point/lbl_pp_total");
		
		
		m_dspr_rank		= this.GetComp<UISprite>("grp_rank/dspr_rank");
		
		
		List<GoGrpCardParty>	li_view = new List<GoGrpCardParty>();
		// Views are stored in order from grp_card_image_1 to grp_card_image_6, so index 0 matches
		// the first deck entry.
		for (int i = 1; i <= 6; i++)
		{
			GoGrpCardParty	card_view = this.FGetComp<GoGrpCardParty>("grp_party_view/grp_card_image_" + i);
			li_view.Add(card_view);
		}
		
		m_party_view	= li_view.ToArray();
		
		m_dspr_ap		= this.GetComp<UISprite>("grp_rank/dspr_ap");
		m_dspr_dp		= this.GetComp<UISprite>("grp_rank/dspr_dp");
		m_dspr_hp		= this.GetComp<UISprite>("grp_rank/dspr_hp");
		
		m_lbl_ap		= this.GetComp<UILabel>("grp_rank/lbl_ap");
		m_lbl_dp		= this.GetComp<UILabel>("grp_rank/lbl_dp");
		m_lbl_hp		= this.GetComp<UILabel>("grp_rank/lbl_hp");
		
	}
	
	public void UpdateInfo()
	{
		m_lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());
		
		// party rank
		List<Card>		li_my_party			= App.my.GetDeckCards(0);
		int				total_party_ap		= 0;
		int				current_pp			= 0;
		
		// Empty deck slots are null and are skipped for both strength and cost, e.g. costs 10,
		// null, 12 give current_pp 22.
		for (int i = 0; i < li_my_party.Count; i++)
			if (li_my_party[i] != null) total_party_ap += App.fm.GetPartyStrength( li_my_party[i] );
		
		for (int i = 0; i < li_my_party.Count; i++)
			if (li_my_party[i] != null) current_pp += li_my_party[i].cost;
		
		// 하나 조정 현재값.
		Extensions.SetText(m_lbl_pp_now, "" + current_pp); // pp total은 total
		
		// 두개 조정 total
		Extensions.SetText(m_lbl_pp_total, "/" + App.my.user_info.GetMaxPP());
		
		Def.PARTY_RANK		party_rank			= App.fn.GetPartyRank(total_party_ap);
		
		AppTools.ChangeUISpriteAtlas(m_dspr_rank, "Gstar/text_image/text_party_rank_image_text", App.fn.GetPowerSpriteName(party_rank));
		
		//UI Sprite 변경
		
		
		string strCurrentIconRank = App.fn.GetIconRank(party_rank);
		
		// The rank's icon string is appended to a fixed per-stat prefix, so all three icons switch
		// together with the party rank.
		AppTools.ChangeUISpriteAtlas(m_dspr_ap, "Gstar/UI/text_dspr_image_text", "text_image_ap_" + strCurrentIconRank);
		AppTools.ChangeUISpriteAtlas(m_dspr_dp, "Gstar/UI/text_dspr_image_text", "text_image_dp_" + strCurrentIconRank);
		AppTools.ChangeUISpriteAtlas(m_dspr_hp, "Gstar/UI/text_dspr_image_text", "text_image_hp_" + strCurrentIconRank);
		
		// 파티의 ap/dp/hp 정보 update
		
		
		int			ap_sum	= 0;
		int			dp_sum	= 0;
		// HP is summed as a long while AP and DP use int.
		long		hp_sum	= 0;
		
		List<Card> card_li = App.my.GetDeckCards(0).FindAll( c => (c != null));
			
		for (int i = 0; i < card_li.Count; i++)
		{
			ap_sum += card_li[i].ap;
			dp_sum += card_li[i].dp;
			hp_sum += card_li[i].hp;
		}
		
		m_lbl_ap.SetText(ap_sum.ToString());
		m_lbl_dp.SetText(dp_sum.ToString());
		m_lbl_hp.SetText(hp_sum.ToString());
	}
	
	
	public void UpdatePartyView()
	{
		
		//카드 icon바꾸기...
		
		
		List<BattleCard>	bc_list	= App.my.GetDeckCards(0).ConvertAll<BattleCard>( c => new BattleCard(c) );
		
		
		int i = 0;
		// The lambda captures i and advances it, pairing the n-th deck entry with the n-th card
		// view.
		bc_list.ForEach( bc => m_party_view[i++].UpdateCard(bc) );
	}
}
