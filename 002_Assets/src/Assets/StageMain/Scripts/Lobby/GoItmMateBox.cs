/*
 * A lobby list item whose reject button removes the item and has the enclosing ScLetterList call
 * Range.
 */
using UnityEngine;

public class GoItmMateBox : MonoBehaviour {
	
	private EUIImageButton btn_basic_reject;

    #region UNITITY FUNC
	
	
	private void Awake() {
		InitComponent();	
	}
	
	private void Start() {
		UpdateItm();
	}
	
	#endregion

	#region DELEGATE

	#endregion

	#region METHOD


	private void InitComponent() {
		btn_basic_reject.AddEvent( this, "btn_basic_reject", "OnReject" );
	}


	private void UpdateItm() {
		
	}

	
	
	private void OnAccept() {
	}
	private void OnReject() {
		UnityEngine.Object.Destroy( gameObject );
		// Unity defers Destroy until the end of the frame, so the parent lookup still finds the
		// list here.
		var scroll  = NGUITools.FindInParents<ScLetterList>(gameObject);
		scroll.Range();
	}


#endregion
}
