using System.Collections;
using UnityEngine;

// Movie texture player of GoMovie. No video decoding on this platform: a movie ends one frame after it starts.
public class NMovie : MonoBehaviour
{
	public delegate void MovieFn(NMovie sender);

	public event MovieFn onFinished;
	public Material MovieMaterial;
	public bool m_loop;
	public bool Pause;

	public void PlayInternal(string fname)
	{
		StartCoroutine(CoPlay());
	}

	public void PlayExternal(string fname)
	{
		StartCoroutine(CoPlay());
	}

	IEnumerator CoPlay()
	{
		Pause = false;
		yield return null;
		if (!m_loop && !Pause && onFinished != null)
			onFinished(this);
	}
}
