using UnityEngine;

public class DlgComp : MonoBehaviour {
	public delegate void VoidFn();
	protected VoidFn m_in_callback = null;
	protected VoidFn m_out_callback = null;

	GameObject receiver;
	string fn_str;
	
	protected bool noModal=false;

	// 다이얼로그 컴포넌트를 보여줌
	public DlgComp Show(float z_depth) {
		// Input stays off until the dial_in animation ends and EffectInEnd turns it back on.
		App.input.Off(INPUT_STATUS.DLG_COMP_IN);
		
		gameObject.transform.position = new Vector3(0f, 0f, z_depth);
		
		if(noModal == false){
			AddModal();
		}

		// A 2000x2000 collider just behind the dialog catches clicks across the whole screen, so
		// nothing beneath can be pressed.
		BoxCollider cld = gameObject.FGetComp<BoxCollider>();
		cld.center = new Vector3(0f, 0f, 1f);
		cld.size = new Vector3(2000f, 2000f, 1f);
		
		EffectIn();
		return this;
	}
	
	// 다이얼로그 존재감을 위한 얇은 돌멩이 모달을 만든다.
	protected virtual void AddModal() {
		// Depth -1 and one unit forward keep the modal drawn behind the dialog's own widgets.
		GameObject modal = App.prefab.InstantiatePrefab("Panels/pnl_modal");
		gameObject.AddChild(modal);
		
		modal.FGetComp<UISprite>("spr_modal").depth = -1;
		modal.transform.Translate(Vector3.forward * 1f);
		modal.transform.localScale = new Vector3(2000f, 2000f);
	}
	
	// 시작 효과
	private void EffectIn() {
		UIPanelAlpha panel_alpha = this.FGetComp<UIPanelAlpha>();
		Animan anim = this.FGetComp<Animan>();
		anim.PlayAnimation("dial_in", false, false);
		anim.AddCallBack(EffectInEnd);
	}
	
	private void EffectInEnd() {
		App.input.On(INPUT_STATUS.DLG_COMP_IN);
		if (m_in_callback != null) {
			m_in_callback();
		}
	}
	// 끝 효과
	private void EffectOut() {
		App.input.Off(INPUT_STATUS.DLG_COMP_OUT);
		Animan anim = this.FGetComp<Animan>();
		anim.PlayAnimation("dial_out", false, false);
		anim.AddCallBack(EffectOutEnd);
	}
	
	/// <summary>
	/// Order matters: callbacks and the receiver message run before Destroy. DontRequireReceiver
	/// means a missing method is ignored.
	/// </summary>
	private void EffectOutEnd() {
		App.input.On(INPUT_STATUS.DLG_COMP_OUT);
		if (m_out_callback != null) {
			m_out_callback();
		}
		if (receiver != null) {
			receiver.SendMessage(fn_str, SendMessageOptions.DontRequireReceiver);
		}
		
		// 파괴
		Destroy(this.gameObject);
	}
	
	// 끄는 효과
	public void RemoveWithEffect() {
		EffectOut();
	}
	
	// 끝났을 때 이벤트 추가
	public void AddEvent(GameObject receiver, string fn_str) {
		// Only one receiver is kept, so a second call replaces the first. The in/out callbacks
		// below accumulate with += instead.
		this.receiver = receiver;
		this.fn_str = fn_str;
	}
	// finds the button at path and routes its click to this dialog's method fn
	public EUIImageButton AddEvent(EUIImageButton btn, string path, string fn) {
		return btn.AddEvent(this, path, fn);
	}
	// 인 끝났을 때 이벤트 추가
	public void AddInEndEvent(VoidFn callback) {
		m_in_callback += callback;
	}
	
	// 아웃 끝났을 때 이벤트 추가
	public void AddOutEndEvent(VoidFn callback) {
		m_out_callback += callback;
	}
}
