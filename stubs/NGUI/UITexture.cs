// Stand-in for NGUI 2 (UITexture): a widget drawing one texture (kept in UIWidget.mainTexture).
public class UITexture : UIWidget
{
}
