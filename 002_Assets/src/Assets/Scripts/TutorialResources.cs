using System.Collections.Generic;
using UnityEngine;

// 튜토리얼에서 만든 리소스들은 최후에 destroy 한다
public class TutorialResources
{
	public List<GameObject> t_res = new List<GameObject>();

	public TutorialResources() { }
	public void Destroy()
	{
		for( int i = 0; i < t_res.Count; ++i ) {
			// Destroyed Unity objects compare equal to null, so entries already gone are skipped.
			if( t_res[i] != null )
				GameObject.Destroy(t_res[i]);
		}

		t_res.Clear();
	}

	// 메모리 이슈로 하기로 함...
	public void TutorialUnload()
	{
		// The loading indicator stays up while unused assets are unloaded and the GC loop runs.
		App.loading.On();
		Resources.UnloadUnusedAssets();
		App.fn.GcLoop();
		App.loading.Off();
	}
}
