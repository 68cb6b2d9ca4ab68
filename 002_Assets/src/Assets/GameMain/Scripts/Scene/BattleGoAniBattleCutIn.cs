/*
 * Caches the Animation component. For a given card id, it sets the name label and swaps the cut-in
 * sprite to that card's cut-in image.
 */
using UnityEngine;

public class GoAniBattleCutIn : MonoBehaviour {

	public Animation ani;
	UISprite cut_scene_image;
	
	void Awake () {
		this.ani = GetComponent<Animation>();
	}
	
	public void UpdateCard(int card_id){
	
		UILabel lbl = this.GetComp<UILabel>("lbl_card_name");
		lbl.SetText(App.fn.GetCardName(card_id));

		cut_scene_image = this.GetComp<UISprite>("dspr_cutin_image");
		AppTools.ChangeCardSpriteAtlas(cut_scene_image, card_id, Def.SPRITE_SUBSET._cutin_image, true);
	}
}
