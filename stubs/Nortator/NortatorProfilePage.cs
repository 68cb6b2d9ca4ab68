// Stand-in for the publisher SDK's profile page (NORTATORUI://profile/main), a native page over the game: its logout and close buttons.
using UnityEngine;

public class NortatorProfilePage : MonoBehaviour
{
	public static void Open()
	{
		GameObject page = new GameObject("nortator_profile_main");
		page.AddComponent<NortatorProfilePage>();
		Button(page, "btn_logout", "OnLogout");
		Button(page, "btn_close", "OnClose");
	}

	static void Button(GameObject page, string name, string fn)
	{
		GameObject btn = new GameObject(name);
		btn.transform.parent = page.transform;
		UIButtonMessage msg = btn.AddComponent<UIButtonMessage>();
		msg.target = page;
		msg.functionName = fn;
	}

	void OnLogout()
	{
		Destroy(gameObject);
		NortatorController.nortatorLogout();
	}

	void OnClose()
	{
		Destroy(gameObject);
	}
}
