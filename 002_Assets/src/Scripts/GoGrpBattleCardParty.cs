/*
 * Shows one party card in the battle UI. UpdateCard binds a BattleCard and refreshes its image,
 * death cover and HP bar, then shows the slot. A click leads to a potion request, a revive dialog
 * or the card detail, depending on potion mode, death and dungeon type. ApplyPotion and
 * ApplyDamage redraw the bar with an effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoGrpBattleCardParty : MonoBehaviour
{
	private UISprite dspr_card_battle;
	private UISlider pgb_hp;
	private UISprite spr_death_cover;
	private UISprite spr_death_cover_no_potion;
	
	private BattleCard bc;
	public bool m_enable_click = false;
	private bool is_select_potion = false;
	
	void Awake ()
	{
		InitComponent();
		
		// The slot stays hidden until the first UpdateCard call.
		gameObject.SetActive(false);
	}
	
	void InitComponent()
	{
		dspr_card_battle = transform.FindChild("dspr_card_battle").GetComponent<UISprite>();
		spr_death_cover = transform.FindChild("spr_death_cover").GetComponent<UISprite>();
		spr_death_cover.enabled = false;
		
		// Dungeon Root
		var no_pot = transform.FindChild("spr_death_cover_no_potion");
		// This cover may be absent; _UpdateDeathMark uses it for DARK_ROOT dungeons only.
		if (no_pot) {
			spr_death_cover_no_potion = no_pot.GetComponent<UISprite>();
			spr_death_cover_no_potion.enabled = false;
		}
		
		pgb_hp = transform.FindChild("pgb_hp").GetComponent<UISlider>();
	}

	public void UpdateCard (BattleCard bc)
	{
		this.bc = bc;
		
		_UpdateCardImage (bc.id);
		_UpdateDeathMark (bc.isDeath);
		// By the parameter names, bc.HP is the current value and bc.hp the maximum.
		_UpdateHPbar (bc.HP, bc.hp);
		
		gameObject.SetActive (true);
	}
	
	public BattleCard GetBC ()
	{
		return bc;
	}
	
	private void _UpdateCardImage(int card_id)
	{
		AppTools.ChangeCardSpriteAtlas (dspr_card_battle, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
	}
	
	private void _UpdateDeathMark(bool is_death)
	{
		if (App.my.dungeon.dun_type == DUNGEON.DUN_TYPE.DARK_ROOT) {
			spr_death_cover_no_potion.enabled = is_death;
		} else {
			spr_death_cover.enabled = is_death;
		}
	}
	
	private void _UpdateHPbar(float curr_hp, long max_hp)
	{
		// Dividing the float by the long gives a fractional fill; for example, 150 of 200 gives
		// 0.75.
		pgb_hp.sliderValue = curr_hp / max_hp;
	}

	void OnClick()
	{
		// A click is dropped unless clicks are enabled and the dungeon is stepable.
		if (!m_enable_click)
		{
			return;
		}
		
		if(!App.my.dungeon.is_stepable)
		{
			return;
		}
		
		// In potion mode a click never opens a dialog: it requests the potion, or shows a notice
		// when HP is already full.
		if(is_select_potion)
		{
			if(!Check_Hp_Full())
			{
				SendUseItemMsg();
				return;
			}
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FULL), -40f);
				return;
			}
		}
		
		// Dead cards in DARK_ROOT open the detail view, not the revive dialog.
		if(bc.isDeath && App.my.dungeon.dun_type != DUNGEON.DUN_TYPE.DARK_ROOT)
		{
			PopRevivePotionDlg();
		}
		else
		{
			ShowCardDetail();
		}
	}
	
	void PopRevivePotionDlg()
	{	
		if(!App.my.dungeon.is_stepable)
		{
			return;
		}
		
		// Passes the revive item id, how many the player owns, and which card to revive.
		var ctx = new Dictionary<string, object>
		{
			{"type", Def.ITEM_ID._REVIVE_POTION},
			
			{"potion", App.my.item_info.Get_item_count(Def.ITEM_ID._REVIVE_POTION) },
			{"uid", bc.carduid}
		};
		
		App.mdm.PushComp<DlgPotion>("dlg_select_yuki", ctx );
	}
	
	void SendUseItemMsg()
	{
		// Requests one "hpo" item for this card's uid.
		App.lp.ReqUseItem("hpo", 1, bc.carduid);
	}
	
	void ShowCardDetail ()
	{	
		var ctx = new Dictionary<string, object>
		{
			{"card", bc},
			{"absorb_level", App.my.user_info.Get_lvl()}
		};
		
		App.mdm.Push("dlg_card_detail", ctx );
	}
	
	public void ApplyPotion (bool without_death = false)
	{
		BattleCard bc = this.bc;
		
		// With without_death set, a dead card gets no effect and no bar update.
		if (without_death && bc.isDeath)
		{
			return;
		}

		PlayHealingEffect();
		_UpdateHPbar (bc.HP, bc.hp);
	}
	
	public void ApplyDamage()
	{
		BattleCard bc = this.bc;
		
		if (bc.isDeath)
		{
			return;
		}
		
		PlayDamageEffect();
		_UpdateHPbar (bc.HP, bc.hp);
		
		// Runs only for a living card, after the effect and the bar update.
		App.mdm.Pop();
	}
	
	public void SetPotionMode(bool is_select_potion)
	{
		this.is_select_potion = is_select_potion;
	}
	
	public void PlayHealingEffect()
	{
		OneShootParticle("Particle_fx/heal_effect", false);
	}
	
	public void PlayDamageEffect()
	{
		OneShootParticle("Particle_fx/damage_effect", true);
	}
	
	public bool Check_Hp_Full()
	{
		return bc.hp == bc.HP;
	}
	
	/// <summary>
	/// The damage effect comes from App.fn.ParticleInstance and the heal from a plain prefab; both
	/// are placed at this card's world position.
	/// </summary>
	private void OneShootParticle(string prefab_name, bool damage_effect = false)
	{
		GameObject obj;
		
		if(damage_effect)
		{
			obj = App.fn.ParticleInstance(prefab_name);
		}
		else
		{
			obj = App.prefab.InstantiatePrefab(prefab_name);
		}
		
		obj.transform.position = transform.position;
	}
}
