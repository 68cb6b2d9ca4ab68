// Stand-in for NGUI 2 (UIDraggablePanel): a scrollable panel's drag settings and momentum, as data (no drags happen).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public delegate void OnDragFinished();

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public Vector3 scale = Vector3.one;
	public float momentumAmount = 35f;
	public OnDragFinished onDragFinished;
	public Vector3 currentMomentum = Vector3.zero;
	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	// widgets have no size here: the contents always fit, nothing to move back
	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}
}
