/*
 * Fills a scroll list with crew rank reward tiers and shows the crew's rank percentage. Awake
 * finds the label and sets up the list with the reward row prefab. UpdateData then clears the list
 * and rebuilds it from the CREW_RANK_REWARD table, keeping only rows whose rank_type is 2. The
 * receive button opens a two-label confirmation, and its OK callback sends a reward-receive
 * request of type 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuiGuildCrewReward : MonoBehaviour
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
        // Uses the same reward row prefab as the guild rank reward panel.
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_pvp_reward"), 1, false);
    }

    /*===========================================================================*/
    public void UpdateData(int reward_id, int crew_rank)
    {
        // Clearing first lets UpdateData be called again without adding duplicate rows.
        scroll_lst.Clear();

        // Keys are converted to int and sorted, so rows appear in ascending table id order
        // whatever order the table returns them in.
        List<int> keyList = App.db.GetKeys(DATA_DB.DT.CREW_RANK_REWARD).ConvertAll(o => Convert.ToInt32(o));
        keyList.Sort();

        foreach (var key in keyList)
        {
            int type = (int)App.db.Get<int>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_type, key);
            // Only crew reward rows (rank_type 2) are shown here; rank_type 1 rows are listed by
            // GuiGuildRankReward.
            if (type != 2)
                continue;

            // Flags only the row whose key equals reward_id; if no key matches, no row is flagged.
            bool valid = Convert.ToInt32(key) == reward_id;

            var rewardInfo = new Dictionary<string, object>();
            string reward_str   = null;
            string rank_str     = null;
            string rank_desc    = App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEASONRANK_TOP);

            var rank_reward_card = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_reward_card, key);
            var card_cnt        = App.db.Get<int>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.card_cnt, key);

            var rank_reward     = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_reward, key);

            var rank_range      = App.db.Get<List<object>>(DATA_DB.DT.CREW_RANK_REWARD, DATA_DB.CREW_RANK_REWARD.rank_range, key);

            // A one-element range is a single threshold, so [5] gives the locale text followed by
            // " 5%". Two elements give a band, so [5, 10] gives "<text> 5~10%", with element 0
            // printed first.
            if (rank_range.Count == 1)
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


            // The card reward text is "<card name> (<card_cnt>)", with the card id taken from
            // index 1 of the "card" list.
            if (rank_reward_card != null)
            {
                int cardId = (rank_reward_card["card"] as List<object>).Get<int>(1);

                rewardInfo = rank_reward_card;

                reward_str += string.Format("{0} ({1})", App.fn.GetCardName(cardId), card_cnt);
            }
            // Item rewards use only the dictionary's first entry: its key names the item kind and
            // its value is the count. A card plus an item gives "<card> (n) + <item> (m)". With
            // neither, reward_str stays null and rewardInfo stays empty.
            if (rank_reward != null)
            {
                rewardInfo = rank_reward;
                
                int value = Convert.ToInt32(rank_reward.Values.First());
                string kind = App.fn.GetItemLocale(rank_reward.Keys.First());

                if(rank_reward_card != null)
                {
                    reward_str += " + ";
                }
                reward_str += string.Format("{0} ({1})", kind, value);
            }

            // When both exist, the row receives the card dictionary, which replaces the item
            // assignment just above.
            if (rank_reward_card != null && rank_reward != null)
            {
                rewardInfo = rank_reward_card;
            }

            string desc = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_CREW_REWARD_DESC);

            var obj = scroll_lst.Add();

            ItmGuildPvpReward itm = obj.FGetComp<ItmGuildPvpReward>();

            itm.UpdateData(rewardInfo, reward_str, rank_str, desc, valid, false);
        }

        // crew_rank is divided by 10 before the percent sign is added, so 125 shows as "12.5%".
        lbl_point.SetText(crew_rank / 10f + "%");
    }

    /*===========================================================================*/
    public void OnBtnRewardReceive()
    {
        string title = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_CREW_REWARD);
        string msg   = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GUILD_CREW_REWARD_WARNING);

        App.mdm.SelectTwoLabel(title, msg, SelectOk);
    }

    void SelectOk()
    {
        // Type 2 matches the rank_type filter used for the crew rows in UpdateData.
        App.lp.ReqCrewPvpRewardReceive(2);
    }
}
