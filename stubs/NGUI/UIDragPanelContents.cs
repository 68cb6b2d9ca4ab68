// Stand-in for NGUI 2 (UIDragPanelContents): marks an object whose drags move draggablePanel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
