/*
 * Shows a modal confirm dialog that is faded and animated in and out, and runs the caller's OK or
 * cancel callback. Awake wires the buttons and hides the panel. Start places it in front, adds a
 * full-screen modal backdrop and a large collider, then plays the in animation. Init must run
 * after Awake, because it writes into the label that Awake looks up. Input stays off while each
 * animation plays and is turned back on by its end callback.
 */
using UnityEngine;

public class AndroidBackBtnDlg : MonoBehaviour
{
	NAndroid.VoidFn ok_fn;
	NAndroid.VoidFn cancel_fn;


	EUIImageButton btn_cancel;
	EUIImageButton btn_ok;
	UILabel lbl_text;

	void Awake()
	{
		Extensions.AddEvent( btn_cancel, this, "btn_cancel", "OnBtnCancel" );
		Extensions.AddEvent( btn_ok, this, "btn_ok", "OnBtnOk" );
		lbl_text = this.FGetComp<UILabel>("lbl_text");

		// Alpha starts at zero so nothing shows before the "dial_in" animation runs in Start.
		this.FGetComp<UIPanelAlpha>().alpha = 0.0f;
	}

	void Start()
	{
		gameObject.transform.position = new Vector3(0.0f, 0.0f, -180.0f);


		AddModal();

		BoxCollider box = gameObject.FGetComp<BoxCollider>();
		box.center = new Vector3( 0.0f, 0.0f, 1.0f );
		box.size = new Vector3( 2000.0f, 2000.0f, 1.0f );


		EffectIn();
	}

	public void Init( string content, NAndroid.VoidFn ok_fn, NAndroid.VoidFn cancel_fn = null )
	{
		lbl_text.SetText( content );
		this.ok_fn = ok_fn;
		this.cancel_fn = cancel_fn;
	}

	void OnBtnOk()
	{
		if( ok_fn != null )
			ok_fn();
	}

	void OnBtnCancel()
	{
		// Cancel runs its callback first and then closes the dialog. OK only runs its callback and
		// leaves closing to the caller.
		if( cancel_fn != null) 
			cancel_fn();

		EffectOut();
	}

	void AddModal()
	{
		GameObject go_modal = App.prefab.InstantiatePrefab("Panels/pnl_modal");
		gameObject.AddChild( go_modal );
		go_modal.FGetComp<UISprite>("spr_modal").depth = -1;
		go_modal.transform.Translate( Vector3.forward * 1.0f );
		go_modal.transform.localScale = new Vector3( 2000.0f, 2000.0f );
	}

	#region 효과관련
	void EffectIn()
	{
		App.input.Off( INPUT_STATUS.BACK_BTN_DLG_IN );

		Animan anm = this.FGetComp<Animan>();
		anm.PlayAnimation( "dial_in", false, false );
		anm.AddCallBack( EffectInEnd );
	}

	void EffectInEnd()
	{
		App.input.On( INPUT_STATUS.BACK_BTN_DLG_IN );
	}

	void EffectOut()
	{
		App.input.Off(INPUT_STATUS.BACK_BTN_DLG_OUT);
		Animan anm = this.FGetComp<Animan>();
		anm.PlayAnimation( "dial_out", false, false );
		anm.AddCallBack( EffectOutEnd );
	}

	void EffectOutEnd()
	{
		App.input.On( INPUT_STATUS.BACK_BTN_DLG_OUT );
		// The input lock is released before the object is destroyed, so input is never left off.
		Destroy( gameObject );
	}
	#endregion
};
