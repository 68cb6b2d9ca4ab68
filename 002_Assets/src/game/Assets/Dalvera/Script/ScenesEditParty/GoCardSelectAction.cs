/*
 * Runs the action menu for one card in a party slot. UpdateCardFront stores the card and slot
 * index, draws the card face and relabels the first button. Each button handler then either passes
 * that card and index to the ScEditParty scene at the top of the scene stack or opens a modal
 * dialog. Slot 0 is the leader slot, where the first button shows the leader bonus instead of
 * promoting the card and the remove button is disabled.
 */
using UnityEngine;

public class GoCardSelectAction : MonoBehaviour
{
    private EUIImageButton btn_change_btn_1;
    private EUIImageButton btn_change_btn_2;
    private EUIImageButton btn_change_btn_3;
    private EUIImageButton btn_change_btn_4;
    private EUIImageButton btn_exit;

    private Card card;
    private int party_idx;

    private GoCard grp_card_front;
    private UILabel lbl_btn_1_Label;

    void Awake()
    {
        InitComponent();
    }

    void InitComponent()
    {
        btn_change_btn_1 = btn_change_btn_1.AddEvent(this, "btn_change_btn_1", "OnBtnReplaceLeader");
        btn_change_btn_2.AddEvent(this, "btn_change_btn_2", "OnBtnChangeCard");
        btn_change_btn_3 = btn_change_btn_3.AddEvent(this, "btn_change_btn_3", "OnBtnRemoveCard");
        btn_change_btn_4.AddEvent(this, "btn_change_btn_4", "OnBtnCardDetail");
        btn_exit.AddEvent(this, "btn_exit", "OnBtnExit");

        grp_card_front = this.FGetComp<GoCard>("dlg_card_front");
        lbl_btn_1_Label = this.FGetComp<UILabel>("btn_change_btn_1/lbl_change_option_1");
        // This runs at Awake while party_idx is still 0, so the label starts as the leader bonus
        // text; UpdateCardFront sets it again once the real slot is known.
        string text = (IsLeaderSlot()) ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.LEADER_BONUS) :
                                         App.db.GetLocale(LOCALE_DB.UI_LOCALE.REPLACE_LEADER);
        lbl_btn_1_Label.SetText(text);
    }

    public void UpdateCardFront(Card card, int party_idx)
    {
        // The leader slot can't be emptied, so only slots 1 and up get an active remove button.
        btn_change_btn_3.isEnabled = party_idx == 0 ? false : true;        // 0 tem bo trong luon luon
        this.party_idx = party_idx;
        this.card = card;
        grp_card_front.SetCard(card, Def.SPRITE_SUBSET._card);
        // Tapping the card face opens the same detail view as button 4.
        grp_card_front.FGetComp<UIButtonMessage>().AddEvent(gameObject, "OnBtnCardDetail");
        string text = (IsLeaderSlot()) ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.LEADER_BONUS) :
                                         App.db.GetLocale(LOCALE_DB.UI_LOCALE.REPLACE_LEADER);
        lbl_btn_1_Label.SetText(text);
    }

    void OnBtnExit()
    {
        App.sm.PeekComp<ScEditParty>().ShowSelectAction(false);
    }

    void OnBtnCardDetail()
    {
        App.sm.PeekComp<ScEditParty>().ShowCardDetail(card);
    }

    void OnBtnReplaceLeader()
    {
        if (IsLeaderSlot())
        {
            int bonus_id = App.fm.party_bonus_cond.GetLeaderBonusID();
            // A leader bonus ID of 0 means the leader has no bonus, so a confirmation message is
            // shown instead of the bonus dialog.
            if (bonus_id != 0)
            {
                DlgLeaderBonus dlg_leader_bonus = App.mdm.PushComp<DlgLeaderBonus>("dlg_leader_bonus", null, -40);
                dlg_leader_bonus.UpdateInfo(card.id, bonus_id);
            }
            else
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_LEADER_BONUS), -40f);
            }
        }
        else
        {
            // Outside slot 0 this button asks the scene to make this slot's card the leader.
            App.sm.PeekComp<ScEditParty>().ReplaceLeader(party_idx);
        }
    }

    void OnBtnChangeCard()
    {
        App.sm.PeekComp<ScEditParty>().ChangeCard(card, party_idx);
    }

    void OnBtnRemoveCard()
    {
        App.sm.PeekComp<ScEditParty>().RemoveCard(card, party_idx);
    }

    bool IsLeaderSlot()
    {
        return (party_idx == 0) ? true : false;
    }

}
