/*
 * Shows grade icons from the rate list for a fixed time, then closes itself. Awake finds the four
 * sprites and hides them, and Start shows one per rate entry after the first. Update counts
 * max_show_time down each frame and pops the top dialog once it reaches zero.
 */
using System.Collections.Generic;

using UnityEngine;

using Res = ResourceLoader;

public class DlgGrade : DlgComp {

	private void Awake() {
		InitComponent();
	}

	private void Start() {
		invalidateIcons();
	}

	private void Update() {
		max_show_time -= Time.deltaTime;

		if(ShowTimeCheck()) {
			App.mdm.Pop();
		}
	}

	//---------------
	// PRIVATE METHOD
	//---------------
	private void InitComponent() {
		for(int i = 0; i < SPRITE_COUNT; i++) {
			dspr_grade[i] = this.FGetComp<UISprite>("grp_grade/dspr_grade_" + (i + 2));
			dspr_grade[i].SetActiveR(false);
		}
	}

	private void invalidateIcons() {
		List<object> rateList = Def.DMKR_RATE;

		// Entry 0 is skipped, so a list of three entries lights sprites 0 and 1 with entries 1 and
		// 2.
		for(int count = rateList.Count - 1, i = 0; i < count; i++) {

			if(i >= SPRITE_COUNT) {
				break;
			}
			string temp = "grade_";
			dspr_grade[i].spriteName = temp + rateList.Get<string>(i + 1);
			dspr_grade[i].SetActiveR(true);
		}

	}

	private bool ShowTimeCheck() {
		if(max_show_time <= 0f) {
			return true;
		}

		return false;
	}

	private UISprite[] dspr_grade	= new UISprite[SPRITE_COUNT];
	private const int SPRITE_COUNT = 4;

	private float max_show_time = MAX_SHOW_TIME;
	private const float MAX_SHOW_TIME = 3.0f;
}
