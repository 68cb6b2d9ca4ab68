/*
 * Scene component whose Start and Update methods are both empty.
 */
using UnityEngine;

public class GuiGuildPvpMockBattle : MonoBehaviour {
    /*===========================================================================*/

    void Start () {
	
	}
	
	void Update () {
	
	}
}
