/*
 * Shows the back face of a card and handles taps on it. SetCard or SetBattleCard stores the card
 * and fills four areas: skills, options, absorb slots and the state panel with items, bonus
 * buttons and stats. Tap handlers on item, absorb and skill slots check which panel is on top of
 * the screen stack, whether the card is owned and whether party edits are unsaved, then push a
 * dialog or panel with a context dictionary. ItemDelete takes a server reply, refreshes the cached
 * card and user data, then redraws through UpdateState. The handlers read the card stored by the
 * last SetCard or ItemDelete, so one of those must run before any tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoCardBack : MonoBehaviour
{
    /// <summary>
    /// When false, UpdateState calls ApplyPassive on the BattleCard before reading AP, DP and HP,
    /// so the shown stats include passive effects.
    /// </summary>
    bool included_option;
    /// <summary>
    /// Picks the number of item slots (2 when true, 3 otherwise) and whether the own-item slot is
    /// filled.
    /// </summary>
    bool is_unique;
    /// <summary>
    /// Card last shown. Every tap handler reads it, and ItemDelete replaces it with the instance
    /// from the owned card list.
    /// </summary>
    Card card;
    /// <summary>
    /// Rebuilt on every UpdateState with one entry per item slot, so its length follows is_unique.
    /// </summary>
    GoCardItemInfo[] itm_info;
    /// <summary>
    /// Set by OnBtnSkill2 or OnBtnSkill3 before the confirm dialog opens, and read later by
    /// ReqShowSkillPreview when that dialog calls back.
    /// </summary>
    int selected_skill_id;
    EUIImageButton btn_leader_bonus;
    EUIImageButton btn_party_bonus;
    EUIImageButton btn_combined_system;

    /// <summary>
    /// Wires the skill icon buttons once when the object wakes, before any card is set.
    /// </summary>
    void Awake()
    {
        InitComponent();
    }

    /// <summary>
    /// Only icons 2 and 3 get a handler, since those are the slots that can be previewed before
    /// they unlock.
    /// </summary>
    void InitComponent()
    {
        (this.GetGobj("grp_card_skill_box/dspr_skill_icon_2")).FGetComp<UIButtonMessage>().AddEvent(this.gameObject, "OnBtnSkill2");
        (this.GetGobj("grp_card_skill_box/dspr_skill_icon_3")).FGetComp<UIButtonMessage>().AddEvent(this.gameObject, "OnBtnSkill3");
    }

    /// <summary>
    /// The flags are stored before the null check, so a null card still changes them while the
    /// display keeps the old card. The BattleCard is passed on as a Card.
    /// </summary>
    public void SetBattleCard(BattleCard bc, bool is_unique, bool included_option = true, int luck_potion = 0)
    {
        this.included_option = included_option;

        this.is_unique = is_unique;

        if (bc == null)
        {
            return;
        }

        SetCard(bc, is_unique, included_option, luck_potion);
    }

    /// <summary>
    /// Fills every section of the back face. The order matters: UpdateState reads the flags that
    /// were stored at the top of this method.
    /// </summary>
    public void SetCard(Card c, bool is_unique, bool included_option = true, int luck_potion = 0)
    {
        this.included_option = included_option;

        this.is_unique = is_unique;

        if (c == null)
        {
            return;
        }

        // Stored before any Update call, because the tap handlers that those calls wire up read
        // this field.
        card = c;

        // 정면 카드 정보
        this.FGetComp<GoCard>().SetCard(c);

        // A nonzero luck_potion shows the whole skill list, so skills that are still locked appear
        // as if open.
        if (luck_potion != 0)
        {
            // 럭키포션 사용 후 카드의 스킬은 개방상태를 보여줘야 한다 
            UpdateSkills(c.skills);
        }
        else
        {
            // Otherwise only the skills the card has opened are passed in.
            UpdateSkills(c.GetOpenedSkills());
        }

        // 카드 옵션
        UpdateOptions(c.options);

        // 흡수 카드
        UpdateAbsorb(c);

        // 카드 상태
        UpdateState(c);
    }

    /// <summary>
    /// Builds a BattleCard from the card to get its final stats, then fills the item slots, the
    /// bonus buttons and the name, level, power, rank, rarity, stat and element widgets.
    /// </summary>
    void UpdateState(Card c)
    {
        BattleCard bc = new BattleCard(c);
        if (!included_option)
        {
            bc.ApplyPassive();
        }

        // Slot objects are named from 1, while equiped_item is read from index 0. For example, i =
        // 0 binds "grp_card_itm_equip_1" to equiped_item[0].
        int itm_slot_cnt = is_unique ? 2 : 3;
        itm_info = new GoCardItemInfo[itm_slot_cnt];

        for (int i = 0; i < itm_slot_cnt; i++)
        {
            itm_info[i] = this.FGetComp<GoCardItemInfo>("grp_card_itm_equip_" + (i + 1));
            itm_info[i].FGetComp<UIButtonMessage>().AddEvent(this.gameObject, "OnItm");
            itm_info[i].SetItemInfo(c.equiped_item[i], c.set_item_effect);
        }

        // Only unique cards fill the separate own-item slot.
        if (is_unique)
        {
            GoCardItemInfo gobj = this.FGetComp<GoCardItemInfo>("grp_card_itm_change");
            gobj.SetItemInfo(c.own_item);
        }

        // check the bonus buttons
        btn_leader_bonus.AddEvent(this, "grp_check_the_bonus/btn_leader_bonus", "OnBtnLeaderBonus");
        btn_party_bonus.AddEvent(this, "grp_check_the_bonus/btn_party_bonus", "OnBtnPartyBonus");
        btn_combined_system.AddEvent(this, "grp_check_the_bonus/btn_combined_system", "OnBtnCombinedSystem");
        // Hides the fusion button when the server control flag for card fusion is off.
        if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.CARDFUSION) == false)
        {
            this.GetGobj("grp_check_the_bonus/btn_combined_system").SetActiveR(false);
        }

        // 명칭
        UILabel name_label = this.FGetComp<UILabel>("grp_card_state_box/lbl_name");
        name_label.SetText(c.Name);
        name_label.color = App.fn.GetRarityColor(c.rarity);

        // 레벨
        int lv = c.level;
        UILabel lbl_level = this.FGetComp<UILabel>("grp_card_state_box/lbl_level");
        lbl_level.SetText("Lv." + lv);

        // 파워
        UISprite spr_powr = this.FGetComp<UISprite>("grp_card_state_box/dspr_power");
        spr_powr.spriteName = App.fn.GetPowerSpriteName(c.power, c.rank);

        // The power image is hidden for the Japan and Taiwan locales.
        if ((App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan))
        {
            spr_powr.SetActiveR(false); // 일본 이슈에 대해서 죄송합니다. 특별 노출 파워 이미지를 미노출 시켜 주세요.
        }

        // 랭크
        UISprite spr_rank = this.FGetComp<UISprite>("grp_card_state_box/dspr_rank");
        AppTools.ChangeUISpriteAtlas(spr_rank, "Dalvera/UI/mini_star", "icon_mini_star_" + c.rank);

        // 희귀도
        UISprite spr_rariry = this.FGetComp<UISprite>("grp_card_state_box/dspr_rarity");
        spr_rariry.spriteName = App.fn.GetRarityMiniSpriteName(c.rarity);

        // 스테이터스
        UILabel lbl_ap = this.FGetComp<UILabel>("grp_card_state_box/lbl_ap");
        UILabel lbl_dp = this.FGetComp<UILabel>("grp_card_state_box/lbl_dp");
        UILabel lbl_hp = this.FGetComp<UILabel>("grp_card_state_box/lbl_hp");

        // Values above 999999 show as "????". For example, AP 1000000 shows "????" and 999999
        // shows as the number.
        lbl_ap.SetText(bc.AP > 999999 ? "????" : bc.AP.ToString());
        lbl_dp.SetText(bc.DP > 999999 ? "????" : bc.DP.ToString());
        lbl_hp.SetText(bc.HP > 999999 ? "????" : bc.HP.ToString());

        // The labels are reset to white first, because the same labels are reused across cards and
        // would otherwise keep the colour from the previous card.
        lbl_ap.color = Color.white;
        lbl_dp.color = Color.white;
        lbl_hp.color = Color.white;

        // Each passive item option may recolour the stat labels. The absorb colouring runs after
        // the loop, so it can override these colours.
        List<int> op_lst = bc.GetPassiveItmOptions();
        DebugEmptyLogger.Log("op_lst : " + op_lst);
        foreach (int op in op_lst)
        {
            App.fn.ApplyStatusColor(op, ref lbl_ap, ref lbl_dp, ref lbl_hp);
        }

        App.fn.ApplyAbsorbColor(c, ref lbl_ap, ref lbl_dp, ref lbl_hp);

        UISprite spr_icon_ap = this.FGetComp<UISprite>("grp_card_state_box/dspr_icon_ap");
        UISprite spr_icon_dp = this.FGetComp<UISprite>("grp_card_state_box/dspr_icon_dp");
        UISprite spr_icon_hp = this.FGetComp<UISprite>("grp_card_state_box/dspr_icon_hp");

        // The rank decides which AP, DP and HP text images are used, all taken from one atlas.
        string rank_str = App.fn.GetIconRank(c.rank);

        AppTools.ChangeUISpriteAtlas(spr_icon_ap, "Dalvera/UI/text_dspr_image_text", "text_image_ap_" + rank_str);
        AppTools.ChangeUISpriteAtlas(spr_icon_dp, "Dalvera/UI/text_dspr_image_text", "text_image_dp_" + rank_str);
        AppTools.ChangeUISpriteAtlas(spr_icon_hp, "Dalvera/UI/text_dspr_image_text", "text_image_hp_" + rank_str);

        // 카드 심볼
        UISprite spr_element = this.FGetComp<UISprite>("grp_card_state_box/dspr_element");
        UILabel lbl_element_name = this.FGetComp<UILabel>("grp_card_state_box/lbl_element_name");
        AppTools.ChangeCardSimbol(spr_element, lbl_element_name, c.kind);
    }

    /// <summary>
    /// Sets default texts first: slot 1 is left blank and slots 2 and 3 show their level-unlock
    /// hints. The list is then walked with a 1-based index, so the id at position 0 fills the
    /// widgets ending in "_1".
    /// </summary>
    void UpdateSkills(int[] skill_ids)
    {
        this.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_1").SetText(string.Empty);
        this.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_2").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LEVEL_10_OPEN_SKILL));
        this.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_3").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LEVEL_20_OPEN_SKILL));

        int idx = 0;
        foreach (int id in skill_ids)
        {
            idx++;

            UISprite spr_skill_icon = this.FGetComp<UISprite>("grp_card_skill_box/dspr_skill_icon_" + idx);
            AppTools.ChangeSkillIconAtlas(spr_skill_icon, id);

            // 스킬 효과

            UILabel lbl_skill_effect = this.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_" + idx);

            // 스킬 명칭

            UILabel lbl_skill_name = this.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_name_" + idx);
            // The name starts as the red lock text and is replaced only for nonzero ids. A zero id
            // keeps the lock text and the default hint.
            lbl_skill_name.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOCK_SKILL));
            lbl_skill_name.color = Color.red;

            if (id == 0)
            {
                continue;
            }

            string skill_effect = App.db.GetLocale(LOCALE_DB.LT.SKILL_DESC_LOCALE, id);
            lbl_skill_effect.SetText(skill_effect);

            string skill_name = App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, id);
            lbl_skill_name.SetText(skill_name);

            // The skill's rarity, read from the card skill table, picks the colour of its name.
            int skill_rarity = App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.rarity, id);
            lbl_skill_name.color = App.fn.GetRarityColor((Def.RARITY)skill_rarity);
        }
    }

    /// <summary>
    /// Walks the option ids with a 1-based counter that matches the label names. An id of 0 blanks
    /// its label; any other id shows its localized description, coloured by the option's rarity.
    /// </summary>
    void UpdateOptions(int[] options)
    {
        int opt_cnt = 0;

        foreach (int opt_id in options)
        {
            opt_cnt++;

            UILabel lbl_opt = transform.FindChild("grp_card_option_info_box/lbl_option_" + opt_cnt).GetComponent<UILabel>();
            if (opt_id == 0)
            {
                lbl_opt.SetText(string.Empty);
            }
            else
            {
                // Two steps: the option row gives a description key, and that key is looked up in
                // the option locale table.
                string effect = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, opt_id));
                // Puts 999 into the description's first format placeholder ({0}) before it is
                // shown.
                effect = string.Format(effect, 999);
                lbl_opt.SetText(effect);

                int opt_rarity = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.rarity, opt_id);
                Color opt_color = App.fn.GetRarityColor((Def.RARITY)opt_rarity);
                lbl_opt.color = opt_color;
            }
            
        }
    }

    /// <summary>
    /// The absorb level comes from the context of the top modal, not from the card. At level 0 the
    /// level labels are hidden and the method returns, so the locks stay shown and the stats stay
    /// 0. Otherwise each threshold removes its level label and its lock. For example, level 65
    /// unlocks slots 1 and 2, while slot 3 keeps its lock and label.
    /// </summary>
    void UpdateAbsorb(Card card)
    {
        GameObject lv_40 = this.GetGobj("grp_card_absorb/lbl_lv_1");
        GameObject lv_60 = this.GetGobj("grp_card_absorb/lbl_lv_2");
        GameObject lv_80 = this.GetGobj("grp_card_absorb/lbl_lv_3");

        GameObject lock_1 = this.GetGobj("grp_card_absorb/spr_lock_1");
        GameObject lock_2 = this.GetGobj("grp_card_absorb/spr_lock_2");
        GameObject lock_3 = this.GetGobj("grp_card_absorb/spr_lock_3");

        UILabel lbl_ap = this.FGetComp<UILabel>("grp_card_absorb/lbl_ap");
        UILabel lbl_dp = this.FGetComp<UILabel>("grp_card_absorb/lbl_dp");
        UILabel lbl_hp = this.FGetComp<UILabel>("grp_card_absorb/lbl_hp");

        // Handlers are added before the early return, so the slots can be tapped even at level 0.
        // OnAbsorb then does its own level check.
        for (int i = 0; i < 3; i++)
        {
            GameObject gobj = this.GetGobj("grp_card_absorb/spr_thumnail_bg_" + (i + 1));
            gobj.FGetComp<UIButtonMessage>().AddEvent(this.gameObject, "OnAbsorb");
        }

        // The zeros stay in place when the method returns early.
        lbl_ap.SetText(0);
        lbl_dp.SetText(0);
        lbl_hp.SetText(0);

        int lv = 0;
        Dictionary<string, object> ctx = App.mdm.PeekCTX();
        if (ctx != null)
        {
            if (ctx.ContainsKey("absorb_level"))
            {
                lv = (int)ctx["absorb_level"];
            }
        }

        if (lv == 0)
        {
            lv_40.SetActiveR(false);
            lv_60.SetActiveR(false);
            lv_80.SetActiveR(false);
            return;
        }

        if (lv >= 40)
        {
            lv_40.SetActiveR(false);
            lock_1.SetActiveR(false);
        }
        if (lv >= 60)
        {
            lock_2.SetActiveR(false);
            lv_60.SetActiveR(false);
        }
        if (lv >= 80)
        {
            lock_3.SetActiveR(false);
            lv_80.SetActiveR(false);
        }

        int ap = 0;
        int dp = 0;
        // HP is summed as a long, while AP and DP are ints.
        long hp = 0;

        for (int i = 0; i < 3; i++)
        {
            // An id of -1 marks an empty absorb slot. Filled slots show a thumbnail and add their
            // stats to the totals.
            if (card.equiped_absorb[i].id > -1)
            {
                UISprite spr_card_thumnail = this.FGetComp<UISprite>("grp_card_absorb/dspr_card_thumbnail_" + (i + 1));
                AppTools.ChangeCardSpriteAtlas(spr_card_thumnail, card.equiped_absorb[i].id, Def.SPRITE_SUBSET._thumbnail_image);

                ap += card.equiped_absorb[i].ap;
                dp += card.equiped_absorb[i].dp;
                hp += card.equiped_absorb[i].hp;
            }
        }

        lbl_ap.SetText(ap);
        lbl_dp.SetText(dp);
        lbl_hp.SetText(hp);

        Color font_color = App.fn.GetGoodColor();
        // Nonzero totals use the "good" colour, and zero totals stay white.
        lbl_ap.color = ap == 0 ? Color.white : font_color;
        lbl_dp.color = dp == 0 ? Color.white : font_color;
        lbl_hp.color = hp == 0 ? Color.white : font_color;
    }

    /// <summary>
    /// Each guard either shows a message or just returns. The order is: allowed panel, no dungeon
    /// running, card owned, no unsaved party edits, and the tapped name is an equip slot. Only
    /// after all of these does it choose between changing a filled slot and picking a unique card
    /// for an empty one.
    /// </summary>
    void OnItm(GameObject obj)
    {
        if (App.sm.Peek().pnl_name != "pnl_edit_party" && App.sm.Peek().pnl_name != "pnl_main_management")
        {
            // S0003 장착 하용되지 않는 화면입니다.
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_EQUIP_HERE), -40f);
            return;
        }

        // Equipping is also refused while a dungeon is set.
        if ((App.sm.Peek().pnl_name == "pnl_own_card_list" && App.sm.PeekComp<ScPnlOwnCardList>().enable_equip_item == false) ||
            App.my.dungeon != null)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_EQUIP_HERE), -40f);
            return;
        }

        // 스캔결과 창에서 카드 클릭시 필요없음
        if (App.my.cardlist.Any(c => c.carduid == card.carduid) == false)
        {
            return;
        }

        if (App.sm.Peek().pnl_name == "pnl_edit_party" && App.sm.PeekComp<ScEditParty>().CheckChangePartyInfo())
        {
            // T48030	저장되지 않은 정보는 그대로 유지됩니다. 
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_SAVE_PARTY), -40f);
            return;
        }

        string obj_name = obj.name;
        string sub_string = "grp_card_itm_equip_";

        if (obj_name.Contains(sub_string) == false)
        {
            return;
        }

        // The slot number is the name minus its prefix. For example, "grp_card_itm_equip_2" gives
        // idx 2, which is equiped_item[1].
        int idx = Convert.ToInt32(obj_name.Replace(sub_string, string.Empty));

        // A nonzero id means the slot holds an item, so the change dialog opens with the 1-based
        // slot index.
        if (card.equiped_item[idx - 1].id != 0)
        {
            Dictionary<string, object> ctx_itm_change = new Dictionary<string, object>();
            ctx_itm_change.Add("itm_idx", idx);
            ctx_itm_change.Add("card", card);
            App.mdm.Push("dlg_item_equip", ctx_itm_change, -40f);
        }
        else
        {
            // The state flags are OR-combined, and GetExceptUid returns the uids of cards in any
            // of these states.
            Def.EXCEPTUID_STATE ex_state = Def.EXCEPTUID_STATE.MEMBER | Def.EXCEPTUID_STATE.DARKEXPLORE | Def.EXCEPTUID_STATE.LOCK
                | Def.EXCEPTUID_STATE.SUPPORT; // 일단 서포트까지는 선택할수 없게 처리

            List<int> except_uids = App.fn.GetExceptUid(ex_state);

            // Also excluded: cards in a party, cards that are not unique, this card itself, and
            // cards whose own item already sits in one of this card's three equip slots.
            List<int> rarity_over_uids = App.my.cardlist.FindAll(
                c => c.status == Def.CARD_STATE.IN_PARTY
                || c.rarity != Def.RARITY.unique
                || c.carduid == card.carduid
                || card.equiped_item[0].id == c.own_item.id
                || card.equiped_item[1].id == c.own_item.id
                || card.equiped_item[2].id == c.own_item.id
                ).ConvertAll(c => c.carduid);

            List<Card> unique_cards = App.my.cardlist.FindAll(c => c.rarity == Def.RARITY.unique);

            // Merges the two lists without adding the same uid twice.
            foreach (int uid in rarity_over_uids)
            {
                if (except_uids.Any(i => i == uid) == false)
                    except_uids.Add(uid);
            }

            // When the excluded count equals the count of cards not in trade, or no unique card is
            // owned, nothing can be picked and only a message is shown.
            if (except_uids.Count == App.my.GetCardCountWithoutTrade() || unique_cards.Count <= 0)
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
                // T01086 합성으로 선택할 수 있는 카드가 보유 카드에 없습니다.
            }
            else
            {
                Dictionary<string, object> ctx_d = new Dictionary<string, object>();
                ctx_d.Add("layout", ScPnlOwnCardList.LAYOUT.ITEM);
                ctx_d.Add("except_uids", except_uids);
                ctx_d.Add("base_card", card);
                ctx_d.Add("itm_idx", idx);
                ctx_d.Add("itm_btn", "equip");
                ctx_d.Add("enable_equip_item", false);

                // Closes every modal before pushing the card list panel. The context tells that
                // panel to pick an item for this card and slot, and to turn off item equipping
                // inside the list.
                App.mdm.PopAll();
                App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx_d);
            }
        }
    }

    /// <summary>
    /// Applies a server reply: refreshes the card, party rank, party points, wallet and mail
    /// counts, then redraws this back face, the front card of the detail dialog and the panel
    /// underneath.
    /// </summary>
    public void ItemDelete(Dictionary<string, object> dic)
    {
        List<object> basecard = dic.Get<List<object>>("basecard");

        Card new_card = App.fn.GetCard(basecard);

        // The matching owned card is updated in place with init, so any other reference to that
        // list entry sees the new data.
        Card card = App.my.cardlist.Find(c => c.carduid == new_card.carduid);

        // 카드
        card.init(new_card);

        // 파티 랭크
        string party_rank = dic.Get<string>("partyrank");
        // The party rank is updated only when the reply has a non-empty value.
        if (party_rank != string.Empty && party_rank != null)
        {
            App.my.user_info.Set_party_rank(party_rank);
        }

        // 파티 포인트
        int partypoint = dic.Get<int>("partypoint");
        App.my.asset_info.Set_pp(partypoint);

        // 지갑
        Dictionary<string, object> wallet_dic = dic.Get<Dictionary<string, object>>("wallet");
        App.my.SetWallet(wallet_dic);
        App.my.InvalidateInfoPanel();

        // 메일
        List<object> mail_count = dic.Get<List<object>>("mailcount");
        // The mail counts are read by position, 0 through 4, in the order they are assigned below.
        int gift_cnt = mail_count.Get<int>(0);
        int fp_cnt = mail_count.Get<int>(1);
        int inbox_new_cnt = mail_count.Get<int>(2);
        int inbox_invite_cnt = mail_count.Get<int>(3);
        int kakao_gift_cnt = mail_count.Get<int>(4);

        App.my.com_info.gift_cnt = gift_cnt;
        App.my.com_info.fp_cnt = fp_cnt;
        App.my.com_info.inbox_new_cnt = inbox_new_cnt;
        App.my.com_info.invitebox_new_cnt = inbox_invite_cnt;
        App.my.com_info.kakao_gift_cnt = kakao_gift_cnt;

        // Points this component at the list instance rather than at new_card.
        this.card = card;

        // Expects a DlgCardDetail on top of the modal stack.
        App.mdm.PeekComp<DlgCardDetail>().m_dlg_card_front.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);
        UpdateState(card);

        // 던전 자동진행, 메인 갱신시에는 메인 화면에서 갱신 해야 한다
        // 던전 화면 열려있으면 팝업을 갱신 할 수 없으니
        if (App.sm.Peek().pnl_name.StartsWith("pnl_main_"))
        {
            GuiMainExplore ge = App.sm.PeekComp<ScMainSlide>().pnl_main_explore;
            ge.InvalidateScrGiftLabel(App.my.com_info.GetInboxCnt(), App.my.com_info.GetGiftCnt(), App.my.com_info.GetKakaoGiftCnt());
            ge.InvalidateScrGiftIcon();

            GuiMainManagement gm = App.sm.PeekComp<ScMainSlide>().pnl_main_management;
            gm.UpdateCardCnt();
            gm.UpdatePartyStatus();
            gm.UpdatePPCnt();
        }
        else
        {
            // 파워 업
            ScEditParty ep = App.sm.PeekComp<ScEditParty>();
            ep.UpdateState();
        }
    }

    /// <summary>
    /// Follows the same guard order as OnItm, with a server control flag checked first. It adds a
    /// parent-name check and a check on the card's class.
    /// </summary>
    void OnAbsorb(GameObject obj)
    {
        if (App.sv.CheckControlFlag(Def.CONTROL_FLAG.ABSORB) == false)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
            return;
        }

        if (App.sm.Peek().pnl_name != "pnl_edit_party" && App.sm.Peek().pnl_name != "pnl_main_management")
        {
            // S0004 흡수할 수 없는 화면입니다
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_ABSORB_HERE), -40f);
            return;
        }

        // 스캔결과 창에서 카드 클릭시 필요없음
        if (App.my.cardlist.Any(c => c.carduid == card.carduid) == false)
        {
            return;
        }

        if (App.sm.Peek().pnl_name == "pnl_edit_party" && App.sm.PeekComp<ScEditParty>().CheckChangePartyInfo())
        {
            // T48030	저장되지 않은 정보는 그대로 유지됩니다. 
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_SAVE_PARTY), -40f);
            return;
        }

        string obj_name = obj.name;
        string sub_string = "spr_thumnail_bg_";
        if (obj_name.Contains(sub_string) == false)
        {
            return;
        }

        // Only thumbnails under an object whose name contains "absorb" count.
        string parent_name = obj.transform.parent.name;
        if (parent_name.Contains("absorb") == false)
        {
            return;
        }
        int idx = Convert.ToInt32(obj_name.Replace(sub_string, string.Empty));

        // Cards of these four classes cannot absorb.
        if (card.classfiy == CardClassfiy.QUEST ||
            card.classfiy == CardClassfiy.GACHA ||
            card.classfiy == CardClassfiy.ALICE ||
            card.classfiy == CardClassfiy.EVENT)
        {
            // T48210	이 카드는 흡수할 수 없습니다. 
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_SPECIAL_CARD_CANT_ABSORB), -40f);
        }
        else
        {
            int my_lv = App.my.user_info.Get_lvl();
            // Uses the player's own level with the same thresholds as UpdateAbsorb. For example,
            // idx 2 at level 55 is refused.
            if ((idx == 1 && my_lv < 40) || (idx == 2 && my_lv < 60) || (idx == 3 && my_lv < 80))
            {
                // S0006 사용 조건에 맞지 않습니다.
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_USE_LEVEL_LIMIT), -40f);
                return;
            }

            Dictionary<string, object> ctx = new Dictionary<string, object>();
            ctx.Add("absorb_idx", idx);
            ctx.Add("base_card", card);


            // A filled slot (id above -1) opens the removal dialog, and an empty slot opens the
            // selection dialog. Both get the 1-based slot index.
            if (card.equiped_absorb[idx - 1].id > -1)
            {
                App.mdm.Push("dlg_select_absorb_del", ctx, -40f);
            }
            else
            {
                App.mdm.Push("dlg_select_nana_absorb", ctx, -40f);
            }
        }
    }

    /// <summary>
    /// The preview is offered only below level 20. It targets skills[1] and asks for confirmation
    /// with the current cash cost.
    /// </summary>
    void OnBtnSkill2()
    {
        if (card.level < 20)
        {
            selected_skill_id = card.skills[1];
            int skill_preview_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);
            App.mdm.SelectDlg(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USE_SKILL_PREVIEW_QUESTION), skill_preview_cost), ReqShowSkillPreview);
        }
    }

    /// <summary>
    /// Same as the second icon, but for skills[2] and below level 40.
    /// </summary>
    void OnBtnSkill3()
    {
        if (card.level < 40)
        {
            selected_skill_id = card.skills[2];
            int skill_preview_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);
            App.mdm.SelectDlg(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USE_SKILL_PREVIEW_QUESTION), skill_preview_cost), ReqShowSkillPreview);
        }
    }

    /// <summary>
    /// Called by the select dialog when the player confirms. Both branches pop that dialog first.
    /// The request goes out only when the wallet cash covers the cost.
    /// </summary>
    void ReqShowSkillPreview()
    {
        int skill_preview_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);
        if (App.my.wallet_info.Get_cash() < skill_preview_cost)
        {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40f);
        }
        else
        {
            App.mdm.Pop();
            App.lp.ReqSkillPreview(selected_skill_id);
        }
    }

    /// <summary>
    /// Public so the skill preview response can show the result. "cancel_btn_on" is passed as 1.
    /// </summary>
    public void ShowSkillPreview(int skill_id)
    {
        Dictionary<string, object> ctx_d = new Dictionary<string, object>() {
            {"skill_id", skill_id},
            {"cancel_btn_on", 1},
        };

        App.mdm.PreviewSkillInfo(ctx_d, -40f);
    }

    /// <summary>
    /// Finds the first leader-bonus row whose first condition value equals this card's id. With no
    /// match it shows the "bonus not exist" message.
    /// </summary>
    void OnBtnLeaderBonus()
    {
        int find_leader_bonus_id = -1;

        List<string> lb_ids = App.db.GetTable(DATA_DB.DT.PARTY_BONUS).Keys.ToList();
        // String keys are sorted by their numeric value, so "9" comes before "10". A plain string
        // sort would put "10" first, so the sort decides which of several matches wins.
        lb_ids.Sort((x,y) => Convert.ToInt32(x) - Convert.ToInt32(y));

        foreach (string id in lb_ids)
        {
            List<object> row = App.db.GetRow(DATA_DB.DT.PARTY_BONUS, id);

            PartyBonusCond.COND_TYPE type = row.GetEnum<PartyBonusCond.COND_TYPE>(DATA_DB.PARTY_BONUS.cond_type);
            if (type == PartyBonusCond.COND_TYPE.leader_bonus)
            {
                List<object> c_val_lst = row.Get<List<object>>(DATA_DB.PARTY_BONUS.cond_val);
                int leader_card_id = c_val_lst.Get<int>(0);

                if (card.id == leader_card_id)
                {
                    find_leader_bonus_id = Convert.ToInt32(id);
                    break;
                }
            }
        }

        if (find_leader_bonus_id != -1)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                {"leader_bonus_id", find_leader_bonus_id},
            };
            App.mdm.PushTouchScreen("dlg_card_info_leader_bonus", ctx);
        }
        else
        {
            // T01090 선택한 카드/칭호 카드에 대한 리더 보너스가 없습니다. 
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BONUS_NOT_EXIST));
        }
    }

    /// <summary>
    /// Collects every card-id bonus row whose condition list contains this card's id. Unlike the
    /// leader search, it does not stop at the first match.
    /// </summary>
    void OnBtnPartyBonus()
    {
        List<int> find_party_bonus_id_lst = new List<int>();

        List<string> pb_ids = App.db.GetTable(DATA_DB.DT.PARTY_BONUS).Keys.ToList();
        pb_ids.Sort((x, y) => Convert.ToInt32(x) - Convert.ToInt32(y));

        foreach (string id in pb_ids)
        {
            List<object> row = App.db.GetRow(DATA_DB.DT.PARTY_BONUS, id);

            PartyBonusCond.COND_TYPE type = row.GetEnum<PartyBonusCond.COND_TYPE>(DATA_DB.PARTY_BONUS.cond_type);
            if (type == PartyBonusCond.COND_TYPE.cardid)
            {
                // Each condition value is unboxed with (int), so the table must hold boxed ints
                // here, otherwise an InvalidCastException is thrown.
                List<int> c_val_lst = row.Get<List<object>>(DATA_DB.PARTY_BONUS.cond_val).ConvertAll(i => (int)i);

                if (c_val_lst.Contains(card.id))
                {
                    find_party_bonus_id_lst.Add(Convert.ToInt32(id));
                }
            }
        }

        if (find_party_bonus_id_lst.Count > 0)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                {"pb_lst", find_party_bonus_id_lst},
            };
            App.mdm.Push("dlg_card_info_party_bonus", ctx);
        }
        else
        {
            // T01090 선택한 카드/칭호 카드에 대한 리더 보너스가 없습니다. 
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BONUS_NOT_EXIST));
        }
    }

    /// <summary>
    /// Keeps each fusion key whose material list includes this card's id. Two or more keys open the
    /// table list. One key opens the single-table dialog if the recipe has exactly one result card,
    /// and the list otherwise. No key shows the "no formula" message.
    /// </summary>
    void OnBtnCombinedSystem()
    {
        // 선택한 카드가 재료로 포함되는 합성식이 있는지 찾기
        List<string> find_combined_fusion_key_list = new List<string>();
        List<string> possible_combined_fusion_key_list = GetPossibleFusionIdList();

        foreach (string fusion_key in possible_combined_fusion_key_list)
        {
            List<CardUpgradeManager.FUSION_CARD> fusion_card_list = App.um.GetFusionCardList(fusion_key);

            foreach (CardUpgradeManager.FUSION_CARD item in fusion_card_list)
            {
                if (item.card_id == card.id)
                {
                    find_combined_fusion_key_list.Add(fusion_key);
                    break;
                }
            }
        }

        // 찾은 합성식이 두 개 이상이면 리스트형 221 팝업을 띄우고
        if (find_combined_fusion_key_list.Count > 1)
        {
            Dictionary<string, object> ctx = new Dictionary<string, object>
            {
                {"key_lst", find_combined_fusion_key_list},
            };
            App.mdm.Push("dlg_7star_combined_system_table", ctx);
        }
        // 한 개면 222 팝업을 띄운다
        else if(find_combined_fusion_key_list.Count == 1)
        {
            Dictionary<string, object> possible_combined_fusion_result_list = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.CARD_FUSION,DATA_DB.CARD_FUSION.result_card,find_combined_fusion_key_list[0]);
            if (possible_combined_fusion_result_list.Keys.Count == 1)
            {
                App.mdm.Push("dlg_7star_combined_system_table_2");
                // The dialog must be pushed before PeekComp, because PeekComp reads the component
                // of the topmost modal.
                App.mdm.PeekComp<DlgFusionTableOne>().SetFusionTable(find_combined_fusion_key_list[0], Convert.ToInt32(possible_combined_fusion_result_list.Keys.First()));
            }
            else
            {
                Dictionary<string, object> ctx = new Dictionary<string, object>
                {
                    {"key_lst", find_combined_fusion_key_list},
                };
                App.mdm.Push("dlg_7star_combined_system_table", ctx);
            }
        }
        // 찾은 합성식이 하나도 없으면 confirm(합성식이 없습니다)
        else
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NONE_COMBINE_FOMULA));
        }
    }

    /// <summary>
    /// Reads the card's fusion key list from the card birth table. A null list is logged and gives
    /// an empty list. Otherwise each entry is turned into a string so it can be used as a key into
    /// the fusion data.
    /// </summary>
    List<string> GetPossibleFusionIdList()
    {
        List<string> result_list = new List<string>();

        if (App.db.Get<List<object>>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.fusion_card_list, card.id) == null)
        {
            DebugEmptyLogger.LogError("fusion_card_list is null");
            return new List<string>();
        }

        result_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.fusion_card_list, card.id)
            .ConvertAll(i => Convert.ToString(i));

        return result_list;

    }
}
