/*
 * Imitates the card selection screen for the tutorial. Start hides the list, the storage and the
 * extra sub slots, the selection mark, and the seal and auto-sale buttons. One of the Set*Image
 * methods then fills the visible slots with fixed cards and records a SHOW_TYPE. Until the card is
 * clicked, every bound button only shows a prompt; SelectButtonActive then makes the main card
 * clickable and adds a highlight effect. The click plays the closing animation, and
 * CallBack_Destroy continues the tutorial according to the recorded type before destroying the
 * screen.
 */
using UnityEngine;using System;using System.Collections;
public class GuiTutoCardList4Swap : MonoBehaviour
{
		/// <summary>
		/// Created by SelectButtonActive and destroyed on the card click; it stays null before
		/// that.
		/// </summary>
		private GameObject eff;
		public enum SHOW_TYPE
		{
			_none = 0,
			_base_card,				// 베이스 데빌 교환시
			_sub_card,				// 서브 데빌 교환시
			_edit_party,			// 파티 카드 준비화면에 추가 버튼
		}

		EUIImageButton btn_decision;	// 세팅 버튼
		EUIImageButton btn_back;		// 뒤로 버튼
		EUIImageButton btn_card_sort;	// 카드 정렬 버튼

		/// <summary>
		/// Set by the Set*Image methods and read only in CallBack_Destroy. If none of them was
		/// called it stays _none, and the click just sets the tutorial flag false and closes the
		/// screen.
		/// </summary>
		SHOW_TYPE type = SHOW_TYPE._none;

