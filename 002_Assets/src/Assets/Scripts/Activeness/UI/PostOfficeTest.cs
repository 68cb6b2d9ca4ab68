using UnityEngine;

public class PostOfficeTest : MonoBehaviour {
	public static PostOfficeTest Instance;

	private void Awake() {
		Instance = this;
	}

	// push registration (no id here), then the title accepts the login tap
	public void TryRegisterRegid() {
		DebugEmptyLogger.Log("TryRegisterRegid : [" + PostOffice.Instance().regid + "]");
		ScTitle sc = App.sm.PeekComp<ScTitle>();
		if(sc != null) {
			sc.RegisteredRegID();
			sc.EnableLogin();
		}
	}
}
