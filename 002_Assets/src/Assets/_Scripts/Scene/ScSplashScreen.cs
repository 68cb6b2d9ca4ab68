/*
 * Second splash screen: after a two-second wait it pushes the pnl_md5_check panel driven by ScMD5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScSplashScreen : MonoBehaviour {


	void Start () {
		StartCoroutine(CoSplashPlay());
	}

	void OnPlay()
	{
		App.sm.PushCom<ScMD5>("pnl_md5_check");
	}

	IEnumerator CoSplashPlay()
	{
		yield return new WaitForSeconds(2.0f);
		OnPlay();
	}

	IEnumerator ReqDispatch()
	{
		yield return new WaitForSeconds(0.5f);
		App.lp.ReqDispatch();
	}
}
