using UnityEngine;

// Walk effect of the story player: the front background (both show the same picture) zooms in a step, then tells the receiver.
public class RequestWalkEffect : MonoBehaviour
{
	private GameObject receiver;
	private string receive_func;
	private GameObject bg_front;
	private Vector3 scale;

	public void AddEvent(GameObject receiver, string receive_func)
	{
		this.receiver = receiver;
		this.receive_func = receive_func;
	}

	public void NewBG(string name_spr, GameObject bg_1, GameObject bg_2)
	{
		bg_front = bg_2;
		scale = bg_1.transform.localScale;
	}

	public void PlayWalkEffect()
	{
		App.sound.Play(Def.SOUND.se_walk);
		bg_front.transform.localScale = scale;
		TweenScale twn = TweenScale.Begin(bg_front, 0.9f, scale * 1.5f);
		twn.eventReceiver = gameObject;
		twn.callWhenFinished = "OnFinishedStep";
	}

	void OnFinishedStep()
	{
		bg_front.transform.localScale = scale;
		receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
	}
}
