// Stand-in for NGUI 2 (UISprite): a widget naming a sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	public override Material material
	{
		get
		{
			if (atlas != null) return atlas.spriteMaterial;
			if (base.material == null) base.material = new Material();	// blank art has a blank material
			return base.material;
		}
		set { base.material = value; }
	}
}
