/*
 * Builds a screen where the player picks which title to equip. At start it reads every key of the
 * title table and marks each one as owned if its ID is in the player's title list. It keeps the
 * results in titleList, sorts them by the option saved in PlayerPrefs, and fills the scroll list
 * with a "no title" row followed by one row per title. Saving sends a set-title request with the
 * selected ID and keeps that ID in nSel_titleID. ConfirmSetTitle then writes nSel_titleID to the
 * user info, so it relies on OnbtnSave having stored the ID first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DATA_DB;

public class ScTitleList : MonoBehaviour
{
	/// <summary>
	/// Filled by UpdateTitleInfo; shows "[color]name", or an empty string when nothing is equipped.
	/// </summary>
	private UILabel lbl_title;					//	현재 장착 타이틀
	private UILabel lbl_title_sort;    
	private EUIImageButton btn_cancel;
	private EUIImageButton btn_save;
	private EUIImageButton btn_sort;

	private NScrollList grid;
	private NScrollItem selected_itm = null;

	private List<Title> titleList = new List<Title>();
	private int nSel_titleID;

    #region MONO_BEHAVIOUR

    // Use this for initialization
	void Start () {
		// Must run first, because UpdateTitleInfo writes to lbl_title and SortOwnTitleList writes
		// to lbl_title_sort.
		InitComponent();
		UpdateTitleInfo();
		InitScrollList();
		// Only fills titleList; the rows themselves are created later by AddTitleList inside
		// SortOwnTitleList.
		MakeTitleList();
		SortOwnTitleList((Def.OWN_TITLE_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("OWN_TITLE_LIST_SORT_OPT"));
    }

    // Update is called once per frame
	void Update () {
	}

    #endregion MONO_BEHAVIOUR
	
	#region PRIVATE METHOD
     void InitComponent()
    {
		btn_cancel.AddEvent (this, "pnl_bottom/grp_button/btn_back","OnbtnBack");
		btn_save.AddEvent (this, "pnl_bottom/grp_button/btn_save","OnbtnSave");
		btn_sort.AddEvent (this, "pnl_mid/btn_title_sort", "OnBtnCardSort");

		lbl_title = gameObject.GetComp<UILabel>("pnl_mid/lbl_title");
		lbl_title_sort = gameObject.GetComp<UILabel>("pnl_mid/btn_title_sort/lbl_title_sort");
	}

	private void UpdateMyInfo()
	{
		UpdateTitleInfo();
	}
	
	void UpdateTitleInfo()
	{
		string str_title;

		// A stored title of 0 means none is equipped. A lookup that gives 0 or less is also shown
		// as empty.
		if (App.my.user_info.Get_Title() != 0)		// 칭호 장착 한 경우
		{
			int nId = App.db.Get<int>(DT.TITLE_LIST, TITLE_LIST.id, App.my.user_info.Get_Title());
			String ntype = App.db.Get<string>(DT.TITLE_LIST, TITLE_LIST.color, nId.ToString());

			if(nId > 0)
			{
				str_title = "[" + ntype + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, nId.ToString());
			}
			else
			{
				str_title = string.Empty;
			}
		}
		else	// 미장착인 경우
		{
			str_title = string.Empty;
		}

		lbl_title.SetText (str_title);
	}

	private void InitScrollList()
	{
		grid = gameObject.FGetComp<NScrollList> ("pnl_mid");
		grid.Init(App.prefab.LoadPrefab("ScrollList/itm_title_list"), 1, false);
	}
	
	/// <summary>
	/// Linear scan of the owned IDs, so building the list costs table keys × owned titles
	/// comparisons.
	/// </summary>
	private bool IsHavingTitle(int nKey)
	{
		int nLen = App.my.title_list.Count;

		for(int i=0; i<nLen; i++)
		{
			if(nKey == App.my.title_list[i]) return true;
		}
		
		return false;
	}
	
	private void MakeTitleList()
	{
		List<string> listKeys = App.db.GetKeys(DT.TITLE_LIST);

		bool bHave = false;

		grid.Clear();

		//	들고 있는 고유 타이틀
		foreach(string keyId in listKeys)
		{
			//	Title Info
			int nKey = Convert.ToInt32(keyId);
			Title title = new Title();
			if(IsHavingTitle(nKey)) bHave = true;
			else bHave = false;

			int nTitleId = nKey;
			
			int nRarity = App.db.Get<int>(DT.TITLE_LIST, TITLE_LIST.rarity, nTitleId.ToString());

			// Every table entry is kept, owned or not; ownership only sets m_own for the row
			// display.
			title.Init(nTitleId, bHave, nRarity);
			
			titleList.Add(title);
		}
		
		grid.MoveFront();
	}
	
	private void AddTitleList()
	{
		ItmTitleList itm;

		//	리스트 초기화
		grid.Clear();


		//	미장착칭호 (임의의 타이틀은 non exist로)
		itm = grid.Add().GetComponent<ItmTitleList>();
		// Row for ID 0 stands for "no title". It is flagged owned so that OnbtnSave lets the
		// player choose it to unequip.
		itm.UpdateItem(0, true);

		//	들고 있는 고유 타이틀
		foreach(Title title in titleList)
		{
			itm = grid.Add().GetComponent<ItmTitleList>();
			itm.UpdateItem(title.m_id, title.m_own);
		}
		
		grid.MoveFront();
	}
	#endregion

	void OnbtnBack()
	{
		App.sm.Pop(null);
	}
		
	void OnbtnSave()
	{
		// Uses whichever row the list last reported as selected.
		ItmTitleList itm = grid.GetLatestSelectedItem ().FGetComp<ItmTitleList> ();

		//	Title 보유하고 있으면
		if(itm.IsHave())
		{
			nSel_titleID = itm.GetTitleID();

			//	미장착인 경우
			if(nSel_titleID == 0)
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHANGE_TITLE), RemoveTitle);
			}
			else if(nSel_titleID < 0)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_HAVE_TITLE));
			}
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TITLE_CHAGED));
				// nSel_titleID stays set after this request so that ConfirmSetTitle can store it.
				App.lp.ReqSetTitle(nSel_titleID);
			}
		}
		else
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_HAVE_TITLE));
		}
	}

	void RemoveTitle()
	{
		// Closes the confirm dialog before sending the unequip request with ID 0.
		App.mdm.Pop();
		App.lp.ReqSetTitle(0);
	}

	public void ConfirmSetTitle()
	{
		App.my.user_info.Set_Title(nSel_titleID);
		UpdateTitleInfo();
	}

	public void SortOwnTitleList(Def.OWN_TITLE_LIST_SORT_OPT opt )
	{
		// Writes and flushes the preference only when the option changed, so calling it from Start
		// with the saved value writes nothing.
		if ((int)opt != PreviewLabs.PlayerPrefs.GetInt("OWN_TITLE_LIST_SORT_OPT")) {
			PreviewLabs.PlayerPrefs.SetInt("OWN_TITLE_LIST_SORT_OPT", (int)opt);
			PreviewLabs.PlayerPrefs.Flush();
		}

		titleList = SortTitleList(opt);
		
		string locale = App.fn.GetSortTitleOptLocale(opt);
		// The sort label keeps its old text when no locale string exists for the option.
		if(locale != null)
			lbl_title_sort.SetText(locale);

		AddTitleList();
	}

	List<Title> SortTitleList(Def.OWN_TITLE_LIST_SORT_OPT opt )
	{
		// Sorts a copy; titleList is replaced only when the caller assigns the returned list.
		List<Title> newList = new List<Title>(titleList);

		switch(opt)
		{
			case Def.OWN_TITLE_LIST_SORT_OPT.ID_ASCENDING:
				newList.Sort((x, y) => App.fm.CmpTitleOwnSort(x, y));
                break;
			case Def.OWN_TITLE_LIST_SORT_OPT.POSSESSION:
			case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
			case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
			case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
			case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
				// Arguments are passed as (y, x), which reverses whatever order CmpTitleRankSort
				// gives. Any option not listed returns the copy in its current order.
				newList.Sort((x, y) => App.fm.CmpTitleRankSort(y, x, opt));
                break;
			default:
				break;
		}
			
		return newList;
	}

	void OnBtnCardSort()
	{
		DlgTitleWheelingList dlg = App.mdm.PushComp<DlgTitleWheelingList>(
			"dlg_wheeling_list", null);
		// Once the dialog's end event fires, the wheel is scrolled to the currently saved sort
		// option.
		App.mdm.Peek().AddInEndEvent(()=> { dlg.Move(PreviewLabs.PlayerPrefs.GetInt("OWN_TITLE_LIST_SORT_OPT"));});
	}
}
