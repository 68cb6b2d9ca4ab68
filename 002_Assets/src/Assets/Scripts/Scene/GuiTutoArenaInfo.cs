using System;using System.Collections.Generic;using UnityEngine;
/// <summary>
/// Party summary panel. Start wires widgets, fills the stats, then fills the card views, in that
/// order.
/// </summary>
public class GuiTutoArenaInfo : MonoBehaviour
{
		UILabel m_lbl_pp_now;						// 현재 행동력(PP)
		UILabel m_lbl_pp_total;						// 전체 행동력(PP)
		UISprite m_dspr_rank;						// 파티 랭크
		GoGrpCardParty[] m_party_view;				// 파티 정보 스프라이트 배열
		UISprite m_dspr_ap;							// 파티 공격력 스탯 이미지
		UISprite m_dspr_dp;							// 파티 방어력 스탯 이미지
		UISprite m_dspr_hp;							// 파티 체력 스탯 이미지
		UILabel m_lbl_ap;							// 공격력 int
		UILabel m_lbl_dp;							// 방어력 int
		UILabel m_lbl_hp;							// 체력 int

		void Start()
		{
			InitComponent();
			UpdateInfo();
			UpdatePartyView();
		}

		void InitComponent()
		{
			m_lbl_pp_now = this.GetComp<UILabel>("grp_pp_point/lbl_pp_now");
			m_lbl_pp_now.SetText(0); // 초기화 하지 않을 경우 다음 씬 전환 될 때 UILabel.Awake 호출 시 참조 할 수 없어서 버그 발생

			m_lbl_pp_total = this.GetComp<UILabel>("grp_pp_point/lbl_pp_total");
			m_dspr_rank = this.GetComp<UISprite>("grp_rank/dspr_rank");

			var list = new List<GoGrpCardParty>();
			// Six card views, paths grp_card_image_1 to _6. Array index 0 holds image_1.
			for (int i = 1; i <= 6; i++)
			{
				var view = this.FGetComp<GoGrpCardParty>("grp_party_view/grp_card_image_" + i);
				list.Add(view);
			}
			m_party_view = list.ToArray();

			m_lbl_ap = this.GetComp<UILabel>("grp_rank/lbl_ap");
			m_lbl_dp = this.GetComp<UILabel>("grp_rank/lbl_dp");
			m_lbl_hp = this.GetComp<UILabel>("grp_rank/lbl_hp");
		}

		public void UpdateInfo()
		{
			var asset_info = App.my.asset_info;
			
			var cur_pp = asset_info.Get_pp();
			m_lbl_pp_now.SetText(cur_pp);
			m_lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());

			var cards = App.my.GetSelectedDeckCards();
			// Party rank comes from the summed strength of the selected deck cards. An empty deck
			// gives strength 0.
			var strength = 0;
			for (int i = 0; i < cards.Count; i++)
			{
				strength += App.fm.GetPartyStrength(cards[i]);
			}			
			var rank = App.fn.GetPartyRank(strength);
			
			AppTools.ChangeUISpriteAtlas(m_dspr_rank, "Dalvera/text_image/text_party_rank_image_text", App.fn.GetPowerSpriteName(rank));

			//파티 능력치 보여줌
			int sumOfAp = 0;
			int sumOfDp = 0;
			// HP is summed as a long while AP and DP stay int.
			long sumOfHp = 0;
			// Empty party slots come back as null and are skipped.
			var listPartyInfo = App.my.GetPartyCards().FindAll(c =>
			{
				return (c != null);
			});
			for(int i = 0; i < listPartyInfo.Count; i++)
			{
				sumOfAp += listPartyInfo[i].ap;
				sumOfDp += listPartyInfo[i].dp;
				sumOfHp += listPartyInfo[i].hp;
			}
			
			m_lbl_ap.SetText(sumOfAp.ToString());
			m_lbl_dp.SetText(sumOfDp.ToString());
			m_lbl_hp.SetText(sumOfHp.ToString());
		}

		public void UpdatePartyView()
		{
			var barr = App.my.GetPartyBattleCards();
			var index = 0;
			// Battle cards fill the views in order. Views past the last battle card are not
			// touched.
			barr.ForEach(bc => m_party_view[index++].UpdateCard(bc));
		}
}
