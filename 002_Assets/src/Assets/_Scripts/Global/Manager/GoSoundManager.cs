/*
 * Plays background music and sound effects from one object that persists across scenes and is
 * reached through Inst. Background music uses the object's own looping AudioSource: PlayBgm loads
 * the clip as an asset bundle from App.patch, then CoChangeBgm fades the old track out and the new
 * one in. Each effect gets a temporary GameObject with its own AudioSource, which is destroyed
 * shortly after the clip ends. Objects tagged as channels can be cut off by a later request on the
 * same channel number. EffectVolume is stored already multiplied by MasterVolume, and most play
 * methods return early when the master volume or the relevant volume is zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// BGM + SE の両方を担当
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GoSoundManager : MonoBehaviour {
	#region singleton
	private static GoSoundManager s_inst;
	public static GoSoundManager Inst { get { return s_inst; } }
	#endregion

	#region define
	private const float BASE_VOLUMN = 0.2f;
	private const float DESTROY_ADDITIONAL_TIME = 0.5f;	// 削除待ち時間
	private const float INTERVL_TIME = 0.6f;
	#endregion

	/// <summary>
	/// Set true once a BGM clip has finished loading, and never reset in this class; until then
	/// StopBgm and PauseBgm do nothing.
	/// </summary>
	private bool is_playing_bgm = false;

	private float effect_volume = 1;
	private float master_volume = 1;

	public float EffectVolume {
		set {
			// Stores the given value multiplied by the current master volume, and effect clips
			// play at that product. For example, master 0.5 and value 0.8 store 0.4, and the
			// getter divides back to 0.8. Setting MasterVolume later does not rescale the stored
			// value.
			effect_volume = value * master_volume;
		}
		get {
			// Avoids dividing by zero: when the master volume is 0, the getter reports 0 whatever
			// was set.
			if (master_volume != 0.0f)
				return effect_volume / master_volume;
			else
				return 0.0f;
		}
	}

	/// <summary>
	/// Reads and writes the AudioSource volume directly, so during a fade it reports the current
	/// fade level, and CoChangeBgm overwrites any value set mid-fade.
	/// </summary>
	public float BgmVolume {
		set {
			audio.volume = value;
		}
		get {
			return audio.volume;
		}
	}

	public float MasterVolume {
		set {
			master_volume = value;
		}
		get {
			return master_volume;
		}
	}

	// 現在再生中のBGM
	private string cur_bgm = string.Empty;

	private void Awake() {

		// The last instance to wake becomes Inst.
		s_inst = this;

		DontDestroyOnLoad(gameObject);
		audio.loop = true;
		audio.volume = Option.GetFloat("bgm_volume", 1.0f);
	}

	public void PlayBgm(string snd) {
		if (MasterVolume == 0.0f) return;
		if (BgmVolume == 0.0f) return;
		// cur_bgm is set before the clip loads, so a repeated request for the same name is
		// dropped, even while the first is still loading. StopBgm clears it so the same track can
		// be started again.
		if (cur_bgm == snd) return;
		cur_bgm = snd;

		StartCoroutine(CoPlayBgm(snd));
	}

	/// <summary>
	/// There is no duplicate check here: each call plays another one-shot copy on a temporary
	/// object tagged movie_bgm, at the effect volume.
	/// </summary>
	public void PlayMovieBgm(string snd) {
		if (MasterVolume == 0.0f) return;
		if (BgmVolume == 0.0f) return;

		StartCoroutine(CoPlayMovieBgm(snd));
	}

	public void PlayInternal(string snd) {
		// Plays a Resources clip from the locale folder, without checking any volume.
		PlayClipAtPoint(GetClip(snd), gameObject.transform.localPosition, effect_volume);
	}

	public void PlayInternalChannel(string snd, int channel) {
		if (MasterVolume == 0.0f) return;
		if (EffectVolume == 0.0f) return;

		// Destroying the objects with this channel's name stops a clip still playing on that
		// channel before the new one starts.
		var gos = GameObject.FindGameObjectsWithTag("audio_channel");
		string obj_name = GetChannelObjName(channel);
		if (gos != null) {
			for (int i = 0; i < gos.Length; ++i) {
				GameObject go = gos[i];
				if (go.name == obj_name)
					Destroy(go);
			}
		}

		PlayClipAtPointChannel(channel, GetClip(snd), gameObject.transform.localPosition, effect_volume);
	}

	/// <summary>
	/// 衝突のあるエフェクト等の再生用
	/// </summary>
	/// <param name="snd"></param>
	/// <param name="channel"></param>
	public void PlayChannel(string snd, int channel = 0) {
		if (MasterVolume == 0.0f) return;
		if (EffectVolume == 0.0f) return;

		// 再生中なら止める
		var gos = GameObject.FindGameObjectsWithTag("audio_channel");
		string obj_name = GetChannelObjName(channel);
		if (gos != null) {
			for (int i = 0; i < gos.Length; ++i) {
				GameObject go = gos[i];
				if (go.name == obj_name)
					Destroy(go);
			}
		}

		StartCoroutine(CoPlayClipAtPointChannel(channel, snd));
	}

	/// <summary>
	/// 他のによって遮られないエフェクト用
	/// </summary>
	/// <param name="snd"></param>
	public void PlayEffect(string snd) {
		if (MasterVolume == 0.0f) return;
		if (EffectVolume == 0.0f) return;

		// Channel -1 gives objects named Channel-1, which PlayChannel only stops when it is itself
		// called with channel -1, so these effects can overlap freely.
		StartCoroutine(CoPlayClipAtPointChannel(-1, snd));
	}

	public void StopBgm() {
		if (!is_playing_bgm) return;
		audio.Stop();
		cur_bgm = string.Empty;
	}

	public void PauseBgm() {
		if (is_playing_bgm)
			audio.Pause();
	}

	private AudioClip GetClip(string snd) {
		// Picks the Resources sound folder by country code: Japan, Taiwan and English have their
		// own folders, and any other code falls back to KOR. Resources.Load yields null when no
		// clip of that name exists.
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {
			return Resources.Load("Gstar/snd/JPN/" + snd, typeof(AudioClip)) as AudioClip;
		} else if(App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			return Resources.Load("Gstar/snd/TWN/" + snd, typeof(AudioClip)) as AudioClip;
		} else if(App.conf.country_code == Conf.LOCALE_COUNTRY.English) {
			return Resources.Load("Gstar/snd/ENG/" + snd, typeof(AudioClip)) as AudioClip;
		} else {
			return Resources.Load("Gstar/snd/KOR/" + snd, typeof(AudioClip)) as AudioClip;
		}
	}

	private IEnumerator CoPlayClipAtPointChannel(int channel, string snd) {
		var www = App.patch.GetLocalSoundWWW(snd);
		yield return www;

		AssetBundle bundle = www.assetBundle;
		AudioClip clip = bundle.mainAsset as AudioClip;
		// Unload(false) frees the bundle but keeps the loaded clip for playback.
		bundle.Unload(false);

		PlayClipAtPointChannel(channel, clip, gameObject.transform.localPosition, effect_volume);
	}

	private IEnumerator CoPlayMovieBgm(string snd) {
		var www = App.patch.GetLocalSoundWWW(snd);
		yield return www;

		AssetBundle bundle = www.assetBundle;
		AudioClip clip = bundle.mainAsset as AudioClip;
		bundle.Unload(false);

		PlayClipAtPoint(clip, gameObject.transform.localPosition, effect_volume);
	}

	private IEnumerator CoPlayBgm(string snd) {
		var www = App.patch.GetLocalSoundWWW(snd);
		yield return www;

		AssetBundle bundle = www.assetBundle;
		AudioClip clip = bundle.mainAsset as AudioClip;
		bundle.Unload(false);

		// The fade runs in its own coroutine, and is_playing_bgm is set as soon as it starts,
		// before the new clip plays.
		StartCoroutine(CoChangeBgm(INTERVL_TIME, clip));
		is_playing_bgm = true;
	}

	/// <summary>
	/// フェード機能付きの曲変更
	/// </summary>
	/// <param name="intervl_time">フェードイン・アウトにかける時間(以上)</param>
	/// <param name="audio_clip">変更後のBGMデータ</param>
	/// <returns></returns>
	private AudioClip temp_clip = null;
	private IEnumerator CoChangeBgm(float intervl_time, AudioClip audio_clip) {
		float begin, end;

		// フェードアウト
		begin = Option.GetFloat("bgm_volume", 1.0f);
		end = 0.0f;
		temp_clip = audio_clip;

		// step is the fade rate per second. With the 0.6 s interval, step is about 1.67, so at 60
		// fps f grows by about 0.028 a frame and each half of the fade takes at least 36 frames.
		// Mathf.Lerp clamps f above 1 to the end value.
		float step = 1.0f / intervl_time;
		float f = 0.0f;
		while (f <= 1.0f) {
			f += step * Time.deltaTime;
			audio.volume = Mathf.Lerp(begin, end, f);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}

		// temp_clip holds the most recently requested clip. An older fade that finds it replaced
		// stops after fading out and leaves the newer coroutine to switch tracks.
		if (temp_clip != audio_clip) {
			yield break;	// 途中で BGM が変更された場合即時終了
		}

		// BGM変更
		audio.clip = audio_clip;
		audio.Play();

		// フェードイン
		begin = 0.0f;
		end = Option.GetFloat("bgm_volume", 1.0f);

		f = 0.0f;
		while (f <= 1.0f) {
			f += step * Time.deltaTime;
			audio.volume = Mathf.Lerp(begin, end, f);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}
	}

	/// <summary>
	/// ゲームオブジェクトを作成しそこに音をセットして再生
	/// </summary>
	/// <param name="clip"></param>
	/// <param name="pos"></param>
	/// <param name="volume"></param>
	private void PlayClipAtPoint(AudioClip clip, Vector3 pos, float volume = 1) {
		GameObject go = new GameObject("TempAudio");
		go.transform.position = pos;
		AudioSource a = go.AddComponent<AudioSource>();
		a.volume = volume;
		a.clip = clip;
		a.Play();
		// The object is destroyed half a second after the clip's length, so the clip must be
		// non-null.
		Destroy(go, clip.length + DESTROY_ADDITIONAL_TIME);
		go.tag = "movie_bgm";
	}

	private void PlayClipAtPointChannel(int channel, AudioClip clip, Vector3 pos, float volume = 1) {
		// The object's name encodes the channel number, which is how PlayChannel and
		// PlayInternalChannel find and stop it.
		GameObject go = new GameObject(GetChannelObjName(channel));
		DebugEmptyLogger.Log("go : " + go);
		DebugEmptyLogger.Log("clip : " + clip);
		go.transform.position = pos;
		AudioSource a = go.AddComponent<AudioSource>();
		a.volume = volume;
		a.clip = clip;
		a.Play();
		Destroy(go, clip.length + DESTROY_ADDITIONAL_TIME);
		go.tag = "audio_channel";
	}

	private string GetChannelObjName(int channel) {
		return string.Format("Channel{0}", channel);
	}
}
