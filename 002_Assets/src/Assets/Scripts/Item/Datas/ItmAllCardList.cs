/*
 * Shows one card thumbnail in a scroll list and builds its visuals lazily from a shared
 * sub-prefab. UpdateItm only stores the card id and panel type. The onLoaded callback, hooked in
 * Awake, instantiates the sub-prefab when the row is loaded and destroys it when the row is
 * unloaded. A click either marks the card as selected in the obtained-card screen or opens a
 * detail dialog, depending on the stored panel type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class ItmAllCardList : NScrollItem
{
	/////////////////////////////////////////////////////////////////////////////
	// component
	
	/////////////////////////////////////////////////////////////////////////////
	// member
	public int card_id = -1;
	public bool card_check = false;
	
	// 화면 전환 상태 변수.
	Def.PNL_TYPE pnl_type;
	
	GameObject child = null;
	
	public bool check_selected = false;
	
	UISlicedSprite dspr_card_thumnail = null;
	public UISlicedSprite spr_check = null;
	
	/////////////////////////////////////////////////////////////////////////////
	// serialize
	/////////////////////////////////////////////////////////////////////////////
	// functions
	static GameObject pref = null;
	/// <summary>
	/// pref is static, so all rows share it. Only the first Awake after start, or after ItmDestroy
	/// clears it, loads the prefab.
	/// </summary>
	void Awake()
	{
		this.onLoaded = this.OnLoad;
		if (pref == null)
		{
			pref = App.prefab.LoadPrefab("ScrollList/itm_all_card_list_sub");
		}
	}


	public void UpdateItm(int card_id, Def.PNL_TYPE pnl_type)
	{
		this.card_id = card_id;
		this.pnl_type = pnl_type;
	}
	
	public void OnLoad(bool is_loaded)
	{
		// Loading starts only for a row that has a card id (not -1) and no child yet, so repeated
		// loaded notifications don't stack copies.
		if (is_loaded)
		{
			// 로딩 시작
			if (this.card_id != -1 && this.child == null)
				StartCoroutine(CoLoading());
		}
		else
		{
			// On unload the child is destroyed and the reference cleared, so the next load builds
			// a fresh one.
			if (this.child != null)
			{
				GameObject.Destroy(this.child);
				this.child = null;
			}
		}
	}
	
	/// <summary>
	/// Nothing here waits before yield break, so StartCoroutine runs the whole body at once. The
	/// check mark starts hidden for each new child.
	/// </summary>
	IEnumerator CoLoading()
	{
		child = GameObject.Instantiate(pref) as GameObject;
		this.gameObject.AddChild(child);
		
		dspr_card_thumnail = child.FGetComp<UISlicedSprite>("dspr_card_thumnail");
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		spr_check = child.FGetComp<UISlicedSprite>("spr_check");
		spr_check.enabled = false;

		yield break;
	}
	

	/// <summary>
	/// A card_id of -1 means no card was assigned, and the click is ignored. PROFILE passes the id
	/// to the ScObtainedCardList screen and shows this row's check. ALBUM opens the card detail
	/// dialog with a new Card built from the id.
	/// </summary>
	public override void FixedOnClick()
	{
		if (this.card_id != -1)
		{
			// 도감용.
			if (pnl_type == Def.PNL_TYPE.PROFILE)
			{
				ScObtainedCardList scr = App.sm.PeekComp<ScObtainedCardList>();
				scr.SetSelectCardID(card_id);
				spr_check.enabled = true;
			}
			if (pnl_type == Def.PNL_TYPE.ALBUM)
			{
				App.mdm.Push(
					"dlg_card_view_detail", 
					new Dictionary<string, object> {{"card", new Card(card_id)}},
					-40f,
					null
					);
			}

		}
	}


	/// <summary>
	/// spr_check is null until a child has been loaded, hence the null test.
	/// </summary>
	public void ReleaseCheck()
	{
		if (spr_check != null)
			spr_check.enabled = false;
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// override
	public override void OnFocused(bool is_focused)
	{
	}
	
	public override void ItmDestroy()
	{
		pref = null;
	}
}
