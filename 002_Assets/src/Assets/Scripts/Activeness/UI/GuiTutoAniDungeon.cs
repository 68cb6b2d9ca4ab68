/*
 * Plays the tutorial dungeon title animation for dungeon 1 and then hands control to the
 * exploration tutorial. Dungeon1 and Dungeon2 set the background and the name labels, then start a
 * coroutine timed by the title clip's length. The coroutine plays the name sound, destroys this
 * object and calls the first or second tutorial start on GoRequestFuncMgr.
 */
using System.Collections;
using UnityEngine;
using AniCallBack = SpriteAniController.AniCallBack;
using Callback	= SpriteAniActionListener.Callback;
using Type = SpriteAniActionListener.Type;

public class GuiTutoAniDungeon : MonoBehaviour {
	#region MEMBER VARIABLES
	UISprite dspr_bg;

	UILabel lbl_title;
	UILabel lbl_name;
	#endregion

	#region PUBLIC METHOD
	public void Dungeon1() {
		App.sound.StopBgm();

		int pID = 1;
		// The area id comes from dungeon 1's data row and selects the area name shown on the right
		// label.
		int AreaID = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.area_id, pID);

		//애니메이션
		Animation ani = this.transform.FindChild("ani_title_left").GetComponent<Animation>();
		AnimationClip currClip = ani.GetClip("ani_dungeon_title_5");

		// Only the clip's length is used here, and it sets all of the coroutine's timing.
		StartCoroutine(CoWaitAnimation(currClip.length));

		dspr_bg = this.FGetComp<UISprite>("ani_bg/dspr_bg_dungeon_ori");
		AppTools.ChangeDungeonBG(dspr_bg, pID);


		lbl_title = this.FGetComp<UILabel>("ani_title_left/lbl_dungeon_title_name");
		lbl_name = this.FGetComp<UILabel>("ani_title_right/lbl_dungeon_name");

		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, pID));
		lbl_name.SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, AreaID));
	}
	/// <summary>
	/// Plays the sound 2.3 s before the clip ends and finishes when it ends: a 4.0 s clip gives the
	/// sound at 1.7 s and teardown at 4.0 s.
	/// </summary>
	private IEnumerator CoWaitAnimation(float seconds) {
		float title_sec = 2.3f;

		yield return new WaitForSeconds(seconds - title_sec);

		App.sound.Play(Def.SOUND.se_dungeon_name);

		yield return new WaitForSeconds(title_sec);

		// Destroy takes effect at the end of the frame, so the call below still runs.
		Destroy(gameObject);

		App.sm.PeekComp<GoRequestFuncMgr>().TutoExploreStart();
	}

	public void Dungeon2() {
		App.sound.StopBgm();
		
		int pID = 1;
		int AreaID = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.area_id, pID);

		//애니메이션
		Animation ani = this.transform.FindChild("ani_title_left").GetComponent<Animation>();
		AnimationClip currClip = ani.GetClip("ani_dungeon_title_5");
		
		StartCoroutine(CoWaitAnimation2(currClip.length));

		dspr_bg = this.FGetComp<UISprite>("ani_bg/dspr_bg_dungeon_ori");
		AppTools.ChangeDungeonBG(dspr_bg, pID);
		
		
		lbl_title = this.FGetComp<UILabel>("ani_title_left/lbl_dungeon_title_name");
		lbl_name = this.FGetComp<UILabel>("ani_title_right/lbl_dungeon_name");
		
		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, pID));
		lbl_name.SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, AreaID));
	}
	/// <summary>
	/// Same timing as CoWaitAnimation, but it continues with TutoExploreStart2.
	/// </summary>
	private IEnumerator CoWaitAnimation2(float seconds) {
		float title_sec = 2.3f;
		
		yield return new WaitForSeconds(seconds - title_sec);
		
		App.sound.Play(Def.SOUND.se_dungeon_name);
		
		yield return new WaitForSeconds(title_sec);
		
		Destroy(gameObject);
		
		App.sm.PeekComp<GoRequestFuncMgr>().TutoExploreStart2();
	}
	#endregion
}
