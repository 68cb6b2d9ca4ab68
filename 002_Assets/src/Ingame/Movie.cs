/*
 * Plays a full-screen movie with its background music and runs a caller's callback when it ends.
 * Either play method hides the top screen, stores the callback, spawns the pnl_movie prefab and
 * hands it EndCallBack as its finish hook. The is_playing flag blocks a second start until
 * EndCallBack clears it. EndCallBack also destroys every object tagged movie_bgm and then invokes
 * the stored callback once.
 */
using UnityEngine;
//===========================================================================================================================================================

//===========================================================================================================================================================
public class Movie
{
	/// <summary>
	/// Set by either play method and cleared only in EndCallBack, so a movie that never reports its
	/// end makes every later play call return early.
	/// </summary>
	bool								is_playing	= false;
	GoMovie.VoidFn						callback_fn	= null;

	//===========================================================================================================================================================
	//	CTOR/DTOR
	//===========================================================================================================================================================
	public		Movie()
	{

	}

	//===========================================================================================================================================================
	//	PUB: Play movie using external data & set finish-callback
	//===========================================================================================================================================================
	public		void								PlayExternal(Def.MOVIE mov, GoMovie.VoidFn callback_fn = null, bool skip = true)
	{
		// Both names come from the enum member's text: a member named X gives the path
		// and/mov_X.ogv and the sound name mbg_X.
		string				path			= string.Format("and/mov_{0}.ogv", mov);
		string				snd_path		= string.Format("mbg_{0}", mov);

		//Destroy Info Panel
		if(ScreenItem.pnl_info != null)
			GameObject.Destroy(ScreenItem.pnl_info);
		//Destroy Noti panel
		if(ScreenItem.pnl_noti != null)
			GameObject.Destroy(ScreenItem.pnl_noti);

		//Check playing
		if(is_playing)
		{
			// The info and notice panels are already destroyed by this point, so they go even when
			// this call is rejected because a movie is playing.
			return;
		}

		//Play movie
		is_playing		= true;
			
		// The top screen is only hidden here; nothing in this class makes it visible again.
		ScreenItem			prev_screen		= App.sm.Peek();
		if(prev_screen != null)
			prev_screen.SetVisible(false);

		//Instantiate movie panel
		this.callback_fn			= callback_fn;

		GoMovie				mov_play		= PrefabHelper.InstantiatePrefab<GoMovie>("Panels/pnl_movie");
		// EndCallBack is the only route to the caller's callback, which keeps the busy flag and
		// music cleanup ahead of it.
		mov_play.PlayExternal(path, EndCallBack, skip);
		
		
		//Play Movie bg music
		App.sound.Play(snd_path);		
	}

	//===========================================================================================================================================================
	//	PUB: Play movie using internal data & Set finish-callback ( asset manager )
	//===========================================================================================================================================================
	public		void								PlayInternal(Def.MOVIE mov, GoMovie.VoidFn callback_fn = null, bool skip = true)
	{
		// Same flow as PlayExternal, but the path has no and/ prefix, no panels are removed, and
		// the music goes through App.sound.PlayInternal.
		string				path			= string.Format("mov_{0}.ogv", mov);
		string				snd_path		= string.Format("mbg_{0}", mov);

		//Check playing
		if(is_playing)
		{
			return;
		}

		//Play movie
		is_playing		= true;
			
		ScreenItem			prev_screen		= App.sm.Peek();
		if(prev_screen != null)
			prev_screen.SetVisible(false);

		//Instantiate movie panel
		this.callback_fn			= callback_fn;

		GoMovie				mov_play		= PrefabHelper.InstantiatePrefab<GoMovie>("Panels/pnl_movie");
		mov_play.PlayInternal(path, EndCallBack, skip);

		//Play Movie bg music
		App.sound.PlayInternal(snd_path);		
	}

	//===========================================================================================================================================================
	//	PRI: Called when movie is finished
	//===========================================================================================================================================================
	void								EndCallBack()
	{
		// Every object tagged movie_bgm is removed, whichever play method started the movie.
		GameObject[]		bgm_obj			= GameObject.FindGameObjectsWithTag("movie_bgm");
		if(bgm_obj != null)
		{
			for(int i=0; i<bgm_obj.Length; i++)
			{
				GameObject.Destroy(bgm_obj[i]);
			}
		}
		
		// Cleared before the callback runs, so the callback itself can start another movie.
		is_playing		= false;

		// The callback is copied and the field nulled before the call. It runs only once, and a
		// callback set by a movie started inside it is not wiped afterwards.
		GoMovie.VoidFn		fn				= callback_fn;
		callback_fn			= null;
		if(fn != null)
		{
			fn();
		}
	}
}
