// Stand-in for NGUI 2 (UISlicedSprite): a nine-sliced UISprite.
public class UISlicedSprite : UISprite
{
}
