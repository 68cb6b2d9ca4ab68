/*
 * Tracks a battle card's attack, defense and HP values, and mirrors HP onto one slider and an
 * optional percentage label. Awake picks a default HP slider from the child objects that exist.
 * SetEnemyCard can then switch to the normal or rare slider and destroy the other one. A click
 * opens the card detail dialog, passing a level that depends on whether the card is in the
 * player's own card list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class GoBattleCard : MonoBehaviour
{
	private BattleCard bc;

    public GameObject m_death;

    private UISlider pgb_hp_normal;
    private UISlider pgb_hp_rare;
    private UISlider pgb_hp;
	private UILabel lbl_boss_hp;

    /// <summary>
    /// When true, OnClick returns at once, so no detail dialog opens.
    /// </summary>
    private bool lock_detail = false;

	private float max_ap = 0f;
	private float max_dp = 0f;
	private float max_hp = 0f;

	private float cur_ap = 0f;
	private float cur_dp = 0f;
	private float cur_hp = 0f;

	public Card card;

	public float MaxAP
	{
		get { return max_ap; }
		set { max_ap = value; }
	}

	public float MaxDP
	{
		get { return max_dp; }
		set { max_dp = value; }
	}

	public float MaxHP
	{
		get { return max_hp; }
		set { max_hp = value; }
	}

	public float CurAP
	{
		get { return cur_ap; }
		set { cur_ap = value; }
	}

	public float CurDP
	{
		get { return cur_dp; }
		set { cur_dp = value; }
	}

	public float CurHP
	{
		get { return cur_hp; }
		// The label shows a rounded percentage and the slider gets the raw ratio: for example, 37
		// of 80 is 0.4625, so the label reads "46%".
		set
		{
			cur_hp = value;

			if (lbl_boss_hp != null)
			{
				lbl_boss_hp.SetText((Mathf.RoundToInt((cur_hp / max_hp) * 100f) + "%"));
			}

			pgb_hp.sliderValue = cur_hp / max_hp;
		}
	}

	public void DeltaAP(float delta_ap)
	{
		CurAP += delta_ap;
	}

	public void DeltaDP(float delta_dp)
	{
		CurDP += delta_dp;
	}

	/// <summary>
	/// Adds the delta and then caps the result at MaxHP, so the setter runs twice. For example, 90
	/// + 25 = 115 with a max of 100 settles at 100.
	/// </summary>
	public void DeltaHP(float delta_hp)
	{
		CurHP += delta_hp;
		CurHP = Math.Min(CurHP, MaxHP);
	}
	
	private void Awake()
	{
		InitComponent();
	}

	/// <summary>
	/// If "pgb_hp" exists, it becomes the default slider and "pgb_hp_rare" is fetched only when
	/// present. Otherwise the rare slider is the only one. The HP setter checks lbl_boss_hp for
	/// null.
	/// </summary>
	private void InitComponent()
	{
		if (transform.FindChild("pgb_hp"))
		{
			pgb_hp_normal = this.FGetComp<UISlider>("pgb_hp");
			pgb_hp = pgb_hp_normal;

			if (transform.FindChild("pgb_hp_rare"))
			{
				pgb_hp_rare = this.FGetComp<UISlider>("pgb_hp_rare");
			}
		}
		else
		{
			pgb_hp_rare = this.FGetComp<UISlider>("pgb_hp_rare");
			pgb_hp = pgb_hp_rare;
		}

		lbl_boss_hp = this.GetComp<UILabel>("lbl_boss_hp");
	}

	/// <summary>
	/// Keeps the slider that matches the battle type and destroys the other slider's GameObject.
	/// </summary>
	public void SetEnemyCard(bool is_rare_battle)
	{
		pgb_hp = is_rare_battle ? pgb_hp_rare : pgb_hp_normal;

		var unuse_pgb = is_rare_battle ? pgb_hp_normal : pgb_hp_rare;
		Destroy(unuse_pgb.gameObject);
	}

    public void SetLockDetail(bool lock_detail)
    {
        this.lock_detail = lock_detail;
    }

	private void OnClick()
	{
        if(lock_detail){ return; }

		if (card == null)
		{
			return;
		}

		var ctx = App.sm.PeekCTX();

		if (!ctx.ContainsKey("battle_mode"))
		{
			return;
		}

		// 指定cardが自分のカードならuser_info, それ以外はscBattleNormal
		int absorb_level = 0;

		// Ownership is decided by carduid. An enemy card's level comes from ScBattleNormal when
		// that component is found, and stays 0 otherwise.
		var is_enemy_card = !(App.my.cardlist.Any(c => c.carduid == card.carduid));
		if (is_enemy_card)
		{
			var sc_battle_normal = App.sm.PeekComp<ScBattleNormal>();
			if (sc_battle_normal != null)
			{
				absorb_level = sc_battle_normal.GetUserLevel();
			}
		}
		else
		{
			absorb_level = App.my.user_info.Get_lvl();
		}

		var m_ctx = new Dictionary<string, object> { { "card", this.card }, { "absorb_level", absorb_level } };

		// Only battle_mode 1 passes the extra skill icon path list to the dialog.
		if ((int)ctx["battle_mode"] == 1)
		{
			App.mdm.Push("dlg_card_detail", m_ctx, -40f, new List<string>{ "Dalvera/skill/skill_icon" });
		}
		else
		{
			App.mdm.Push("dlg_card_detail", m_ctx, -40f, null);
		}
	}
}
