/*
 * Row for one card offered for upgrade points: UpdateItmCard stores the card, draws it through the
 * GoCard component and shows the point amount App.fm computes for it.
 */
using UnityEngine;

public class ItmUpgradePointGet : MonoBehaviour
{
    // components
    public UILabel lbl_need_amount_info;

    public Card sell_card;

    // 초기화
    private void Awake()
    {
        lbl_need_amount_info = this.FGetComp<UILabel>("lbl_need_amount_info");
    }


    public void UpdateItmCard(Card cd)
    {
        sell_card = cd;
		this.FGetComp<GoCard>().SetCard(cd, Def.SPRITE_SUBSET._thumbnail_image, false);
        lbl_need_amount_info.SetText(App.fm.GetCardUpgradeExchangePoint(cd));


    }
   
}
