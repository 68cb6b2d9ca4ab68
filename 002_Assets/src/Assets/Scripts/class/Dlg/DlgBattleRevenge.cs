/*
 * Lists revenge targets with single selection and starts a revenge against the chosen one. Awake
 * wires the buttons and builds the grid. AddItem fills the grid and refreshes the FP labels. Both
 * a list selection and the set button run SendRevengeStartMsg, which checks cooldown and FP before
 * sending the request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgBattleRevenge : DlgComp
{
    FENVIVIAGridMultiSelection m_freind_grid;
    EUIImageButton btn_set;
    EUIImageButton btn_cancel;

    UILabel lbl_cost;
    UILabel lbl_now;

    // Use this for initialization
    void Awake()
    {
        InitComponent();
        InitScrollList();        
    }

    void Start()
    {

    }

    /// <summary>
    /// 雑多なコンポーネントを初期化.
    /// </summary>
    void InitComponent()
    {

        btn_set     = base.AddEvent(btn_set, "btn_set", "BtnSet");
        base.AddEvent(btn_cancel, "btn_cancel", "BtnExit");

        lbl_cost    = transform.FindChild("grp_fp/lbl_fp_now").GetComponent<UILabel>();
        lbl_now     = transform.FindChild("grp_fp/lbl_fp_max").GetComponent<UILabel>();
    }


    /// <summary>
    /// リストの初期化.
    /// </summary>
    void InitScrollList()
    {
        // The grid is added at runtime and calls back by method name on this object: SelectList on
        // selection and OnSelectReady for its ready callback.
        m_freind_grid                               = transform.FindChild("pnl_scroll_list/grid").gameObject.AddComponent<FENVIVIAGridMultiSelection>();
        m_freind_grid.option                        = FENVIVIAGridMultiSelection.MULTI_SELECT_OPTION.SINGLE_SELECTION;
        m_freind_grid.receive_object                = base.gameObject;
        m_freind_grid.receive_func                  = "SelectList";
        m_freind_grid.receive_select_ready_object   = base.gameObject;
        m_freind_grid.receive_select_ready_func     = "OnSelectReady";
        m_freind_grid.center_slot                   = 0;

        m_freind_grid.item_prefab   = App.prefab.LoadPrefab("ScrollList/itm_revenge_friend_card");

        m_freind_grid.limit_check_count = 1;
    }

    /// <summary>
    /// 友人リストの追加.
    /// </summary>
    public void AddItem(List<object> revenge_list)
    {
        m_freind_grid.Clear();

        // Each entry must itself be a List<object>, or the foreach cast throws
        // InvalidCastException.
        foreach (List<object> revenge_info in revenge_list)
        {
            GoItmRevenge item_comp = m_freind_grid.Add().FGetComp <GoItmRevenge>();
            item_comp.UpdateItem(revenge_info);
        }

        m_freind_grid.CompleteAddItem();

        //FP情報を更新.
        FpInfo();
    }

    void SelectList()
    { 
        SendRevengeStartMsg();
    }

    /// <summary>
    /// カードのタップ時間監視.
    /// </summary>
    void OnSelectReady()
    {
    }

    /// <summary>
    /// FP情報.
    /// </summary>
    void FpInfo()
    {

        var fp_now = App.my.asset_info.Get_fp();
        lbl_cost.SetText(fp_now);
        // The max label is a fixed "/2000" and does not come from player data.
        lbl_now.text = "/" + 2000;
    }

    void BtnSet()
    {
        SendRevengeStartMsg();
    }


    /// <summary>
    /// キャンセルタップ時.
    /// </summary>
    void BtnExit()
    {
        App.mdm.Pop();
    }

    /// <summary>
    /// リベンジ開始メッセ送信.
    /// </summary>
    void SendRevengeStartMsg()
    {
        var fp_now = App.my.asset_info.Get_fp();

        GoItmRevenge item_comp = m_freind_grid.GetSelectedItem().FGetComp<GoItmRevenge>();

        //リベンジのクールダウン判定.
        if( item_comp.IsCoolDown() )
        {
            //リベンジクールダウンなのでキャンセル.
            App.mdm.Pop();
            App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.SUPPORTOR_COOLDOWN ) );
            return;
        }


        // With too little FP the dialog closes and the not-enough-FP dialog opens. Otherwise the
        // request goes out with the target's user id and cost, and this dialog stays open.
        if (fp_now < item_comp.m_cost)
        {
            App.mdm.Pop();
            App.fn.SetDlg_NotEnoughFP();
        }
        else
        {
            App.lp.ReqSelectRevenge(item_comp.m_user_id, item_comp.m_cost);
        }
    }
	
}
