/*
 * Plays a tutorial battle. Dispatch sets the boss background and music, then hands the sequence to
 * this object's GoPlayBattleSequence in BATTLE mode with dungeon id 0, registering EndBattle as
 * its callback. EndBattle restores the screen underneath and plays the closing animation, after
 * which RemoveBattle destroys this object and clears the tutorial flag.
 */
using UnityEngine;
public class GuiTutoBattleNormal : MonoBehaviour
{
		GoPlayBattleSequence m_play_battle_sequence;

		public void Dispatch(BattleSequence seq)
		{
			var bg_spr = this.FGetComp<UISprite>("pnl_mid/dspr_bg_battle_boss");

			App.am.Link_request_bg_N(bg_spr, 1);

			Def.BATTLE_MODE m = Def.BATTLE_MODE.BATTLE;
			int dung_id = 0;

			App.sound.Play("bg_boss");
			
			m_play_battle_sequence = this.gameObject.FGetComp<GoPlayBattleSequence>();
			m_play_battle_sequence.m_battle_seq = seq;
			m_play_battle_sequence.m_battle_mode = m;
			m_play_battle_sequence.m_dungeon_id = dung_id;

			m_play_battle_sequence.RegisterRequestEventHandler(this.gameObject, "EndBattle");
		}

		void EndBattle()
		{
			// The top screen on the stack is reset to full alpha and unit scale so it is fully
			// visible again once this overlay is gone.
			var sm_g = App.sm.PeekGobj();
			sm_g.FGetComp<UIPanelAlpha>().alpha = 1;
			sm_g.transform.localScale = Vector3.one;

			var panelAlpha = this.gameObject.FGetComp<UIPanelAlpha>();
			var animan = this.gameObject.FGetComp<Animan>();
			animan.PlayAnimation("dial_out", false, false);
			animan.AddCallBack(RemoveBattle);
		}
		
		void RemoveBattle()
		{
			Destroy(this.gameObject);
			var rfmgr = App.sm.PeekComp<GoRequestFuncMgr>();
			rfmgr.IsTutorialSet(false);
		}
}
