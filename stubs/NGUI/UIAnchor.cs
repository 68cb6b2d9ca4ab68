// Stand-in for NGUI 2 (UIAnchor): sticks an object to a screen side of uiCamera; only the camera is kept.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
