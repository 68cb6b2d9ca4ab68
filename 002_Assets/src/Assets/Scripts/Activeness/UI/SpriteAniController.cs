using UnityEngine;

// Frame animation of a sprite; the code only names its end-callback type.
public class SpriteAniController : MonoBehaviour
{
	public delegate void AniCallBack();
}
