/*
 * A MonoBehaviour whose constructor, Start and Update all have empty bodies.
 */
using UnityEngine;

public class DlgChangedPT : MonoBehaviour {

	public DlgChangedPT () {
	}
	
	private void Start () {
	}
	
	private void Update () {
	}
	
}
