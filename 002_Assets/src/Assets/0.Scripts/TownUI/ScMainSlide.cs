using System.Collections.Generic;
using UnityEngine;

// Host of the lobby's three slide pages (pnl_main_management | pnl_main_explore | pnl_main_community).
public class ScMainSlide : MonoBehaviour
{
	public GuiMainManagement pnl_main_management;
	public GuiMainExplore pnl_main_explore;
	public GuiMainCommunity pnl_main_community;

	private FENVIVIAPanelControlSlide control_slide;

	void Awake()
	{
		control_slide = this.FGetComp<FENVIVIAPanelControlSlide>("grid");
		control_slide.receive_object = gameObject;
		control_slide.receive_func = "OnSlide";

		pnl_main_management = this.FGetComp<GuiMainManagement>("grid/pnl_main_management");
		pnl_main_explore = this.FGetComp<GuiMainExplore>("grid/pnl_main_explore");
		pnl_main_community = this.FGetComp<GuiMainCommunity>("grid/pnl_main_community");
	}

	public void SetSlide(string pnl_name)
	{
		control_slide.SetStartChildPanelName(pnl_name);
	}

	public void HideBtnNavi()
	{
		pnl_main_explore.HideBtnNavi();
	}

	// the level-gated tutorials offered on arrival (RmainExplore's confirm): merge Lv5, arena Lv10, skill swap Lv15
	private void TutorialMergeStart() { StartTutorial(10001); }
	private void TutorialArenaStart() { StartTutorial(10002); }
	private void TutorialSkillSwapStart() { StartTutorial(10003); }

	private void StartTutorial(int story_id)
	{
		App.sm.Replace("pnl_request", new Dictionary<string, object> { { "story_id", story_id } });
	}

	// the page now in front becomes the name of the lobby screen
	private void OnSlide(GameObject go)
	{
		App.sound.Play(Def.SOUND.se_slide);
		if (ScreenManager.IsMainPnl(go.name))
			App.sm.Replace(go.name);
	}
}
