/*
 * Polls the particle system each frame. Once it is no longer alive, it runs the callback a single
 * time and removes this component.
 */
using UnityEngine;

public class NParticle : MonoBehaviour
{
	public delegate void VoidFn();

	VoidFn callback_fn;
	private ParticleSystem ps;
	private bool called;

	void Awake()
	{
		ps = this.FGetComp<ParticleSystem>();
	}

	void Update()
	{
		if (!ps.IsAlive() && !called)
		{
			called = true;

			if (callback_fn != null)
				callback_fn();

			Destroy(this);
		}
	}

	public void SetCallBack(VoidFn callback_fn) { this.callback_fn = callback_fn; }
}
