/*
 * Waits for the particle on the "modal" child to call back. It then sends receive_func to the
 * receiver set by AddEvent, if any, and destroys itself.
 */
using UnityEngine;

public class GoBattleStartRaid : MonoBehaviour
{
	private GameObject		receiver;
	private string			receive_func;
	
	private NParticle	particle;

	void Awake()
	{
		particle = this.FGetComp<NParticle> ("modal");
		
		particle.SetCallBack (new NParticle.VoidFn (FinishAni));
	}
	
	public void AddEvent (GameObject receiver, string fn_str)
	{
		this.receiver = receiver;
		receive_func = fn_str;
	}

	void Update ()
	{
	
	}
	
	private void FinishAni ()
	{
		if (receiver != null)
		{
			receiver.SendMessage (receive_func, SendMessageOptions.DontRequireReceiver);
		}
		
		// The object is destroyed even when no receiver was set.
		Destroy (gameObject);
	}
}
