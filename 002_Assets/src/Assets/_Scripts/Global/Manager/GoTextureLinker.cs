/*
 * Loads textures onto materials on demand and keeps records of them so they can be released later.
 * CoLinkTexture fetches a texture asset bundle through App.patch, assigns its main asset to the
 * material, and records the material in dic_atlas under its name. loading_mat marks loads in
 * flight, so a second non-skill request for the same material is dropped. Skill materials, and
 * materials whose names contain skill_name, also keep their texture in dic_EffectTexture.
 * UnLinkAtlas, AllUnLinkAtlas and UnLoadEffectTexture destroy those textures and drop the records.
 * KKLinkImage separately downloads an image from a URL into a UITexture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoTextureLinker : MonoBehaviour {
	#region singleton
	private static GoTextureLinker s_inst = null;
	public static GoTextureLinker Inst { get { return s_inst; } }
	#endregion

	private void Awake() {
		s_inst = this;
	}

	/// <summary>
	/// テクスチャ＋カウント
	/// </summary>
	public struct T_AtlasInfo {
		public string name;
		public int count;
		public Material material;
	}

	/// <summary>
	/// 保存してあるatlas情報
	/// </summary>
	public Dictionary<string, T_AtlasInfo> dic_atlas = new Dictionary<string, T_AtlasInfo>();

	/// <summary>
	/// ロード時、ロードが終わっているかどうか判断するリスト
	/// </summary>
	public Dictionary<string, string> loading_mat = new Dictionary<string, string>();

	/// <summary>
	/// テクスチャのテクスチャ保存します（連続で同じテクスチャ使わないと開放する。テクスチャあると複数開いてしまうから）。
	/// </summary>
	public Dictionary<string, Texture> dic_EffectTexture = new Dictionary<string, Texture>();

	public bool HasAtlasInfo(string name) {
		return dic_atlas.ContainsKey(name);
	}

	public bool HasTextureInfo(string name) {
		return dic_EffectTexture.ContainsKey(name);
	}

	private bool IsLoadingFile(string name) {
		return loading_mat.ContainsKey(name);
	}

	private T_AtlasInfo GetAtlasInfo(string name) {
		// Returns a default struct, with null name and material and count 0, when the name is
		// unknown.
		if (!HasAtlasInfo(name)) return new T_AtlasInfo();
		return dic_atlas[name];
	}

	/// <summary>
	/// 登録した情報を削除対応
	/// </summary>
	public void UnLinkAtlas(string name) {
		if (!HasAtlasInfo(name)) return;

		//count一つずつ消します
		var info = GetAtlasInfo(name);
		if (info.count > 1) {
			info.count--;
		} else {
			var info2 = GetAtlasInfo(name);
			// The record is removed only when its material still has a main texture. That texture
			// is destroyed with asset destruction allowed.
			if (info2.material != null && info2.material.mainTexture != null) {
				DestroyImmediate(info2.material.mainTexture, true);
				dic_atlas.Remove(name);
			}
		}

		//コンバイントテクスチャのテクスチャが消されません。同じテクスチャ＋毎回消すため
		//このようにおかないとテクスチャ複数開いてしまう
		if( HasTextureInfo(name) ) {
			DestroyImmediate(dic_EffectTexture[name], true);
			dic_EffectTexture.Remove(name);
		}
	}

	public void UnLinkTexture(string name) {
		UnLinkAtlas(name);
	}

	// z position of the dialog whose textures are linked next
	float z_add;
	public void SetZAdd(float z) {
		z_add = z;
	}

	public void UnLoadEffectTexture() {
		// Removes any atlas record that shares a key with an effect texture, then destroys every
		// stored effect texture.
		foreach (var item in dic_EffectTexture) {
			if (HasAtlasInfo(item.Key)) {
				dic_atlas.Remove(item.Key);
			}
			DestroyImmediate(item.Value, true);
		}
		dic_EffectTexture.Clear();
	}

	public void AllUnLinkAtlas(List<string> name_list) {
		// A null or empty list does nothing.
		if (name_list != null && name_list.Count > 0) {
			for (int i = 0; i < name_list.Count; i++) {
				UnLinkAtlas(name_list[i]);
			}
		}
	}

	#region Texture
	public void LinkTexture(Material mat, string tex_name = "", bool skill_texture = false) {
		DebugEmptyLogger.Log(string.Format("LinkTexture_mat start {0}", mat));

		// Only a material without a main texture starts a load, so an already linked material is
		// left alone.
		if (mat != null && mat.mainTexture == null) {
			StartCoroutine(CoLinkTexture(mat, tex_name, skill_texture));
		}

		DebugEmptyLogger.Log("LinkTexture_mat end");
	}

	public void LinkTexture(UISprite sprite) {

		DebugEmptyLogger.Log("LinkTexture_sprite start");
		StartCoroutine(CoLinkTexture(sprite));
		DebugEmptyLogger.Log("LinkTexture_sprite end");
	}

	public IEnumerator CoLinkTexture(UIAtlas atlas, string tex_name = "") {

		DebugEmptyLogger.Log("CoLinkTexture_atlas start");
		// Loads only when the atlas has a material but no texture, then marks the atlas dirty so
		// it is refreshed.
		if (atlas != null && atlas.spriteMaterial != null && atlas.texture == null) {
			yield return StartCoroutine(CoLinkTexture(atlas.spriteMaterial, tex_name));
			atlas.MarkAsDirty();
		}
		DebugEmptyLogger.Log("CoLinkTexture_atlas end");
	}

	private IEnumerator CoLinkTexture(Material mat, string tex_name = "", bool skill_texture = false) {

		DebugEmptyLogger.Log(string.Format("CoLinkTexture_Material start {0}", mat.name));

		//mat.name.StartsWith("N_")は味方の法線マップを読み込まないため
		if (mat.name.EndsWith("_N") || mat.name.StartsWith("N_"))
			yield break;

		//check HasAtlasInfo 今ロードしたmatをチェックします
		if (!HasAtlasInfo(mat.name)) {
			//リストに登録されて読み込んでいるとき、一回は読まれば二回もという必要がありません
			//新しいコンバイントテクスチャを作るからいつでも大丈夫です
			if (IsLoadingFile(mat.name) && !skill_texture)
				yield break;

			if (!skill_texture)
				loading_mat.Add(mat.name, mat.name);

			//store
			T_AtlasInfo ai = new T_AtlasInfo();
			ai.name = mat.name;
			ai.material = mat;

			// The AlphaClip shader is used while loading and is replaced by Transparent Colored
			// once the load ends, whether or not it succeeded.
			if (!skill_texture)
				mat.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");

			string name = string.Empty;
			WWW www;
			if ( tex_name.Equals(string.Empty) ) {

				name = mat.name;
				// Instanced copies of a material carry the " (Instance)" suffix. It is stripped so
				// the skill texture is requested by its base name.
				if (skill_texture)
					name = mat.name.Replace(" (Instance)", string.Empty);

				www = App.patch.GetLocalTextureWWW(name);

			} else {

				www = App.patch.GetLocalTextureWWW(tex_name);

			}

			yield return www;
			// Cleared before the error check, so a failed load can be requested again.
			loading_mat.Remove(mat.name);

			// On an error or a null bundle the material gets no texture, yet the record below is
			// still stored.
			if (www.error == null) {
				
				AssetBundle bundle = www.assetBundle;
				if (bundle != null) {
					Texture texture = bundle.mainAsset as Texture;
					mat.mainTexture = texture; //load
					bundle.Unload(false);
				}
			}

			if (!skill_texture)
				mat.shader = Shader.Find("Unlit/Transparent Colored");

			if (!skill_texture) {
				//Atlas
				ai.count++;
				dic_atlas[mat.name] = ai;

				//コンバインテクスチャ
				if (mat.name.Contains("skill_name"))
				{
					//相性スキル数値のテクスチャ
					dic_EffectTexture.Add(mat.name, dic_atlas[mat.name].material.mainTexture);
				}
			} else {
				//Effect
				string TextureName = mat.name;
				// The skill record is overwritten when an effect texture of that name already
				// exists; otherwise it is added.
				if( HasTextureInfo(TextureName) ) {
					ai.count++;
					dic_atlas[TextureName] = ai;
					dic_EffectTexture[TextureName] = mat.mainTexture;
				} else {
					ai.count++;
					dic_atlas.Add(TextureName,ai);
					dic_EffectTexture.Add(TextureName,mat.mainTexture);
				}
			}
		} else if (skill_texture) {
			//Effect
			//登録した情報（ロードされたテクスチャ）を使って、今必要なテクスチャを作成・編集する。
			if( HasTextureInfo(mat.name) ) {
				mat.mainTexture = dic_EffectTexture[mat.name];
			}
		} else {
			//登録された情報を持っているとき、登録した情報を返します
			if (HasAtlasInfo(mat.name)) {
				mat = dic_atlas[mat.name].material;
			}
		}

		DebugEmptyLogger.Log("CoLinkTexture_Material end");
	}

	private IEnumerator CoLinkTexture(UISprite sprite){

		DebugEmptyLogger.Log("CoLinkTexture start");
		yield return StartCoroutine(CoLinkTexture(sprite.atlas,string.Empty));
		sprite.MarkAsChanged(); //load
		DebugEmptyLogger.Log("CoLinkTexture end");

	}
	#endregion

	#region EtcTex

	public void KKLinkImage(UITexture kktexture, string img_url) {
		StartCoroutine(CoKKLinkImage(kktexture,img_url));
	}

	private IEnumerator CoKKLinkImage(UITexture kktexture, string img_url) {
		WWW www = new WWW(img_url);
		yield return www;

		// The texture is assigned only on success; on an error the UITexture keeps its previous
		// texture.
		if (string.IsNullOrEmpty(www.error)) {
			Texture2D texture = www.texture;
			kktexture.mainTexture = texture;
		}
	}
	#endregion
}
