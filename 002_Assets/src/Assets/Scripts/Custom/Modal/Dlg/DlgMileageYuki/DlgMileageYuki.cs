/*
 * Mileage reward dialog: a bar shows mileage_temp as a share of 500. The list has one row per
 * MILEAGE_REWARD table entry, in the order GetSortTable returns. The close button pops the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
public class DlgMileageYuki : MonoBehaviour
{
	private const float mileage_max = 500f;

	NScrollList 		scroll_list;

	UISlider pgb_mileage;

	UILabel lbl_text1;

	EUIImageButton btn_close;

	public DlgMileageYuki()
	{
	}

	#region MonoBehaviour

	void Awake()
	{
		InitComponent();
		InitScrollList();
	}

	void Start()
	{
		AddItemList();
	}
	#endregion

	#region Init

	private void InitComponent()
	{
		pgb_mileage = this.FGetComp<UISlider>(new string[]{"pgb_mileage"});
		// The fraction of the 500 cap, e.g. 250 mileage gives 0.5; mileage_temp is set from
		// Get_mileage before the gacha screen opens.
		pgb_mileage.sliderValue = App.my.asset_info.mileage_temp/mileage_max;

		lbl_text1 = this.FGetComp<UILabel>(new string[]{"grp_yuki/lbl_text1"});
		lbl_text1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHAT_PREMIUM_GACHA));

		btn_close.AddEvent(this, "grp_yuki/btn_close", "OnBtnBack");
	}

	private void InitScrollList()
	{
		scroll_list = this.FGetComp<NScrollList>(new string[]{"grp_scroll_list"});
		// The list must be set up in Awake so Start can add rows.
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_mileage_reward"), 1, false);
	}

	private void AddItemList()
	{
		List<Pair<int, List<object>>> list = App.fn.GetSortTable(DATA_DB.DT.MILEAGE_REWARD);

		foreach (Pair<int, List<object>> p in list) {
			// Only each pair's value list reaches the row; the key is not used.
			List<object> data = p.v;
			NScrollItem meils = scroll_list.Add();		
			ItmMileageReward itm = meils.FGetComp<ItmMileageReward>();
			itm.UpdateItm(data);
		}
	}


	#endregion

	#region Event

	private void OnBtnBack()
	{
		App.mdm.Pop();
	}


	#endregion
}
