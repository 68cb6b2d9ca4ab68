/*
 * Fills a level-up dialog with the gains for going from one level to another and closes it on
 * click, or by itself after one second when the dungeon runs in auto mode. Levelup reads labels
 * found in Awake, so it must be called after Awake.
 */
using UnityEngine;
using System.Collections;

public class GoAniLevelUp : MonoBehaviour {
	
	UILabel lbl_text_1;
	UILabel lbl_text_2;
	UILabel lbl_text_3;
	UILabel lbl_text_4;
	UILabel lbl_level_before;
	UILabel lbl_level_after;
	
	Animan dlg_level;
	
	void Awake() {
		lbl_text_1 = this.FGetComp<UILabel>("lbl_text_1");
		lbl_text_2 = this.FGetComp<UILabel>("lbl_text_2");
		lbl_text_3 = this.FGetComp<UILabel>("lbl_text_3");
		lbl_text_4 = this.FGetComp<UILabel>("lbl_text_4");
		lbl_level_before = this.FGetComp<UILabel>("lbl_level_before");
		lbl_level_after = this.FGetComp<UILabel>("lbl_level_after");
	}
	
	void Start () {
	
	}
	
	public void Levelup(int before, int after) {
        // Levels gained; each gain below is this count multiplied by a per-level rate.
        int v = after - before;
		
		int before_energy = App.my.energy_info.GetCurrEnerge();
        // Energy for the new level is 42 + (after - 1) * 2, capped at the maximum, e.g. level 10
        // gives 60. The label shows its difference from the current energy, so with 55 now it
        // reads "+5".
        int after_energy = (42 + (after - 1) * 2);
        if (after_energy > App.my.user_info.GetMaxEnerge())
            after_energy = App.my.user_info.GetMaxEnerge();
		
        int v2 = 0;//주마력
        int v3 = 0;//잡마력
        // The rates depend only on the new level: above 70 they are 1 and 0, otherwise 2 and the
        // card-per-level value, e.g. 9 to 10 shows "+2".
        if (after > 70)
        {
            //현재 레벨이 70레벨 초과인 경우
            v2 = 1;
            v3 = 0;
        }
        else
        {
            //현재 레벨이 70레벨 이하인 경우
            v2 = 2;
            v3 = App.my.user_info.Get_CARD_MAX_PER_LVL();
        }
		
        lbl_text_1.SetText("+" + (v*v2));
        lbl_text_2.SetText("+" + (v*v3));
        lbl_text_3.SetText("+" + ((after_energy - before_energy)));

        int card_count = 0;
        // The card rate is also chosen by the new level alone, so 49 to 52 shows +6 (3 levels
        // times 2).
        if (after > 50)
        {
            card_count = 2;
        }
        else
        {
            card_count = 6;
        }

        lbl_text_4.SetText("+" + v * card_count);

        lbl_level_before.SetText("Lv." + before);
        lbl_level_after.SetText("Lv." + after);

        if(App.my.dungeon != null && (int)App.my.dungeon.auto_progress != (int)Def.AUTOMODE.NONE)
        {
            StartCoroutine(AutoClick(1f));
        }
	}

    IEnumerator AutoClick(float time)
    {
        yield return new WaitForSeconds(time);
        OnClick();
    }
	
	void OnClick() {
        App.mdm.Pop();
	}
}
