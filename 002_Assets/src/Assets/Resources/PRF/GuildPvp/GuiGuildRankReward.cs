/*
 * Fills a scroll list with guild rank reward tiers and shows the user's rank percentage. It
 * follows the crew reward panel but keeps rows with rank_type 1 and passes true as the last row
 * argument. UpdateData clears the list, rebuilds it from the CREW_RANK_REWARD table in ascending
 * key order and flags the row equal to reward_id. Tapping a row that carries a card opens the card
 * detail dialog. The receive button asks for confirmation and then sends a reward-receive request
 * of type 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuiGuildRankReward : MonoBehaviour
{
    /*===========================================================================*/
    private UILabel                                 lbl_point       = null;

    private NScrollList                             scroll_lst      = null;

    /*===========================================================================*/
    private void Awake()
    {
        InitComponent();
        InitScrollList();
    }

    /*===========================================================================*/
    private void InitComponent()
    {
        lbl_point   = this.FGetComp<UILabel>("grp_info/lbl_point");
    }

    /*===========================================================================*/
    private void InitScrollList()
    {
        scroll_lst  = this.FGetComp<NScrollList>("grp_grid");
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_pvp_reward"), 1, false);

        scroll_lst.AddConfirmEvt(gameObject, "SingleConfirm");
    }

    /*===========================================================================*/
    public void UpdateData(int reward_id, int user_rank)
    {
        // Clearing first makes repeated calls replace the rows instead of appending to them.
        scroll_lst.Clear();

        // REWELCOME때와 번호 달라서 하드코딩
        List<int> keyList = App.db.GetKeys(DATA_DB.DT.CREW_RANK_REWARD).ConvertAll(o => Convert.ToInt32(o));

        // Sorting puts the rows in ascending table id order.
        keyList.Sort();
        foreach(int key in keyList)
        {
            int type = (int)App.db.Get<int>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_type, key);

            // Rows with rank_type 2 are the crew rewards shown by GuiGuildCrewReward.
            if (type != 1)
                continue;

            // Only the row whose key equals reward_id is flagged; if no key matches, no row is
            // flagged.
            bool valid = Convert.ToInt32(key) == reward_id;

            var rewardInfo = new Dictionary<string, object>();
            string rank_str     = null;
            string reward_str   = null;
            string rank_desc    = App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEASONRANK_TOP);
            
            var card            = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_reward_card, key);
            var cardCount       = App.db.Get<int>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.card_cnt, key);
            var reward          = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_reward, key);

            var rank_range      = App.db.Get<List<object>>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_range, key);

            // A single value [3] renders as the top text plus " 3%". A pair [3, 10] renders as
            // "<top text> 3~10%", with index 0 printed first.
            if(rank_range.Count == 1)
            {
                float high_range  = rank_range.Get<float>(0);
                rank_str = rank_desc + " " + high_range + "%";
            }
            else
            {
                float low_range     = rank_range.Get<float>(1);
                float high_range    = rank_range.Get<float>(0); 
                rank_str = string.Format("{0} {1}~{2}%", rank_desc, high_range, low_range);
            }
            

            if (card != null)
            {
                // The card id is at index 1 of the reward's "card" list.
                int cardId = (card["card"] as List<object>).Get<int>(1);

                rewardInfo = card;

                reward_str += string.Format("{0} ({1})", App.fn.GetCardName(cardId), cardCount);
            }
            // Item rewards use only the first dictionary entry, with the key as the item kind and
            // the value as the amount. A card plus an item gives "<card> (n) + <item> (m)". With
            // neither, reward_str stays null and rewardInfo stays an empty dictionary.
            if (reward != null)
            {
                rewardInfo = reward;

                int value = Convert.ToInt32(reward.Values.First());
                string kind = App.fn.GetItemLocale(reward.Keys.First());

                if (card != null)
                {
                    reward_str += " + ";
                }
                reward_str += string.Format("{0} ({1})", kind, value);
            }

            // When both exist, the card dictionary wins over the item as the row's reward data.
            if (card != null && reward != null)
            {
                rewardInfo = card;
            }

            string desc = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_RANK_REWARD_DESC);

            var obj = scroll_lst.Add();
            ItmGuildPvpReward itm = obj.FGetComp<ItmGuildPvpReward>();

            // The final argument is true here, while the crew panel passes false.
            itm.UpdateData(rewardInfo, reward_str, rank_str, desc, valid, true);
        }

        // user_rank is divided by 10 before display, so 37 shows as "3.7%".
        lbl_point.SetText(user_rank / 10f + "%");
    }

    /*===========================================================================*/
    public void OnBtnRewardReceive()
    {
        string title = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_RANK_REWARD);
        string msg   = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_ACCUM_AND_CREW_REWARD_WARNING);

        App.mdm.SelectTwoLabel(title, msg, SelectOk);
    }

    void SelectOk()
    {
        // Type 1 matches the rank_type filter used for these rows.
        App.lp.ReqCrewPvpRewardReceive(1);
    }


    /*===========================================================================*/
    void SingleConfirm(NScrollItem itm)
    {
        var item = itm.FGetComp<ItmGuildPvpReward>();

        // Rows without a card open nothing. Other rows open the detail dialog with passives
        // applied, options turned off and absorb level 0.
        if (item.card == null) return;

        var card = new BattleCard(item.card);
        card.ApplyPassive();

        var ctx = new Dictionary<string, object>()
        {
            { "battle_card", card },
            { "included_option", false },
            { "absorb_level", 0 }
        };

        App.mdm.Push("dlg_card_detail", ctx);
    }
}
