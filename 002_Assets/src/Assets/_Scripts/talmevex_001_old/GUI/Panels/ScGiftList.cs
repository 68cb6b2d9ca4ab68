/*
 * A gift inbox panel with three boxes, GIFT, FP and KAKAO, chosen by tab buttons. box_state is the
 * shared state: it picks the giftlist dictionary that is listed, counted and edited, and the
 * argument sent by accept-all. Awake sets the box to GIFT, wires buttons and tabs, and prepares
 * the scroll list, and Start fills the list. The accept, accept-all and delete buttons confirm
 * through a dialog before sending a request. The public ReceiveGift and DeleteGift then apply
 * results to the local giftlist and the grid, and a single received gift in Japan can lead on to
 * another panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScGiftList : MonoBehaviour
{
	public const string PNL_NAME = "pnl_gift_list";
	/// <summary>
	/// These are the destinations GotoPannel4UseItm can choose for a received gift. PNL_NONE means
	/// only a generic confirmation is shown.
	/// </summary>
	public enum MOVE_PNL
	{
		PNL_NONE,
		PNL_EXPLORE,
		PNL_DEVILWORK,
		PNL_GACHA,
		PNL_SELL
	}
	private EUIImageButton	btn_back;
	private EUIImageButton 	btn_accept;
	private EUIImageButton 	btn_accept_all;
	private EUIImageButton 	btn_delete;
	
	private UITabControl	tab_control;
	
	private EUIImageButton 	btn_gift;
	private EUIImageButton 	btn_fp;
	private EUIImageButton 	btn_cacao;

	private GameObject		grp_gift_box_select;
	private GameObject		grp_fp_box_select;
	private GameObject		grp_cacao_box_select;

	private UILabel			lbl_count;
	private UILabel			lbl_max;
	private UILabel			lbl_fp_count;
	private UILabel			lbl_gift_count;
	private UILabel			lbl_cacao_count;

	private NScrollList 	grid_selection;

	/// <summary>
	/// Selects the dictionary in App.my.com_info.giftlist, indexed by (int) box_state, that every
	/// list, count and removal works on.
	/// </summary>
	public Def.GIFT_TYPE 	box_state;

	/// <summary>
	/// InvalidateScrLabel shows these as the denominator for the current box.
	/// </summary>
	public const int MAX_GIFT_COUNT = 200;
	public const int MAX_FP_COUNT = 30;
	public const int MAX_KAKAO_COUNT = 30;

	private void Awake( )
	{
		box_state = Def.GIFT_TYPE.GIFT;
		
		InitComponent( );
		InitScrollList( );
	}
	
	private void Start( )
	{
		UpdateGiftBox();
	}

	private void InitComponent( )
	{
		string grp_path = "pnl_bottom/grp_button";

		btn_back.AddEvent(this, grp_path, "btn_back", "OnBtnBack");
		btn_accept 		= btn_accept.AddEvent(this, grp_path, "btn_accept", "OnBtnAccept");
		btn_accept_all 	= btn_accept_all.AddEvent(this,  grp_path, "btn_accept_all", "OnBtnAcceptALL");
		btn_delete.AddEvent(this,  grp_path, "btn_delete", "OnBtnDelete");
	



		lbl_count		= this.transform.FindChild("pnl_mid/grp_gift/lbl_now").GetComponent<UILabel>();
		lbl_max 		= this.transform.FindChild("pnl_mid/grp_gift/lbl_max").GetComponent<UILabel>();

		lbl_fp_count		= this.GetComp<UILabel>(new string[] {  "pnl_mid/grp_icon_fp/lbl_fb_int"});
		lbl_gift_count		= this.GetComp<UILabel>(new string[] {  "pnl_mid/grp_icon_gift/lbl_gift_int"});
		lbl_cacao_count		= this.GetComp<UILabel>(new string[] {  "pnl_mid/grp_icon_cacao/lbl_cacao_int"});

		grp_path = "pnl_mid";
		btn_gift 		= btn_gift.AddEvent(this, grp_path, "btn_gift_box", "OnBtnGift");
		btn_fp 			= btn_fp.AddEvent(this, grp_path, "btn_fp_box", "OnBtnFP");
		btn_cacao 		= btn_cacao.AddEvent(this, grp_path, "btn_cacao_box", "OnBtnKakao");

		grp_gift_box_select 	= this.GetGobj(new string[] {grp_path + "/grp_gift_box_select"});
		grp_fp_box_select 		= this.GetGobj(new string[] {grp_path + "/grp_fp_box_select"});
		grp_cacao_box_select 	= this.GetGobj(new string[] {grp_path + "/grp_cacao_box_select"});

		// Tab buttons and selection markers are keyed by the same (int) GIFT_TYPE values.
		// CompleteAdding comes after all adds, and SetState then shows the initial GIFT box.
		tab_control = this.FGetComp<UITabControl>();
		tab_control.AddTabButton( (int) Def.GIFT_TYPE.GIFT, 	btn_gift) ;
		tab_control.AddTabButton( (int) Def.GIFT_TYPE.FP, 	btn_fp) ;
		tab_control.AddTabButton( (int) Def.GIFT_TYPE.KAKAO, 	btn_cacao) ;

		tab_control.AddTabObject( (int) Def.GIFT_TYPE.GIFT, 	grp_gift_box_select) ;
		tab_control.AddTabObject( (int) Def.GIFT_TYPE.FP, 		grp_fp_box_select) ;
		tab_control.AddTabObject( (int) Def.GIFT_TYPE.KAKAO, 	grp_cacao_box_select) ;
		tab_control.CompleteAdding( );

		tab_control.SetState( (int) box_state);
	}

	private void InitScrollList( )
	{
		grid_selection = this.FGetComp<NScrollList>(new string[] {"pnl_mid/grp_grid"});
		grid_selection.Init( App.prefab.LoadPrefab("ScrollList/itm_gift_list"), 30, false);
	}

	private void OnSelectReady( )
	{
	}

	private void OnBtnBack( )
	{
		// The grid is emptied before the request that leaves this panel.
		ClearScrollList();
		App.lp.ReqMainExplore(0);
	}

	private void OnBtnAcceptALL( )
	{
		// The check uses every row in the grid, not the selection, because accept-all targets the
		// whole current box.
		if(grid_selection.Count == 0)
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40 );
			return;
		}
		
		App.mdm.SelectDlg(  App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTBOX_GET_ALL), 
		                  AcceptAll, 
		                  null,
		                  -40);
	}

	private void AcceptAll()
	{
		// Each box sends its own argument. A box_state outside these three cases sends nothing,
		// but the dialog is still popped.
		switch(box_state)
		{
		
		case Def.GIFT_TYPE.GIFT:
			App.lp.ReqReceivegiftAll(2);
			break;
		case Def.GIFT_TYPE.FP:
			App.lp.ReqReceivegiftAll(4);
			break;
		case Def.GIFT_TYPE.KAKAO:
			App.lp.ReqReceivegiftAll(5);
			break;
		}
		App.mdm.Pop();
	}
	
	private void OnBtnDelete( )
	{
		
		// The selection is captured now, and the dialog callback uses this list, so changes to the
		// selection while the dialog is open do not change what is sent.
		List<ItmGiftList> s_gift_lst = grid_selection.GetSelectedItems<ItmGiftList>( );
		
		if(s_gift_lst == null || s_gift_lst.Count == 0)
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40 );
			return;
		}
		
		// "that item deleted?"
		App.mdm.SelectDlg(  App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFT_DELET_MSG), 
		                  () => {
									App.mdm.Pop();
									List<int> lst = new List<int>();
									// Only each row's gift_index is sent. The rows themselves stay
									// in the grid until DeleteGift removes them.
									foreach(ItmGiftList itm in s_gift_lst) lst.Add(itm.gift_index);
									App.lp.ReqDeleteGift(lst);
									},
		                  null,
		                  -40 );
	}

	private void OnBtnAccept( )
	{
		List<ItmGiftList> s_gift_lst = grid_selection.GetSelectedItems<ItmGiftList>( );
		if(s_gift_lst == null || s_gift_lst.Count == 0)
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40 );
			return;
		}
		
		App.mdm.SelectDlg(  App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_GIFT_RECEIVE_MSG), 
		                  () => {
									App.mdm.Pop();
									List<int> lst = new List<int>();
									// Rows are marked as received later, by ReceiveGift, not here.
									foreach(ItmGiftList itm in s_gift_lst) lst.Add(itm.gift_index);
									App.lp.ReqReceivegift(lst);
								 },
		                  null,
		                  -40 );
	}

	private void OnBtnGift( )
	{
		// The tab view and the list are both refreshed from the new box_state.
		box_state = Def.GIFT_TYPE.GIFT;
		tab_control.SetState( (int) box_state);
		UpdateGiftBox();
	}

	private void OnBtnFP( )
	{
		box_state = Def.GIFT_TYPE.FP;
		tab_control.SetState( (int) box_state);
		UpdateGiftBox();
	}

	private void OnBtnKakao( )
	{
		box_state = Def.GIFT_TYPE.KAKAO;
		tab_control.SetState( (int) box_state);
		UpdateGiftBox();
	}

	private void ClearScrollList( )
	{
		grid_selection.Clear( );
	}

	public void UpdateGiftBox( )
	{
		// The focus event is cleared while rows are added and set to OnSelectReady only after
		// filling.
		ClearScrollList( );
		grid_selection.AddFocusEvt(null, null);
		
		// Each dictionary entry becomes one row, and the row's gift_index is passed in as
		// mail.mailuid.
		foreach(KeyValuePair<int, GiftData> gift in App.my.com_info.giftlist[(int)box_state])
		{
			GameObject	item = grid_selection.Add( );
			ItmGiftList itm = item.GetComponent<ItmGiftList>( );
			GiftData	mail = gift.Value;
			itm.SetItem( mail.mailuid, mail.atype, mail.card_id, mail.msg, mail.unix_timestamp, box_state, mail.aqty );
		}
				
		grid_selection.AddFocusEvt(this.gameObject, "OnSelectReady" );
		grid_selection.MoveFront( );
		
		InvalidateScrLabel( );
	}

	//! gift scroll label
	public void InvalidateScrLabel( )
	{
		// Unity's object check skips the count and capacity labels if lbl_count is missing. The
		// capacity uses a nested conditional, so FP shows "/30" and any box other than GIFT or FP
		// falls back to MAX_KAKAO_COUNT.
		if(lbl_count)
		{			
			int capacity = (box_state == Def.GIFT_TYPE.GIFT) ? MAX_GIFT_COUNT :
						   (box_state == Def.GIFT_TYPE.FP) ? MAX_FP_COUNT : MAX_KAKAO_COUNT;			
			lbl_max.SetText( "/"+ capacity );
			lbl_count.SetText( App.my.com_info.giftlist[(int)box_state].Count );
		}

		// icon
		int giftCount = App.my.com_info.giftlist[(int) Def.GIFT_TYPE.GIFT].Count;
		int fpCount = App.my.com_info.giftlist[(int) Def.GIFT_TYPE.FP].Count;
		int kakaoCount = App.my.com_info.giftlist[(int) Def.GIFT_TYPE.KAKAO].Count;

		lbl_gift_count.SetText( giftCount );
		lbl_fp_count.SetText( fpCount );
		lbl_cacao_count.SetText( kakaoCount );

		// A box's icon group is hidden when that box has no gifts.
		this.GetGobj( new string[] {"pnl_mid/grp_icon_gift"}).SetActiveR( giftCount == 0 ? false : true );
		this.GetGobj( new string[] {"pnl_mid/grp_icon_fp"}).SetActiveR( fpCount == 0 ? false : true );
		this.GetGobj( new string[] {"pnl_mid/grp_icon_cacao"}).SetActiveR( kakaoCount == 0 ? false : true );
	}

	public void ReceiveGift( List<int> list )
	{
		List<ItmGiftList> detached_lst = new List<ItmGiftList>();
		ItmGiftList[] grid_itm = grid_selection.GetItems<ItmGiftList>().ToArray();
		
		
		DebugEmptyLogger.Log( "grid_itm : " + grid_itm );
		
		// Matching runs only when the current box is nonempty and the list is nonempty. Each
		// matching row is marked as received and removed from the dictionary but stays in the
		// grid. For example, with list {7, 9} and grid rows 7 and 8, row 7 is marked, key 7 is
		// removed, and 9 is ignored.
		if(App.my.com_info.giftlist[(int) box_state].Count > 0 && list.Count > 0)
		{
			for(int i = 0 ; i < grid_itm.Length; ++i)
			{
				int key	= grid_itm[i].gift_index;
				if( list.Exists( ( int b) => { return b == key; }) )
				{
					grid_itm[i].SetReceiptState( );
					// ui side		
					App.my.com_info.giftlist[(int) box_state].Remove( key );
					detached_lst.Add(grid_itm[i]);
				}
			}
		}
				
		// 선택 list에서 원소 제거
		grid_selection.DeselectAllItmes( );
		
		
		// Follow-up dialogs appear only for Japan. Exactly one received gift leads to its panel
		// choice, and any other count shows the generic message.
		if( App.conf.country_code == Conf.LOCALE_COUNTRY.Japan )
		{
			// 받은 걸 보여주지
			if(detached_lst.Count == 1)
			{			
				ItmGiftList itm = detached_lst[0];
				GotoPannel4UseItm(itm.gift_type, itm.card_id);
			}
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT));
			}
		}
	}
	
	// 서버 반영된 다음 호출 되어야 해
	public void DeleteGift( List<int> mail_uid, bool some_fail = false)
	{
		// For each uid, the row with a matching gift_index is removed from the grid and the key is
		// removed from the current box's dictionary. The labels are then refreshed, and the
		// message depends on some_fail.
		if(App.my.com_info.giftlist[(int) box_state].Count > 0 && mail_uid.Count > 0)
		{
			List<ItmGiftList>	itm_lst = grid_selection.GetItems<ItmGiftList>( );
			foreach(int uid in mail_uid)
			{
				DebugEmptyLogger.Log(uid);
				ItmGiftList	r = itm_lst.Find( (ItmGiftList i) => { return i.gift_index == uid; } );
				grid_selection.Remove(r);
				App.my.com_info.giftlist[(int) box_state].Remove(uid);
			}

			InvalidateScrLabel();
			if(!some_fail)
				App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFT_DELETE_MSG), -40 );
			else
				App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.SOME_GIFT_DELETE_FAIL), -40 );
		}
	}

	
	private void GotoPannel4UseItm(string type, int card_id)
	{
		// The gift type string selects the destination, and any unlisted type keeps PNL_NONE.
		MOVE_PNL move_pnl = MOVE_PNL.PNL_NONE;
		switch(type)
		{

		case "hpo":
		case "phpo":
		case "epo":
		case "wppo":
		case "rpo":
			move_pnl = MOVE_PNL.PNL_EXPLORE;
			break;

		case "gti":
			move_pnl = MOVE_PNL.PNL_GACHA;
			break;

		case "rti":
		case "lpo":
			move_pnl = MOVE_PNL.PNL_DEVILWORK;
			break;

		case "card":
		{
			// The card's classification is read from CARD_BIRTH. E, M and U go to devilwork. S
			// goes to sell when the card id, as a string, is a key of EXCEPTION_COIN, and
			// otherwise to devilwork. Any other classification keeps PNL_NONE.
			Def.CLASSIFY cf = (Def.CLASSIFY)App.fn.GetStringToClassify(App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));

			if(cf == Def.CLASSIFY.E || cf == Def.CLASSIFY.M || cf == Def.CLASSIFY.U)
			{
				move_pnl = MOVE_PNL.PNL_DEVILWORK;
			}
			else if(cf == Def.CLASSIFY.S)
			{

				List<string> cid_lst = App.db.GetTable(DATA_DB.DT.EXCEPTION_COIN).Keys.ToList<string>();
				if(cid_lst.Contains(card_id.ToString()))
				{
					move_pnl = MOVE_PNL.PNL_SELL;
				}
				else
				{
					move_pnl = MOVE_PNL.PNL_DEVILWORK;
				}
			
			}
		}
		break;
		}

		switch(move_pnl)
		{
			case MOVE_PNL.PNL_EXPLORE:
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_EXPLORE), 
			                  () => {
										// If the DUNGEON control flag is off, a server-off message
										// is shown and no request is sent.
										if(!App.sv.CheckControlFlag(Def.CONTROL_FLAG.DUNGEON))
										{
											App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40 );
											return;
										}
				
										// The entry sound plays before the dungeon list request.
										App.fn.PlaySoundSituation(Def.SOUND_SITUATION.EXPLORE_TO_ENTER_EXPLORE, true);		
										App.lp.ReqDungunList(1, 0);
		                              	},
			                  null,
	                  		-40);
			break;
			case MOVE_PNL.PNL_DEVILWORK:
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_DEVILWORK), 
			                  () => { App.lp.ReqDevilWork( ); App.mdm.Pop();},
			                  null,
		                  	-40);
			break;
			case MOVE_PNL.PNL_GACHA:
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_GACHA), 
			                  () => { App.sm.PushCom<ScPnlGacha>("pnl_gacha"); App.mdm.Pop();},
			                  null,
		                  -40);
			break;

			case MOVE_PNL.PNL_SELL:
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_SELL), 
			                  () => { App.sm.Push("pnl_card_sell"); App.mdm.Pop();},
			                  null,
	                  		-40);
			break;
			case MOVE_PNL.PNL_NONE:
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT));
			break;
		}		
	}
		
	public void ShowErrorMsg()
	{
		App.mdm.Confirm("Inventory is Pull!!\n Attempt to empty the Inventory please");
	}

}
