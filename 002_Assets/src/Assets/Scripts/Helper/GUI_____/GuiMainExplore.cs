/*
 * Runs the lobby screen. Awake wires up the buttons and caches widgets under fixed child paths,
 * choosing the China or the default bottom button group by country. Start then plays the lobby
 * music and refreshes the badges, particle effects and raid icons from App.my and App.em state.
 * Most button handlers first check a server control flag and show a server-off confirm when it is
 * off; otherwise they push a panel through App.sm or send a request through App.lp. Boost icons
 * are tracked in buff_list so the whole row can be destroyed and rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuiMainExplore : MonoBehaviour
{
	private const int WAIT_SEC = 7;

	/// <summary>
	/// Holds the boost icon instances made by InvaildateBoostItemIcon, so that ResetBoostItemList
	/// can destroy all of them before laying the row out again.
	/// </summary>
	private List<GameObject> buff_list = new List<GameObject>();

	private GameObject grp_btn;

	private EUIImageButton btn_explore;

	private EUIImageButton btn_gacha;

	private EUIImageButton btn_menu;

	private EUIImageButton btn_request;

	private EUIImageButton btn_edit_party;

	private UIButtonMessage evt_raid;

	private UIButtonMessage boss_raid_btn;

	private UILabel lbl_message;

	private UILabel lbl_gift_cnt;

	/// <summary>
	/// Index of the next entry in the dynamic-text id list. ChangeMsg wraps it back to 0 once it
	/// reaches the list's count.
	/// </summary>
	private int msg_id;

	/// <summary>
	/// Counts event messages already shown. Multiplied by App.em.EVENT_STRING_COUNT, it gives the
	/// index passed to GetEventString.
	/// </summary>
	private int em_count;

	/// <summary>
	/// Materials handed to CoLinkTexture are recorded here, so they stay reachable after the
	/// coroutine finishes.
	/// </summary>
	private List<Material> mats = new List<Material>();

	private UISprite dspr_icon_new_gift;

	private UISprite dspr_icon_new_phone;

	private UISprite dspr_event_banner;

	private UISprite spr_text_image_boss;

	private UISprite dspr_text_image_boss;

	private UISprite dspr_icon_boss;

	private GameObject ani_text_image_boss;

	private GameObject dungeon_full_charge;

	/// <summary>
	/// Created hidden by InvalidateJackPotEffect_story. InvalidateStoryNewIcon shows or hides it
	/// only when the country is China.
	/// </summary>
	private GameObject story_jackpot;

	/// <summary>
	/// Set while the voice cooldown runs, so OnBtnVoice ignores taps for one second after a sound
	/// plays.
	/// </summary>
	private bool voice_delay;

	public List<KakaoFriend> friend_list;

	private void Awake()
	{
		this.InitComponent();
	}

	/// <summary>
	/// InvalidateJackPotEffect_story must run before InvalidateStoryNewIcon, because the China
	/// branch there calls SetActiveR on story_jackpot, which only exists after that call.
	/// </summary>
	private void Start()
	{
		App.sound.Play("bg_lobby");
		this.ChangeMsg();
		this.InvalidateScrGiftLabel(App.my.com_info.GetInboxCnt(), App.my.com_info.GetGiftCnt(), App.my.com_info.GetKakaoGiftCnt());
		this.InvalidateScrGiftIcon();
		this.InvalidateRaidBtn();
		this.InvalidateJackPotEffect_story();
		this.InvalidateStoryNewIcon();
		this.InvalidateJackPotEffect();
		this.InvalidateExploreEffect();
		this.InvalidateMenuNewIcon();
		this.InvalidateBossRaidIcon();
		this.InvaildateBoostItemIcon();
	}

	private void InitComponent()
	{
		// Both button groups exist in the scene. Each branch hides the group it does not use, then
		// binds its handlers to buttons in the other group: the China group has an edit-party
		// button where the default group has a menu button.
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.China)
		{
			this.grp_btn = this.GetGobj("pnl_bottom/grp_button_chn");
			this.grp_btn.SetActiveR(false);
			this.btn_explore = this.btn_explore.AddEvent(this, "pnl_bottom/grp_button/btn_explore", "BtnExplore");
			this.btn_gacha = this.btn_gacha.AddEvent(this, "pnl_bottom/grp_button/btn_gacha", "BtnGacha");
			this.btn_menu.AddEvent(this, "pnl_bottom/grp_button/btn_menu", "BtnMenu");
			this.btn_request.AddEvent(this, "pnl_bottom/grp_button/btn_request", "BtnRequest");
		}
		else
		{
			this.grp_btn = this.GetGobj("pnl_bottom/grp_button");
			this.grp_btn.SetActiveR(false);
			this.btn_explore = this.btn_explore.AddEvent(this, "pnl_bottom/grp_button_chn/btn_explore", "BtnExplore");
			this.btn_gacha = this.btn_gacha.AddEvent(this, "pnl_bottom/grp_button_chn/btn_gacha", "BtnGacha");
			this.btn_edit_party.AddEvent(this, "pnl_bottom/grp_button_chn/btn_edit_party", "BtnEditParty");
			this.btn_request.AddEvent(this, "pnl_bottom/grp_button_chn/btn_request", "BtnRequest");
		}
		UIButtonMessage uibuttonMessage = this.FGetComp<UIButtonMessage>("pnl_mid/dlg_secratary/btn_voice");
		uibuttonMessage.AddEvent(base.gameObject, "OnBtnVoice");
		uibuttonMessage.FGetComp<UIDragPanelContents>();
		this.lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_secratary/lbl_message");
		UIButtonMessage uibuttonMessage2 = this.FGetComp<UIButtonMessage>("pnl_mid/btn_event_banner");
		uibuttonMessage2.AddEvent(base.gameObject, "BtnBanner");
		// The banner shows only while a banner event is active. Its texture name is
		// "event_banner_" followed by the event id, so id 5 links "event_banner_5".
		if (App.em.Is_Banner_Event())
		{
			uibuttonMessage2.SetActiveR(true);
			UISprite comp = uibuttonMessage2.GetComp<UISprite>("spr_event");
			string tex_name = "event_banner_" + App.em.Get_BannerEvent_id();
			GoTextureLinker.Inst.LinkTexture(comp.material, tex_name, false);
		}
		else
		{
			uibuttonMessage2.SetActiveR(false);
		}
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_cacao").AddEvent(base.gameObject, "BtnKakao");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_gift").AddEvent(base.gameObject, "BtnGift");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_phone").AddEvent(base.gameObject, "BtnPhone");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_navigation").AddEvent(base.gameObject, "BtnNavigation");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_event_banner").AddEvent(base.gameObject, "BtnEventBanner");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_help").AddEvent(base.gameObject, "BtnHelp");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_navigation").AddEvent(base.gameObject, "BtnNavigation");
		// The help button stays visible only for the Korean locale.
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Korean)
		{
			UIButtonMessage uibuttonMessage3 = this.FGetComp<UIButtonMessage>("pnl_mid/btn_help");
			uibuttonMessage3.SetActiveR(false);
		}
		this.dspr_icon_new_gift = this.GetComp<UISprite>("pnl_mid/dspr_icon_new_gift");
		this.dspr_icon_new_phone = this.GetComp<UISprite>("pnl_mid/dspr_icon_new_phone");
		// A click trigger on the screen root itself calls ChangeMsg, so tapping the screen
		// advances the secretary message.
		UIButtonMessage uibuttonMessage4 = base.gameObject.AddComponent<UIButtonMessage>();
		uibuttonMessage4.trigger = UIButtonMessage.Trigger.OnClick;
		uibuttonMessage4.AddEvent(base.gameObject, "ChangeMsg");
		this.evt_raid = this.FGetComp<UIButtonMessage>("pnl_mid/grp_raid");
		this.evt_raid.FGetComp<UIDragPanelContents>();
		this.evt_raid.AddEvent(base.gameObject, "OnEnterRaid");
		this.boss_raid_btn = this.FGetComp<UIButtonMessage>("pnl_mid/grp_boss");
		this.boss_raid_btn.FGetComp<UIDragPanelContents>();
		this.boss_raid_btn.AddEvent(base.gameObject, "OnEnterBossRaid");
		this.lbl_gift_cnt = this.GetComp<UILabel>("pnl_mid/lbl_int_gift");
		this.lbl_gift_cnt.SetText(0);
		this.ani_text_image_boss = this.GetGobj("pnl_mid/grp_boss/grp_icon/ani_text_image_boss");
		this.spr_text_image_boss = this.GetComp<UISprite>("pnl_mid/grp_boss/grp_icon/spr_text_image_boss");
		this.dspr_text_image_boss = this.GetComp<UISprite>("pnl_mid/grp_boss/grp_icon/ani_text_image_boss/dspr_text_image_boss");
		this.dspr_icon_boss = this.GetComp<UISprite>("pnl_mid/grp_boss/grp_icon/dspr_icon_boss");
		this.dungeon_full_charge = this.GetGobj("pnl_mid/grp_boss/dungeon_full_charge");
		this.ani_text_image_boss.SetActiveR(false);
		this.spr_text_image_boss.SetActiveR(false);
		// The Kakao button's visibility follows the server's KAKAO_BUTTON control flag, set once
		// here.
		this.GetGobj("pnl_mid/btn_cacao").SetActiveR(App.sv.CheckControlFlag(Def.CONTROL_FLAG.KAKAO_BUTTON));
	}

	/// <summary>
	/// Loads a texture from a local asset bundle into mat. The AlphaClip shader is used while the
	/// request is pending. The plain transparent shader is restored afterwards even when the
	/// request fails, in which case the material keeps whatever texture it had.
	/// </summary>
	private IEnumerator CoLinkTexture(Material mat, string tex_name, GameObject go)
	{
		this.mats.Add(mat);
		mat.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
		WWW www = App.patch.GetLocalTextureWWW(tex_name);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			AssetBundle bundle = www.assetBundle;
			if (bundle != null)
			{
				Texture mainTexture = bundle.mainAsset as Texture;
				mat.mainTexture = mainTexture;
				// Unload(false) releases the bundle but keeps assets already loaded from it, so
				// the texture just assigned stays valid.
				bundle.Unload(false);
			}
		}
		mat.shader = Shader.Find("Unlit/Transparent Colored");
		// Deactivating and reactivating go makes its widgets pick up the new texture and shader.
		go.SetActiveR(false);
		go.SetActiveR(true);
		yield break;
	}

	private void Btnbanner()
	{
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_WEB_EVENT);
	}

	/// <summary>
	/// Picks the next dynamic-text line for the secretary label, using text sequence 2. The id list
	/// must not be empty: an empty list resets msg_id to 0 and then indexing it throws.
	/// </summary>
	private void ChangeMsg()
	{
		List<int> msgIds = this.GetMsgIds(0x2);
		if (this.msg_id >= msgIds.Count)
		{
			this.msg_id = 0;
		}
		// The locale text is fetched and msg_id advanced even when an event string is shown
		// instead, so the normal rotation moves on while an event is running.
		string locale = App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, msgIds[this.msg_id++]);
		if (App.em.EventCheck())
		{
			int num = this.em_count * App.em.EVENT_STRING_COUNT;
			// Wraps the event index back to the start when it passes the event count. With
			// EVENT_STRING_COUNT 2 and CheckEventNum 3, em_count 2 gives num 4, which is more than
			// 3, so num and em_count both return to 0.
			if (App.em.CheckEventNum() < num)
			{
				this.em_count = 0;
				num = 0;
			}
			this.lbl_message.SetText(App.em.GetEventString(num));
			this.em_count++;
			return;
		}
		this.lbl_message.SetText(locale);
	}

	/// <summary>
	/// The new-gift badge and its count label are always shown or hidden together through App.hom.
	/// </summary>
	private void VisibleGiftIcon(bool visible)
	{
		if (visible)
		{
			App.hom.Show(this.dspr_icon_new_gift.gameObject);
			App.hom.Show(this.lbl_gift_cnt.gameObject);
		}
		else
		{
			App.hom.Hide(this.dspr_icon_new_gift.gameObject);
			App.hom.Hide(this.lbl_gift_cnt.gameObject);
		}
	}

	private void VisibleMessageIcon(bool visible)
	{
		App.hom.SetVisible(this.dspr_icon_new_phone.gameObject, visible);
		GameObject gobj = this.GetGobj("pnl_mid/btn_phone/ani_btn_phone_fanfare");
		App.hom.SetVisible(gobj, visible);
	}

	/// <summary>
	/// Reads the badge from the default button group's path, whatever the country.
	/// </summary>
	private void InvalidateMenuNewIcon()
	{
		UISprite uisprite = this.FGetComp<UISprite>("pnl_bottom/grp_button/btn_menu/dspr_new_icon");
		uisprite.enabled = App.my.new_mini_album_reward;
	}

	/// <summary>
	/// The request button gets a "new" badge when the entered-story count differs from completed
	/// stories minus tutorial clears. For example, 5 entered and 6 completed with 1 tutorial clear
	/// gives 5, so there is no badge.
	/// </summary>
	private void InvalidateStoryNewIcon()
	{
		int enterStoryCount = App.my.story_info.GetEnterStoryCount();
		int num = App.my.story_info.GetCompletedCount() - App.my.story_info.IsTutorialClearCount();
		UISprite uisprite = this.FGetComp<UISprite>("pnl_bottom/grp_button/btn_request/dspr_new_icon");
		uisprite.enabled = (enterStoryCount != num);
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.China)
		{
			if (enterStoryCount != num)
			{
				this.story_jackpot.SetActiveR(true);
			}
			else
			{
				this.story_jackpot.SetActiveR(false);
			}
		}
	}

	/// <summary>
	/// Raid states ending in NONE show the static boss text. Active states show the animated text,
	/// using a stronger-devil text sprite for SPECIAL. Any other state leaves the icons as
	/// InitComponent set them, with the animated text hidden.
	/// </summary>
	private void InvalidateBossRaidIcon()
	{
		switch (App.my.GetBossRaidState())
		{
		case Def.BOSS_RAID_STATE.NONE:
		case Def.BOSS_RAID_STATE.SPECIAL_NONE:
		case Def.BOSS_RAID_STATE.EVENT_RAID_NONE:
		{
			this.dungeon_full_charge.SetActiveR(false);
			this.spr_text_image_boss.SetActiveR(true);
			break;
		}
		case Def.BOSS_RAID_STATE.ING:
		case Def.BOSS_RAID_STATE.EVENT_RAID:
		{
			this.dungeon_full_charge.SetActiveR(true);
			this.dspr_text_image_boss.spriteName = "icon_devil_appear_text";
			this.dspr_icon_boss.spriteName = "icon_devil_mark";
			this.ani_text_image_boss.SetActiveR(true);
			this.spr_text_image_boss.SetActiveR(false);
			break;
		}
		case Def.BOSS_RAID_STATE.SPECIAL:
		{
			this.dungeon_full_charge.SetActiveR(true);
			this.dspr_text_image_boss.spriteName = "icon_strong_devil_appear_text";
			this.dspr_icon_boss.spriteName = "icon_devil_mark";
			this.ani_text_image_boss.SetActiveR(true);
			this.spr_text_image_boss.SetActiveR(false);
			break;
		}
		}
	}

	/// <summary>
	/// The raid entry appears only while raid_boss_cnt is positive.
	/// </summary>
	private void InvalidateRaidBtn()
	{
		if (App.my.com_info.raid_boss_cnt <= 0)
		{
			this.evt_raid.SetActiveR(false);
		}
		else
		{
			this.evt_raid.SetActiveR(true);
		}
	}

	/// <summary>
	/// Only ever hides the gift button, when the gift, fp and kakao gift counts are all zero.
	/// Nothing in this method shows it again.
	/// </summary>
	public void InvalidateScrGiftIcon()
	{
		if (App.my.com_info.gift_cnt == 0 && App.my.com_info.fp_cnt == 0 && App.my.com_info.kakao_gift_cnt == 0)
		{
			this.GetGobj("pnl_mid/btn_gift").SetActiveR(false);
		}
	}

	private void InvalidateScrPhoneIcon()
	{
		if (App.my.com_info.inbox_new_cnt == 0 && App.my.com_info.invitebox_new_cnt == 0 && App.my.com_info.trade_cnt == 0 && App.my.com_info.pvp_cnt == 0)
		{
			this.GetGobj("pnl_mid/btn_phone").SetActiveR(false);
		}
	}

	/// <summary>
	/// giftbox drives the gift badge and the count label. inbox drives the phone badge and its
	/// fanfare animation.
	/// </summary>
	public void InvalidateScrGiftLabel(int inbox, int giftbox, int kakaobox)
	{
		if (0 < giftbox)
		{
			this.VisibleGiftIcon(true);
			this.lbl_gift_cnt.SetText(giftbox);
		}
		else
		{
			this.VisibleGiftIcon(false);
		}
		if (0 < inbox)
		{
			this.VisibleMessageIcon(true);
		}
		else
		{
			this.VisibleMessageIcon(false);
		}
	}

	/// <summary>
	/// Adds a particle effect at the explore button when any of event_notice entries 1, 2 or 7 is
	/// non-negative. The Japanese locale uses its own prefab.
	/// </summary>
	private void InvalidateExploreEffect()
	{
		if (0 <= App.em.event_notice[1] || 0 <= App.em.event_notice[2] || 0 <= App.em.event_notice[7])
		{
			GameObject gameObject;
			if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan)
			{
				gameObject = App.prefab.InstantiatePrefab("Particle_fx/gacha_full_jpn");
			}
			else
			{
				gameObject = App.prefab.InstantiatePrefab("Particle_fx/gacha_full");
			}
			Transform transform = gameObject.transform;
			base.gameObject.AddChild(gameObject);
			transform.position = this.btn_explore.gameObject.transform.position;
			// Because localPosition is assigned last, the effect ends at this fixed offset under
			// this object rather than at the button's world position.
			transform.localPosition = new Vector3(-270f, -557f, -20f);
		}
	}

	/// <summary>
	/// Adds the same effect by the gacha button when jackpot equals 1 or event_notice entry 3 is
	/// non-negative. Japan and Taiwan use the localized prefab.
	/// </summary>
	private void InvalidateJackPotEffect()
	{
		if (App.my.com_info.jackpot == 1 || 0 <= App.em.event_notice[3])
		{
			GameObject gameObject;
			if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
			{
				gameObject = App.prefab.InstantiatePrefab("Particle_fx/gacha_full_jpn");
			}
			else
			{
				gameObject = App.prefab.InstantiatePrefab("Particle_fx/gacha_full");
			}
			Transform transform = gameObject.transform;
			base.gameObject.AddChild(gameObject);
			transform.position = this.btn_gacha.gameObject.transform.position;
			transform.localPosition = new Vector3(90f, -557f, -20f);
		}
	}

	/// <summary>
	/// Always creates the story effect but leaves it inactive. Only InvalidateStoryNewIcon turns it
	/// on.
	/// </summary>
	private void InvalidateJackPotEffect_story()
	{
		this.story_jackpot = App.prefab.InstantiatePrefab("Particle_fx/gacha_full");
		Transform transform = this.story_jackpot.transform;
		base.gameObject.AddChild(this.story_jackpot);
		transform.position = this.btn_gacha.gameObject.transform.position;
		transform.localPosition = new Vector3(-88f, -557f, -20f);
		this.story_jackpot.SetActiveR(false);
	}

	/// <summary>
	/// Lays one boost icon per entry in App.my.Boost_item_list in a row, starting at the dummy_buff
	/// panel's local position. Each icon's sprite name comes from its boost type number, for
	/// example "time_limited_item_3".
	/// </summary>
	private void InvaildateBoostItemIcon()
	{
		Vector3 localPosition = this.FGetComp<UIPanel>("dummy_buff").transform.localPosition;
		foreach (BoostItem item in App.my.Boost_item_list)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(App.prefab.LoadPrefab("Etc/grp_time_limited_buff")) as GameObject;
			Transform transform = gameObject.transform;
			base.gameObject.AddChild(gameObject);
			GoBuff goBuff = gameObject.FGetComp<GoBuff>();
			goBuff.init(base.gameObject, item);
			UISprite componentInChildren = gameObject.GetComponentInChildren<UISprite>();
			componentInChildren.spriteName = string.Format("time_limited_item_{0}", (int)item.boost_type);
			transform.Translate(localPosition);
			int num = 20;
			// Steps the next slot left by the icon sprite's x scale plus a 20-unit gap. A scale of
			// 60 moves the next icon 80 units left.
			localPosition.x -= componentInChildren.transform.localScale.x + (float)num;
			this.buff_list.Add(gameObject);
		}
	}

	/// <summary>
	/// Destroys every icon in buff_list, removes boost_item from the player's list, then rebuilds
	/// the row, so the remaining icons close up the gap.
	/// </summary>
	private void ResetBoostItemList(BoostItem boost_item)
	{
		foreach (GameObject gameObject in this.buff_list)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		this.buff_list.Clear();
		App.my.Boost_item_list.Remove(boost_item);
		this.InvaildateBoostItemIcon();
	}

	/// <summary>
	/// Same gate as the other feature buttons: when the server's control flag for the feature is
	/// off, a SERVER_OFF confirm is shown and nothing is requested.
	/// </summary>
	private void BtnGift()
	{
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.GIFT))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
		}
		else
		{
			App.lp.ReqGiftList();
		}
	}

	/// <summary>
	/// English, Japan and Taiwan open the Facebook panel. Korean opens the Kakao talk panel in
	/// mail-box mode. Any other locale does nothing.
	/// </summary>
	private void BtnKakao()
	{
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.English)
		{
			App.sm.Push("pnl_facebook", null);
		}
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan)
		{
			App.sm.Push("pnl_facebook", null);
		}
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			App.sm.Push("pnl_facebook", null);
		}
		else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean)
		{
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{
					"mail_list_state",
					Def.LETTER_LIST_STATE.MAIL_BOX
				}
			};
			App.sm.Push("pnl_kakao_talk", param);
		}
	}

	private void BtnPhone()
	{
		App.sound.Play("se_yes");
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{
				"mail_list_state",
				Def.LETTER_LIST_STATE.CARD_BOX
			}
		};
		App.sm.Push("pnl_mail_list", param);
	}

	private void BtnNavigation()
	{
		App.lp.ReqNavigation();
	}

	public void HideBtnNavi()
	{
		App.hom.Hide(this.GetGobj("pnl_mid/btn_navigation"));
	}

	private void BtnEventBanner()
	{
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_WEB_EVENT);
	}

	private void BtnEditParty()
	{
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{
				"edit_cards",
				App.my.GetPartyCards()
			}
		};
		App.sm.PushCom<ScEditParty>("pnl_edit_party", param);
	}

	private void BtnExplore()
	{
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.DUNGEON))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
			return;
		}
		App.fn.PlaySoundSituation(Def.SOUND_SITUATION.EXPLORE_TO_ENTER_EXPLORE, true);
		App.lp.ReqDungunList(1, 0);
	}

	private void BtnGacha()
	{
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.GACHA))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
			return;
		}
		// Snapshots the current mileage into mileage_temp before the gacha panel opens.
		App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
		App.sm.PushCom<ScPnlGacha>("pnl_gacha", null);
	}

	private void BtnDevilContest()
	{
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.SHOP))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
			return;
		}
		App.sm.Push("pnl_shop", null);
	}

	private void BtnMenu()
	{
		App.sm.Push("pnl_menu", null);
	}

	private void BtnRequest()
	{
		if (!App.sv.CheckControlFlag(Def.CONTROL_FLAG.STORY))
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
			return;
		}
		App.sm.PushCom<ScRequestSelect>("pnl_request_select", null);
	}

	private void OnEnterRaid()
	{
		App.lp.ReqRaidBossList(false);
	}

	private void OnEnterBossRaid()
	{
		App.lp.ReqGlobalRaidInfo(20);
	}

	/// <summary>
	/// Reads the id list stored for seq in the DYNAMIC_TEXT table and unboxes each entry. An entry
	/// that is not a boxed int throws InvalidCastException.
	/// </summary>
	private List<int> GetMsgIds(int seq)
	{
		return (from o in App.db.Get<List<object>>(DATA_DB.DT.DYNAMIC_TEXT, DATA_DB.DYNAMIC_TEXT.seqs, seq)
		select (int)o).ToList<int>();
	}

	/// <summary>
	/// Plays the character-touch sound at most once per second. voice_delay blocks repeats until
	/// the Delay coroutine clears it.
	/// </summary>
	private void OnBtnVoice()
	{
		if (!this.voice_delay)
		{
			this.voice_delay = true;
			App.fn.PlaySoundSituation(Def.SOUND_SITUATION.TOUCH_EXPLORE_CHARACTER, false);
			base.StartCoroutine(this.Delay(1f));
		}
	}

	/// <summary>
	/// Clears voice_delay after time seconds, which ends the OnBtnVoice cooldown.
	/// </summary>
	private IEnumerator Delay(float time)
	{
		yield return new WaitForSeconds(time);
		this.voice_delay = false;
		yield break;
	}

	private void BtnHelp()
	{
		NortatorSDK.LaunchUI(NortatorSDK.NORTATORUI_URI_WEB_FAQ);
	}
}
