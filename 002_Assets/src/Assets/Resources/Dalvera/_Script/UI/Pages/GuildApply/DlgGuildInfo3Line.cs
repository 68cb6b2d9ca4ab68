/*
 * Shows a guild message with a title and three lines that a caller fills through SetLabel, using
 * labels found in Awake. Any click on the dialog pops it.
 */
using UnityEngine;

public class DlgGuildInfo3Line : DlgComp
{
    private UILabel lbl_title;
    private UILabel lbl_msg_1;
    private UILabel lbl_msg_2;
    private UILabel lbl_msg_3;

    void Awake()
    {
        InitComponent();
    }

    void Start()
    {

    }

    void InitComponent()
    {
        lbl_title = this.FGetComp<UILabel>("lbl_title");
        lbl_msg_1 = this.FGetComp<UILabel>("lbl_msg_1");
        lbl_msg_2 = this.FGetComp<UILabel>("lbl_msg_2");
        lbl_msg_3 = this.FGetComp<UILabel>("lbl_msg_3");
    }

    public void SetLabel(string title, string msg_1, string msg_2, string msg_3)
    {
        lbl_title.SetText(title);
        lbl_msg_1.SetText(msg_1);
        lbl_msg_2.SetText(msg_2);
        lbl_msg_3.SetText(msg_3);
    }


    void OnClick()
    {
        App.mdm.Pop();
    }
}
