/*
 * First splash screen: it waits two seconds, then pushes the second splash panel driven by
 * ScSplashScreen.
 */
using UnityEngine;
using System.Collections;

public class ScSplashScreenFirst : MonoBehaviour {


	void Start () {
		StartCoroutine(CoSplashPlay());
	}

	void NextSplashScreen()
	{
		App.sm.PushCom<ScSplashScreen>("pnl_splash_screen_2");
	}

	IEnumerator CoSplashPlay()
	{
		yield return new WaitForSeconds(2.0f);
		NextSplashScreen();
	}
}
