using UnityEngine;

// 애니메이션 끝 이벤트(AnimationEvent)를 받아 GoPlayBattleSequence 에 알린다
public class AnimationEventReceiver : MonoBehaviour
{
	public GameObject receiver;
	public int seq;

	// 애니메이션만 끝남
	void Finish()
	{
		Notify();
		if (receiver != null)
		{
			receiver.SendMessage("Finish", SendMessageOptions.DontRequireReceiver);
		}
	}

	// 애니메이션이 끝나면 자기 오브젝트를 지운다
	void FinishDestroy()
	{
		Notify();
		if (receiver != null)
		{
			receiver.FGetComp<GoPlayBattleSequence>().DelObject(gameObject);
			receiver.SendMessage("Finish", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Notify()
	{
		if (receiver == null)
		{
			return;
		}
		GoPlayBattleSequence player = receiver.FGetComp<GoPlayBattleSequence>();
		player.DelPlayingAni(seq);
		player.DelAniEvent(this);
	}
}
