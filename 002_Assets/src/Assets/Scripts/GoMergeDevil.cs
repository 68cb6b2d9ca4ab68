/*
 * Drives a merge screen in which one base card absorbs a list of victim cards. StartTab takes the
 * base card and victims from a context dictionary. Start fills the scroll list and calls
 * UpdateMergeUI, which previews the coin cost, the victim count and the level and experience the
 * base card would reach. The select buttons push a card list panel with excluded uids and store
 * the same state through App.sm.SetCTX, using the base_card and victim_cards keys that StartTab
 * falls back to. OnCardCombine runs its checks and confirmations before CardCombine sends the
 * request, and CardCombineReq applies the reply and plays the result movie.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public class GoMergeDevil : MonoBehaviour
{
	//------------------------------------------------------------------------------
	//------------------------------------------------------------------------------
    // Member Variables
    //------------------------------------------------------------------------------

	private EUIImageButton btn_base_select;

	private UILabel lbl_need_amount_info;

	private EUIImageButton btn_victim_select;

	private UILabel lbl_sel_card_now;

	private UILabel lbl_sel_card_total;

	private UILabel lbl_level;
	
	private UILabel lbl_exp;
	
	private UILabel lbl_current_exp;
	
	private UILabel lbl_max_exp;

	private UISlider pgb_exp;

	private GoCard card_front;
	
	private NScrollList scl_victim_card;

	/// <summary>
	/// The chosen base card, or null when none is chosen; a null value hides the base board and
	/// blocks combining.
	/// </summary>
	private Card base_card;

	/// <summary>
	/// A copy of base_card that victim experience is applied to for the preview only, so base_card
	/// itself keeps its real values.
	/// </summary>
	private Card merged_card;

	/// <summary>
	/// The cards to be consumed. It may be null, and every method that reads it checks for null
	/// first, except CardCombine and CardCombineReq.
	/// </summary>
	private List<Card> victims;

	/// <summary>
	/// Set only when victims is non-null, so otherwise it keeps whatever value it had before.
	/// </summary>
	private List<int> selected_uids;

	//------------------------------------------------------------------------------
	//------------------------------------------------------------------------------
	// Public Functions
	//------------------------------------------------------------------------------

	public void StartTab(Dictionary<string, object> ctx)
	{
		// A null context leaves the current base card and victims as they were.
		if (ctx == null)
			return;

		// The "card" key wins over "base_card". If neither key is present, the dictionary indexer
		// throws KeyNotFoundException.
		base_card = 
			ctx.ContainsKey("card") ? 
				(Card)ctx["card"] : (Card)ctx["base_card"];

		victims =
			ctx.ContainsKey("cd_list") ?
				(List<Card>)ctx["cd_list"] : (List<Card>)ctx["victim_cards"];
	}

	/// <summary>
	/// The victim list is emptied in place, so any other holder of the same list instance also sees
	/// it empty.
	/// </summary>
	public void DeleteCardInfo()
	{
		base_card = null;

		if (victims != null)
			victims.Clear();

		victims = null;

		UpdateSelectBoardEvt(false, false);

		scl_victim_card.Clear();
	}
	
	//------------------------------------------------------------------------------
	//------------------------------------------------------------------------------
    // Private Functions
    //------------------------------------------------------------------------------

	private void Awake()
	{
		InitComponent();
	}

    private void InitComponent()
    {
		card_front = this.FGetComp<GoCard>("grp_base_card/grp_base_card_on/dlg_card_front");
		// Tapping the card front opens the detail dialog through OnCardDetail.
		card_front.FGetComp<UIButtonMessage>().AddEvent(gameObject, "OnCardDetail");

		btn_base_select.AddEvent(this, "grp_base_card/btn_base_select", "OnBtnBaseSelect");
		this.FGetComp<UIButtonMessage>("grp_base_card/grp_btn_left").AddEvent(gameObject, "OnBtnBaseSelect");

		lbl_need_amount_info = 
			this.FGetComp<UILabel>("grp_base_card/grp_bot_info_text/lbl_need_amount_info");

		btn_victim_select.AddEvent(this, "grp_victim_card/btn_victim_select", "OnBtnVictimSelect");
		this.FGetComp<UIButtonMessage>("grp_base_card/grp_btn_right").AddEvent(gameObject, "OnBtnVictimSelect");

		lbl_sel_card_now = 
			this.FGetComp<UILabel>("grp_victim_card/grp_victim_card_on/lbl_sel_card_now");

		lbl_sel_card_total = 
			this.FGetComp<UILabel>("grp_victim_card/grp_victim_card_on/lbl_sel_card_total");

		lbl_level = this.FGetComp<UILabel>("grp_base_card/grp_base_card_on/lbl_level");

		lbl_exp = this.FGetComp<UILabel>("grp_base_card/grp_base_card_on/lbl_exp");

		pgb_exp = this.FGetComp<UISlider>("grp_base_card/grp_base_card_on/pgb_exp");

		lbl_max_exp = 
			this.FGetComp<UILabel>("grp_base_card/grp_base_card_on/grp_next_level/lbl_next_level");
		
		lbl_current_exp = 
			this.FGetComp<UILabel>("grp_base_card/grp_base_card_on/grp_next_level/lbl_next_level_text");

		scl_victim_card = this.FGetComp<NScrollList>("grp_victim_card/scl_victim_card");

		// Each victim row is created from this prefab.
		scl_victim_card.Init(App.prefab.LoadPrefab("ScrollList/itm_victim_card"), 1, false);

        lbl_need_amount_info.SetText(0);
		lbl_sel_card_now.SetText(0);
		lbl_sel_card_total.SetText("/30");
		lbl_level.SetText(0);

        pgb_exp.sliderValue = 0;
    }

	/// <summary>
	/// Runs after Awake. victims must already be set by StartTab, or the scroll list stays empty.
	/// </summary>
	private void Start()
	{
		InitScrollList();

		UpdateMergeUI();
	}

	private void InitScrollList()
	{
		if (victims == null)
			return;

		foreach (var victim in victims)
		{
			var itm = scl_victim_card.Add().FGetComp<ItmVictimCard>();

			itm.SetCard(victim);

			// Each row reports its own removal back through RemoveItem.
			itm.AddEvent(gameObject, "RemoveItem");
		}
	}

	/// <summary>
	/// Uses a fixed threshold of 40, not the card's own max_level.
	/// </summary>
	public bool IsBaseCardMaxLevel()
	{
		return (base_card != null) && (base_card.level >= 40);
	}

	/// <summary>
	/// Removes the card from both the scroll list and victims so the two stay in step, then
	/// recomputes the preview.
	/// </summary>
	private void RemoveItem(ItmVictimCard itm)
	{
		scl_victim_card.Remove(itm);

		victims.Remove(itm.card);

		UpdateMergeUI();
	}

	/// <summary>
	/// Does nothing while a conversion effect is active. Coin cost and count come from the scroll
	/// items, while the experience preview comes from victims.
	/// </summary>
	public void UpdateMergeUI()
	{
		if (App.hom.IsActiveConvertEffect())
			return;

		var items = scl_victim_card.GetItems<ItmVictimCard>();

		var need_merge_coin = 0;

		var victim_count = 0;

		var merged_exp = 0;

		var has_base_card = (base_card != null);

		// Only a null item list counts as having no victims; an empty list still counts.
		var has_victims = (items != null);

		UpdateSelectBoardEvt(has_base_card, has_victims);

		if (has_victims)
		{
			foreach (var item in items)
			{
				need_merge_coin += App.fm.GetCardMergePrice(item.card);

				merged_exp += item.card.exp;
			}

			victim_count = items.Count;
		}

		lbl_need_amount_info.SetText(need_merge_coin);
		lbl_sel_card_now.SetText(victim_count);

		if (has_base_card)
		{
			// Copied so that ApplyExp below changes only the preview card.
			merged_card = new Card(base_card);

			card_front.SetCard(merged_card);

			var base_exp = merged_card.exp;
			var base_rank = merged_card.rank;
			var base_level = merged_card.level;

			var exp_per = App.fm.GetExpPerc(base_level, base_rank, base_exp, false);

			// Truncates the fraction, so 0.456 shows as 45%.
			lbl_exp.SetText("{0}%", (int)(exp_per * 100));
			lbl_level.SetText("Lv." + base_level);

			pgb_exp.sliderValue = exp_per;

			var from_exp = 0;
			var to_exp = 0;
			var next_exp = 0;
			// At max_exp, base_exp and both bounds stay 0, so the labels read 0 and "/ 0".
			if (base_exp != merged_card.max_exp)
			{
				from_exp = GetExp(base_level, base_rank);
				to_exp = GetExp(base_level + 1, base_rank);
				// For example, if GetExp gives 1000 for this level and 1500 for the next, a card
				// with 1200 exp shows 200 / 500.
				next_exp = to_exp - from_exp;
			}
			else
			{
				base_exp = 0;
			}

			lbl_current_exp.SetText(base_exp - from_exp);
			lbl_max_exp.SetText("/ " + next_exp);

			if (has_victims)
			{
				foreach (var victim in victims)
				{
					var res_exp = App.fm.GetCardMergeResultExp(victim);

					merged_card.ApplyExp(res_exp);
				}

				var max_level = merged_card.max_level;
				
				var new_level = App.fm.GetCardLevel(merged_card.rank, merged_card.exp);

				// At the maximum level, the labels show the span from the previous level to the
				// maximum level and are filled to full.
				if (new_level == max_level)
				{
					from_exp = GetExp(max_level - 1, base_rank);
					to_exp = GetExp(max_level, base_rank);
					next_exp = to_exp - from_exp;

					lbl_level.SetText("Lv.{0}", max_level);
					lbl_exp.SetText("{0}%", "100");
					pgb_exp.sliderValue = 100f;
					lbl_current_exp.SetText(merged_card.exp - from_exp);
					lbl_max_exp.SetText("/ " + next_exp);
				}
				else
				{
					// Below the maximum, the span runs from the new level to the level after it,
					// using the same GetExp table as the base values.
					from_exp = GetExp(new_level, base_rank);
					to_exp = GetExp(new_level + 1, base_rank);
					next_exp = to_exp - from_exp;

					exp_per = App.fm.GetExpPerc(new_level, base_rank, merged_card.exp, false);

					lbl_exp.SetText("{0}%", (int)(exp_per * 100));
					pgb_exp.sliderValue = exp_per;
					lbl_current_exp.SetText(merged_card.exp - from_exp);
					lbl_max_exp.SetText("/ " + next_exp);

					lbl_level.SetText("Lv." + new_level);
				}

				// Green marks values that include the victims' experience.
				TextColorGreen(true);
			}
			else
			{
				TextColorGreen(false);
			}
		}
	}

	/// <summary>
	/// Switches each board between its filled state and its placeholder prompt. The arrow groups
	/// stay visible only while their board is empty.
	/// </summary>
	private void UpdateSelectBoardEvt(bool is_bc_visible, bool is_victims_visible)
	{
		App.hom.SetVisible(this.GetGobj("grp_base_card/grp_base_card_on"), is_bc_visible);

		App.hom.SetVisible(this.GetGobj("grp_base_card/@lbl_base_card_select"), !is_bc_visible);

		App.hom.SetVisible(this.GetGobj("grp_base_card/grp_btn_left"), !is_bc_visible);

		App.hom.SetVisible(this.GetGobj("grp_base_card/grp_btn_right"), !is_victims_visible);

		App.hom.SetVisible(this.GetGobj("grp_victim_card/@lbl_victim_card_back"), !is_victims_visible);

		// Re-binds the arrow handlers whenever their board is shown.
		if (is_bc_visible)
		{
			this.FGetComp<UIButtonMessage>("grp_base_card/grp_btn_left").
				AddEvent(gameObject, "OnBtnBaseSelect");
		}

		if (is_victims_visible)
		{
			this.FGetComp<UIButtonMessage>("grp_base_card/grp_btn_right").
				AddEvent(gameObject, "OnBtnVictimSelect");
		}
	}
	
	/// <summary>
	/// Excludes cards in dark exploration and every current victim, so the base card can never be
	/// one of the victims.
	/// </summary>
	private void OnBtnBaseSelect()
	{
		var except = 
			Def.EXCEPTUID_STATE.DARKEXPLORE;

		var except_uids = App.fn.GetExceptUid(except);

		var victim_uids = 
			(victims == null) ? 
			new List<int>() : victims.Select(v => v.carduid).ToList();

		foreach (var victim_uid in victim_uids)
		{
			var iCurrentVictimUID = victim_uid;

			if (except_uids.
			    Any(uid => uid == iCurrentVictimUID) == false)
			{
				except_uids.Add(iCurrentVictimUID);
			}
		}

		// If every owned card outside trading is excluded, nothing is left to pick, so only a
		// notice is shown.
		if (except_uids.Count == App.my.GetCardCountWithoutTrade())
		{
			var empty_notice = App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY);
			App.mdm.Confirm(empty_notice);
			return;
		}

		var args = new Dictionary<string, object>
		{
			{ "devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL },
			{ "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
			{ "except_uids", except_uids },
			{ "base_card", base_card },
			{ "victim_cards", victims },
		};

		// The same dictionary is stored as the scene context and passed to the pushed panel.
		App.sm.SetCTX(args);

		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", args);
	}

	/// <summary>
	/// Applies a wider exclusion than base selection, and also excludes the base card itself.
	/// </summary>
	private void OnBtnVictimSelect()
	{
		var except = Def.EXCEPTUID_STATE.MEMBER |
					 Def.EXCEPTUID_STATE.WISHLIST |
					 Def.EXCEPTUID_STATE.DARKEXPLORE |
					 Def.EXCEPTUID_STATE.LOCK | 
					 Def.EXCEPTUID_STATE.SUPPORT;

		var except_uids = App.fn.GetExceptUid(except);

		if ((base_card != null) && 
		    except_uids.Any(c => c == base_card.carduid) == false)
			except_uids.Add(base_card.carduid);

		// When the excluded count equals this difference, the list is treated as empty and the
		// notice replaces the panel.
		if (except_uids.Count == 
		    App.my.GetCardCountWithoutTrade() - 
		    App.my.GetCardCountWithoutMarterialCard())
		{
			var empty_notice = App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY);
			App.mdm.Confirm(empty_notice);
			return;
		}

		if (victims != null)
		{
			// Passes the current victims to the panel as its preselected uids.
			selected_uids = victims.ConvertAll(c => c.carduid);
		}

		var args = new Dictionary<string, object>
		{
			{ "devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL },
			{ "layout", ScPnlOwnCardList.LAYOUT.MERGE },
			{ "except_uids", except_uids },
			{ "base_card", base_card },
			{ "victim_cards", victims },
			{ "selected_uids", selected_uids },
		};

		App.sm.SetCTX(args);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", args);
	}

	/// <summary>
	/// Saves the merge state to the scene context before opening the detail dialog, with the user's
	/// level as absorb_level.
	/// </summary>
	private void OnCardDetail()
	{
		var ctx = new Dictionary<string, object>
		{
				{ "devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL },
				{ "base_card", base_card},
				{ "victim_cards", victims},
		};
		App.sm.SetCTX(ctx);

		var args = new Dictionary<string, object>
		{
			{ "card", base_card },
			{ "absorb_level", App.my.user_info.Get_lvl() },
		};

		App.mdm.Push("dlg_card_detail", args);

		App.sound.Play(Def.SOUND.se_click);
	}

	/// <summary>
	/// The checks run in this order: missing selection, then a base card at the level cap, then
	/// confirmation for risky victims. Only after all of them does CardCombine run.
	/// </summary>
	public void OnCardCombine()
	{
		if ((base_card == null) || 
		    (victims == null) || 
		    (victims.Count <= 0))
		{
			App.mdm.Confirm
			(
				App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT)
			);
			return;
		}

		if (IsBaseCardMaxLevel())
		{
			App.mdm.Confirm
			(
				App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEVIL_MERGE_BASE_CARD_LEVEL_FULL)
			);
			return;
		}
		
		var has_rank_3 = false;
		
		var has_equip_absorb = false;
		
		// Both flags are gathered across all victims, and at most one dialog is shown. The
		// combined message takes precedence over either single one.
		foreach (var victim in victims)
		{
			if (victim.rank >= 3)
				has_rank_3 = true;
			
			// Only the first three absorb slots are checked, and an id above -1 counts as
			// equipped.
			if (victim.equiped_absorb[0].id > -1 ||
			    victim.equiped_absorb[1].id > -1 ||
			    victim.equiped_absorb[2].id > -1)
				has_equip_absorb = true;
		}
		
		if (has_rank_3 && has_equip_absorb)
		{
			// Confirming calls SelectOk. Cancelling has no callback, so nothing is sent.
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_AND_RANK3_IN_CARD_LIST), SelectOk, null);
			return;
		}
		
		if (has_rank_3)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_RANK3_IN_CARD_LIST), SelectOk, null);
			return;
		}
		
		if (has_equip_absorb)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_ABSORB_IN_CARD_LIST), SelectOk, null);
			return;
		}

		CardCombine();
	}

	/// <summary>
	/// Closes the confirmation dialog before sending the request.
	/// </summary>
	private void SelectOk()
	{
		App.mdm.Pop();
		
		CardCombine();
	}

	/// <summary>
	/// Recomputes the price from victims rather than reading the label. For example, three victims
	/// at 100 each need 300, so with 250 coins the request is not sent.
	/// </summary>
	private void CardCombine()
	{
		var base_carduid = base_card.carduid;

		var cardids = victims.Select(v=>v.carduid).ToArray();

		var need_merge_coin = 0;

		foreach (var victim in victims)
		{
			need_merge_coin += App.fm.GetCardMergePrice(victim);
		}

		if (need_merge_coin > App.my.wallet_info.Get_coin())
		{
			App.mdm.Confirm
			(
				App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER)
			);
			return;
		}

		App.lp.ReqCardCombine(base_carduid, cardids, need_merge_coin);
	}

	/// <summary>
	/// Handles the combine reply: it records the achievement, removes the consumed victims from the
	/// owned list by uid, clears the rows, then updates the wallet, party rank and base card from
	/// the reply.
	/// </summary>
	public void CardCombineReq(Dictionary<string, object> dic)
	{
		App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.CARD_ENCHANT, -1, victims.Count, false);

		foreach (var victim in victims)
		{
			var v = victim;
			App.my.cardlist.Remove
			(
				App.my.cardlist.
				Find(c => c.carduid == v.carduid)
			);
		}

		var victim_cards = scl_victim_card.GetItems<ItmVictimCard>();

		if (victim_cards != null)
		{
			victim_cards.Clear();
		}

		// The reply is read under the keys basecard, wallet and partyrank.
		var basecard_dic = dic.Get<List<object>>("basecard");
		
		var wallet_dic = dic.Get<Dictionary<string, object>>("wallet");
		
		var partyrank = dic.Get<string>("partyrank");

		App.my.SetWallet(wallet_dic);

		App.my.user_info.Set_party_rank(partyrank);

		var card = App.fn.GetCard(basecard_dic);

		var before_card =
			App.my.cardlist.Find(c => c.carduid == card.carduid);
		
		// Takes the snapshot before init overwrites before_card in place, so the result panel can
		// show the states before and after.
		var new_before_card = new Card(before_card);
		
		before_card.init(card);

		// The result panel is pushed from the movie's completion callback.
		App.movie.PlayExternal(Def.MOVIE.merge_devil, delegate
		{
			App.sm.PushCom
			<ScMergeDevilResult>
			("pnl_merge_devil_result", new Dictionary<string, object>
				{
					{ "card", before_card },
					{ "before_card", new_before_card }
				});
		},true);
	}
	
	void TextColorGreen(bool on)
	{
		if (on)
		{
			lbl_current_exp.color = Color.green;
			lbl_exp.color = Color.green;
			lbl_level.color = Color.green;
		}
		else
		{
			lbl_current_exp.color = Color.white;
			lbl_exp.color = Color.white;
			lbl_level.color = Color.white;
		}
	}
	
	/// <summary>
	/// Reads the CARD_EXP row for the level and column rank - 1, so rank 1 uses column 0.
	/// UpdateMergeUI treats the difference between two consecutive levels as the span of one level.
	/// </summary>
	private int GetExp(int level, int rank)
	{
		var card_exp = App.db.GetRow(DATA_DB.DT.CARD_EXP, level);
		return card_exp.Get<int>(rank - 1);
	}
}
