/*
 * Lets the player pick which party member a single health potion targets. Awake collects the six
 * party slot views, puts them in potion mode, fills them with the player's party cards and then
 * allows clicks only on living cards. ApplyPotion is called from outside with a card uid, or with
 * 0 to target every slot, and plays the potion sound once if any slot took it.
 */
using UnityEngine;
using System.Collections.Generic;


public class DlgPotionSelect : DlgComp
{
    EUIImageButton                  btn_cancel;
    GoGrpBattleCardParty[]          party_view                  =   null;
    private bool                    is_p_potion                 =   false;
    private void Awake()
    {
        InitComponent();
        UpdatePartyStatus();
    }

    void InitComponent()
    {
        btn_cancel.AddEvent(this, "btn_cancel", "OnBtnCancel");
        
        List<GoGrpBattleCardParty> list = new List<GoGrpBattleCardParty>();
        // Slot paths are numbered 1 to 6, while party_view is indexed 0 to 5.
        for (int i = 1; i<=6; i++)
        {
            GoGrpBattleCardParty view = this.FGetComp<GoGrpBattleCardParty>("pnl_party_view/grp_card_party_image_" + i);
            view.SetPotionMode(true);
            view.m_enable_click = true;
            list.Add(view);
        }
        party_view = list.ToArray();
    }

    void OnBtnCancel()
    {
        App.mdm.PopAll();
    }

    /// <summary>
    /// A slot can be clicked only when it holds a card with HP above 0. Empty slots and knocked-out
    /// members cannot be chosen.
    /// </summary>
    void UpdateEnable()
    {
        foreach (GoGrpBattleCardParty item in party_view)
        {
            if (item.GetBC() != null && (item.GetBC().HP > 0))
            {
                item.m_enable_click = true;
            }
            else
            {
                item.m_enable_click = false;
            }
        }
    }

    void UpdatePartyStatus()
    {
        List<BattleCard> list = App.my.GetPartyBattleCards();
        int order = 0;
        // Cards fill the slots in list order. Slots past the end of the list keep whatever state
        // they had.
        list.ForEach( bc => party_view[order++].UpdateCard(bc) );
        UpdateEnable();
    }

    void OnBtnCancle()
    {
        
    }

    /// <summary>
    /// A uid of 0 applies the potion to every slot that holds a card; otherwise only slots whose
    /// card has that carduid take it. The sound plays once however many slots matched, and does not
    /// play if none did.
    /// </summary>
    public void ApplyPotion(int uid)
    {
        bool apply = false;
        for (int i = 0; i < 6; i++)
        {
            if (party_view[i].GetBC() != null)
            {
                if ((uid == 0) || (uid == party_view[i].GetBC().carduid))
                {
                    party_view[i].ApplyPotion();
                    apply = true;
                }
            }
        }

        if(apply)
        {
            App.sound.Play(Def.SOUND.se_potion);
        }
    }
}
