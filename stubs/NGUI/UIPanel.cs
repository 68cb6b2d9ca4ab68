// Stand-in for NGUI 2 (UIPanel): the clip area of a group of widgets, as data.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	public Transform cachedTransform { get { return transform; } }

	public void Refresh() { }
}
