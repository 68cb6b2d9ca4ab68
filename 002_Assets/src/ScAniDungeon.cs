/*
 * Plays the dungeon intro: Start stops the music and fills in the background, title and area name
 * for the current dungeon. It then starts a coroutine timed by the title animation clip, which
 * plays the name sound and afterwards switches to the dungeon scene.
 */
using System.Collections;
using UnityEngine;

public class ScAniDungeon : MonoBehaviour
{
	private UISprite dspr_bg;

	private UILabel lbl_title;

	private UILabel lbl_name;

	private void Start()
	{
		App.sound.StopBgm();
		int dungeon_id = App.my.dungeon.dungeon_id;
		int num = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.area_id, dungeon_id);
		Animation component = base.transform.FindChild("ani_title_left").GetComponent<Animation>();
        AnimationClip clip = component.GetClip("ani_dungeon_title_5");
		StartCoroutine(CoWaitAnimation(clip.length));
		dspr_bg = this.FGetComp<UISprite>("ani_bg/dspr_bg_dungeon_ori");
		AppTools.ChangeDungeonBG(dspr_bg, dungeon_id);
		lbl_title = this.FGetComp<UILabel>("ani_title_left/lbl_dungeon_title_name");
		lbl_name = this.FGetComp<UILabel>("ani_title_right/lbl_dungeon_name");
		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.dungeon_name, dungeon_id)));
		lbl_name.SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, num));
	}

	private IEnumerator CoWaitAnimation(float seconds)
	{
		float title_sec = 2.3f;
		// The sound fires 2.3 s before the clip ends and the switch happens at its end; a 5 s clip
		// gives 2.7 s, then 5 s.
		yield return new WaitForSeconds(seconds - title_sec);
		App.sound.Play(Def.SOUND.se_dungeon_name);
		yield return new WaitForSeconds(title_sec);
		App.sm.ReplaceCom<ScDungeon>("pnl_dungeon");
	}
}
