/*
 * Plays sounds through GoSoundManager, looking a name up in the sound table when given an id.
 * Names are routed by prefix: "bg_" goes to background music, "mbg_" to movie music, and anything
 * else to effects. The volume setters apply the value and also store it in
 * PreviewLabs.PlayerPrefs, so it can be read back later.
 */
using UnityEngine;

public class Sound
{
    public Sound() { }

	public void Play( Def.SOUND snd )
	{
		// NONE returns before the table lookup.
		if( Def.SOUND.NONE == snd )
			return;

		string snd_name = App.db.Get<string>( DATA_DB.DT.SOUND_TABLE, DATA_DB.SOUND_TABLE.sound_name, (int)snd );
		// A missing or empty name from the table plays nothing.
		if( snd_name != null && snd_name != string.Empty )
			Play( snd_name );
	}

	public void Play( int snd_id )
	{
		string snd_name = App.db.Get<string>( DATA_DB.DT.SOUND_TABLE, DATA_DB.SOUND_TABLE.sound_name, snd_id );
		if( snd_name != null && snd_name != string.Empty )
			Play( snd_name );
	}


	public void Play( string snd )
	{
		// "mbg_" does not start with "bg_", so the checks cannot overlap.
		if( IsBgm( snd ) )
			GoSoundManager.Inst.PlayBgm( snd );
		else if( IsMovieBgm( snd ) )
			GoSoundManager.Inst.PlayMovieBgm( snd );
		else
			GoSoundManager.Inst.PlayEffect( snd );
	}

	public void PlayInternal( string snd )
	{
		GoSoundManager.Inst.PlayInternal( snd );
	}

	public void PlayInternalChannel( string snd, int channel )
	{
		GoSoundManager.Inst.PlayInternalChannel( snd, channel );
	}

	public void PlayChannel( string snd, int channel = 0 )
	{
		GoSoundManager.Inst.PlayChannel( snd, channel );
	}

	// 인게임에서 GoSoundManager.Inst.PlayChannel( snd, channel ); 이런 식으로 만들어진 사운드는 OnDestory() 에서 이 함수를 이용하여 지워줌다
	public void ClearChannelSounds()
	{
		GameObject[] audios = GameObject.FindGameObjectsWithTag("audio_channel");
		if( audios == null )
			return;

		for( int i = 0; i < audios.Length; ++i ) {
			GameObject go = audios[i];
			// Objects whose name contains "-1" are skipped, which keeps fixed in-game sounds such
			// as ambience playing.
			if( go.name.Contains("-1") )		// 채널이 -1 이면 ambiant 와 같은 인게임에 고정 출력되어야 하는 사운드이다. 나가지 않음
				continue;
			GameObject.Destroy(go);
		}
	}

	public void StopBgm()
	{
		GoSoundManager.Inst.StopBgm();
	}

	public void PauseBgm()
	{
		GoSoundManager.Inst.PauseBgm();
	}


	#region 볼륨
    public void SetEffectVolume( float v )
	{
		GoSoundManager.Inst.EffectVolume = v;
        // These keys are "effect_volume", "bgm_volume" and "master_volume".
        PreviewLabs.PlayerPrefs.SetFloat( "effect_volume", v );
    }

	public void SetBgmVolume( float v )
	{
		GoSoundManager.Inst.BgmVolume = v;
        PreviewLabs.PlayerPrefs.SetFloat( "bgm_volume", v );
    }


    public void SetMasterVolume(float v)
    {
        GoSoundManager.Inst.MasterVolume = v;
        PreviewLabs.PlayerPrefs.SetFloat("master_volume", v);
    }
    #endregion

    #region check.
    private bool IsBgm( string snd )
	{
		return snd.StartsWith( "bg_" );
	}

	private bool IsMovieBgm( string snd )
	{
		return snd.StartsWith( "mbg_" );
	}
	#endregion
};
