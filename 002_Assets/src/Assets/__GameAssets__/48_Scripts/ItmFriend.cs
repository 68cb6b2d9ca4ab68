/*
 * Fills one friend or search row and keeps the user id, nickname, level and leader card in public
 * fields for the list's owner to read back. UpdateItm draws the row from the server values,
 * InvalidateSendHeart only turns the sent-heart mark on after a send, and OnFocused moves the
 * highlight.
 */
using UnityEngine;

// 친구/검색 목록 한 줄 (itm_friend): 대표 카드, 이름, 레벨, 파티 랭크, 친구 수, 마지막 접속, 하트/카드 보냄 표시
public class ItmFriend : NScrollItem
{
	public string m_useruid;
	public string m_nickname;
	public int m_level;
	public int m_party_leader;
	// 오늘 카드를 이미 보냈다
	public bool is_send;

	public UILabel lbl_user_name;
	UISprite spr_selected;

	void Awake()
	{
		lbl_user_name = this.FGetComp<UILabel>("lbl_user_name");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateItm(string useruid, string nickname, int party_leader, string party_rank, int level, int len_friend, int len_trade, uint unix_timestamp,
		int heart_send, int heart_receive, int wish_1, int wish_2, int gift_check, int max_friend)
	{
		m_useruid = useruid;
		m_nickname = nickname;
		m_level = level;
		m_party_leader = party_leader;
		// Only the value 1 counts as sent; any other value leaves is_send false.
		is_send = gift_check == 1;

		lbl_user_name.SetText(nickname);
		this.FGetComp<UILabel>("lbl_user_level").SetText("Lv." + level);
		// Shown as "len_friend/max_friend", e.g. 12 friends of 30 gives "12/30".
		this.FGetComp<UILabel>("lbl_friend_num").SetText(len_friend + "/" + max_friend);
		this.FGetComp<UILabel>("lbl_days").SetText(App.fn.GetDaysAgoMsg(App.clock.GetBetweenDays(unix_timestamp)));
		this.FGetComp<UISprite>("dspr_rank").spriteName = App.fn.GetPowerSpriteName(party_rank);
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("dspr_card_thumbnail"), party_leader, Def.SPRITE_SUBSET._thumbnail_image, true);
		// spr_heart_user marks a heart sent to this user and spr_heart_me one received from them;
		// each shows only for a flag of 1.
		this.GetGobj("spr_heart_user").SetActiveR(heart_send == 1);
		this.GetGobj("spr_heart_me").SetActiveR(heart_receive == 1);
	}

	// 쪽지(하트)를 보냈다
	public void InvalidateSendHeart()
	{
		this.FGetComp<UISprite>("spr_heart_user").SetActiveR(true);
	}

	public override void OnFocused(bool is_focused)
	{
		spr_selected.enabled = is_focused;
	}
}
