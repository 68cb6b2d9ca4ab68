using UnityEngine;

// The dungeon-ticket tattoo effect of the story player; when it ends the story goes on (ScRequest.EndActiong).
public class GoAniTatoo : MonoBehaviour
{
	void Start()
	{
		App.sound.Play(Def.SOUND.se_tatoo);
		Animan ani = this.FGetComp<Animan>();
		ani.AddCallBack(App.sm.PeekGobj(), "EndActiong");
		ani.PlayAnimation("ani_tatoo", true, false);
	}
}
