/*
 * Fills a card-view dialog for an album that is not yet complete. Awake hides the frame group and
 * caches the labels and the thumbnail sprite. Invalidate(album_id) then writes the album name and
 * number and one reward line, so it must run after Awake. A click on the dialog closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DlgAlbumUncomplete : DlgComp
{
   
	
	UILabel lbl_album_name;
	UILabel lbl_album_number;
	UISprite dspr_card_battle;
	UILabel lbl_album_reward_msg;
	
	void Awake ()
	{
		var jpn_fram = this.GetGobj ( "pnl_card_view/grp_card_image_1/grp_jpn_frame");
		// The frame group may be missing from the prefab, so it is hidden only when found.
		if ((jpn_fram != null)) {
			App.hom.Hide (jpn_fram);
		}
		lbl_album_name       = this.FGetComp<UILabel> ("pnl_card_view/lbl_album_name");
		lbl_album_number     = this.FGetComp<UILabel> ("pnl_card_view/lbl_album_number");
		dspr_card_battle     = this.FGetComp<UISprite>  ("pnl_card_view/grp_card_image_1/dspr_card_battle");
		lbl_album_reward_msg = this.FGetComp<UILabel> ("pnl_card_view/lbl_album_reward_msg");
	}

	public void Invalidate( int album_id)
	{
		//---------------------------
		//タイトルの設定
		//---------------------------
		lbl_album_name.SetText(App.db.GetLocale (LOCALE_DB.LT.ALBUM_NAME, album_id));
		// For album_id 7 the number label reads "No. 7".
		lbl_album_number.SetText (string.Format ("No. {0}", album_id));

		//--------------------------
		//報酬額テキストの設定
		//--------------------------
		Dictionary<string, object> coin_data 	 	= App.db.Get <Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_coin, 		album_id);
		Dictionary<string, object> card_data 	 	= App.db.Get <Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_card, 		album_id);
		Dictionary<string, object> itm_data  	 	= App.db.Get <Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_item, 		album_id);
		Dictionary<string, object> fp_data   	 	= App.db.Get <Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_fp, 		    album_id);
		Dictionary<string, object> event_coin_data = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_eventcoin, album_id);
		
		// The kinds are tested in a fixed order: coin, card, item, AP, event coin. Each branch
		// returns, so only the earliest kind an album has is shown. If all five are null, the
		// label and sprite keep their previous content.
		if (coin_data != null) {											//-コイン
			// Only the first key is used. It names the item for both the locale text and the
			// thumbnail, and its value is the amount, so key x with 500 gives "x's name 500".
			string key = coin_data.Keys.First ();
			int value  = coin_data.Get<int> (key);
			
			lbl_album_reward_msg.SetText (App.fn.GetItemLocale (key) + " " + value);
			AppTools.ChangeUIThumnail(dspr_card_battle, key);
			return;
		}
		
		if(card_data != null) {												//-カード
			
			var card 	= card_data.Get<List<object>>("card");
			// The card reward is a list whose element at index 1 is the card id. The label shows
			// only the card's name, with no amount.
			int card_id = card.Get<int>(1);

			AppTools.ChangeCardSpriteAtlas(dspr_card_battle, card_id,Def.SPRITE_SUBSET._thumbnail_image, true);
			lbl_album_reward_msg.SetText (App.fn.GetCardName (card_id));
			return;
		}
		
		if(itm_data != null) {												//-アイテム
			
			string key = itm_data.Keys.First();
			int value = itm_data.Get<int>(key);

			lbl_album_reward_msg.SetText (App.fn.GetItemLocale (key) + " " + value);
			AppTools.ChangeUIThumnail(dspr_card_battle, key);
			return;
		}
		
		if(fp_data != null) {												//-AP
			
			string key = fp_data.Keys.First ();
			int value = fp_data.Get<int> (key);
			
			lbl_album_reward_msg.SetText (App.fn.GetItemLocale (key) +" " + value);
			AppTools.ChangeUIThumnail(dspr_card_battle, key);
			return;
		}
		if (event_coin_data != null) {										//-イベントコイン
			string key = event_coin_data.Keys.First ();
			int    value  = event_coin_data.Get<int> (key);

			lbl_album_reward_msg.SetText (App.fn.GetItemLocale (key) + " " + value);
			AppTools.ChangeUIThumnail(dspr_card_battle, key);
			return;
		}
		
	}
	
	//=====================================================
	//ClickEvents
	//=====================================================
	void OnClick()
	{	
		App.mdm.Pop();
	}
}
