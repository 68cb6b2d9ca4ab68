/*
 * Fills the party summary panel with the rank sprite, rank-styled AP, DP and HP labels, stat
 * totals, and a scrolling list of active party bonuses with their count. UpdatePartyInfoUi must
 * run before any bonus item is tapped, because OnConfirmed reads the edit_cards array it keeps and
 * uses index 0 as the leader. A tapped bonus opens the leader bonus dialog when its ID equals the
 * current leader bonus. Any other bonus opens the party bonus dialog, which lists the party cards
 * that bonus applies to.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class GoPartyInfo : MonoBehaviour
{
    private EUIImageButton btn_help;
    private UILabel lbl_ap;
    private UILabel lbl_dp;
    private UILabel lbl_hp;
    private UILabel lbl_num;
    private UISprite dspr_ap;
    private UISprite dspr_dp;
    private UISprite dspr_hp;
    private UISprite dspr_rank;
    private NScrollList pnl_list;
    private Card[] edit_cards;

    void Awake()
    {
        InitComponent();
        InitScorllList();
    }

    //setup component value
    void InitComponent()
    {
        btn_help.AddEvent(this, "btn_help", "OnBtnHelp");
        dspr_rank = this.GetComp<UISprite>("grp_party_info/dspr_rank");
        lbl_ap = this.FGetComp<UILabel>("grp_rank/lbl_ap");
        lbl_dp = this.FGetComp<UILabel>("grp_rank/lbl_dp");
        lbl_hp = this.FGetComp<UILabel>("grp_rank/lbl_hp");
        dspr_ap = this.FGetComp<UISprite>("grp_rank/dspr_ap");
        dspr_dp = this.FGetComp<UISprite>("grp_rank/dspr_dp");
        dspr_hp = this.FGetComp<UISprite>("grp_rank/dspr_hp");

        lbl_num = this.FGetComp<UILabel>("grp_part_bonus_num/lbl_num");
    }

    void InitScorllList()
    {
        pnl_list = this.FGetComp<NScrollList>("pnl_list");
        pnl_list.start_p = new Vector2(1f * 130, 0f);
        pnl_list.Init(App.prefab.LoadPrefab("ScrollList/itm_party_bonus"), 1, false);
        // Taps on list items call OnConfirmed with the tapped ItmPartyBonus.
        pnl_list.AddConfirmEvt(gameObject, "OnConfirmed");

    }

    void OnBtnHelp()
    {
        App.mdm.Help(Def.HELP_DLG.nana,
                     App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_BONUS),
                     App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_WHAT_PARTY_BONUS));
    }



    public void UpdatePartyInfoUi(List<string> vaild_bonus, Card[] edit_cards , Def.PARTY_RANK pr)
    {
        this.edit_cards = edit_cards;
        //update rank  
        dspr_rank.spriteName = App.fn.GetPowerSpriteName(pr);
        string rank_name = App.fn.GetIconRank(pr);

        //update uv icon
        AppTools.ChangeUISpriteAtlas(dspr_ap, "Dalvera/UI/text_dspr_image_text","text_image_ap_" + rank_name);
        AppTools.ChangeUISpriteAtlas(dspr_dp, "Dalvera/UI/text_dspr_image_text","text_image_dp_" + rank_name);
        AppTools.ChangeUISpriteAtlas(dspr_hp, "Dalvera/UI/text_dspr_image_text","text_image_hp_" + rank_name);


        //update list Bonus
        pnl_list.Clear();
        foreach (string item in vaild_bonus)
        {
            ItmPartyBonus itm_party_blnk = pnl_list.Add().GetComponent<ItmPartyBonus>();
            itm_party_blnk.UpdateInfo(item);
        }
        pnl_list.AligningItems();

        //update party bonus num
        lbl_num.SetText(vaild_bonus.Count);

    }

    //update total AP DP HP also.
    public void InvalidateScrPartyStat(int total_ap,int total_dp,long total_hp ){
       
        // The caller computes the totals; this method only writes them to the labels.
        lbl_ap.SetText(total_ap);
        lbl_dp.SetText(total_dp);
        lbl_hp.SetText(total_hp);
    }

    void OnConfirmed(ItmPartyBonus itm)
    {
        // The item's bonus_id is converted to int to compare it with the leader bonus ID, and a
        // match shows that bonus for the leader card in slot 0.
        if (App.fm.party_bonus_cond.GetLeaderBonusID() == Convert.ToInt32(itm.bonus_id))
        {
            DlgLeaderBonus dlg_LeaderBonus = App.mdm.PushComp<DlgLeaderBonus>("dlg_leader_bonus", null, -40);
            dlg_LeaderBonus.UpdateInfo(edit_cards[0].id, Convert.ToInt32(itm.bonus_id));
        }
        else
        {
            //get matcher battle card list
            List<BattleCard> matchers = edit_cards.ToList()
                .FindAll(c => c != null)
                .Select(c => new BattleCard(c)).ToList();

            //get battle card match impacted by this bonus
            List<BattleCard> cards = App.fm.party_bonus_cond.GetMatchers(itm.bonus_id, matchers);

            //convert matcher card 
            Card[] m_cards = cards.Select(bc => ((Card)bc)).ToArray();
            DlgPartyBonus dlg_PartyBonus = App.mdm.PushComp<DlgPartyBonus>("dlg_party_bonus", null, -40);
            dlg_PartyBonus.UpdateInfo(itm.bonus_id, m_cards);
        }

    }
}
