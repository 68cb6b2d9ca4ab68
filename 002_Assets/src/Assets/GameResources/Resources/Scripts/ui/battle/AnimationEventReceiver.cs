using System.Linq;
using UnityEngine;

// 애니메이션 끝 이벤트(AnimationEvent)를 받아 GoPlayBattleSequence 에 알린다
public class AnimationEventReceiver : MonoBehaviour
{
	public GameObject receiver;
	public int seq;
	int notified = -1;

	// an effect with no clip playing (particles) ends when its particles have died
	void Update()
	{
		if (receiver == null || seq == notified || GetComponentsInChildren<Animation>().Any(a => a.isPlaying)) return;
		if (GetComponentsInChildren<ParticleSystem>().All(p => !p.IsAlive())) FinishDestroy();
	}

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
		notified = seq;
		GoPlayBattleSequence player = receiver.FGetComp<GoPlayBattleSequence>();
		player.DelPlayingAni(seq);
		player.DelAniEvent(this);
	}
}
