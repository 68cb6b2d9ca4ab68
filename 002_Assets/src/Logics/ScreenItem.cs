/*
 * One entry of the screen stack: it keeps a panel name and its context, builds the panel prefab on
 * demand, and shows it together with the notification and info overlays. It removes the panel
 * either at once or after an out animation. The overlays are static, so every item shares one
 * pnl_noti and one pnl_info, and Show creates or destroys them according to solo_pnls and
 * need_only_noti. Names starting with pnl_main_ all use the pnl_main_slide prefab, set to the
 * wanted slide. Removal frees unused assets and runs a GC loop unless the panel left on top
 * matches except_gc.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScreenItem
{
	public delegate void VoidFn();

	/// <summary>
	/// Panels listed here are shown without the noti and info overlays; Show destroys both when one
	/// of them appears.
	/// </summary>
	public static List<string> solo_pnls = new List<string>()
	{
		"pnl_title",
		"pnl_opening",
		"pnl_battle_normal",
		"pnl_card_detail",
		"pnl_request",
		"pnl_battle_raid_boss",
		"pnl_battle_boss",
		"pnl_card_get_result",
		"pnl_recontract_result",
		"pnl_merge_devil_result",
		"pnl_skill_swap_result",
		"pnl_ani_dungeon",
		// 다운로드시 네트워크 에러시 노티창 UI메뉴가 보이지 않도록 수정
		"pnl_patch_downLoad",
		"pnl_splash_screen",	// Developer Logo..
		"pnl_splash_screen_1",	// Developer Logo..
		"pnl_splash_screen_2",	// Developer Logo..
		"pnl_md5",
		"pnl_md5_check",
		"pnl_kakao_talk",
		"pnl_facebook",
		"pnl_option_recontract_result",
		"pnl_battle_raid_boss_big",
		
		// 조합합성 
		"pnl_combined_system_result",

	};
	
	static public List<UIAtlas> atlas_lst = new List<UIAtlas>();	// Atlas Referencd
	
	/// <summary>
	/// Substrings checked against the panel left on top after an animated removal; any match skips
	/// the asset unload and GC.
	/// </summary>
	public List<string> except_gc = new List<string>()
	{
		"ani", 
		"battle"
	};

	/// <summary>
	/// Panels that keep the noti overlay but drop the info overlay.
	/// </summary>
	public static List<string> need_only_noti = new List<string>
	{
		"pnl_dungeon",
	};
		
	public static GameObject pnl_info = null;
	public static GameObject pnl_noti = null;	
	public GameObject pnl_main = null;
	public string pnl_name = string.Empty;
	public Dictionary<string, object> ctx = null;	
	public VoidFn on_load_fn = null;
	public string comp_name = string.Empty;	
	/// <summary>
	/// A hover item lies over the panel below it: Show lifts the overlays, and RemoveWithEffect
	/// destroys the item without animation and lowers the overlays again.
	/// </summary>
	public bool is_hover = false;
	bool is_making = false;
	
	public ScreenItem(string pnl_name, Dictionary<string, object> ctx = null)
	{		
		this.pnl_name = pnl_name;
		this.ctx = ctx;
	}
	
	public void RemoveWithEffect(bool is_need_unload = false)
	{
		if (is_hover)
		{
			if (pnl_main != null)
			{									
				GameObject.Destroy(pnl_main);
				pnl_main = null;
			}
			
			DownNotiNInfo();
		}
		else
		{
			OutEffect(is_need_unload);
		}		
	}
	
	public void RemoveWithoutEffect()
	{
		if (pnl_main != null)
		{									
			GameObject.Destroy(pnl_main);
			pnl_main = null;
			
			Resources.UnloadUnusedAssets();
			App.fn.GcLoop();				
		}
	}
	
	// makes the panel once it is on the screen stack, so its scripts' Awake read its own context
	public void Load()
	{
		// is_making blocks a second instantiation when the prefab's own scripts call Load or Show
		// while it is being built; pnl_main is assigned only after Instantiate returns.
		if (pnl_main != null || is_making) return;
		is_making = true;
		pnl_main = InstantiatePanelPrefab(pnl_name);
		is_making = false;
	}

	public void SetCompName(string comp_name)
	{
		this.comp_name = comp_name;
	}
	
	private GameObject InstantiatePanelPrefab(string pnl_name)
	{
		// Example: pnl_main_x loads Prefabs/Panels/pnl_main_slide, while pnl_dungeon loads
		// Prefabs/Panels/pnl_dungeon.
		string pref_str = "Panels/" + (IsMainPnl(pnl_name) ? "pnl_main_slide" : pnl_name);
		GameObject go = Object.Instantiate(Resources.Load("Prefabs/" + pref_str, typeof(GameObject))) as GameObject;
		return go;
	}

	private bool IsNeedUpperPnl(string pnl_name)
	{
		return !solo_pnls.Contains(pnl_name);
	}

	private bool NeedOnlyNoti(string pnl_name)
	{
		return need_only_noti.Contains(pnl_name);
	}

	private void DestroyPanel(ref GameObject go)
	{
		if (go != null)
		{				
			GameObject.Destroy(go);
			go = null;
		}
	}

	public static bool IsMainPnl(string pnl_name)
	{
		return pnl_name.StartsWith("pnl_main_");
	}

	private void OutEffect( bool is_need_unload = false )
	{
		const string pnl_name_recent_card = "pnl_own_card_list";

		// When the panel now on top is the own card list, this panel is destroyed at once, with no
		// animation, input lock or asset unload.
		if ( App.sm.Count != 0 &&
		     App.sm.Peek().pnl_name.Equals(pnl_name_recent_card) )
		{
			DestroyPanel(ref pnl_main);
			return;
		}
		
		// Input stays off from here until the animation callback turns it back on, so no touch
		// reaches the stack while the panel leaves.
		App.input.Off(INPUT_STATUS.SCREEN_MGR_OUT);
		
		// Make the situation that penel disappeared from the screen.. for screen manger.
		Vector3 pos = pnl_main.transform.localPosition;
		pos.z -= 50f; // Move coordinate out of screen..
		pnl_main.transform.localPosition = pos;
		
		// Before animation
		UIPanelAlpha panel_alpha = pnl_main.FGetComp<UIPanelAlpha>();
		panel_alpha.Refresh();
		
		Animan am = pnl_main.FGetComp<Animan>();
		am.PlayAnimation("dial_out", false, false);
		am.AddCallBack(() =>
		               {
			DebugEmptyLogger.Log("pnl_name = " + pnl_name + " remove");
			DestroyPanel(ref pnl_main);
			
			if (pnl_main == null)
			{	
				DebugEmptyLogger.Log("pnl_name = " + pnl_name + " is not disappear");
			}
			else
			{
				DebugEmptyLogger.Log("pnl_name = " + pnl_name + " is appear");
			}
			
			App.input.On(INPUT_STATUS.SCREEN_MGR_OUT);
			
			bool need_rescue = true;
			
			foreach (var word in except_gc)
			{
				if (App.sm.Peek().pnl_name.Contains(word)) 
				{
					need_rescue = false;
				}
			}
			
			if (need_rescue)
			{
				Resources.UnloadUnusedAssets();
				App.fn.GcLoop();
			}
			
			// Each atlas is unlinked by the last segment of its path, so "Atlas/ui/common" unlinks
			// "common".
			foreach (var atlas_path  in GoScreenManager.Inst.need_unlink_atlas)
			{	
				GoTextureLinker.Inst.UnLinkAtlas(atlas_path.Split('/').ToList().Last());
			}
		});
	}

	#region Notification
	/// <summary>
	/// Moves both overlay offsets back by 150 on z, but only while z is above -100, so repeated
	/// calls don't stack: z 0 becomes -150, and a second call leaves -150 as is. DownNotiNInfo is
	/// the inverse and acts only below -100.
	/// </summary>
	public static void UpNotiNInfo()
	{
		if (pnl_info != null)
		{	
			GameObject info_offset = pnl_info.GetGobj("anc_noti/offset"); 
			if (info_offset.transform.localPosition.z > -100f)
			{
				info_offset.transform.localPosition += new Vector3(0, 0, -150);
			}
		}
		
		if (pnl_noti != null)
		{			
			GameObject noti_offset = pnl_noti.GetGobj("anc_noti/offset"); 
			if (noti_offset.transform.localPosition.z > -100f)
			{
				noti_offset.transform.localPosition += new Vector3(0, 0, -150);
			}
		}
	}
	
	public static void DownNotiNInfo()
	{
		
		if (pnl_info != null)
		{			
			GameObject info_offset = pnl_info.GetGobj("anc_noti/offset"); 
			if (info_offset.transform.localPosition.z < -100f)
			{
				info_offset.transform.localPosition += new Vector3(0, 0, 150);
			}
		}
		
		if (pnl_noti != null)
		{			
			GameObject noti_offset = pnl_noti.GetGobj("anc_noti/offset"); 
			if (noti_offset.transform.localPosition.z < -100f)
			{
				noti_offset.transform.localPosition += new Vector3(0, 0, 150);
			}
		}
	}
	#endregion

	public void SetVisible(bool is_visible)
	{
		// Hides by pushing the panel far back on z instead of deactivating it; Show puts it back
		// at the origin.
		pnl_main.transform.position = is_visible ? Vector3.zero : new Vector3(0, 0, -50000);
	}
	
	#region Show
	public void Show()
	{		
		Load();
		if (pnl_main == null) return;		// shown from its own Awake, while it is being made
		App.sound.ClearChannelSounds();
		
		// The component is added by type name only if the panel lacks it, so showing the same item
		// again adds no duplicate.
		if (comp_name != string.Empty && pnl_main.GetComponent(comp_name) == null)
		{
			pnl_main.AddComponent(comp_name);						
		}
		
		if (IsMainPnl(pnl_name))
		{
			// Make main panel member..
			pnl_main.FGetComp<ScMainSlide>().SetSlide(pnl_name);			
		}
		
		if (!IsNeedUpperPnl(pnl_name))
		{
			DestroyPanel(ref pnl_noti);
			DestroyPanel(ref pnl_info);
		}
		else
		{
			if(pnl_noti == null)
			{
				pnl_noti = InstantiatePanelPrefab("pnl_noti");
			}
			
			if(pnl_info == null)
			{
				pnl_info = InstantiatePanelPrefab("pnl_info");
			}
			
			pnl_noti.FGetComp<GoPnlNoti>();
			pnl_info.FGetComp<ScPnlInfo>();
			
			if (is_hover)
			{
				UpNotiNInfo();
			}
		}
		
		// Runs after the overlay step, so a need_only_noti panel ends up with the noti overlay
		// alone.
		if (NeedOnlyNoti(pnl_name))
		{			
			DestroyPanel(ref pnl_info);
		}
		
		pnl_main.transform.position = Vector3.zero;
		
		// on_load_fn runs once, on the first Show that gets this far, and is cleared so later
		// Shows don't repeat it.
		if (on_load_fn != null)
		{
			DebugEmptyLogger.LogWarning(">on_load_fn");
			on_load_fn();
			on_load_fn = null;
		}
	}
	#endregion
}
