// Who turned the touch input off (NInput.Off/On).
public enum INPUT_STATUS
{
	DLG_COMP_IN,
	DLG_COMP_OUT,
	BACK_BTN_DLG_IN,
	BACK_BTN_DLG_OUT,
	LOGIN_ANI_IN,
	SCREEN_MGR_OUT,
	CALLER_GOTO_TITLE
}
