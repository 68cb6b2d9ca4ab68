/*
 * Result screen for a multi-card gacha. Awake hooks up the buttons and sets up a single-selection
 * grid, and Start reads the drawn cards and the gacha kind (boost_id) from the scene context,
 * fills the grid, and shows the combo notice and merge effect. Selecting a card opens its detail
 * dialog. The one-more button branches on boost_id, checks inventory room, and asks for
 * confirmation. The confirm callback checks the matching currency and sends the gacha request
 * through App.lp. combo_cnt is read once at init, feeds the premium price and notice, and is reset
 * to 0 when leaving with the back button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ScPnlGachaAll : MonoBehaviour
{
    private EUIImageButton	btn_back			= null;
    private EUIImageButton	btn_edit_party		= null;
    private EUIImageButton	btn_merge_devil		= null;
    private EUIImageButton	btn_one_more		= null;
    private UIPanel			grp_combo			= null;
    private UILabel			lbl_combo_noti		= null;

    private FENVIVIAGridMultiSelection grid			= null;
    
    private List<Card>		cd_list;
    private string			boost_id			= string.Empty;
    private int				combo_cnt;
    private int				group_cost;

    /// <summary>
    /// Public switch: when false, the one-more button does nothing.
    /// </summary>
    public  bool			enable_onemore		= true;

    // MonoBehaviour
    //------------------------------------------------------------
    void Awake()
    {
		App.sound.Play("bg_lobby");

        InitComponent();
		InitScrollList();
    }

    // Use this for initialization
    void Start ()
    {
		App.sv.gacha_id_lst.Clear();

        Dictionary<string, object> ctx = App.sm.PeekCTX();

        cd_list     = (List<Card>)ctx["cd_list"];
        boost_id    = (string)ctx["boost_id"];
        
        AddItem();

        InvalidateComboInfo();
        InvalidateMergeDevilEffect();

    }

    // Method
    //------------------------------------------↓
	private void InitComponent()
	{
		// Only btn_merge_devil keeps the returned button, because InvalidateMergeDevilEffect reads
		// its position.
		Extensions.AddEvent( btn_back, this, "pnl_bottom/grp_button/btn_back",			"OnBtnBack");
		Extensions.AddEvent( btn_edit_party, this, "pnl_bottom/grp_button/btn_edit_party",	"OnBtnEditParty");
        btn_merge_devil = Extensions.AddEvent( btn_merge_devil, this, "pnl_bottom/grp_button/btn_merge_devil",	"OnBtnMergeDevil");
		Extensions.AddEvent( btn_one_more, this, "pnl_bottom/grp_button/btn_one_more",		"OnBtnOneMore");

        grp_combo           = this.FGetComp<UIPanel>( "pnl_bottom/grp_button/btn_one_more/grp_gacha_sale" );
        lbl_combo_noti      = this.FGetComp<UILabel>( "pnl_bottom/grp_button/btn_one_more/grp_gacha_sale/lbl_text" );

        combo_cnt = App.my.GetGroutGachaCombo();
	}

	private void InitScrollList()
	{
		// The grid calls SelectList on this object by name when an item is selected, and allows
		// one selection at a time.
		grid = transform.FindChild("pnl_mid/drag_pnl/grid").gameObject.AddComponent<FENVIVIAGridMultiSelection>();
        grid.option					= FENVIVIAGridMultiSelection.MULTI_SELECT_OPTION.SINGLE_SELECTION;
        grid.receive_object			= gameObject;
        grid.receive_func			= "SelectList";
        grid.receive_select_ready_object = gameObject;
        grid.receive_select_ready_func   = "OnSelectReady";
        grid.center_slot			= 0;
        grid.item_prefab			= App.prefab.LoadPrefab("ScrollList/itm_gacha_all");
        grid.limit_check_count      = 1;
	}

    private void InvalidateComboInfo()
    {
        // The premium one-more price depends on the current combo count and is reused by
        // OnBtnOneMore's message and by CashUse.
        group_cost = (App.sv.gacha_cost.Get_premium_group_cost(combo_cnt));

        if( combo_cnt <= 0 )
        {
            grp_combo.SetActiveR( false );
        }
        else
        {
            grp_combo.SetActiveR( true );

            // The notice locale id starts at 793 and grows with the combo, capped by combo_limit
            // and then by 797. For example, combo_cnt 3 with limit 5 gives 795, and combo_cnt 9
            // with limit 6 gives 799, clamped to 797.
            int noti_locale = 793 + ( combo_cnt - 1 < App.sv.gacha_cost.combo_limit ? combo_cnt - 1 : App.sv.gacha_cost.combo_limit );

            if( noti_locale >= 797 )
            {
                noti_locale = 797;
            }

            lbl_combo_noti.SetText( App.db.GetLocale( (LOCALE_DB.UI_LOCALE)noti_locale ) );
        }
    }

	private void SelectList()
	{
        Dictionary<string, object> ctx = new Dictionary<string, object>();
        // The detail dialog gets the card held by the selected item's ItmGachaAll and the user's
        // level as absorb_level.
        ctx.Add("card", grid.GetSelectedItem().FGetComp<ItmGachaAll>().card);
		ctx.Add("absorb_level", App.my.user_info.Get_lvl());
        App.mdm.Push("dlg_card_detail", ctx );
	}

	private void AddItem()
	{
		grid.Clear();

		foreach( Card card in cd_list ) 
        {
			GameObject obj = grid.Add();
	        // Each card is given both to the GoCard display and to ItmGachaAll, which SelectList
	        // and OnBtnMergeDevil later read back. CompleteAddItem runs once after all cards are
	        // added.
	        obj.FGetComp<GoCard>().SetCard( card );
            obj.FGetComp<ItmGachaAll>().CardSet( card );
        }

		grid.CompleteAddItem();
	}

    private void InvalidateMergeDevilEffect()
    {
        // The effect is shown when any of these three event_notice entries is zero or more. The
        // Japanese build uses its own effect prefab.
        if( App.em.event_notice[0] >= 0 || App.em.event_notice[8] >= 0 || App.em.event_notice[9] >= 0 )
        {
            GameObject fx;
            if( App.conf.country_code == Conf.LOCALE_COUNTRY.Japan )
            {
                fx = App.prefab.InstantiatePrefab( "Particle_fx/gacha_full_jpn" );
            }
            else
            {
                fx = App.prefab.InstantiatePrefab( "Particle_fx/gacha_full" );
            }

            gameObject.AddChild( fx );
            fx.transform.position = btn_merge_devil.gameObject.transform.position;
            fx.transform.localPosition = new Vector3( 90.0f, -557.0f, -20.0f );
        }
    }
    
	private void OnBtnBack()
	{
        // Leaving the screen resets the stored group gacha combo, so the next session's pricing
        // starts over.
        App.my.SetGroupGachaCombo( 0 );

        App.sm.Pop();
	}

	private void OnBtnEditParty()
	{
        App.sm.PushCom<ScEditParty>("pnl_edit_party", new Dictionary<string, object>() { { "edit_cards", App.my.GetPartyCards() } });
	}

    private void OnBtnMergeDevil()
    {
		// Outside Japan and Taiwan, users below level 5 get a help dialog instead of the merge
		// flow.
		if( App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && 
			App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan &&
            App.my.user_info.Get_lvl() < 5)
		{
			App.mdm.Help( Def.HELP_DLG.yuki, App.db.GetLocale( LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE ), App.db.GetLocale( LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS ) );
			return;
		}

		App.um.InitData();
		
		// When the COMBINE flag is on and the selected card is still in the user's card list, the
		// devil work screen opens locally. Otherwise the server is asked.
		if( App.sv.CheckControlFlag( Def.CONTROL_FLAG.COMBINE ) && App.my.cardlist.Any( c => c.carduid == grid.GetSelectedItem().FGetComp<ItmGachaAll>().card.carduid ) )
		{
            Dictionary<string, object> ctx = new Dictionary<string, object>();
			ctx.Add( "card", grid.GetSelectedItem().FGetComp<ItmGachaAll>().card );
            ctx.Add( "devil_work_state", 0 );
            ctx.Add( "victim_cards", null );
            App.sm.PushCom<ScDevilWork>( "pnl_devil_work", ctx );
        }
        else
		{
			// 서버에 이 파 만드는 명령 보낸다.
			App.lp.ReqDevilWork();
		}
    }

    private void OnBtnOneMore()
    {
        if( enable_onemore == false ) return;

        if( boost_id == "premium" )
        {
			// Japan and Taiwan draw 11 cards per premium pull and other regions draw 8. CashUse
			// repeats the same rule for the request.
			int cnt = App.conf.country_code == Conf.LOCALE_COUNTRY.Japan  ||
				      App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ? 11 : 8;

            if( App.fn.IsGachaOverMax( cnt ) )
            {
                App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ITEM_FULL ));
                return;
            }

            // The premium confirm message shows group_cost, the combo-dependent price.
            string String = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_PREMIUM_GACHA_ALL), group_cost);
            
            App.mdm.SelectDlg( String , CashUse );
        }
        else if( boost_id == "fp" )
        {
            if( App.fn.IsGachaOverMax( 10 ) )
            {
                App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ITEM_FULL ));
                return;
            }

            App.mdm.SelectDlg( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ONEMORE_FP_GACHA_ALL ), FpUse );
        }
        else if( boost_id == "event_gacha1" )
        {
            if( App.fn.IsGachaOverMax( 8 ) )
            {
                App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ITEM_FULL ));
                return;
            }

            App.mdm.SelectDlg( App.db.GetLocale( (LOCALE_DB.UI_LOCALE) App.em.GetEventGachaRetryLocale(1) ), EventUse1 );
        }
        else if( boost_id == "event_gacha2" )
        {
            if( App.fn.IsGachaOverMax( 8 ) )
            {
                App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ITEM_FULL ));
                return;
            }

            App.mdm.SelectDlg( App.db.GetLocale( (LOCALE_DB.UI_LOCALE) App.em.GetEventGachaRetryLocale(2) ), EventUse2 );
        }
    }

    void EventUse1()
    {
        EventRetry( App.em.GetGachaEventInfo(1) );
    }

    void EventUse2()
    {
        EventRetry( App.em.GetGachaEventInfo(2) );
    }

    void EventRetry( EventManager.GachaEvent gacha_event )
    {
        // Pops the confirm dialog first, so the insufficient-funds dialogs below replace it rather
        // than stack on it.
        App.mdm.Pop();

        bool is_cash = gacha_event.GetEventGachaCostType() == EventManager.GachaEvent.EVT_GACHA_COST.CASH;
        string cost_type = is_cash ? "cash" : "ec";			
		int cost = gacha_event.GetEventGachaCostAmount();
		int event_coin = App.my.wallet_info.Get_event_coin();		

		// Event coin costs fail with a notice, while cash costs offer a charge dialog instead. The
		// event request always asks for 8 cards.
		if( !is_cash && event_coin < cost )
        {
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.EVENT_COIN_INSUFFICIENT ) );
            return;
        }

		if( is_cash && App.my.wallet_info.Get_cash() < cost )
        {
            App.mdm.SelectDlg( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT ) , CashCharge );
            return;
        }
	
		App.lp.ReqGacha( boost_id, cost_type, cost, 8 );        
    }
    
    private void CashUse()
    {
        App.mdm.Pop();

		int cnt = App.conf.country_code == Conf.LOCALE_COUNTRY.Japan  ||
			      App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ? 11 : 8;

        // Clamps the combo to combo_limit before it is sent with the request.
        if( combo_cnt >= App.sv.gacha_cost.combo_limit ) combo_cnt = App.sv.gacha_cost.combo_limit;

        if( App.my.wallet_info.Get_cash() < group_cost )
        {
            App.mdm.SelectDlg( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT ) , CashCharge );
            return;
        }

        int op_reward = App.db.Get<int>( DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.reward, (int)1 );

        // When the OP reward is non-zero and OP is already at its cap, the user confirms first.
        // Accepting closes all dialogs and sends the same request.
        if( (op_reward != 0) && (App.my.wallet_info.Get_op() >= 30000) )   // '30000'은 최대치
        {
            App.mdm.SelectDlg( App.db.GetLocale( LOCALE_DB.UI_LOCALE.OP_FULL_FROM_GACHA ) , () => { App.mdm.PopAll(); App.lp.ReqGacha( "premium", "cash", group_cost, cnt, combo_cnt ); } );
            return;
        }

        App.lp.ReqGacha( "premium", "cash", group_cost, cnt, combo_cnt );


    }

    private void FpUse()
    {
        App.mdm.Pop();

        int cnt = 10;

        // The check uses the total for 10 pulls, e.g. a per-pull cost of 200 needs 2000 FP, while
        // the request itself sends the per-pull cost and the count.
        if( App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp * cnt )
        {
            App.fn.SetDlg_NotEnoughFP();
            return;
        }

        App.lp.ReqGacha( "fp", "fp", App.sv.gacha_cost.fp, cnt, 0 );
    }

    private void CashCharge()
    {
        App.fn.CashCharge();
    }
}
