/*
 * Drives the top notice bar. It scrolls queued notices across the screen one at a time, can switch
 * to a chat label instead, and holds the top button that leads back to the main explore screen.
 * Update polls GoRollingNoticeManager only while no notice is scrolling. Update_noti sets
 * is_display and starts the tween. The tween's finish callback, EnableDisplay, clears the flag so
 * the next message can be taken.
 */
using UnityEngine;
using DUNGEON;


public class GoPnlNoti : MonoBehaviour
{
    public enum NOTI_TYPE
    {
        CHAT,
        NOTI,
    }

    /// <summary>
    /// The scroll starts at x 440. END_POS is moved further left by the label width in Update_noti,
    /// so the text fully clears the bar.
    /// </summary>
    readonly Vector3 START_POS = new Vector3(440f, 1f, -2f);
    readonly Vector3 END_POS = new Vector3(-570f, 1f, -2f);
    
    EUIImageButton btn_top;
    
    UILabel lbl_noti;
    UILabel lbl_chat;

    UIAnchor anc_noti;
    
    TweenPosition ts_noti;

    NOTI_TYPE noti_type;

    bool is_display = false;

    void Awake()
    {
        this.InitComponent();
    }

    void InitComponent()
    {
        // 버튼. 
        this.btn_top.AddEvent(this, "anc_noti/offset/btn_top", "OnBtnTop");
        // the ticker opens the chat window (nothing else opens it)
        EUIImageButton btn_chat = null;
        btn_chat.AddEvent(this, "anc_noti/offset/pnl_flow", "OnBtnChat");

        // 채팅 라벨
        this.lbl_noti = this.FGetComp<UILabel>("anc_noti/offset/pnl_flow/lbl_noti");
        this.lbl_chat = this.FGetComp<UILabel>("anc_noti/offset/pnl_flow/lbl_noti_2");
        
        // 라벨 초기화
        this.lbl_noti.SetText(string.Empty);
        this.lbl_chat.SetText(string.Empty);

        // Called after both labels exist, because SetVeiwType toggles them.
        this.SetVeiwType(noti_type);
        
        // 앵커
        this.anc_noti = this.GetComp<UIAnchor>("anc_noti");
        this.anc_noti.uiCamera = Camera.mainCamera;


        // 트윈
        this.ts_noti = lbl_noti.FGetComp<TweenPosition>();
        
    }

    void Start()
    {

    }

    void OnBtnTop()
    {
        // The top button does nothing while a dungeon step is blocked or auto progress is running.
        if (App.my.dungeon != null && !App.my.dungeon.is_stepable) return;
        if (App.my.dungeon != null && App.my.dungeon.auto_progress != AutoProgress.NONE) return;
        if (App.sm.Peek().pnl_name.Equals("pnl_edit_party"))
        {
            ScEditParty panel = App.sm.PeekComp<ScEditParty>();
            // Inside party editing, the button backs out of that panel instead of asking for
            // confirmation.
            panel.MoveBack(true);            
            return;
        }


        if (App.sm.Peek().pnl_name != "pnl_cash_shop")
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIN_EXPLORE_TOP_BUTTON), (DlgSelect.VoidFn)MoveTop);
        else
        {
            DlgSelect dlg = App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIN_EXPLORE_TOP_BUTTON), (DlgSelect.VoidFn)MoveTop);
            // Over the cash shop, the dialog is moved to local z -165.
            dlg.transform.localPosition = new Vector3(0, 0, -165);
        }
    }

    void OnBtnChat()
    {
        App.mdm.Push("dlg_chat", null, -40);
    }

    public void SetVeiwType(NOTI_TYPE _type)
    {
        this.noti_type = _type;

        // CHAT only takes effect when a current chat channel exists. Otherwise the notice label is
        // shown even when CHAT was requested.
        if (_type == NOTI_TYPE.CHAT && App.chm.GetCurrentChannel() != null)
        {
            lbl_noti.SetActiveR(false);
            lbl_chat.SetActiveR(true);
        }
        else
        {
            lbl_noti.SetActiveR(true);
            lbl_chat.SetActiveR(false);
        }
    }

    public void SetChatText(string text)
    {
        lbl_chat.SetText(text);
    }

    void MoveTop()
    {
        App.mdm.Pop();
        // MoveTop runs after the player confirms. It closes the dialog and requests main explore
        // only when the top panel is not already a "pnl_main_" panel.
        if (App.sm.Peek().pnl_name.StartsWith("pnl_main_")) return;
        App.lp.ReqMainExplore();
    }

	void Update_noti(string msg)
	{
		lbl_noti.SetText(msg);
		// The label's on-screen width is its relative size scaled by the transform. For example, a
		// width of 300 moves the end x from -570 to -870.
		float w = lbl_noti.relativeSize.x * lbl_noti.cachedTransform.localScale.x;
		Vector3 end_pos = END_POS;
        end_pos.x -=  w;
		ts_noti.delay = 1.0f;
        ts_noti.duration = 10.0f;
        ts_noti.from = START_POS;
        ts_noti.to = end_pos;
		ts_noti.eventReceiver = base.gameObject;
		// When the tween finishes, the message finishes sending EnableDisplay to this object,
		// which unblocks Update.
		ts_noti.callWhenFinished = "EnableDisplay";
		ts_noti.style = UITweener.Style.Once;
        ts_noti.Reset();
        ts_noti.Play(true);
		this.is_display = true;
	}
    
    void TakeNewMsg()
    {
        if(GoRollingNoticeManager.Inst != null && GoRollingNoticeManager.Inst.Has_Msg())
        {
            string msg = GoRollingNoticeManager.Inst.PopMsg();
            this.Update_noti(msg);
        }
    }

	void EnableDisplay()
	{
		this.is_display = false;
	}

    void Update()
    {
		// is_display stays true for the whole 1 s delay plus the 10 s scroll, so at most one
		// notice is taken per scroll.
		if(this.is_display == false)
        {
            TakeNewMsg();
        }
    }
}
