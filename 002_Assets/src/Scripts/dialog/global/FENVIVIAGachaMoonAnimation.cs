using System.Collections;
using UnityEngine;

// The moon of the gacha reveal: rises (brighter for a rare card), then tells the controller (OnFinishMoon); recedes at the end.
public class FENVIVIAGachaMoonAnimation : MonoBehaviour
{
	public GameObject go_controller_class;

	Animation ani_moon;
	GameObject pts_rare;

	void Awake()
	{
		ani_moon = this.FGetComp<Animation>("ani_moon");
		pts_rare = this.GetGobj("pts_rare_moon");
		ResetData();
	}

	public void Play(bool is_rare)
	{
		pts_rare.SetActive(is_rare);
		ani_moon.Play("GachaMoonAnimation");
		StartCoroutine(WaitMoon(ani_moon.GetClip("GachaMoonAnimation").length));
	}

	IEnumerator WaitMoon(float time)
	{
		yield return new WaitForSeconds(time);
		go_controller_class.SendMessage("OnFinishMoon", SendMessageOptions.DontRequireReceiver);
	}

	public void PlayRecededMoon()
	{
		ani_moon.Play("GachaMoonRecededAnimation");
	}

	public void ResetData()
	{
		ani_moon.Stop();
		pts_rare.SetActive(false);
	}
}
