/*
 * Builds UIAtlas objects at runtime by pairing sprite layouts loaded once from Resources with
 * textures loaded from asset bundles, and reference-counts each atlas by image name. CoLinkAtlas
 * creates a missing atlas through CoUpdateAtlasInfo, which loads the bundle through
 * CoUpdateImgBundleInfo, then assigns the atlas to a UISprite and raises its count. UnlinkAtlas
 * lowers the count and, at the last reference, destroys the atlas object and unloads its bundle.
 * dic_bundle and dic_atlas share the same image-name keys and are read and changed by overlapping
 * coroutines. CoOnPause unloads bundles when the app pauses and reloads them into the existing
 * materials when it resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoAtlasManager : MonoBehaviour {

	/// <summary>
	/// Lifecycle of one bundle entry: Loading while a download runs, then Loaded or Error, and back
	/// to Empty after Clear.
	/// </summary>
	public enum BundleState
	{
		Empty	= 0,
		Loading	= 1,
		Loaded	= 2,
		Error 	= 3,
		Unloading = 4,
	}
	public class BundleInfo
	{
		public BundleState 	state;
		public AssetBundle	bundle;
		public readonly string name = string.Empty;
		
		public BundleInfo(string name)
		{
			this.name 	= name;
		}
		
		/// <summary>
		/// Returns null unless the state is Loaded and a bundle is held, so callers can assign the
		/// result to a material without checking first.
		/// </summary>
		public Texture GetTexture()
		{
			if(state != BundleState.Loaded) 	return null;
			if(bundle == null)					return null;
			return bundle.mainAsset as Texture;
		}
		
		/// <summary>
		/// Unload(true) also destroys objects already taken from the bundle, including the texture
		/// used by atlas materials. Resetting to Empty tells CoUpdateAtlasInfo that the bundle must
		/// be downloaded again.
		/// </summary>
		public void Clear()
		{
			if(bundle != null)
			{
				bundle.Unload(true);
				bundle = null;
			}
			state = BundleState.Empty;
		}
	}
	
	public class AtlasInfo
	{
		public string 			name;
		/// <summary>
		/// Number of sprites linked to this atlas; UnlinkAtlas destroys the atlas when the last one
		/// is released.
		/// </summary>
		public int 				count;
		public UIAtlas 			atlas;
		
		public AtlasInfo(){}
	}
	
	/// <summary>
	/// Sprite layouts for each atlas family, filled once in InitSpriteList; the same list instance
	/// is assigned to every runtime atlas of that family.
	/// </summary>
	List<UIAtlas.Sprite> request_bg_N_spr_lst;
	List<UIAtlas.Sprite> N_card_spr_lst;
	List<UIAtlas.Sprite> card_thumnail_N_spr_lst;
	List<UIAtlas.Sprite> N_mini_card_lst;
	List<UIAtlas.Sprite> N_battle_card_spr_lst;
	List<UIAtlas.Sprite> N_battle_boss_card_spr_lst;
	List<UIAtlas.Sprite> N_character_card_spr_lst;
	List<UIAtlas.Sprite> skill_N_spr_lst;
	List<UIAtlas.Sprite> bg_dungeon_N_spr_lst;
	List<UIAtlas.Sprite> card_equip_N_spr_lst;
	List<UIAtlas.Sprite> thumbnail_icon_N_spr_lst;
	
	Dictionary<string, BundleInfo>	dic_bundle	= new Dictionary<string, BundleInfo>();
	Dictionary<string, AtlasInfo>	dic_atlas	= new Dictionary<string, AtlasInfo>();
	
#region Unity overridable Functions
	void Awake()
	{
		s_inst = this;
		InitSpriteList();
	}
#endregion
	
#region functions
	
	/// <summary>
	/// Each atlas must exist at its Resources path, because a null load result is dereferenced
	/// immediately. Only the sprite list is kept, and the local reference is cleared.
	/// </summary>
	void InitSpriteList()
	{
		UIAtlas request_bg_N 		= Resources.Load("Gstar/bg/request_bg_N", 				typeof(UIAtlas)) as UIAtlas;
		request_bg_N_spr_lst 		= request_bg_N.spriteList;
		request_bg_N				= null;
		
		UIAtlas N_card 				= Resources.Load("Gstar/card/N_card", 					typeof(UIAtlas)) as UIAtlas;
		N_card_spr_lst 				= N_card.spriteList;
		N_card						= null;

		UIAtlas card_thumnail_N		= Resources.Load("Gstar/test_card_thumbnail/card_thumnail_N", typeof(UIAtlas)) as UIAtlas;
		card_thumnail_N_spr_lst 	= card_thumnail_N.spriteList;
		card_thumnail_N 			= null;
		
		UIAtlas N_mini_card			= Resources.Load("Gstar/mini_card/N_mini_card", 		typeof(UIAtlas)) as UIAtlas;
		N_mini_card_lst				= N_mini_card.spriteList;
		N_mini_card					= null;
		
		UIAtlas N_battle_image		= Resources.Load("Gstar/card_battle_image/N_battle_image", 			typeof(UIAtlas)) as UIAtlas;
		N_battle_card_spr_lst 		= N_battle_image.spriteList;
		N_battle_image				= null;

        UIAtlas N_battle_boss_image = Resources.Load("Gstar/card_battle_image/N_battle_boss_image", 			typeof(UIAtlas)) as UIAtlas;
        N_battle_boss_card_spr_lst 	= N_battle_boss_image.spriteList;
        N_battle_boss_image			= null;

		UIAtlas N_character_image	= Resources.Load("Gstar/card_character_image/N_character_image", 	typeof(UIAtlas)) as UIAtlas;
		N_character_card_spr_lst 	= N_character_image.spriteList;
		N_character_image			= null;
		
		UIAtlas bg_dungeon_N		= Resources.Load("Gstar/bg/bg_dungeon_N", 				typeof(UIAtlas)) as UIAtlas;
		bg_dungeon_N_spr_lst 		= bg_dungeon_N.spriteList;
		bg_dungeon_N				= null;
		
		UIAtlas card_equip_N		= Resources.Load("Gstar/card_equip/card_equip_N", 		typeof(UIAtlas)) as UIAtlas;
		card_equip_N_spr_lst 		= card_equip_N.spriteList;
		card_equip_N				= null;
		
		UIAtlas thumbnail_icon_N	= Resources.Load("Gstar/thumbnail_icon/thumbnail_icon_N", 		typeof(UIAtlas)) as UIAtlas;
		thumbnail_icon_N_spr_lst 	= thumbnail_icon_N.spriteList;
		thumbnail_icon_N			= null;
		
		UIAtlas skill_N				= Resources.Load("Gstar/skill/skill_N", 				typeof(UIAtlas)) as UIAtlas;
		skill_N_spr_lst 			= skill_N.spriteList;
		skill_N						= null;
		
	}
	
	/// <summary>
	/// Order matters: "_mini_card" is tested before "_card" because a name such as "x_mini_card"
	/// also ends with "_card". Unmatched names return null, which leaves the new atlas with no
	/// sprite list.
	/// </summary>
	List<UIAtlas.Sprite> GetSpriteList(string img_name)
	{
		if(img_name.EndsWith("_mini_card"))
		{
			return N_mini_card_lst;
		}
		else if(img_name.EndsWith("_battle_image"))
		{
            DebugEmptyLogger.Log("GetSpriteList(N_battle_image)");
            // The text before the first underscore is passed to the boss check; for example,
            // "101_battle_image" checks "101".
            return App.fn.IsBossCard(img_name.Split('_')[0])
				? N_battle_boss_card_spr_lst
				: N_battle_card_spr_lst;
		}
		else if(img_name.EndsWith("_card"))
		{
            DebugEmptyLogger.Log("GetSpriteList(N_card)");
            return N_card_spr_lst;
		}
		else if(img_name.EndsWith("_character_image"))
		{
            DebugEmptyLogger.Log("GetSpriteList(N_character_image)");
            return N_character_card_spr_lst;
		}
		else if(img_name.StartsWith("bg_dungeon_"))
		{
			return bg_dungeon_N_spr_lst;
		}
		else if(img_name.StartsWith("request_bg_"))
		{
			return request_bg_N_spr_lst;
		}
		else if(img_name.StartsWith("card_thumnail_"))
		{
			return card_thumnail_N_spr_lst;
		}
		else if(img_name.StartsWith("card_equip_"))
		{
			return card_equip_N_spr_lst;
		}
		else if(img_name.StartsWith("thumbnail_icon_"))
		{
			return thumbnail_icon_N_spr_lst;
		}
		else if(img_name.StartsWith("skill_"))
		{
			return skill_N_spr_lst;
		}
		
		return null;
	}
	
	/// <summary>
	/// The two exact-name exclusions are tested first; otherwise "card_jpn_card" would match the
	/// "_card" suffix and return true.
	/// </summary>
	public bool IsUsedSingleAtlas(string name)
	{
        if (name.Equals("card_jpn_card"))                   return false;
        if (name.Equals("card_jpn_frame_battle_image"))     return false;

        if (name.EndsWith("mini_card"))                     return true;
        if (name.EndsWith("_card"))                         return true;
        if (name.StartsWith("request_bg_"))                 return true;
        if (name.StartsWith("card_thumnail_"))              return true;
        if (name.StartsWith("bg_dungeon_"))                 return true;
        if (name.EndsWith("_battle_image"))                 return true;
        if (name.EndsWith("_card_mini_image"))              return true;
        if (name.EndsWith("_character_image"))              return true;
        if (name.EndsWith("_cutin_image"))                  return true;
        if (name.StartsWith("thumbnail_icon_"))             return true;

        return false;
    }
	
	bool HasBundleInfo(string bname)
	{
		return dic_bundle.ContainsKey(bname);
	}
	
	/// <summary>
	/// Indexes the dictionary directly and throws when the name is absent, so callers test
	/// HasBundleInfo first.
	/// </summary>
	BundleInfo GetBundleInfo(string bname)
	{
		return dic_bundle[bname];
	}
	
	/// <summary>
	/// The new entry replaces any existing one and is marked Loading before the first yield. Other
	/// coroutines then see it and wait instead of starting a second download. On failure the entry
	/// stays in the dictionary with the Error state.
	/// </summary>
	IEnumerator CoUpdateImgBundleInfo(string img_name)
	{
		BundleInfo bi 	= new BundleInfo(img_name);
		dic_bundle[img_name] = bi;
		
		bi.state  = BundleState.Loading;
		
		WWW www = GetLocalTextureWWW(img_name);
		
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
		{
			bi.bundle 	= www.assetBundle;
			bi.state 	= BundleState.Loaded;
		}else{
			DebugEmptyLogger.LogError("www.error : " + www.error);
			bi.state = BundleState.Error;
		}
	}
	
	/// <summary>
	/// The entry is removed from the dictionary before the bundle is unloaded.
	/// </summary>
	void RemoveBundleInfo(string bname)
	{
		if(!HasBundleInfo(bname)) return;
		
		BundleInfo bi 	= dic_bundle[bname];
		dic_bundle.Remove(bname);
		
		bi.Clear();
	}
	
	public bool HasAtlasInfo(string name)
	{
		return dic_atlas.ContainsKey(name);
	}
	
	/// <summary>
	/// A missing name is logged, but the indexer still runs and throws.
	/// </summary>
	AtlasInfo GetAtlasInfo(string name)
	{
		if(!HasAtlasInfo(name)) DebugEmptyLogger.LogError("!GetAtlasInfo : " + name);
		
		return dic_atlas[name];
	}
	
	/// <summary>
	/// The AtlasInfo is registered right away with a null atlas, and CoLinkAtlas calls for the same
	/// name wait until that field is set. The material starts with the AlphaClip shader and is
	/// switched to the plain colored shader once the texture is assigned.
	/// </summary>
	IEnumerator CoUpdateAtlasInfo(string img_name)
	{
		DebugEmptyLogger.Log("CoUpdateAtlasInfo : " + img_name);

		AtlasInfo ai	= new AtlasInfo();
		ai.name			= img_name;
		dic_atlas[img_name] = ai;
		
		GameObject go 	= new GameObject(img_name);
		UIAtlas atlas	= go.AddComponent<UIAtlas>();
		atlas.spriteList = GetSpriteList(img_name);
		
		Shader trans_shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");	// alphaclip used.
		Shader color_shader = Shader.Find("Unlit/Transparent Colored"); 
		
		Material mat	= new Material(trans_shader);
		
		// A download starts only when there is no entry or the entry is Empty, for example after a
		// pause cleared it. An entry that another coroutine is still loading is waited on in the
		// loop below.
		if(!HasBundleInfo(img_name) || GetBundleInfo(img_name).state == BundleState.Empty) yield return StartCoroutine(CoUpdateImgBundleInfo(img_name));
		
		BundleInfo bi	= GetBundleInfo(img_name);
		
		// Polls once per frame until the bundle is Loaded or fails.
		while(bi.state != BundleState.Loaded)
		{
			if(bi.state == BundleState.Error)
			{
				DebugEmptyLogger.LogError("BundleState.Error : " + bi.name);
				// The atlas entry is removed only if it is still this coroutine's AtlasInfo, so a
				// newer entry for the same name is left alone.
				if(HasAtlasInfo(img_name) && GetAtlasInfo(img_name) == ai) dic_atlas.Remove(img_name);
				Destroy(go);
				Destroy(mat);
				yield break;
			}
			yield return 0;
		}
		yield return 0;
		
		Texture texture = bi.GetTexture();
		mat.mainTexture = texture;
		mat.shader 		= color_shader;
		atlas.spriteMaterial = mat;
		ai.atlas 		= atlas;
		
		yield return 0;
	}
	
	/// <summary>
	/// Starts the coroutine and returns at once; the sprite changes atlas on a later frame.
	/// </summary>
	public void ChangeAtlas(UISprite sprite, string img_name, string sprite_name)
	{
		StartCoroutine(CoChangeAtlas(sprite, img_name, sprite_name));
	}

	public void LinkAtlas(UISprite sprite, string img_name, string sprite_name)
	{
		StartCoroutine(CoLinkAtlas(sprite, img_name, sprite_name));
	}
	
	/// <summary>
	/// The atlas component's name is its GameObject's name, which CoUpdateAtlasInfo set to the
	/// image name, so the name maps back to the dictionary key.
	/// </summary>
	public void UnlinkAtlas(UISprite sprite)
	{
		if(sprite && sprite.atlas)
		{
			string name = sprite.atlas.name;
			UnlinkAtlas(name);
		}
	}
	
	/// <summary>
	/// With count 2 an unlink leaves 1. With a count of 1 or 0 the entry is removed, the atlas
	/// object destroyed and the bundle unloaded.
	/// </summary>
	public void UnlinkAtlas(string img_name)
	{
		if(!HasAtlasInfo(img_name))
		{
			DebugEmptyLogger.LogError("UnlinkAtlas : " + img_name);
			return;
		}
		
		AtlasInfo ai = GetAtlasInfo(img_name);
		
		if(ai.count > 1)
		{
			ai.count--;
		}else
		{
			dic_atlas.Remove(img_name);
			Destroy(ai.atlas.gameObject);
			
			ai.count	= 0;
			ai.atlas	= null;
			
			RemoveBundleInfo(img_name);
		}
	}
	
	/// <summary>
	/// Releases every bundle and destroys every atlas object, whatever their counts.
	/// </summary>
	public void Cleanup()
	{
		foreach(KeyValuePair<string, BundleInfo> p in dic_bundle)
		{
			BundleInfo bi = p.Value;
			bi.Clear();
		}
		dic_bundle.Clear();
		
		foreach(KeyValuePair<string, AtlasInfo> p in dic_atlas)
		{
			AtlasInfo ai = p.Value;
			
			if(ai.atlas != null && ai.atlas.gameObject != null)	Destroy(ai.atlas.gameObject);
			ai.atlas = null;
		}
		dic_atlas.Clear();
	}
	
	/// <summary>
	/// Loads bundles one after another. A name that already has any entry, including one in the
	/// Error state, is skipped.
	/// </summary>
	public IEnumerator CoPreLoading(List<string> img_names)
	{
		foreach(string img_name in img_names)
		{
			if(!HasBundleInfo(img_name))
				yield return StartCoroutine(CoUpdateImgBundleInfo(img_name));
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// The old atlas name is captured before linking and released afterwards. Changing a sprite
	/// from "a" to "a" therefore takes the count from 1 to 2 and back to 1, and the atlas survives.
	/// </summary>
	IEnumerator CoChangeAtlas(UISprite sprite, string img_name, string sprite_name)
	{
		string should_unlink_atlas_name = sprite.atlas == null ? string.Empty : sprite.atlas.name;
		yield return StartCoroutine(CoLinkAtlas(sprite, img_name, sprite_name));
		
		if(!string.IsNullOrEmpty(should_unlink_atlas_name))
		{
			UnlinkAtlas(should_unlink_atlas_name);
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// The second HasAtlasInfo test catches a failed build, which removes the entry again.
	/// </summary>
	IEnumerator CoLinkAtlas(UISprite sprite, string img_name, string sprite_name)
	{
		if(!HasAtlasInfo(img_name)) yield return StartCoroutine(CoUpdateAtlasInfo(img_name));
		if(!HasAtlasInfo(img_name)) yield break;
		
		AtlasInfo ai = GetAtlasInfo(img_name);
		
		// Waits while another coroutine finishes building this atlas, and stops if that entry is
		// removed or replaced.
		while(ai.atlas == null)
		{
			if(!HasAtlasInfo(img_name) || GetAtlasInfo(img_name) != ai) yield break;
			yield return 0;
		}
		
		// A null sprite gets nothing and does not raise the count.
		if(sprite != null)
		{
			sprite.atlas 		= ai.atlas;
			sprite.spriteName 	= sprite_name;
			sprite.MarkAsChanged();
			
			ai.count++;		
			
			if(sprite.material)
			{
      			sprite.material.shader = Shader.Find("Unlit/Transparent Colored");
			}
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// On pause, bundles are cleared but their entries are kept in the Empty state. On resume, each
	/// atlas's bundle is reloaded and its texture rebound. A copy of dic_atlas is iterated because
	/// the yields let other code change the dictionary.
	/// </summary>
	public IEnumerator CoOnPause(bool is_paused)
	{
		if(is_paused)
		{
			foreach(KeyValuePair<string, BundleInfo> p in dic_bundle)
			{
				p.Value.Clear();
			}
		}else
		{
			foreach(KeyValuePair<string, AtlasInfo> p in new List<KeyValuePair<string, AtlasInfo>>(dic_atlas))
			{
				string name 	= p.Key;
				AtlasInfo ai 	= p.Value;
				
				yield return StartCoroutine(CoRefreshBundleInfo(name));
				
				// Skips atlases that are not built yet and names whose bundle entry was removed
				// while waiting.
				if(ai.atlas == null || !HasBundleInfo(name)) continue;
				BundleInfo bi = GetBundleInfo(name);
 				ai.atlas.spriteMaterial.mainTexture = bi.GetTexture();
			}
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Reuses the existing entry instead of replacing it, so references held elsewhere see the new
	/// state.
	/// </summary>
	IEnumerator CoRefreshBundleInfo(string img_name)
	{
		if(!HasBundleInfo(img_name))
		{
			DebugEmptyLogger.LogError("CoRefreshBundleInfo : has not bundleinfo : " + img_name);
			yield break;
		}
		
		BundleInfo bi = GetBundleInfo(img_name);
		bi.state = BundleState.Loading;
		
		WWW www = GetLocalTextureWWW(img_name);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
		{
			bi.bundle 	= www.assetBundle;
			bi.state 	= BundleState.Loaded;
		}else{
			DebugEmptyLogger.LogError("www.error : " + www.error);
			bi.state = BundleState.Error;
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// A value of 0 shows dungeon background 1 instead. Any other value n links atlas
	/// "request_bg_n", using its sprite named "request_bg_0".
	/// </summary>
	public void Link_request_bg_N(UISprite sprite, int request_bg_n)
	{
		if(request_bg_n == 0)
		{
			AppTools.ChangeDungeonBG(sprite, 1);
		}else	
		{
			string img_name = string.Format("request_bg_{0}", request_bg_n);
			LinkAtlas(sprite, img_name, "request_bg_0");
		}
	}
	
	
//==============================
	WWW GetLocalTextureWWW(string name)
	{
		return App.patch.GetLocalTextureWWW(name);
	}
#endregion
	
#region static functions
	/// <summary>
	/// Assigned in Awake; null until this component has awakened.
	/// </summary>
	static GoAtlasManager s_inst = null;
	public static GoAtlasManager Inst
	{
		get{ return s_inst; }
	}
#endregion
}
