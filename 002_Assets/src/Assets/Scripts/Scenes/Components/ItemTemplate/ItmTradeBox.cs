using System;
using System.Collections.Generic;
using UnityEngine;

public class ItmTradeBox : NScrollItem
{
    // component
    private UISprite dspr_card_thumbnail;       // 카드 섬네일(유저의 파티 대표 카드의 섬네일)
    private UISprite dspr_card_thumbnail_me;    // 카드 섬네일(내가 올린 카드의 섬네일)
    private UISprite dspr_card_thumbnail_user;  // 카드 섬네일(유저가 올린 카드의 섬네일)
    private UISprite dspr_trade_tokken;         // 물표 여부를 나타내는 문구
    private UILabel lbl_user_level;             // 유저 레벨
    private UILabel lbl_user_name;              // 유저 닉네임
    private UILabel lbl_item_left;              // 올린 아이템 정보
    private UILabel lbl_item_right;             // 받을 아이템 정보
    private UILabel lbl_days;                   // 거래 올린 일자
    private UISprite spr_selected;
    // action당 개별 설정되는 변수
    // 거래소 카드 교환 여부
    public bool m_card_trade = false;
    // 내가 올린 거래 인지 여부
    public bool m_my_trade = false;
    // 내가 토큰을 올렸는지 여부
    public bool m_token_me = false;
    // 서버에서 받는 기본 정보들
    public string m_useruid;
    /// <summary>
    /// Set only by UpdateItm from one server row. The m_w* and m_r* fields hold the same kinds of
    /// data for the two parties of the trade, and comparing uids settles which one is the local
    /// user.
    /// </summary>
    public int m_tradeid;
    public string m_wuseruid;                   
    public string m_wnickname;                  
    public int m_wpartyleader;                  
    public int m_wlevel;                        
    public string m_wgoods_type;                
    public int m_wqty;                          
    public Card m_wcard;                      
    public string m_wmsg;                       
    public string m_ruseruid;                   
    public string m_rnickname;                  
    public int m_rpartyleader;                  
    public int m_rlevel;                       
    public string m_rgoods_type;               
    public int m_rqty;                         
    public Card m_rcard;                      
    public string m_rmsg;                      
    public int m_status;
    /// <summary>
    /// Listing time in seconds, added to Clock._base_unix_time to get the date used for the
    /// days-elapsed label.
    /// </summary>
    public uint m_mtime;
    public string m_tokenuseruid;
    public ItmTradeBox() { }

    // Initialize	

    // awake
    private void Awake()
    {
        InitComponent();        
    }
    private void InitComponent()
    {
        dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
        dspr_card_thumbnail_me = this.FGetComp<UISprite>("grp_z/dspr_card_thumbnail_me");
        dspr_card_thumbnail_user = this.FGetComp<UISprite>("grp_z/dspr_card_thumbnail_user");
        dspr_trade_tokken = this.FGetComp<UISprite>("dspr_trade_tokken");
        lbl_user_level = this.FGetComp<UILabel>("lbl_user_level");
        lbl_user_name = this.FGetComp<UILabel>("lbl_user_name");

        lbl_item_left = this.FGetComp<UILabel>("lbl_item_left");
        lbl_item_right = this.FGetComp<UILabel>("lbl_item_right");

        lbl_days = this.FGetComp<UILabel>("lbl_days");
        spr_selected = this.FGetComp<UISprite>("spr_selected");
		// Hidden until OnFocused marks this row as focused.
		spr_selected.enabled = false;
    }
    // 내가 올린 아이템 정보
    public string GetMyTradeItemType() { return m_my_trade ? m_wgoods_type : m_rgoods_type; }
    /// <summary>
    /// With m_my_trade true these read the W fields, otherwise the R fields. For example, if the
    /// local uid equals m_wuseruid, GetMyTradeItemQty returns m_wqty and GetUserTradeItemQty
    /// returns m_rqty.
    /// </summary>
    public int GetMyTradeItemQty() { return m_my_trade ? m_wqty : m_rqty; }
    public Card GetMyTradeCard() { return m_my_trade ? m_wcard : m_rcard; }
    public string GetMyMessage() { return m_my_trade ? m_wmsg : m_rmsg; }
    
    // 유저 정보
    public string GetUserUId() { return m_my_trade ? m_ruseruid : m_wuseruid; }
    public int GetUserLevel() { return (int)(m_my_trade ? m_rlevel : m_wlevel); }
    public string GetUserNickname() { return m_my_trade ? m_rnickname : m_wnickname; }
    public int GetUserPartyLeader() { return m_my_trade ? m_rpartyleader : m_wpartyleader; }

    // 유저가 올린 아이템 정보
    public string GetUserTradeItemType() { return m_my_trade ? m_rgoods_type : m_wgoods_type; }
    public int GetUserTradeItemQty() { return m_my_trade ? m_rqty : m_wqty; }
    public Card GetUserTradeCard() { return m_my_trade ? m_rcard : m_wcard; }
    public string GetUserMessage() { return m_my_trade ? m_rmsg : m_wmsg; }

    public int GetTradeID() { return m_tradeid; }

    public bool GetTokenMe() { return m_token_me; }

