/*
 * Shows the guild bonus panel. Four tab buttons each pick a bonus type, and the scroll list is
 * rebuilt with the bonuses of that type. Awake wires the buttons, tab groups and list, and Start
 * then opens the CREW tab. The list's selected row drives every action: a click opens a first-time
 * or upgrade dialog, and the buff buttons confirm and then send an on or off request for that
 * row's bonus id. The state field keeps the open tab, so RefreshItm and RGuildBonusUpgrade can
 * rebuild the same list after an outside change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ScGuildBonus : MonoBehaviour
{
	private const int MULTI_SELECT_CNT = 30;

	private EUIImageButton btn_back;
	private EUIImageButton btn_buff_on;
	private EUIImageButton btn_buff_off;



  private EUIImageButton btn_crew_bonus;
  private EUIImageButton btn_devil_bonus;
  private EUIImageButton btn_moon_bonus;
  private EUIImageButton btn_skypia_bonus;

	private EUIImageButton[] tab_btns;
	private NScrollList scroll;
	private UITabControl2 tab_control = new UITabControl2();

	/// <summary>
	/// The open tab. It is written only by StartTab and is read when the list is rebuilt or when a
	/// symbol is derived for a dialog.
	/// </summary>
	public BONUS_STATE state = BONUS_STATE.NONE;

	/// <summary>
	/// Values other than NONE run from 0 to 3 and serve two purposes: indexes into tab_btns and the
	/// type column compared against the CREW_BONUS table.
	/// </summary>
	public enum BONUS_STATE
	{
		NONE = -1,

		CREW, 
		MOON, 
		SKYPIA, 
		DEVIL
	}



	private void Awake()
	{
		InitComponent();
		InitScrollList();
	}

  private void Start()
  {
    StartTab(BONUS_STATE.CREW);
  }

  private void InitComponent()
  {
	  string path = "pnl_bottom/grp_button";
    Extensions.AddEvent(btn_back, this, path + "/btn_back", "OnBtnBack");
	Extensions.AddEvent(btn_buff_on, this, path + "/btn_activate_buff", "OnBtnBuffOn");
	Extensions.AddEvent(btn_buff_off, this, path + "/btn_stop_buff", "OnBtnBuffOff");


    btn_crew_bonus = Extensions.AddEvent(btn_crew_bonus, this, "pnl_mid/btn_crew_bonus", "OnBtnCrew");
	btn_devil_bonus = Extensions.AddEvent(btn_devil_bonus, this, "pnl_mid/btn_devil_bonus", "OnBtnDevil");
	btn_moon_bonus = Extensions.AddEvent(btn_moon_bonus, this, "pnl_mid/btn_moon_bonus", "OnBtnMoon");
	btn_skypia_bonus = Extensions.AddEvent(btn_skypia_bonus, this, "pnl_mid/btn_skypia_bonus", "OnBtnSkypia");

	// The order must follow the BONUS_STATE values, because BtnShowHide hides the button whose
	// array index equals the state; for example SKYPIA (2) hides btn_skypia_bonus.
	tab_btns = new[]{btn_crew_bonus, btn_moon_bonus, btn_skypia_bonus, btn_devil_bonus};

    GameObject grp_crew = Extensions.GetGobj(this, "pnl_mid/grp_crew_bonus_select");
    GameObject grp_devil = Extensions.GetGobj(this, "pnl_mid/grp_devil_bonus_select");
    GameObject grp_moon = Extensions.GetGobj(this, "pnl_mid/grp_moon_bonus_select");
    GameObject grp_skypia = Extensions.GetGobj(this, "pnl_mid/grp_skypia_bonus_select");

    tab_control.JoinTab(BONUS_STATE.CREW, grp_crew);
    tab_control.JoinTab(BONUS_STATE.DEVIL, grp_devil);
    tab_control.JoinTab(BONUS_STATE.MOON, grp_moon);
    tab_control.JoinTab(BONUS_STATE.SKYPIA, grp_skypia);
  }


  private void InitScrollList()
	{
		scroll = Extensions.FGetComp<NScrollList>(this, "pnl_mid/grp_grid");
		scroll.Init(App.prefab.LoadPrefab("ScrollList/itm_guild_bonus"), 1, false);

		scroll.AddConfirmEvt(this.gameObject, "OnItmClick");
		scroll.AddFocusEvt(this.gameObject, "OnFocusEvt");
	}

    private void OnItmClick()
    {
		ItmGuildBonus item = scroll.GetLatestSelectedItem<ItmGuildBonus>();
		int bonus_id = item.bonus_id;
		int bonus_level = item.bonus_level;

		// Level 5 acts as the cap: a row at 5 or higher only gets a notice and no dialog opens.
		if (bonus_level >= 5)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_MORE_UPGRADE), -40f);
			return;
		}

	  // 색을 표현하기 위해 인덱스 -1
	  Def.GUILD_SIMBOL symbol = (Def.GUILD_SIMBOL) ((int)state - 1);

	  // The dialog data carries the row's id and level plus the symbol derived above; for example
	  // MOON (1) becomes symbol value 0 and CREW (0) becomes -1.
	  Dictionary<string, object> data = new Dictionary<string, object>
	  {
		  {"bonus_id", bonus_id}, {"bonus_level", bonus_level}, {"kind", symbol}
	  };

	  // 레벨이 0이면 최초 1회 강화. 그 외는 그냥 강화
	  if (bonus_level == 0) App.mdm.Push("dlg_guild_bonus_first", data, -40f);
	  else App.mdm.Push("dlg_guild_bonus_upgrade", data, -40f);
    }

  private void OnBtnBack()
  {
    App.lp.ReqCrewExplore();
  }

	private void OnBtnBuffOn()
	{
		ItmGuildBonus item = scroll.GetLatestSelectedItem<ItmGuildBonus>();
		// Buffs can be toggled only for attained bonuses, so rows at level 0 stop at a notice.
		if (item.bonus_level == 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NOT_ATTAINED_BONUS), -40f);
			return;
		}

		// BuffOn runs only if the player accepts the dialog.
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_BUFF_ON), BuffOn , null,-40f);
	}

	private void OnBtnBuffOff()
	{
		ItmGuildBonus item = scroll.GetLatestSelectedItem<ItmGuildBonus>();
		if (item.bonus_level == 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NOT_ATTAINED_BONUS), -40f);
			return;
		}

		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_BUFF_OFF), BuffOff, null, -40f);
	}

	private void BuffOn()
	{
		ActiveBuff(true);
		// Pop closes the confirmation dialog opened by OnBtnBuffOn once the request has been
		// issued.
		App.mdm.Pop();
	}

	private void BuffOff()
	{
		ActiveBuff(false);
		App.mdm.Pop();
	}

	private void ActiveBuff(bool bActive)
	{
		// The selection is read again at confirm time, so the id sent belongs to whatever row is
		// selected when the dialog is accepted.
		ItmGuildBonus item = scroll.GetLatestSelectedItem<ItmGuildBonus>();
		int reqBonusId = item.bonus_id;
		List<object> li = new List<object>();
		li.Add(reqBonusId);

		// The request takes a list of ids; here it always holds exactly one, and bActive carries
		// on or off.
		App.lp.ReqdisuseCrewBonus(li, bActive);
	}


    private void OnBtnCrew()
  {
	  StartTab(BONUS_STATE.CREW);
  }


  private void OnBtnDevil()
  {
		StartTab(BONUS_STATE.DEVIL);
  }
  private void OnBtnMoon()
  {
		StartTab(BONUS_STATE.MOON);
  }

  private void OnBtnSkypia()
  {
		StartTab(BONUS_STATE.SKYPIA);
  }

  private void StartTab(BONUS_STATE stat)
	{
		// state is set before the list is rebuilt, so later RefreshItm calls and the symbol in
		// OnItmClick match the shown tab.
		state = stat;
		BtnShowHide(stat);
		tab_control.SetTab(stat);
		AddScrollItm(stat);
  }

	public void RefreshItm()
    {
        AddScrollItm(state);
    }
    /// <summary>
    /// Rebuilds the list in two passes: first the bonuses the guild owns, sorted by ascending id
    /// with their stored levels, then every remaining table bonus of the same type at level 0. For
    /// example, owned {7:2, 3:1} and table ids 3, 5, 7 of that type give rows 3 (level 1), 7 (level
    /// 2), 5 (level 0).
    /// </summary>
    public void AddScrollItm(BONUS_STATE stat)
  {
	var result = App.fn.GetSortTable(DATA_DB.DT.CREW_BONUS);
	Dictionary<int, int> bonusDic = App.gm.GetGuildBonus(false);
	// Clearing first stops repeated rebuilds from stacking duplicate rows.
	scroll.Clear();

	List<List<int>> sorted = new List<List<int>>();
	foreach (var kv in bonusDic)
	{
		List<int> li = new List<int>();
		int id = kv.Key;
		int level = kv.Value;
		li.Add(id);
		li.Add(level);
		sorted.Add(li);
	}

	sorted.Sort((List<int> x, List<int> y) => { return x[0] - y[0]; });

	foreach (var value in sorted)
	{
		int bonus_id = value[0];
		int type = App.db.Get<int>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.type, bonus_id);

		if ((int) stat != type) continue;

		int bonus_level = value[1];
		ItmGuildBonus itm = scroll.Add().FGetComp<ItmGuildBonus>();
		DebugEmptyLogger.Log("bonus_id : " + bonus_id);
		bool bDisUse = App.gm.IsDisuseBonus(bonus_id);
		itm.InvalidateGuildBonusInfo(bonus_id, bonus_level, bDisUse);
	}


	foreach (Pair<int, List<object>> pair in result)
	{
	  int bonus_id = pair.k;
	  int type = App.db.Get<int>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.type, bonus_id);

	  if ((int) stat != type) continue;

		// Owned ids were already added in the first pass, so skipping them keeps one row per
		// bonus.
		if (bonusDic.ContainsKey(bonus_id)) continue;

		ItmGuildBonus itm = scroll.Add().FGetComp<ItmGuildBonus>();

		bool bDisUse = App.gm.IsDisuseBonus(bonus_id);
		itm.InvalidateGuildBonusInfo(bonus_id, 0, bDisUse);
	}
    

	// Returns the list to its start after each rebuild.
	scroll.MoveFront();
  }

  private void BtnShowHide(BONUS_STATE stat)
  {
    int index = (int)stat;

    for (int i = 0; i < tab_btns.Length; i++)
    {
      // Every button is shown except the open tab's; with NONE (-1) no index matches, so all four
      // show.
      App.hom.SetVisible(tab_btns[i].gameObject, !(i == index));
    }
  }


  /// <summary>
  /// Shows the upgraded bonus's name and then rebuilds the open tab. name_locale holds one entry
  /// per level and is read at bonus_level - 1, so level 1 uses the first entry and bonus_level must
  /// be at least 1.
  /// </summary>
  public void RGuildBonusUpgrade(int bonus_id, int bonus_level)
  {
	List<int> name_locale = App.db.Get<List<object>>(DATA_DB.DT.CREW_BONUS, DATA_DB.CREW_BONUS.name_locale, bonus_id).ConvertAll(o => (int) o);
	int res = name_locale[bonus_level - 1];
	string locale = App.db.GetLocale(LOCALE_DB.LT.CREW_BONUS_NAME_LOCALE, res);
	App.mdm.Confirm(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_BONUS_UPGRADE), locale), -40f);
	
    AddScrollItm(state);
  }
}
