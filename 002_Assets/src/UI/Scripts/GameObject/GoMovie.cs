/*
 * Full-screen movie player. PlayInternal or PlayExternal stores the callback and the skip flag.
 * Both the movie's own finish event and a skip click end in OnFinished, which pauses playback,
 * runs the callback and destroys the object.
 */
using UnityEngine;


public class GoMovie : MonoBehaviour
{
	public delegate void VoidFn();

	private NMovie movie_tex;

	public VoidFn callback_fn;

	private bool skip;

	private void Awake()
	{
		gameObject.transform.position = new Vector3(0, 0, -150f);
		BoxCollider bc = this.FGetComp<BoxCollider>();
		// A 1500 by 1500 collider catches clicks across the screen, so OnClick can skip the movie.
		bc.size = new Vector3(1500, 1500, 1);
		this.movie_tex = this.FGetComp<NMovie>("plane_movie");
		this.movie_tex.MovieMaterial = this.movie_tex.renderer.material;
		this.movie_tex.onFinished += OnFinished;
		this.movie_tex.m_loop = false;

		GameObject.Destroy(this.GetGobj("lbl_title"));
	}

	public void PlayInternal(string mov_fname, VoidFn callback_fn, bool skip)
	{
		this.callback_fn = callback_fn;
		this.skip = skip;
		this.movie_tex.PlayInternal(mov_fname);
	}

	public void PlayExternal(string mov_fname, VoidFn callback_fn, bool skip)
	{
		this.callback_fn = callback_fn;
		this.skip = skip;
		this.movie_tex.PlayExternal(mov_fname);
	}

	private void OnClick()
	{
		if (skip)
			OnFinished(null);
	}

	private void OnFinished(NMovie sender)
	{
		this.movie_tex.Pause = true;
		if (this.callback_fn != null)
		{
			callback_fn();
		}
		GameObject.Destroy(gameObject);
	}
}
