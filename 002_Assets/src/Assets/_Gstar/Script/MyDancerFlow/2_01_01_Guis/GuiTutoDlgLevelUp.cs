/*
 * Shows the stat gains from a tutorial level-up. Awake caches six labels by child name. Levelup
 * then writes the gains, worked out from the difference between the two levels, along with both
 * level numbers, so it must be called after Awake. OnClick pops the dialog through App.mdm, and
 * Start does nothing.
 */
using UnityEngine;

public class GuiTutoDlgLevelUp : MonoBehaviour
{
	UILabel 				lbl_text_1;					// 화력 상승.
	UILabel 				lbl_text_2;					// 전투 편성 슬롯 수용량 +.
	UILabel 				lbl_text_3;					// 동행자 슬롯 수용량 +.
	UILabel					lbl_text_4;					// 최대 스테미나 상승
	UILabel					lbl_level_before; 			// 레벨 결과.
	UILabel					lbl_level_after; 			// 레벨 결과.
	Animan 					dlg_level;					// 애니메이션.

	/* ------------------------------------------------------------------------------------------------
	 */
	private void			Awake()
	{
		lbl_text_1 = this.FGetComp<UILabel>( new[] {"lbl_text_1"} );
		lbl_text_2 = this.FGetComp<UILabel>( new[] {"lbl_text_2"} );
		lbl_text_3 = this.FGetComp<UILabel>( new[] {"lbl_text_3"} );
		lbl_text_4 = this.FGetComp<UILabel>( new[] {"lbl_text_4"} );
		lbl_level_before = this.FGetComp<UILabel>( new[] {"lbl_level_before"} );
		lbl_level_after = this.FGetComp<UILabel>( new[] {"lbl_level_after"} );
	}

    private void			Start()
    {
    }

	/* ------------------------------------------------------------------------------------------------
	 */
	public void				Levelup( int before, int after )
	{
		// Every gain below grows with this gap except the third. For example, going from 3 to 5
		// gives a gap of 2, so the labels read "+4" and "+12", and the second label is 2 times the
		// per-level card value.
		int gap_level = after - before;
		int b = 42;
		int c = 44;

		lbl_text_1.SetText( "+" + (gap_level * 2) );						// 화력 상승.
		lbl_text_2.SetText( "+" + (gap_level * App.my.user_info.Get_CARD_MAX_PER_LVL()) );	// 전투 편성 슬롯 수용량 +.
		// c - b is always 2, so this label reads "+2" whatever levels are passed.
		lbl_text_3.SetText( "+" + (c - b) );								// 동행자 슬롯 수용량 +.
		lbl_text_4.SetText( "+" + (gap_level * 6) );									// 최대 스테미나 상승
		lbl_level_before.SetText( "Lv." + before );
		lbl_level_after.SetText( "Lv." + after );
	}

	/* ------------------------------------------------------------------------------------------------
	 */
	void					OnClick()
	{
		App.mdm.Pop();
	}
}
