/*
 * List row for a card offered as upgrade material. SetCard fills it, and focus shows both the
 * selected and removal sprites. A click on an already-selected row notifies the object set by
 * AddEvent.
 */
using UnityEngine;

// 강화 카드 재물 리스트 - 카드 정보 & 선택됨을 표시하는 UISprite 장착  
public class ItmVictimCard : NScrollItem
{
    // items
    private UISprite spr_selected;
    private UISprite spr_removal;

    // params
    public Card card;

    private GameObject callback_obj;
    private string callback_str;

    // 초기화
    private void Awake()
    {
        spr_selected = this.FGetComp<UISprite>("spr_selected");
        spr_removal = this.FGetComp<UISprite>("spr_removal");
        // Both markers start hidden and are toggled together by OnFocused.
        this.spr_selected.enabled = this.spr_removal.enabled = false;
    }

    /// <summary>
    /// UIScrollView를 통해 아이템이 다시 생성될 때 사용합니다.
    /// </summary>
    public void SetCard(Card card)
    {
        this.card = card;

        // Child widgets are looked up on every call rather than cached in Awake.
        UISprite dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
        AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card.id, Def.SPRITE_SUBSET._thumbnail_image, true);

        this.FGetComp<UILabel>("lbl_level").SetText(string.Format("Lv.{0}", card.level));
        UILabel lbl_name = this.FGetComp<UILabel>("lbl_name");
        // Names wider than 180 units are cut and end in dots; the colour follows the card's
        // rarity.
        float name_width = 180f;
        lbl_name.SetTextWithDots(name_width, card.Name);
        lbl_name.color = App.fn.GetRarityColor(card.rarity);
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);
        spr_selected.enabled = spr_removal.enabled = is_focused;
    }

    public override void FixedOnClick()
    {
        // is_selected is checked before base.FixedOnClick runs, so the message reflects the state
        // from before this click. AddEvent must have set the receiver first.
        if (this.is_selected)
        {
            callback_obj.SendMessage(callback_str, this, SendMessageOptions.DontRequireReceiver);
        }
        base.FixedOnClick();
    }

    public void AddEvent(GameObject callback_obj, string callback_str)
    {
        this.callback_obj = callback_obj;
        this.callback_str = callback_str;
    }
}
