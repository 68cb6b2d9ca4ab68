/*
 * Shows a trade dialog's coin quantity and message: Awake finds both labels, then Start reads both
 * values from the context peeked from App.sm and writes them into the labels.
 */
using UnityEngine; 


public class GoDlgTradeUserCoin : MonoBehaviour {
	
	// UI
	private UILabel lbl_coin;
	private UILabel lbl_msg;
	
#region UNITY FUNC
	
	private void Awake() {
		InitComponent();	
	}
	
	private void Start() {
		Invalidate();
	}
	
#endregion


#region METHODS
	
	
	private void InitComponent() {
		lbl_coin = this.FGetComp<UILabel>( "grp_coin/lbl_coin" );
		lbl_msg = this.FGetComp<UILabel>( "grp_msg/lbl_msg" );

	}
	
	
	/// <summary>
	/// Runs once from Start, so later context changes are not shown.
	/// </summary>
	private void Invalidate() {
		
		var var_ctx = App.sm.PeekCTX();
		int user_item_qty = (int)var_ctx["user_item_qty"];
		string user_msg = (string)var_ctx["user_msg"];
		
		// reset
		lbl_coin.SetText( user_item_qty.ToString() );
		lbl_msg.SetText( user_msg ); 
		
	}


#endregion
	
}
