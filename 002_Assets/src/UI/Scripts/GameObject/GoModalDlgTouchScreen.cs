/*
 * On a click, closes the top modal dialog and then notifies the registered receiver. m_clicked
 * lets only the first click through.
 */
using UnityEngine;

public class GoModalDlgTouchScreen : MonoBehaviour
{
	private GameObject receiver;
	private string receive_func;
	private bool m_clicked;
	public void AddEvent(GameObject receiver, string fn_str)
	{
		this.receiver = receiver;
		this.receive_func = fn_str;
	}

	private void OnClick()
	{
		if (this.m_clicked)
			return;
		m_clicked = true;
		App.mdm.Pop();

		if (this.receiver != null)
			this.receiver.SendMessage(this.receive_func,
					SendMessageOptions.DontRequireReceiver);
	}
}
