/*
 * Shows a scroll-list dialog with one entry per value of the title-list sort enum and sorts the
 * title screen by the confirmed entry's option. Awake builds a hidden item template from a prefab.
 * Start fills the list. A confirmation stores the entry, closes the dialog and destroys the
 * template; Sort runs afterwards.
 */
using UnityEngine;

//称号ダイアログ管理用コンポーネント
public class DlgTitleWheelingList : DlgComp
{
    private NScrollList scroll_list = null;
    private ItmWheelingList itm=null; 
    private GameObject go = null;
    
    void Awake ()
    {
		//画面遷移ボタンのイベント
		this.FGetComp<UIButtonMessage>("btn_back").AddEvent(this.gameObject,"OnBack");
        //スクロールリスト
        scroll_list = this.FGetComp<NScrollList>("grp_list");
        scroll_list.start_p = new Vector2(0f, -90f);
        go = App.prefab.InstantiatePrefab("ScrollList/itm_wheeling_list");
        App.hom.Hide(go);
        go.FGetComp<ItmWheelingList>();
        scroll_list.Init(go, 1, false);
    }

    void Start()
    {
        //要素生成
        foreach (Def.OWN_TITLE_LIST_SORT_OPT val in System.Enum.GetValues(typeof(Def.OWN_TITLE_LIST_SORT_OPT)))
        {
            ItmWheelingList itm = scroll_list.Add().FGetComp<ItmWheelingList>();
            itm.Init(val);
        }
        scroll_list.AddConfirmEvt(gameObject, "OnConfirmed");
    }

    void OnConfirmed(ItmWheelingList itm)
    {
        this.itm = itm;
        // Sort reads this.itm when the dialog's out transition ends, so the field must be set
        // first, as on the line above.
        AddOutEndEvent(Sort);
        App.mdm.Pop();
        Destroy(go);
    }

    void Sort () 
    {
        ScTitleList sc_own_title = App.sm.PeekComp<ScTitleList>();
        sc_own_title.SortOwnTitleList(itm.title_opt);
    }

    public void Move(int amount)
    {
        scroll_list.Move(amount);
    }
    //ダイアログの抜け処理
	void OnBack()
	{
		App.mdm.Pop();
	}
}
