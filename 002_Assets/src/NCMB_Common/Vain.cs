/*
 * Shows earned exp and coins as "+N" labels, slides the object up from y -400 to 0 over 0.2
 * seconds, and after 0.75 seconds calls back and destroys itself. A receiver set by AddEndEvent
 * before the wait ends gets the named message; without one the object is destroyed silently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//ネトゲ報酬表示用コンポ.
public class DlgVain : DlgComp
{
  	public GameObject receiver;
    public string receive_func;
    private TweenPosition twn_vain_pos;

    //vain表示テスト.
    public void VainTest()
    {
        PlayVainText(777, 10000);
    }

    void Awake()
    {
        twn_vain_pos = FENVIVIAUtils.AddNGUI.AddNGUITweenPosition(this.gameObject,UITweener.Method.EaseOut,UITweener.Style.Once,0,0.2f,0,new Vector3(0, -400, 0), new Vector3(0, 0, 0));
        // The tween is created disabled so that it does not play on Awake, only when PlayVainText
        // starts it.
        twn_vain_pos.enabled = false;
    }

    //報酬テキストアニメ表示用
    // PlayVainテキストアニメ
    public void PlayVainText(int exp, int coin)
    {
        gameObject.SetActive(true);
          //数値表示
        transform.FindChild("lbl_coin").GetComponent<UILabel>().text = "+" + coin;
        transform.FindChild("lbl_exp").GetComponent<UILabel>().text = "+" + exp;

        // Tween
        twn_vain_pos.enabled = true;
        // Reset returns the tween to its start position so that each call replays the slide from y
        // -400.
        twn_vain_pos.Reset();
        twn_vain_pos.Play(true);

        StartCoroutine(WaitVainText(0.75f));
    }

    //終了後イベント登録...
	public void AddEndEvent(GameObject receiver, string fn_str)
	{
		this.receiver = receiver;
		this.receive_func = fn_str;
	}	

	//コルーチン アニメ終了後に親へコールバック
	IEnumerator WaitVainText(float delay_time)
	{
		yield return new WaitForSeconds(delay_time);

		 // SendMessage with DontRequireReceiver does not fail if the receiver has no such method.
		 // The object is destroyed whether or not a callback was sent.
		 if (receiver != null)
        {
            receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(this.gameObject);
	}
	
}
