/*
 * Starts the app and responds to its lifecycle events. Start restores saved volume and vibration
 * settings, looks up the scene's receiver and manager components, and initialises crypto and the
 * UI locale. It then shows the splash screen, after the station ID movie for countries other than
 * English and Taiwan. Saved preferences are flushed on quit and when focus is lost. On pause and
 * on resume, the textures of atlases not tracked by App.am or GoTextureLinker and not listed in
 * except_names are cleared, and unused assets are unloaded; on resume those atlases are reloaded
 * under a cover image.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GuiEntryPoint : MonoBehaviour {

	// 最初のアプリ起動か
	private bool is_first_app_open = true;

	void Start() {
		PreviewLabs.PlayerPrefs.Init();

		App.sound.SetMasterVolume(Option.GetFloat("master_volume", 1.0f));
		// These defaults apply only when no value is saved: 1.0 master, 0.6 BGM and 1.0 effects.
		App.sound.SetBgmVolume(Option.GetFloat("bgm_volume", 0.6f));
		App.sound.SetEffectVolume(Option.GetFloat("effect_volume", 1.0f));

		App.vibration.is_vibrate_on = Option.GetBool("vibrate_on", true);

		GameObject.Find("ReceiverObject").FGetComp<NortatorController>();
		App.pc = GameObject.Find("Manager").FGetComp<NortatorContainer>();
		GameObject.Find("Manager").FGetComp<PostOfficeTest>();

		App.crypto.Init();

		App.ui_locale.Load();

		if(App.conf.country_code != Conf.LOCALE_COUNTRY.English && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan) {
			// The splash screen is pushed from the callback passed with the movie.
			App.movie.PlayInternal( Def.MOVIE.station_id, () => {
				App.sm.PushCom<ScSplashScreen>("pnl_splash_screen_2", null);
			}, false );
		} else {
			App.sm.PushCom<ScSplashScreen>("pnl_splash_screen_2", null);
		}

		App.patch.SetPatchType(Def.PATCHTYPE.GAMEIMAGE);
	}

	void OnApplicationQuit()
	{
		DebugEmptyLogger.Close();
		PreviewLabs.PlayerPrefs.Flush();
	}

	/// <summary>
	/// Called when [application focus].
	/// </summary>
	/// <param name="is_focused">If set to <c>true</c> is focused.</param>
	void OnApplicationFocus(bool is_focused)
	{
		if (is_focused == false) PreviewLabs.PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// アプリケーションがポーズ状態に行く前に呼ばれます
	/// ゲームを終了する前に、データーを保存をするには安全なタイミング
	/// ゲームスレッドによっては必ず呼び出されますコールではありません。
	/// </summary>
	/// <param name="is_paused">If set to <c>true</c> is paused.</param>
	private void OnApplicationPause(bool is_paused) {
		// The first pause event is ignored and returns before any texture handling.
		if (is_first_app_open) {
			is_first_app_open = false;
			return;
		}

		// Peek must return a screen here; the request screen is taken out of quick mode on every
		// later pause and resume.
		if ((App.sm.Peek().pnl_name).Equals("pnl_request")) {
			App.sm.PeekComp<ScRequest>().SetQuick(false);
		}
		if (is_paused == false) {
			// 削除されるコンバインテクスチャを取り出す
			List<UIAtlas> need_update_atlases = new List<UIAtlas>();
			UIAtlas[] atlases = (UIAtlas[])Resources.FindObjectsOfTypeAll(typeof(UIAtlas));
			// With no atlases the method returns here, so no relink and no server time request
			// happen.
			if (atlases.Length == 0) return;

			foreach (var atlas in atlases) {
				if (App.am.HasAtlasInfo(atlas.name)) continue;
				if (GoTextureLinker.Inst.HasAtlasInfo(atlas.name)) continue;

				var mat = atlas.spriteMaterial;
				// except_names is matched against the material's name, not the atlas name, and the
				// Contains check on the list adds each atlas only once.
				if (!this.except_names.Contains(mat.name) && !need_update_atlases.Contains(atlas)) {
					need_update_atlases.Add(atlas);
					// A cleared texture can be freed by UnloadUnusedAssets, and CoLinkTexture
					// reloads the atlas afterwards because it only loads atlases that have no
					// texture.
					mat.mainTexture = null;	// remove texture
				}
			}

			UnityEngine.Resources.UnloadUnusedAssets();

			// 先にアセット等のメモリ解放処理を走らせる
			StartCoroutine(CoOnApplicationResume(need_update_atlases));
			// The server time request is made in the same frame the relink coroutine starts, not
			// after the relink.
			App.lp.ReqServerTime();
		} else {
			// 削除されたテクスチャをもつコンバインテクスチャを破棄する
			UIAtlas[] atlases = (UIAtlas[])Resources.FindObjectsOfTypeAll(typeof(UIAtlas));
			if (atlases.Length == 0) return;

			foreach (var atlas in atlases) {
				if (App.am.HasAtlasInfo(atlas.name)) continue;
				if (GoTextureLinker.Inst.HasAtlasInfo(atlas.name)) continue;

				var mat = atlas.spriteMaterial;
				if (!this.except_names.Contains(mat.name)) {
					mat.mainTexture = null;	// remove texture
				}
			}

			UnityEngine.Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// アセット等のメモリ解放処理後に、
	/// テクスチャを再リンクする
	/// </summary>
	/// <param name="need_update_atlases"></param>
	/// <returns></returns>
	private IEnumerator CoOnApplicationResume(List<UIAtlas> need_update_atlases) {
		// When there is nothing to relink, no cover is shown.
		if (need_update_atlases.Count == 0) {
			yield break;
		}

		// カバー画像
		var resume_prefab = Resources.Load("Prefabs/App/resume_cover", typeof(GameObject));
		// The cover is placed at z -150 while the atlases reload, and is destroyed once every
		// atlas and sprite has been refreshed.
		var resume_go = Instantiate(resume_prefab, new Vector3(0.0f, 0.0f, -150f), Quaternion.identity) as GameObject;

		// コンバイントテクスチャ再リンク
		foreach (var atlas in need_update_atlases) {
			// Atlases reload one after another, each waiting for its texture bundle.
			yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas));
			atlas.MarkAsDirty();
		}

		// 個別スプライトの再リンク
		var sprites = (UISprite[])Resources.FindObjectsOfTypeAll(typeof(UISprite));
		foreach (var sprite in sprites) {
			// Every UISprite is marked changed, whether or not it is in the scene, so it redraws
			// with the reloaded textures.
			sprite.MarkAsChanged();
		}

		// カバー画像
		Destroy(resume_go);
	}

	// ネイティブのバックキーを押した時
	void Update() {
		// Polled every frame; the action itself is left to App.android.
		if (App.android.IsPushedBackButton) {
			App.android.BackButtonAction();
		}
	}
	
	#region private variables

	// resume 時に破棄しないで良いアトラス名
	private List<string> except_names = new List<string>() {
		"nanum",
		"patch_character",
		"patch_bg",
		"splash_screen",
		"secretary_character",
		"ui",
		"ui_2",
		"ui_3",
		"ui_battle_1",
		"ui_battle_2",
		"ui_detail",
		"mini_star",
		"ui_loading",
		"ui_detail_2",
		"ui_raid",
		"ui_btn",
		"ui_btn_twn",
		"ui_eye_jpn",
		"ui_detail_3",
		"ui_raid",
		"patch_yuki_face",
		"ui_pvp",
		"card_jpn_card",
		"card_jpn_frame_battle_image",
		"card_jpn_frame_thumbnail_image",
		"ui_detail_4",
		"ui_gate",
		"text_dspr_image_text",
		"ui_storage",
		"ui_dungeon_buff",
		"ui_time_limited",
		"twn_gacha_today",
		"ui_event",
		"ui_dark_explore",
		"ui_n_store",
		"ui_guild",
		"ui_guild_2",
		"ui_btn_2",
		"ui_btn_3",
		"bg_title",
		"ui_event",
		"ui_guild_buff",
		"ui_crew_raid",
		"ui_option",
		"ui_grade"
	};
	#endregion
}
