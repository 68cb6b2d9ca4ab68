/*
 * Moves and zooms a draggable, hard-clipped map panel using one position tween and one scale
 * tween. Selecting a dungeon moves the panel and then, through the tween finish callback, zooms it
 * to 1.25; hiding the list zooms back to 1 while moving.
 */
using UnityEngine;

public class GoWorldMap : MonoBehaviour
{
	public UIDraggablePanel draggable_pnl;

	public UIPanel pnl;

	private TweenPosition tp;

	private TweenScale ts;

	private void Awake()
	{
		pnl = this.FGetComp<UIPanel>();
		pnl.clipping = UIDrawCall.Clipping.HardClip;
		pnl.clipRange = new Vector4(0f, 0f, 962f, 1280f);
		draggable_pnl = this.FGetComp<UIDraggablePanel>();
		draggable_pnl.scale.z = 0f;
		draggable_pnl.dragEffect = UIDraggablePanel.DragEffect.Momentum;
		tp = this.FGetComp<TweenPosition>();
		ts = this.FGetComp<TweenScale>();
	}

	public void Scale_SelectedDungeonButton(Vector3 from_pos, Vector3 to_pos)
	{
		tp.duration = 0.3f;
		tp.from = base.transform.localPosition;
		tp.to = to_pos;
		tp.eventReceiver = base.gameObject;
		// The zoom starts only after the move finishes.
		tp.callWhenFinished = "_ScaleUpStart";
		tp.Reset();
		tp.Play(forward: true);
	}

	public void move(Vector3 to_pos)
	{
		tp.duration = 0.3f;
		tp.from = base.transform.localPosition;
		tp.to = to_pos;
		tp.Reset();
		tp.Play(forward: true);
	}

	private void _ScaleUpStart()
	{
		ts.duration = 0.3f;
		ts.from = Vector3.one;
		ts.to = new Vector3(1.25f, 1.25f, 1f);
		ts.Reset();
		ts.Play(forward: true);
	}

	public void Scale_HideDungeonList(Vector3 to_pos)
	{
		ts.duration = 0.3f;
		ts.from = Vector3.one * 1.25f;
		ts.to = Vector3.one;
		ts.Reset();
		ts.Play(forward: true);
		tp.duration = 0.3f;
		tp.from = base.transform.localPosition;
		tp.to = to_pos;
		// Clearing the callback keeps this move from starting another zoom.
		tp.callWhenFinished = string.Empty;
		tp.Reset();
		tp.Play(forward: true);
	}

	private void Update()
	{
		Vector4 clipRange = pnl.clipRange;
		// Offsets the clip opposite to the panel position, e.g. position (100, -50) gives clip
		// center (-100, 50), so the visible window stays fixed while the content moves.
		clipRange.x = 0f - base.transform.localPosition.x;
		clipRange.y = 0f - base.transform.localPosition.y;
		pnl.clipRange = clipRange;
	}
}
