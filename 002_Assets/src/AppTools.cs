using UnityEngine;

// Puts the right image on a sprite from game ids. Card, skill, dungeon and thumbnail images live in single-image
// atlases that GoAtlasManager links from downloaded bundles; art is not shipped here, so these set the image's
// real name on the sprite (e.g. "10001_thumbnail_image", "skill_3", "bg_dungeon_2") and leave its atlas as it is.
public static class AppTools
{
	static void SetName(UISprite sprite, string name)
	{
		if (sprite == null) return;
		sprite.spriteName = name;
		sprite.MarkAsChanged();
	}

	// card image of a subset (thumbnail, battle image ...)
	public static void ChangeCardSpriteAtlas(this UISprite sprite, int card_id, Def.SPRITE_SUBSET subset, bool suffix = false)
	{
		ChangeCardSpriteAtlasWithoutUnlinker(sprite, card_id, subset);
	}

	public static void ChangeCardSpriteAtlas(this UISprite sprite, Card card, Def.SPRITE_SUBSET subset, bool suffix = false)
	{
		ChangeCardSpriteAtlasWithoutUnlinker(sprite, card.id, subset);
	}

	public static void ChangeCardSpriteAtlasWithoutUnlinker(this UISprite sprite, int card_id, Def.SPRITE_SUBSET subset)
	{
		SetName(sprite, card_id + subset.ToString());
	}

	public static void ChangeUISpriteAtlas(this UISprite sprite, string atlas_path, string sprite_name)
	{
		if (sprite == null) return;
		UIAtlas atlas = Resources.Load(atlas_path, typeof(UIAtlas)) as UIAtlas;
		if (atlas != null) sprite.atlas = atlas;
		SetName(sprite, sprite_name);
	}

	public static void ChangeUIThumnail(this UISprite sprite, string key, bool unlink = true)
	{
		SetName(sprite, "thumbnail_icon_" + key);
	}

	public static void ChangeThumbnailIconAtlas(this UISprite sprite, string key, bool unlink = true)
	{
		ChangeUIThumnail(sprite, key, unlink);
	}

	public static void ChangeCardItemThumbnailAtlas(this UISprite sprite, int item_id)
	{
		SetName(sprite, "card_equip_" + item_id);
	}

	public static void ChangeSkillIconAtlas(this UISprite sprite, int skill_id, bool suffix = false)
	{
		SetName(sprite, "skill_" + skill_id);
	}

	public static void ChangeDungeonBG(this UISprite sprite, int dungeon_id)
	{
		SetName(sprite, "bg_dungeon_" + dungeon_id);
	}

	// kind (outer/heaven/devildom) mark of a card, and its name
	public static void ChangeCardSimbolSprite(this UISprite sprite, Def.KIND kind)
	{
		SetName(sprite, "icon_simbol_" + kind);
	}

	public static void ChangeCardSimbol(this UISprite sprite, UILabel label, Def.KIND kind)
	{
		ChangeCardSimbolSprite(sprite, kind);
		if (label != null)
			label.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_FRONT_OUTER + (int)kind));
	}
}
