/*
 * Lets the player choose which of a card's three skills the luck potion acts on. Awake takes the
 * card from the top dialog context, and Start wires three buttons whose icons come from skills[0]
 * to skills[2]. Start also fetches GuiSkillSwap from the ScDevilWork screen. Each button plays the
 * potion sound, calls UseLuckPotion with its 1-based slot and pops every dialog.
 */
using System.Collections.Generic;
using UnityEngine;
public class DlgLuckPotionSelect : DlgComp
{


	GuiSkillSwap gks;

	Card m_card;

	UISprite dspr_skill_icon_1;
	UISprite dspr_skill_icon_2;
	UISprite dspr_skill_icon_3;

	public DlgLuckPotionSelect()
	{}


	void Awake()
	{
		Dictionary<string, object> c_ctx = App.mdm.PeekCTX();
		// The card must be read in Awake, while this dialog's context is the top one; the "card"
		// key must hold a Card.
		m_card = (Card)c_ctx ["card"];
	}

	void Start()
	{
		InitComponent();
		var cpn	= App.sm.PeekComp<ScDevilWork>();
		gks		= cpn.grp_skill_swap;
	}

	private void InitComponent()
	{
		dspr_skill_icon_1 = this.FGetComp<UISprite>(new string[]{"grp_skill_down/grp_btn_skill_icon_1/dspr_skill_icon"});
		dspr_skill_icon_2 = this.FGetComp<UISprite>(new string[]{"grp_skill_down/grp_btn_skill_icon_2/dspr_skill_icon"});
		dspr_skill_icon_3 = this.FGetComp<UISprite>(new string[]{"grp_skill_down/grp_btn_skill_icon_3/dspr_skill_icon"});

		this.FGetComp<UIButtonMessage>(new string[]{"grp_skill_down/grp_btn_skill_icon_1"}).AddEvent (gameObject, "OnBtnSkill1");
		// The card needs at least three skills, since indexes 0 to 2 are read.
		AppTools.ChangeSkillIconAtlas (dspr_skill_icon_1, m_card.skills[0], suffix: true);

		this.FGetComp<UIButtonMessage>(new string[]{"grp_skill_down/grp_btn_skill_icon_2"}).AddEvent (gameObject, "OnBtnSkill2");
		AppTools.ChangeSkillIconAtlas (dspr_skill_icon_2, m_card.skills[1], suffix: true);

		this.FGetComp<UIButtonMessage>(new string[]{"grp_skill_down/grp_btn_skill_icon_3"}).AddEvent (gameObject, "OnBtnSkill3");
		AppTools.ChangeSkillIconAtlas (dspr_skill_icon_3, m_card.skills[2], suffix: true);

	}

	private void OnBtnSkill1()
	{
		App.sound.Play(Def.SOUND.se_lucky_skill_potion);			
		// Slot numbers are 1-based: button 1 shows skills[0] and passes 1.
		gks.UseLuckPotion (1);
		App.mdm.PopAll();
	}

	private void OnBtnSkill2()
	{
		App.sound.Play(Def.SOUND.se_lucky_skill_potion);			
		gks.UseLuckPotion (2);
		App.mdm.PopAll();
	}

	private void OnBtnSkill3()
	{
		App.sound.Play(Def.SOUND.se_lucky_skill_potion);			
		gks.UseLuckPotion (3);
		App.mdm.PopAll();
	}

}