		void Awake()
		{
			// All three buttons lead to the same prompt, so pressing them shows the prompt instead
			// of confirming, going back or sorting.
			btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
			btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
			btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "TutorialConfirm");
		}

		void TutorialConfirm()
		{
			// Shows a localized confirm popup that tells the player which control to use.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
		}

		void Start ()
		{
			// Hides the parts of the real list that this step doesn't use.
			var card_list = this.GetGobj("pnl_mid/pnl_list");
			card_list.SetActiveR(false);

			var baseCard = this.GetGobj("pnl_mid/btn_card_storage");
			baseCard.SetActiveR(false);
			
			var subCard = this.GetGobj("grp_card_sub/grp_own_card_list_sub_2");
			subCard.SetActiveR(false);

			var subCard0 = this.GetGobj("grp_card_sub/grp_own_card_list_sub_3");
			subCard0.SetActiveR(false);

			var subCard1 = this.GetGobj("grp_card_sub/grp_own_card_list_sub_4");
			subCard1.SetActiveR(false);

			var subCard2 = this.GetGobj("grp_card_sub/grp_own_card_list_sub_5");
			subCard2.SetActiveR(false);

			var mark = this.GetGobj("grp_card_select/spr_select_mark");
			mark.SetActiveR(false);

			var seal = this.GetGobj("pnl_bottom/grp_button/btn_card_seal");
			seal.SetActiveR(false);

			var auto_devil = this.GetGobj("pnl_bottom/grp_button/btn_sale_devil_auto");
			auto_devil.SetActiveR(false);
			
			var sortText = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");
			// The sort label shows the owned-date option text, even though the sort button only
			// opens the prompt.
			sortText.SetText(App.fn.GetSortOptLocale(Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE));
		}

		void Update() {}

		public void SetBaseCardImage()
		{
			// The same fixed card goes into the main slot, the selection preview and the first sub
			// slot, so all three match.
			var card = new Card(0, 261, 0, 2530, 0, 4860, new int[3] { 10, 43, 90 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.A);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);

			var card0 = new Card(0, 142, 114500, 2040, 0, 4150, new int[3] { 2, 54, 3 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetCard(card0, Def.SPRITE_SUBSET._card);

			// This view shows two cards, so the third slot is hidden and the count reads "2".
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("2");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());

			type = SHOW_TYPE._base_card;
		}

		public void SetSubCardImage()
		{
			// Shows as its only card the same card that the base view puts in the second slot;
			// slots 2 and 3 are hidden and the count reads "1".
			var card = new Card(0, 142, 114500, 2040, 0, 4150, new int[3] { 2, 54, 3 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.S);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card);

			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("1");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
			
			type = SHOW_TYPE._sub_card;
		}

		public void SetEditPartyCardImage()
		{
			var card_sub1 = this.FGetComp<GoCard>("grp_card_sub/grp_own_card_list_sub_1");
			// The same fixed card is built three times, for the sub slot, the selection preview
			// and the main slot.
			card_sub1.SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[3] { 2, 49, 3 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card);
			var card_sub2 = this.FGetComp<GoCard>("grp_card_select/grp_card_front");
			card_sub2.SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[3] { 2, 49, 3 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card);

			var card = this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front");
			card.SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[3] { 2, 49, 3 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card);

			var card0 = this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_2");
			card0.SetCard(new Card(0, 15, 0, 520, 0, 1220, new int[3] { 4, 19, 49 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card);

			var card1 = this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_3");
			card1.SetCard(new Card(0, 33, 0, 570, 0, 1120, new int[3] { 1, 15, 41 }, new int[4] { 0, 0, 0, 0 }, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card);

			// Unlike the other two views, both the count and the capacity here are constant text
			// and are not read from user info.
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(8);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
			
			type = SHOW_TYPE._edit_party;
		}

		public void SelectButtonActive()
		{
			// Binds the sort, decision and back buttons to the prompt again before the card
			// becomes selectable.
			BtnEnable();
			
			// Only the main tutorial slot receives the click handler; the other slots do not
			// respond.
			this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "OnBtnBaseSelect");

			eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
			this.gameObject.AddChild(eff);
			// The effect uses a fixed world position, so it won't move if the card layout changes.
			eff.transform.position = new Vector3(-220, -265, -20);
		}

		void OnBtnBaseSelect()
		{
			// The effect is removed right away, so it is gone before the closing animation plays.
			Destroy(eff);
			var panelAlpha = this.gameObject.FGetComp<UIPanelAlpha>();
			var animan = this.gameObject.FGetComp<Animan>();
			animan.PlayAnimation("dial_out", false, false);
			// The actual teardown runs in CallBack_Destroy through the Animan callback, not
			// immediately.
			animan.AddCallBack(CallBack_Destroy);
		}

		void CallBack_Destroy()
		{
			// Passed to IsTutorialSet. Only the edit-party case sets it true; the base-card and
			// sub-card cases leave it false.
			bool isSpr = false;
			GameObject tempModal = null;
			
			if (type == SHOW_TYPE._sub_card)
			{				
				App.sm.PeekComp<GoRequestFuncMgr>().IconActive();
			}

			else if (type == SHOW_TYPE._base_card)
			{
				// Starts preloading as a coroutine, then instantiates the devil work panel,
				// registers it in App.tr.t_res and fills its base card.
				base.StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_devil_work"));
				var gobj = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
				App.tr.t_res.Add(gobj);
				var swap = gobj.FGetComp<GuiTutoSkillSwap>();
				swap.UpdateBaseCard();
				
				// A modal sprite is parented to the new panel at z -45 and handed over through
				// ModalSet after the flag is set.
				GameObject modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
				modal.transform.parent = gobj.transform;
				modal.transform.position = new Vector3(0, 0, -45);
				tempModal = modal;

				isSpr = false;
			}

			else if (type == SHOW_TYPE._edit_party)
			{
				App.sm.PeekComp<GoRequestFuncMgr>().EditPartyCardSelect();
				
				isSpr = true;
			}
			
			// Runs for every type, including _none.
			var request_scen = App.sm.PeekComp<GoRequestFuncMgr>();
			request_scen.IsTutorialSet(isSpr);
			if(tempModal != null)
				request_scen.ModalSet(tempModal);
			// The screen is destroyed only after the request manager has received its flag and any
			// modal.
			Destroy(this.gameObject);
		}
		
		void BtnEnable()
		{
			EUIImageButton enableBtn1 = null;
			EUIImageButton enableBtn2 = null;
			EUIImageButton enableBtn3 = null;

			enableBtn1.AddEvent(this, "pnl_mid/btn_card_sort", "TutorialConfirm");
			enableBtn2.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
			enableBtn3.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		}
	}