    public int GetStatus() { return m_status; }
    public bool IsMyTrade()
    {
        // Compares against m_wuseruid on every call instead of using the m_my_trade value cached
        // by UpdateItm.
        return App.my.Get_useruid().Equals(m_wuseruid.ToString());
    }
    public void UpdateItm(List<object> item)
    {
        // Fields are read by position, so the reads below must keep the server's column order;
        // index runs from 0 to 19 across 20 entries.
        int index = 0;
        //  R.tradeid ,W.useruid ,W.nickname  ,W.partyleader,W.levels    ,W.goods_type   ,W.goods_value  ,wcard   ,W.msg   ,
        //  R.useruid ,R.nickname ,R.partyleader,R.levels    ,R.goods_type,R.goods_value,rcard,R.msg,R.status ,R.mtime,      
        //  t.tokkenmeuseruid 
        m_tradeid            = Extensions.Get<int>(item, index++);
        m_wuseruid           = Extensions.Get<string>(item, index++);
        m_wnickname          = Extensions.Get<string>(item, index++);
        m_wpartyleader       = Extensions.Get<int>(item, index++);
        m_wlevel             = Extensions.Get<int>(item, index++);
        m_wgoods_type        = Extensions.Get<string>(item, index++);
        m_wqty               = Extensions.Get<int>(item, index++);
        // A card arrives as a nested list. An empty list means that side offered no card, so
        // m_wcard stays null and the drawing code below hides that thumbnail.
        List<object> get_card = Extensions.Get<List<object>>(item, index++);
        m_wcard = null;
        if (get_card.Count > 0)
        {
            m_wcard = App.fn.GetCard(get_card);
        }
        m_wmsg               = Extensions.Get<string>(item, index++);
        
        m_ruseruid           = Extensions.Get<string>(item, index++);
        m_rnickname          = Extensions.Get<string>(item, index++);
        m_rpartyleader       = Extensions.Get<int>(item, index++);
        m_rlevel             = Extensions.Get<int>(item, index++);
        m_rgoods_type        = Extensions.Get<string>(item, index++);
        m_rqty               = Extensions.Get<int>(item, index++);
        // Same card-slot rule as the W side: an empty list leaves m_rcard null.
        get_card = Extensions.Get<List<object>>(item, index++);
        m_rcard = null;
        if (get_card.Count > 0)
        {
            m_rcard = App.fn.GetCard(get_card);
        }
        m_rmsg               = Extensions.Get<string>(item, index++);
        m_status             = Extensions.Get<int>(item, index++);

        m_mtime              = Extensions.Get<uint>(item, index++);
        m_tokenuseruid       = Extensions.Get<string>(item, index++);

        // 카드 교환인지 아이템 교환인지만 구분하면 된다.
        if (App.my.Get_useruid().Equals(m_wuseruid))
        {
            // When the local uid equals m_wuseruid, every GetMy* accessor reads the W fields and
            // every GetUser* accessor reads the R fields.
            m_my_trade = true;
        }
        else
        {
            m_my_trade = false;
        }

        // 토큰을 올렸는지 여부를 체크
        if (App.my.Get_useruid().Equals(m_tokenuseruid))
        {
            m_token_me = true;
        }
        else
        {
            m_token_me = false;
        }


        // 카드거래인지 아이템거래인지 체크...
        m_card_trade = (m_my_trade ? m_wgoods_type : m_rgoods_type).Equals("card");
       
        // 오른쪽 카드 섬네일
        if (m_card_trade)
        {
            // In a card trade my side shows the card, or is hidden when it is null, and the other
            // side shows a coin with its quantity. The else branch swaps these roles: coin on my
            // side and card on theirs.
            if (GetMyTradeCard() != null)
            {
                App.hom.Show(dspr_card_thumbnail_me.gameObject);
                AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail_me, GetMyTradeCard().id, Def.SPRITE_SUBSET._thumbnail_image, true);
                lbl_item_left.SetText(GetMyTradeCard().Name);
            }
            else
            {
                App.hom.Hide(dspr_card_thumbnail_me.gameObject);
                lbl_item_left.SetText(string.Empty);
            }
            AppTools.ChangeUIThumnail(dspr_card_thumbnail_user, "coin", false);
            lbl_item_right.SetText(GetUserTradeItemQty().ToString());
        }
        else
        {
            AppTools.ChangeUIThumnail(dspr_card_thumbnail_me, "coin", false);
            lbl_item_left.SetText(GetMyTradeItemQty().ToString());
            if (GetUserTradeCard() != null)
            {
                App.hom.Show(dspr_card_thumbnail_user.gameObject);
                AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail_user, GetUserTradeCard().id, Def.SPRITE_SUBSET._thumbnail_image, true);
                lbl_item_right.SetText(GetUserTradeCard().Name);
            }
            else
            {
                App.hom.Hide(dspr_card_thumbnail_user.gameObject);
                lbl_item_right.SetText(string.Empty);
            }

        }
        
        // 좌측하단 거래자 파티 리더 카드 썸네일
        AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, GetUserPartyLeader(), Def.SPRITE_SUBSET._thumbnail_image, true);

        // 유저 레벨, 닉네임
        lbl_user_level.SetText("Lv." + GetUserLevel());
        lbl_user_name.SetText(GetUserNickname());

        // 토큰 여부 표시
        dspr_trade_tokken.spriteName = m_token_me ? "token_me" : "token_user";

        // 거래 올린 후 지난 일수
        DateTime trade_time = Clock._base_unix_time.AddSeconds((double)m_mtime);
        // The listing's age is measured against the synced UTC clock rather than the device clock.
        TimeSpan elapsed = App.clock.GetSyncUtcTime() - trade_time;
        // TimeSpan.Days truncates toward zero. A listing 3 days 5 hours old shows DAYS_XAGO with
        // 3, and one 40 days old shows DAYS_AMONTH. Only an mtime more than a full day past the
        // synced time gives a negative Days and DAYS_TODAY.
        if (elapsed.Days >= 30)
        {
            lbl_days.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_AMONTH));
        }
        else if (elapsed.Days < 0)
        {
            lbl_days.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_TODAY));
        }
        else
        {
            lbl_days.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_XAGO), elapsed.Days));
        }
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);
        // Shows the selection frame only while focused; InitComponent starts it hidden.
        spr_selected.enabled = is_focused;
    }
}
