/*
 * Drives a party-editing screen that holds up to six working cards for one of five deck slots,
 * redraws the slot widgets and totals from them, and sends the result out through App.lp requests.
 * Awake wires the buttons and widgets by path. Start and UpdateState then read the "edit_cards"
 * list, plus an optional picked "card", from the dictionary returned by App.sm.PeekCTX. Every edit
 * (leader swap, removal, auto edit, deck switch) rewrites edit_cards and then calls
 * UpdateCurrentParty to recompute cost, stats and rank. Leaving, switching decks and merging first
 * call CheckChangePartyInfo and ask for confirmation when the working cards differ from the stored
 * deck.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Child widgets are looked up by hierarchy path in InitComponent, so renaming objects under the
/// screen root breaks the lookups.
/// </summary>
public class ScEditParty : MonoBehaviour {
    private UILabel lbl_pp_now;
    private UILabel lbl_pp_total;

    private EUIImageButton btn_auto_edit;
    private EUIImageButton btn_back;
    private EUIImageButton btn_decision;
    private EUIImageButton btn_merge_devil;

    /// <summary>
    /// One widget per party slot; list index equals the edit_cards index, and index 0 is the leader
    /// slot (see ReplaceLeader and OnSave).
    /// </summary>
    List<GoEditPartyInfo> edit_party_infos;
    
    public GoPartyInfo pnl_party_info;    
    public GoCardSelectAction pnl_card_select_action;

    /// <summary>
    /// Working copy of the party; each place that assigns it pads it to length six, with null for
    /// empty slots.
    /// </summary>
    Card[] edit_cards;
    /// <summary>
    /// Whether the card action panel is currently shown, so ShowSelectAction plays the in/out
    /// animations only on a real change of state.
    /// </summary>
    bool card_select_action = false;
    /// <summary>
    /// Cost sum from the last UpdateCurrentParty; SetPartyReq stores it as the user's PP.
    /// </summary>
    int cur_pp;
    /// <summary>
    /// Set by OnSave and UpdateSelectDeckInfo and read back in SetPartyReq.
    /// </summary>
    Def.PARTY_RANK p_rank;

    private EUIImageButton[] btn_deck = new EUIImageButton[5];
    private UILabel[] lbl_btn_num = new UILabel[5];
    private UISprite[] spr_lock = new UISprite[5];
    private UISprite[] spr_deck_select = new UISprite[5];

    private UIButtonMessage btn_lock;

    /// <summary>
    /// False means the "before" totals below still need capturing; UpdateCurrentParty captures them
    /// once, and OnBtnDeck clears the flag so the next redraw captures them again.
    /// </summary>
    private bool isCardChanged = false;

    /// <summary>
    /// "Before" totals shown against the new totals in the save confirmation; OnSave overwrites
    /// them with the saved party's values.
    /// </summary>
    int pre_total_ap = 0;
    int pre_total_dp = 0;
    long pre_total_hp = 0;
    int pre_total_Strength = 0;

    /// <summary>
    /// Index into the five deck-button arrays and into App.my.deck_info.
    /// </summary>
    int cur_deck = 0; // 0~4

    void Awake() {
        InitComponent();
    }

    void InitComponent() {
        btn_auto_edit.AddEvent(this, "pnl_bottom/grp_button/btn_auto_edit", "OnBtnAutoEdit");
        btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
        btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDicision");
        btn_merge_devil = btn_merge_devil.AddEvent(this, "pnl_bottom/grp_button/btn_merge_devil", "OnBtnMergeDevil");

        edit_party_infos = new List<GoEditPartyInfo>();
        // Widgets card_1..card_6 map to slot indices 0..5.
        for (int i = 1; i <= 6; i++)
            edit_party_infos.Add(this.FGetComp<GoEditPartyInfo>("pnl_mid/grp_top/grp_card/card_" + i));

        lbl_pp_now = this.GetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now");
        lbl_pp_total = this.GetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_total");
        pnl_party_info = this.FGetComp<GoPartyInfo>("pnl_mid/pnl_party_info");
        pnl_card_select_action = this.FGetComp<GoCardSelectAction>("pnl_mid/pnl_card_select_action");

        // OnBtnDeck parses the slot number back out of the name "btn_deck_N", so these object
        // names must keep that pattern.
        for (int i = 0; i < 5; i++)
        {
            string path = "pnl_mid/grp_top/grp_deck_save/btn_deck_" + (i + 1);
            btn_deck[i].AddEvent(this, path, "OnBtnDeck");

            lbl_btn_num[i] = this.FGetComp<UILabel>(path + "/lbl_num");
            spr_lock[i] = this.FGetComp<UISprite>(path + "/spr_lock");
            spr_deck_select[i] = this.FGetComp<UISprite>("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_" + (i + 1));

            // An open slot shows its number label; a locked slot shows the lock sprite instead.
            if (App.my.deck_info.is_open[i]) UpdateLockImg(i, true);
            else UpdateLockImg(i, false);
        }

        btn_lock = this.FGetComp<UIButtonMessage>("pnl_mid/grp_top/grp_lock");
        btn_lock.AddEvent(gameObject, "OnBtnLock");

        UILabel lbl = this.FGetComp<UILabel>("pnl_mid/grp_top/grp_lock/grp_gold/lbl_need_amount_now");
        // Shows the cost of unlocking a deck slot on the lock group.
        lbl.SetText(App.ci.GetCashCost(Def.CASH_COST_TYPE.DECK_COST));
    }

    void Start() {
        UpdateState();
    }

    /// <summary>
    /// Order matters: UpdateEditCards fills edit_cards and cur_deck, which UpdateCurrentParty and
    /// UpdateSelectImg then read.
    /// </summary>
    public void UpdateState() {
        UpdateEditCards();
        UpdateCurrentParty();
        UpdateSelectImg(cur_deck);
        InvalidateMergeDevilEffect();
        App.hom.Hide(pnl_card_select_action.gameObject);
    }

    void InvalidateMergeDevilEffect()
    {
        // The effect is shown when any of the three notice entries is zero or more; Japan uses its
        // own prefab.
        if (App.em.event_notice[(int)Def.NOTICE_LABEL.CARDSET] >= 0 || App.em.event_notice[(int)Def.NOTICE_LABEL.TREASURECARD_MIX] >= 0 || App.em.event_notice[(int)Def.NOTICE_LABEL.TREASURECARD_SOUL_MIX] >= 0)
        {
            GameObject dev_eff;
            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan)
            {
                dev_eff = App.prefab.InstantiatePrefab("Particle_fx/gacha_full_jpn");
            }
            else
            {
                dev_eff = App.prefab.InstantiatePrefab("Particle_fx/gacha_full");
            }
            // Parented under this screen first, so the localPosition set below is relative to this
            // object.
            gameObject.AddChild(dev_eff);
            dev_eff.transform.position = btn_merge_devil.gameObject.transform.position;
            dev_eff.transform.localPosition = new Vector3(90f, -557f, -20f);
        }
    }

    /// <summary>
    /// Example: cur_pp 45 and max_pp 40 give "45" in red and "/40"; 40 of 40 stays white.
    /// </summary>
    void InvalidateScrPpLabel(int cur_pp, int max_pp) {
        lbl_pp_now.SetText(cur_pp);
        lbl_pp_total.SetText("/" + max_pp);

        if (cur_pp > max_pp)
            lbl_pp_now.color = Color.red;
        else
            lbl_pp_now.color = Color.white;
    }

    void UpdateLockImg(int slot, bool isOpen)
    {
        if (isOpen)
        {
            spr_lock[slot].SetActiveR(false);
            lbl_btn_num[slot].SetActiveR(true);
        }
        else
        {
            spr_lock[slot].SetActiveR(true);
            lbl_btn_num[slot].SetActiveR(false);
        }
    }

    /// <summary>
    /// Copies the context list into a six-slot array, so four cards leave slots 4 and 5 null, and
    /// syncs the lock button to the selected deck.
    /// </summary>
    void UpdateEditCards() {
        Dictionary<string, object> ctx = App.sm.PeekCTX();
        edit_cards = (ctx["edit_cards"] as List<Card>).ToArray();
        Array.Resize(ref edit_cards, 6);
        // 업데이트 현재 보고 있는 덱 알아내고..
        cur_deck = App.my.deck_info.select_deck;
        if(App.my.deck_info.IsDeckOpen(cur_deck))
            btn_lock.SetActiveR(false);
        else
            btn_lock.SetActiveR(true);

        // A "card" entry is a pick for slot party_idx. It is rejected if another slot already
        // holds a card with the same id (not carduid), so two copies of one card can't be placed
        // together.
        if (ctx.ContainsKey("card")) {
            Card card = ctx["card"] as Card;
            int party_idx = ctx.Get<int>("party_idx");

            for (int i = 0; i < edit_cards.Length; i++) {
                if (edit_cards[i] == null)
                    continue;

                if (card.id == edit_cards[i].id && party_idx != i) {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SAME_CARD_ID), -40f);
                    // The pick is removed on both paths, so a later UpdateState doesn't apply it
                    // again.
                    ctx.Remove("card");
                    return;
                }
            }

            edit_cards[party_idx] = card;
            ctx.Remove("card");
        }
    }

    void UpdateCurrentParty() {
        if (!isCardChanged)
        {
            isCardChanged = true;
            pre_total_ap = App.my.GetPartyAp();
            pre_total_dp = App.my.GetPartyDp();
            pre_total_hp = App.my.GetPartyHp();
            pre_total_Strength = App.my.GetPartyStrength();
        }

        // All six slots are redrawn, including empty ones, so removed cards disappear.
        for (int i = 0; i < 6; i++) {
            Card c = edit_cards[i];
            edit_party_infos[i].JpnFrameRemove();
            edit_party_infos[i].UpdateEditPartyInfo(c, i);
        }

        // Totals skip empty slots. Example: two cards costing 12 and 9 give cur_pp 21; the rank
        // comes from the summed strength, and the bonus text from the non-null cards only.
        List<Card> cs = edit_cards.ToList().FindAll(c => c != null).ToList();
        int total_strength = 0;
        int total_ap = 0;
        int total_dp = 0;
        long total_hp = 0;
        cur_pp = 0;
        int max_pp = App.my.user_info.GetMaxPP();

        foreach (var c in cs) {
            total_strength += App.fm.GetPartyStrength(c);
            cur_pp += c.cost;
            total_ap += c.ap;
            total_dp += c.dp;
            total_hp += c.hp;
        }
        Def.PARTY_RANK pr = App.fn.GetPartyRank(total_strength);
        List<string> bonus_desc = App.fm.party_bonus_cond.GetValidBonus(cs, true, false);
        this.InvalidateScrPpLabel(cur_pp, max_pp);
        pnl_party_info.UpdatePartyInfoUi(bonus_desc, edit_cards, pr);
        pnl_party_info.InvalidateScrPartyStat(total_ap, total_dp, total_hp);
    }

    /// <summary>
    /// Drops empty slots, then compares count and order of carduid against the stored deck. [A,
    /// null, B] equals a stored [A, B], but a leader swap counts as a change.
    /// </summary>
    public bool CheckChangePartyInfo()
    {
        List<Card> cs = edit_cards.ToList().FindAll(c => c != null).ToList();
        List<Card> deck = App.my.GetDeckCards(cur_deck);

        if (cs.Count() != deck.Count()) return true;
        for (int i = 0; i < cs.Count(); i++)
        {
            if (cs[i] == null || deck[i] == null) return true;
            if (cs[i].carduid != deck[i].carduid) return true;
        }
        
        return false;
    }

    /// <summary>
    /// Tapping the already highlighted slot closes the action panel; any other tap opens it for
    /// that slot's card and highlights only that slot.
    /// </summary>
    public void OnSelected(GoEditPartyInfo pi) {
        if (pi != null && pi.card_selected.enabled) {
            this.ShowSelectAction(false);
            pi.card_selected.enabled = false;
        } else {
            this.ShowSelectAction(true);
            pnl_card_select_action.UpdateCardFront(pi.card, pi.party_idx);

            // 다른 선택을 전부 끈다.
            edit_party_infos.ForEach(p => p.card_selected.enabled = (p == pi));
        }
    }

    /// <summary>
    /// Swaps slot 0 with party_idx. Example: party_idx 3 makes the card at 3 the leader and moves
    /// the old leader to 3, which the panel then shows.
    /// </summary>
    public void ReplaceLeader(int party_idx) {
        Card card = edit_cards[0];
        edit_cards[0] = edit_cards[party_idx];
        edit_cards[party_idx] = card;

        this.UpdateCurrentParty();
        pnl_card_select_action.UpdateCardFront(edit_cards[party_idx], party_idx);
    }

    /// <summary>
    /// Clears the slot, hides its frame, recomputes the totals and closes the action panel.
    /// </summary>
    public void RemoveCard(Card card, int party_idx) {
        edit_cards[party_idx] = null;
        App.hom.Hide(edit_party_infos[party_idx].GetGobj("grp_card/grp_jpn_frame"));
        this.UpdateCurrentParty();
        this.ShowSelectAction(false);
    }

    public void ShowCardDetail(Card card) {
        // Stores the working party under "edit_cards", the key UpdateEditCards reads.
        App.sm.SetCTX(new Dictionary<string, object> { { "edit_cards", edit_cards.ToList() } });
        App.mdm.Push("dlg_card_detail",
            new Dictionary<string, object> { 
                { "card", card },
                { "absorb_level", App.my.user_info.Get_lvl() }
            }, -40f, null);
    }

    /// <summary>
    /// Builds the uid exclusion list from GetExceptUid(DARKEXPLORE) plus the cards now in slots,
    /// without duplicates. If it covers every card counted by GetCardCountWithoutTrade, there is
    /// nothing to pick and a message is shown instead.
    /// </summary>
    public void ChangeCard(Card card, int party_idx) {
        var excep_state = Def.EXCEPTUID_STATE.DARKEXPLORE;
        List<int> except_uids = App.fn.GetExceptUid(excep_state);

        // 현재 파티에 편성된 카드 처리하기
        List<int> current_party = edit_party_infos.FindAll(i => i.card != null).Select(i => i.card.carduid).ToList();
        foreach (int uid in current_party) {
            // Local copy for the lambda below, so each closure captures its own value.
            int lu = uid;
            if (!except_uids.Any(x => x == lu))
                except_uids.Add(lu);
        }

        if (except_uids.Count == App.my.GetCardCountWithoutTrade()) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
            return;
        }

        // party_idx and edit_cards go into the same context that UpdateEditCards later reads for a
        // "card" pick.
        var ctx = App.sm.PeekCTX();
        ctx["layout"] = ScPnlOwnCardList.LAYOUT.PARTY;
        ctx["party_idx"] = party_idx;
        ctx["except_uids"] = except_uids;
        ctx["edit_cards"] = edit_cards.ToList();
        App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
    }

    public void ShowSelectAction(bool is_visible) {
        var party_info_animan = pnl_party_info.gameObject.FGetComp<Animan>();
        var card_info_animan = pnl_card_select_action.gameObject.FGetComp<Animan>();
        // EndAni runs after the party-info animation and shrinks the blocking collider again.
        party_info_animan.AddCallBack(EndAni);

        if (is_visible && !card_select_action) {
            party_info_animan.PlayAnimation("ani_edit_party_info_party_out", false, false);
            card_info_animan.PlayAnimation("ani_edit_card_info_party_in", false, false);
            // While the panels animate, a 2000x2000 collider in front (z -70) takes input; EndAni
            // then sets it back to zero size.
            BoxCollider bc = gameObject.FGetComp<BoxCollider>();
            bc.center = new Vector3(0, 0, -70);
            bc.size = new Vector3(2000, 2000, 1);

            card_select_action = true;
        } else if (!is_visible && card_select_action) {
            party_info_animan.PlayAnimation("ani_edit_party_info_party_in", false, false);
            card_info_animan.PlayAnimation("ani_edit_card_info_party_out", false, false);
            BoxCollider bc = gameObject.FGetComp<BoxCollider>();
            bc.center = new Vector3(0, 0, -70);
            bc.size = new Vector3(2000, 2000, 1);

            card_select_action = false;
        }

        // Hiding always clears every slot highlight, even when the panel was already hidden.
        if (!is_visible) {
            edit_party_infos.ForEach(p => p.card_selected.enabled = false);
        }
    }
    void EndAni()
    {
        BoxCollider bc = gameObject.FGetComp<BoxCollider>();
        bc.center = new Vector3(0, 0, 10);
        bc.size = new Vector3(0, 0, 0);
    }

    void OnBtnAutoEdit() {
        this.ShowSelectAction(false);
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_AUTO_SELECT), new DlgSelect.VoidFn(OnAutoEdit), (DlgSelect.CancelFn)null, -40f);
    }

    /// <summary>
    /// Pops the confirm dialog. In Japan and Taiwan only BATTLE-class cards are offered. The
    /// automatic pick is limited by max PP and padded to six slots.
    /// </summary>
    void OnAutoEdit() {
        App.mdm.Pop();

        List<Card> cardlist = App.my.cardlist;
        if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
            cardlist = App.my.cardlist.FindAll(x => x.classfiy == (int)Def.CLASSFIY.BATTLE);

        Card[] auto_edit_cards = App.fm.GetAutoSelectCards(cardlist, App.my.user_info.GetMaxPP()).ToArray();

        Array.Resize(ref auto_edit_cards, 6);
        edit_cards = auto_edit_cards;

        this.UpdateCurrentParty();
    }

    void OnBtnBack() {
        MoveBack();
    }

    /// <summary>
    /// Unsaved edits ask EDIT_PARTY_BACK and, on OK, leave through SelectOk without saving.
    /// Otherwise an open deck needs a stored leader and a locked deck is refused. A null isTop
    /// converts to false.
    /// </summary>
    public void MoveBack(object isTop = null) {
        if (CheckChangePartyInfo()) {
            bool bTop = Convert.ToBoolean(isTop);
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EDIT_PARTY_BACK), new DlgSelect.Fn_factor(SelectOk), bTop, (DlgSelect.CancelFn)null, -40f);
            return;
        }

        if (App.my.deck_info.IsDeckOpen(cur_deck) && !CheckExistLeader())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EMPTY_PARTY), -40f);
            return;
        }
        else if(!App.my.deck_info.IsDeckOpen(cur_deck))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_USED_THIS_SLOT), -40f);
            return;
        }

        SelectOk(isTop);
    }

    void SelectOk(object isTop)
    {
        App.lp.ReqSelectParty(cur_deck, Convert.ToBoolean(isTop));
        App.mdm.Pop();
    }

    /// <summary>
    /// Saving requires a change and a total cost within max PP; for example, cost 41 with max 40
    /// shows PARTYPOINT_OVER. The new ("pro") and previous ("pre") totals plus the OnSave callback
    /// go to the confirmation dialog.
    /// </summary>
    void OnBtnDicision() {
        if (!CheckChangePartyInfo())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_LIST_NOT_CHANGED), -40f);
            return;
        }

        List<Card> cs = edit_cards.ToList().FindAll(c => c != null).ToList();
        int strength = 0;
        int cost = 0;
        foreach (var c in cs) {
            strength += App.fm.GetPartyStrength(c);
            cost += c.cost;
        }
        if (cost > App.my.user_info.GetMaxPP()) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTYPOINT_OVER), -40f);
            return;
        }

        int ap = 0;
        int dp = 0;
        long hp = 0;

        foreach(Card card in cs)
        {
            ap += card.ap; // 공격력
            dp += card.dp; // 방어력
            hp += card.hp; // 체력
        }

        Dictionary<string, object> ctx = App.sm.PeekCTX();
        ctx["pro_total_strength"] = strength;
        ctx["pro_total_ap"] = ap;
        ctx["pro_total_dp"] = dp;
        ctx["pro_total_hp"] = hp;

        ctx["pre_total_strength"] = pre_total_Strength;
        ctx["pre_total_ap"] = pre_total_ap;
        ctx["pre_total_dp"] = pre_total_dp;
        ctx["pre_total_hp"] = pre_total_hp;

        ctx["auto_select_text"] = App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_AUTO_SELECT);
        ctx["ok_fuction"] = new DlgSelect.VoidFn(OnSave);

        App.mdm.Push("dlg_confirm_party_info", ctx, -40f, null);
    }

    /// <summary>
    /// Runs from the confirmation dialog, which it pops first. An all-empty party is refused.
    /// </summary>
    void OnSave() {
        List<Card> cs = edit_cards.ToList().FindAll(c => c != null).ToList();
        int strength = 0;
        int cost = 0;
        foreach (var c in cs) {
            strength += App.fm.GetPartyStrength(c);
            cost += c.cost;
        }

        App.mdm.Pop();
        if (cs.Count == 0) {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EMPTY_PARTY), -40f);
            return;
        }

        // The saved totals become the new baseline for the next confirmation.
        pre_total_Strength = strength;
        pre_total_ap = 0;
        pre_total_dp = 0;
        pre_total_hp = 0;
        foreach (Card card in cs)
        {
            pre_total_ap += card.ap; // 공격력
            pre_total_dp += card.dp; // 방어력
            pre_total_hp += card.hp; // 체력
        }

        p_rank = App.fn.GetPartyRank(strength);

        // Members are padded with 0, so four cards give [u1, u2, u3, u4, 0, 0]. The leader is the
        // first non-empty slot.
        int[] members = cs.Select(c => c.carduid).ToArray();
        Array.Resize(ref members, 6);
        Card leader = cs[0];
        int match_point = App.fm.GetArenaMatchPoint(cs);

        App.lp.ReqSetParty(members, leader.id, App.fm.GetPartyStrength(leader), p_rank, cost, match_point, cur_deck);
    }

    /// <summary>
    /// Writes the newly selected deck's cost, lowercase rank text and leader id (0 when slot 0 is
    /// empty) into the user data.
    /// </summary>
    public void UpdateSelectDeckInfo()
    {
        List<Card> cs = edit_cards.ToList().FindAll(c => c != null).ToList();
        int strength = 0;
        int cost = 0;
        foreach (var c in cs)
        {
            strength += App.fm.GetPartyStrength(c);
            cost += c.cost;
        }
        p_rank = App.fn.GetPartyRank(strength);

        App.my.asset_info.Set_pp(cost);
        App.my.user_info.Set_party_rank(p_rank.ToString().ToLower());
        App.my.user_info.Set_party_leader(edit_cards[0] != null ? edit_cards[0].id : 0);
    }

    /// <summary>
    /// Applies a save response. Cards of the deck's old member list go back to NORMAL; the
    /// response's boxed members are cast to int and the zero padding is dropped.
    /// </summary>
    public void SetPartyReq(Dictionary<string, object> dic) {
        App.my.asset_info.Set_pp(cur_pp);
        App.my.user_info.Set_party_rank(p_rank.ToString().ToLower());

        // 이전 파티 상태를 wait으로..
        foreach (int uid in App.my.deck_info.GetDeck(cur_deck)) {
            int lu = uid;
            Card card = App.my.cardlist.Find(c => c.carduid == lu);
            if (card != null)
                card.status = Def.CARD_STATE.NORMAL;
        }

        List<int> members = dic.Get<List<object>>("members").ConvertAll(o => (int)o).FindAll(o => o != 0);

        App.my.deck_info.UpdateDeck(cur_deck, members);

        // Every card in in_my_deck is marked IN_PARTY and removed from the wish list.
        foreach (int uid in App.my.deck_info.in_my_deck) {
            int lu = uid;
            Card card = App.my.cardlist.Find(c => c.carduid == lu);
            card.status = Def.CARD_STATE.IN_PARTY;
            App.my.user_info.RemoveWishList(uid);         // 카드를 파티에 편성할 경우 클래스체인지 후보 리스트에서 제외.
        }

        // The leader is the first non-null card's id, or 0 when the party is empty.
        App.my.user_info.Set_party_leader(edit_cards.Where(c => c != null).Select(c => c.id).FirstOrDefault());
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SAVE_PARTY), -40f);

        // OfType drops the null slots from the stored list.
        App.sm.SetCTX(new Dictionary<string, object> { { "edit_cards", edit_cards.OfType<Card>().ToList() } });
    }

    void OnBtnMergeDevil() {
        App.sm.SetCTX(new Dictionary<string, object> { { "edit_cards", edit_cards.ToList() } });
        // Outside Japan and Taiwan, users below level 5 get a help dialog instead.
        if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan && App.my.user_info.Get_lvl() < 5)
        {
            App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS));
            return;
        }

        // Unsaved edits ask first; confirming runs EvtDevilWork, which closes the dialogs and
        // sends the request without saving.
        if (CheckChangePartyInfo())
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_DEVIL_MERGE_BTN), new DlgSelect.VoidFn(EvtDevilWork), (DlgSelect.CancelFn)null, -40f);
            return;
        }

        if (App.my.deck_info.IsDeckOpen(cur_deck) && !CheckExistLeader())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EMPTY_PARTY), -40f);
        }
        else
        {
            App.lp.ReqDevilWork();
        }
    }

    void EvtDevilWork()
    {
        App.mdm.PopAll();
        App.lp.ReqDevilWork();
    }

    /// <summary>
    /// Example: "btn_deck_3" gives slot 2. Unsaved edits ask NOT_SAVED_PARTY before switching.
    /// </summary>
    void OnBtnDeck(GameObject obj)
    {
        isCardChanged = false;
        int slot;

        string objName = obj.name;
        if (!objName.Contains("btn_deck_"))
            return;

        int num = System.Convert.ToInt32(objName.Replace("btn_deck_", string.Empty));
        slot = num - 1;

        if (CheckChangePartyInfo())
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_SAVED_PARTY), new DlgSelect.Fn_factor(SelectDeck), slot, (DlgSelect.CancelFn)null, -40f);
            return;
        }

        SelectDeck(slot);
    }

    /// <summary>
    /// Refuses to leave an open deck whose stored deck has no leader. It then loads the target
    /// deck's stored cards, or empty slots when the target is locked, and refreshes the display and
    /// user data.
    /// </summary>
    void SelectDeck(object obj)
    {
        App.mdm.Pop();
        this.ShowSelectAction(false);

        if (App.my.deck_info.IsDeckOpen(cur_deck) && !CheckExistLeader())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EMPTY_PARTY), -40f);
            return;
        }

        cur_deck = Convert.ToInt32(obj);
        App.my.deck_info.select_deck = cur_deck;

        if (App.my.deck_info.IsDeckOpen(cur_deck)) {
            Card[] cards = App.my.GetDeckCards(cur_deck).ToArray();
            Array.Resize(ref cards, 6);
            edit_cards = cards;
            btn_lock.SetActiveR(false);
        } else {
            for (int i = 0; i < 6; ++i) edit_cards[i] = null;
            btn_lock.SetActiveR(true);
        }

        this.UpdateCurrentParty();
        this.UpdateSelectImg(cur_deck);

        this.UpdateSelectDeckInfo();
    }

    void OnBtnLock()
    {
        App.mdm.PushComp<DlgBuyDeck>("dlg_retry", null, -40f);
    }

    /// <summary>
    /// Marks the slot open locally and starts it with an empty working party.
    /// </summary>
    public void OpenSlot(int index)
    {
        btn_lock.SetActiveR(false);
        spr_lock[index].SetActiveR(false);
        UpdateLockImg(index, true);
        App.my.deck_info.is_open[index] = true;
        for (int i = 0; i < 6; ++i) edit_cards[i] = null;
    }

    /// <summary>
    /// With two or fewer entries from App.sm.Count, or isTop, goes to ReqMainExplore(0); otherwise
    /// to ReqPvpList when pnl_pvp_main is present, or else pops.
    /// </summary>
    public void SaveSlotIndex(int slot, bool isTop)
    {
        App.my.deck_info.select_deck = slot;

        if (App.sm.Count <= 2 || isTop == true)
        {
            App.lp.ReqMainExplore(0);
        }
        else
        {
            if (App.sm.HasPnl("pnl_pvp_main") == true)
            {
                App.lp.ReqPvpList(true);
            }
            else
            {
                App.sm.Pop();
            }
        }
    }

    /// <summary>
    /// Checks the stored deck, not the working cards: an empty list or a 0 first uid means there is
    /// no leader.
    /// </summary>
    public bool CheckExistLeader()
    {
        if (App.my.deck_info.GetDeck(cur_deck).Count == 0 || App.my.deck_info.GetDeck(cur_deck)[0] == 0)
        {
            return false;
        }
        else
            return true;     
    }

    /// <summary>
    /// Highlights only the given slot; an index outside 0..4 hides all five.
    /// </summary>
    void UpdateSelectImg(int index)
    {
        for(int i = 0; i < 5; ++i)
        {
            if (index == i)
            {
                spr_deck_select[i].SetActiveR(true);
            }
            else
            {
                spr_deck_select[i].SetActiveR(false);
            }
        }
    }

}
