/*
 * Lets the player choose among five saved decks and save the choice. Choosing a deck fills up to
 * six GoGrpCardParty slots with that deck's cards and marks the selected deck button.
 * InitCardComponent must provide the party slots before any deck button is pressed. OnBtnSave
 * sends the current deck index to the server.
 */
using UnityEngine;

public class GuiMainDeck : MonoBehaviour
{
    private EUIImageButton btn_save;
    private GoGrpCardParty[] party_view;  

    private EUIImageButton[] btn_deck = new EUIImageButton[5];
    private UISprite[] spr_deck_select = new UISprite[5];

    /// <summary>
    /// Set from the player's selected deck when the component is constructed, so Awake highlights
    /// that deck first.
    /// </summary>
    private int cur_deck = App.my.deck_info.select_deck;

    private Card[] edit_cards;

    void Awake()
    {
        this.InitComponent();
        this.UpdateSelectImg(this.cur_deck);
    }

    void InitComponent()
    {
        // save 버튼
        this.btn_save.AddEvent(this, "btn_deck_slot_save", "OnBtnSave");

        // 덱 선택 버튼, 마크
        for (int i = 0; i < 5; ++i)
        {
            string deck_name = @"grp_deck_save/btn_deck_" + (i + 1);
            // Every deck button shares OnBtnDeck, which tells them apart by the object name.
            this.btn_deck[i].AddEvent(this, deck_name, "OnBtnDeck");

            this.spr_deck_select[i] = this.GetComp<UISprite>("grp_deck_save/spr_deck_selected_" + (i + 1));
        }
    }

    public void InitCardComponent(GoGrpCardParty[] party_img)
    {
        // A null array keeps the existing slots.
        if (party_img != null)
            this.party_view = party_img;
    }

    private void OnBtnSave()
    {
		App.lp.ReqSelectParty(this.cur_deck, false);
    }

    private void OnBtnDeck(GameObject obj)
    {
        string name = obj.name;
        string total_pattern = @"btn_deck_";
        if (name.Contains(total_pattern) == false)
            return;

        // "btn_deck_3" becomes "3" and then index 2. Names without the prefix are ignored before
        // this point.
        int index = System.Convert.ToInt32(name.Replace(total_pattern, "")) - 1;
        this.SelectDeck(index);
    }

    private void SelectDeck(object obj)
    {
        this.cur_deck = System.Convert.ToInt32(obj);

        Card[] cards_ = App.my.GetDeckCards(this.cur_deck).ToArray();
        // Pads or truncates to exactly six entries. A deck of four cards leaves entries 4 and 5
        // null, and those slots are hidden.
        System.Array.Resize(ref cards_, 6);

        this.edit_cards = cards_;

        // Assumes party_view has at least six slots.
        for (int i = 0; i < 6 ; ++i)
        {
            if (this.edit_cards[i] != null)
            {
                this.party_view[i].UpdateCard(new BattleCard(this.edit_cards[i]));
                if (App.hom.IsHiding(this.party_view[i].gameObject))
                {
                    App.hom.Show(this.party_view[i].gameObject);
                }
            }
            else
                App.hom.Hide(this.party_view[i].gameObject);
        }

        this.UpdateSelectImg(this.cur_deck);
    }

    private void UpdateSelectImg(int index)
    {
        for (int i = 0; i < 5; ++i)
        {
            // Only the chosen index stays visible. An index outside 0–4 hides every marker.
            if (index == i)
                this.spr_deck_select[i].SetActiveR(true);
            else
                this.spr_deck_select[i].SetActiveR(false);
        }
    }
}
