/*
 * When destroyed, passes this object's UISprite to App.am.UnlinkAtlas.
 */
using UnityEngine;

public class GoSpriteUnlinker : MonoBehaviour
{
	private void OnDestroy()
	{
		UISprite sprite = gameObject.GetComponent<UISprite>();
		App.am.UnlinkAtlas(sprite);
	}
}
