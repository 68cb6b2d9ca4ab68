using UnityEngine;

// "Tutorial / story starts" title panel (pnl_start_tutorial, pnl_start_story): a tap closes it and the script goes on.
public class GuiTutoStart : MonoBehaviour
{
	bool clicked = false;

	void Start()
	{
		BoxCollider box = gameObject.FGetComp<BoxCollider>();
		box.center = new Vector3(0, 0, -30);
		box.size = new Vector3(2000, 2000, 1);
	}

	void OnClick()
	{
		if (clicked)
			return;
		clicked = true;
		gameObject.FGetComp<UIPanelAlpha>();
		Animan ani = gameObject.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(() =>
		{
			Destroy(gameObject);
			App.sm.PeekComp<GoRequestFuncMgr>().Tutorial_next();
		});
	}
}
