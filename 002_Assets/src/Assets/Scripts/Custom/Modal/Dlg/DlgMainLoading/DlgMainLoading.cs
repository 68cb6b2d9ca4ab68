/*
 * Loading dialog that starts its slider at 0 with a fixed notice; UpdateProgress moves the bar,
 * where 1 is full.
 */
using UnityEngine;
public class DlgMainLoading : DlgComp
{
	private UILabel lbl_content;
	private UISlider pb_patch;

	public DlgMainLoading()
	{
	}

	void Awake()
	{
		lbl_content  = this.FGetComp<UILabel>(new string[]{"grp_confirm/lbl_content"});
		pb_patch = this.FGetComp<UISlider>(new string[]{"pb_patch"});

		pb_patch.sliderValue = 0.0f;

		lbl_content.SetText("根據機型不同，檔案解壓縮時間會有些許差異。");
	}

	public void UpdateProgress(float p)
	{
		pb_patch.sliderValue = p;
	}
}
