/*
 * Builds a chat line from the stored format string, putting the sender's nickname in {0} and the
 * message text in {1}.
 */
using UnityEngine;

public class TextForm
{
    private string m_form;
    public TextForm(string _form, string _color)
    {
        SetTextFormat(_form);
    }

    public void SetTextFormat(string _form)
    {
        m_form = _form;
    }

    public string Serialize(CHATMSG msg)
    {
        string form = m_form;
        return string.Format(form, msg.user.nickname, msg.msg.text);
    }
}
