// Stand-in for NGUI 2 (UIDrawCall): only its Clipping kinds, used by UIPanel.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
