/*
 * Fills up to LBL_MAX_CNT party bonus rows from database entries and hides the rows it doesn't
 * use. It also sets the bonus count and a title for the player's or the enemy's side. It then
 * plays the in or out animation at 0.6 speed. When the animation ends, OnEnd runs the callback
 * last registered through AddEvent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoAniPartyBonus : MonoBehaviour
{
	/// <summary>
	/// Rows are looked up as grp_bonus_1 through grp_bonus_14, so any ids past the fourteenth get
	/// no row.
	/// </summary>
	private const int LBL_MAX_CNT = 14;

	private UILabel[] lbl_bonus = new UILabel[LBL_MAX_CNT];
	private GameObject[] grp_bonus = new GameObject[LBL_MAX_CNT];

	private UILabel lbl_count;
	private UILabel lbl_party_bonus;

	public delegate void VoidFn();
	private VoidFn callback_fn;
	
	private void Awake()
	{
		lbl_party_bonus = this.FGetComp<UILabel>("lbl_party_bonus");
		for (var i = 0; i < LBL_MAX_CNT; i++)
		{
			var path = "grp_bonus_list/grp_bonus_" + (i + 1);

			grp_bonus[i] = this.GetGobj(path);
			lbl_bonus[i] = this.FGetComp<UILabel>(path + "/lbl_bonus");
		}

		lbl_count = this.FGetComp<UILabel>("grp_bonus_list/lbl_party_bonus_num");
	}

	public void Play(List<string> bonus_ids, bool is_in, bool is_enemy, string guild_name)
	{
		for (var i = 0; i < LBL_MAX_CNT; i++)
		{
			if (i < bonus_ids.Count)
			{
				var bonus_id = bonus_ids[i];
				var party_bonus_desc = App.db.Get<int>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_id);
				var cond_type = App.db.Get<string>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.cond_type, bonus_id);

				// A row keeps its text only when the description id is nonzero and cond_type is
				// non-null and not "guild". Every other row is hidden.
				if (party_bonus_desc != 0 && (cond_type != null && !cond_type.Equals("guild")))
				{
					string name;
					// When the description id equals this parsed literal, the caller's guild_name
					// is shown instead of a locale lookup.
					if (party_bonus_desc == System.Convert.ToInt32("40000"))
					{
						name = guild_name;
					}
					else
					{
						name = App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, party_bonus_desc);
					}	
					
					lbl_bonus[i].SetText(name);
				}
				else
				{
					grp_bonus[i].SetActiveR(false);
				}		
			}
			else
			{
				grp_bonus[i].SetActiveR(false);
			}
		}

		//PartyBonus数を表示
		if(bonus_ids.Count != 0)
		{
			// The count covers every id, including hidden rows and ids past fourteen. For example,
			// 16 ids show "16".
			lbl_count.SetText(bonus_ids.Count);
		}
		

		//自分と敵で表示を変える
		string label_str;
		
		if (is_enemy)
		{
			label_str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENEMY_PARTY_BONUS);
		}
		else
		{
			label_str = App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_PARTY_BONUS);
		}
		
		lbl_party_bonus.SetText(label_str);

		var animan = this.FGetComp<Animan>();
		animan.PlayAnimation(is_in ? "party_bonus_in" : "party_bonus_out", false, false);
		animan.SetSpeed(0.6f);
		// OnEnd is added as the animation callback each time Play runs.
		animan.AddCallBack(OnEnd);
	}

	public void AddEvent(VoidFn callback_fn)
	{
		this.callback_fn = callback_fn;
	}

	/// <summary>
	/// Does nothing when no callback has been registered.
	/// </summary>
	private void OnEnd()
	{
		if (callback_fn != null)
		{
			callback_fn();
		}
	}
}
