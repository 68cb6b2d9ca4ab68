/*
 * Runs the boss-battle support picker, where the player chooses helper cards from either the
 * friend list or the mercenary list and confirms the choice. Awake wires the controls and the
 * scroll list and takes the ScDungeon component, and Start opens the friend tab. ChkFriend and
 * ChkMercenary rebuild the list from the dungeon's data. OnSelectReady updates the count and cost
 * labels as selections change. BtnOk checks the summed cost against friend points, sends the
 * selection request, notifies the registered receiver and locks itself. In full-auto dungeon
 * progress, Start presses OK by itself after a one-second delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DlgPnlBossBattleEvt : DlgComp
{
    /// <summary>
    /// Side length of the square the box collider is stretched to while the full-auto start is
    /// pending.
    /// </summary>
    private const float ORG_POINT        = 2000f;

    private EUIImageButton btn_ok;
    private EUIImageButton chk_friend;
    private EUIImageButton chk_mercenary;
    private NScrollList m_scroll_list;

    public GameObject m_receiver;
    public string m_receive_function;
    private UILabel m_lbl_support_total;
    private UILabel m_lbl_support_now;

    private UISprite m_dspr_price;
    private UISprite m_dspr_asset;
    private UILabel m_lbl_price;
    private UILabel m_lbl_gold;
    private UILabel lbl_refund_msg;

    private ScDungeon m_dungeon;
    /// <summary>
    /// Set after a request is sent or a low-points confirm is shown; while true, BtnOk returns at
    /// once. It is cleared only through SetButtonLocked(false), for example by ButtonEnable when
    /// the confirm closes.
    /// </summary>
    private bool      button_locked;

    /// <summary>
    /// Selects which branch BtnOk takes and which request tag it sends: true for the friend tab,
    /// false for the mercenary tab.
    /// </summary>
    private bool m_check_friend = true;

    private void Awake()
    {
        InitComponent();
        InitScrollList();
        // Kept so that the tab builders can read supporter_list and mercenary_list, and so that
        // BtnOk can write the chosen supporters back.
        m_dungeon = App.sm.PeekComp<ScDungeon>();
    }

    private void Start()
    {
        // Opens on the friend tab, so the friend list is the first one filled.
        ChkFriend();

        if (App.my.dungeon != null && App.my.dungeon.auto_progress == DUNGEON.AutoProgress.FULLAUTO)
        {
            // In full-auto mode the collider is pulled to z -30 and stretched to ORG_POINT square
            // while the delayed OK is pending. AutoStart destroys it just before it calls BtnOk.
            BoxCollider bc = this.gameObject.FGetComp<BoxCollider>();

            bc.center = new Vector3(0, 0, -30f);
            bc.size = new Vector3(ORG_POINT, ORG_POINT, 1f);

            btn_ok = null;
            StartCoroutine(AutoStart(1f, bc));
        }
    }

    /// <summary>
    /// Waits `time` seconds, removes the enlarged collider, and then runs the same OK path a tap
    /// would. The lock check in BtnOk still applies.
    /// </summary>
    private System.Collections.IEnumerator AutoStart(float time, BoxCollider bc)
    {
        yield return new WaitForSeconds(time);

        GameObject.DestroyObject(bc);
        BtnOk();
    }

    private void InitComponent()
    {
        btn_ok.AddEvent(this, "btn_ok", "BtnOk");
        // The button returned by AddEvent is stored back into the field. Both tab toggles start
        // inactive, and ChkFriend and ChkMercenary later show one of them and hide the other.
        chk_friend                      =   chk_friend.AddEvent(this, "btn_friend", "ChkFriend");
        chk_friend.SetActiveR(false);
        chk_mercenary                   =   chk_mercenary.AddEvent(this, "btn_mercenary", "ChkMercenary");
        chk_mercenary.SetActiveR(false);

        m_lbl_support_total             =   this.FGetComp<UILabel>("grp_price/@lbl_support_total");
        m_lbl_support_now               =   this.FGetComp<UILabel>("grp_price/lbl_support_now");
        m_lbl_support_now.SetText(0);

        m_dspr_price                    =   this.FGetComp<UISprite>("grp_price/dspr_price");
        m_dspr_asset                    =   this.FGetComp<UISprite>("grp_asset/dspr_asset");
        m_lbl_price                     =   this.FGetComp<UILabel>("grp_price/lbl_price");
        m_lbl_price.SetText(0);

        m_lbl_gold                      =   this.FGetComp<UILabel>("grp_asset/lbl_gold");
        m_lbl_gold.SetText(0);

        lbl_refund_msg = this.FGetComp<UILabel>("@lbl_refund_msg");
        App.hom.Hide(lbl_refund_msg.gameObject);

        GameObject.Destroy(this.GetGobj("grp_tuto"));

        // For Japan and Taiwan the price and owned-points displays are hidden. In the same locales
        // BtnOk does not add any card cost.
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            App.hom.Hide(this.GetGobj("grp_price/dspr_price"));
            App.hom.Hide(this.GetGobj("grp_price/lbl_price"));
            App.hom.Hide(this.GetGobj("grp_price/spr_text_box"));

            App.hom.Hide(this.GetGobj("grp_asset/@lbl_potion_max"));
            App.hom.Hide(this.GetGobj("grp_asset/dspr_asset"));
            App.hom.Hide(this.GetGobj("grp_asset/spr_text_box_gold"));
            App.hom.Hide(this.GetGobj("grp_asset/lbl_gold"));
        }
    }

    private void InitScrollList()
    {
        m_scroll_list = this.FGetComp<NScrollList>("grp_list");

        GameObject prefab = App.prefab.LoadPrefab("ScrollList/itm_friend_card");
        // Slot count 2 matches the highest selection count that OnSelectReady colors. Both tab
        // builders call Init again with the same prefab and count.
        m_scroll_list.Init(prefab, 2);
        m_scroll_list.gameObject.SetActiveR(false);
        m_scroll_list.AddSelectEvt(this.gameObject, "SelectList");
        m_scroll_list.AddFocusEvt(this.gameObject, "OnSelectReady");
    }

    /// <summary>
    /// Registers the object and method name that BtnOk reaches through SendMessage after a
    /// selection is sent.
    /// </summary>
    public void AddEndEvent(GameObject reciver, string fn_str)
    {
        m_receiver = reciver;
        m_receive_function = fn_str;
    }

    public void SetButtonLocked(bool locked)
    {
        button_locked = locked;
        DebugEmptyLogger.Log(button_locked);
    }

    public bool IsButtonLocked()
    {
        return button_locked;
    }


    /// <summary>
    /// Called on focus changes in the list. It sums m_cost over the selected items, shows the count
    /// and the sum, and colors both support labels by count: 0 is white, 1 is a partial tint and 2
    /// is red. Any other count keeps the previous color. Example: two selected cards costing 10 and
    /// 20 give a count of 2 in red and a price of 30.
    /// </summary>
    void OnSelectReady()
    {
        int select_cost = 0;
        List<GameObject> gobj_items = m_scroll_list.GetSelectedItems();
        if (gobj_items != null)
        {
            foreach (GameObject gobj in gobj_items)
            {
                GoItmFriendDevil item = gobj.FGetComp<GoItmFriendDevil>();
                select_cost += item.m_cost;
            }
        }

        int count = m_scroll_list.GetSelectedCount();
        m_lbl_support_now.SetText(count);

        switch(count)
        {
            case 0:
                m_lbl_support_total.color   = new Color(1f,1f,1f, 1.0f);
                m_lbl_support_now.color     = new Color(1f,1f,1f, 1.0f);
                break;
            case 1:
                m_lbl_support_total.color   = new Color(1f, 0.549019635f, 0f, 1.0f);
                m_lbl_support_now.color     = new Color(1f, 0.549019635f, 0f, 1.0f);
                break;
            case 2:
                m_lbl_support_total.color   = new Color(1f, 0f, 0f, 1.0f);
                m_lbl_support_now.color     = new Color(1f, 0f, 0f, 1.0f);
                break;
        }

        m_lbl_price.SetText(select_cost);
    }

    void SelectList(object obj)
    {

    }

    #region UTILITY
    void ClearScrollList()
    {
        m_scroll_list.Clear();
    }

    void UpdateSclSupport()
    {
        if (chk_friend.gameObject.activeSelf)
        {
        }
        else
        {
        }
    }

    void OnSclSupport(object data)
    {
    }

    #endregion

    #region CALL_BACK
    /// <summary>
    /// Shows the friend tab. It resets the support labels, clears the list and adds every entry of
    /// supporter_list. An entry whose item reports cooldown is removed and added again after the
    /// loop, so cooling-down entries come after ready ones. Example: [A, B on cooldown, C] ends up
    /// as A, C, B. It then scrolls to the front and shows the player's friend points with a price
    /// of 0.
    /// </summary>
    void ChkFriend()
    {
        InvalidateSupportLabel();
        m_check_friend = true;
        App.hom.Hide(this.chk_friend.gameObject);
        App.hom.Show(this.chk_mercenary.gameObject);
        ClearScrollList();
       
        GameObject  prefab                  =   App.prefab.LoadPrefab("ScrollList/itm_friend_card");
        GoItmFriendDevil itm                =   prefab.FGetComp<GoItmFriendDevil>();
        m_scroll_list.Init(prefab, 2);

        List<Mercenary> friend_list = m_dungeon.supporter_list;
        List<Mercenary> back_friend_list = new List<Mercenary>();

        foreach (Mercenary data in friend_list)
        {
            GameObject gobj                 =   m_scroll_list.Add();
            GoItmFriendDevil item           =   gobj.FGetComp<GoItmFriendDevil>();
            item.UpdateItem(data, false);

            if (item.IsCoolDown())
            {
                back_friend_list.Add(data);
                m_scroll_list.Remove(gobj);
            }
        }

        foreach (Mercenary data in back_friend_list)
        {
            GameObject gobj = m_scroll_list.Add();
            GoItmFriendDevil item = gobj.FGetComp<GoItmFriendDevil>();
            item.UpdateItem(data, false);
        }


        m_scroll_list.MoveFront();

        m_dspr_price.spriteName = "icon_friend_point_mini_size";
        m_dspr_asset.spriteName = "icon_friend_point_mini_size";
        m_lbl_gold.SetText(App.my.asset_info.Get_fp());
        m_lbl_price.SetText(0);

        App.hom.Hide(lbl_refund_msg.gameObject);
    }

    /// <summary>
    /// Shows the mercenary tab. It mirrors ChkFriend but reads mercenary_list, places entries on
    /// cooldown last in the same way, and clears m_check_friend.
    /// </summary>
    void ChkMercenary()
    {
        InvalidateSupportLabel();
        m_check_friend = false;
        App.hom.Show(this.chk_friend.gameObject);
        App.hom.Hide(this.chk_mercenary.gameObject);
        ClearScrollList();

        GameObject  prefab                  =   App.prefab.LoadPrefab("ScrollList/itm_friend_card");
        GoItmFriendDevil itm                =   prefab.FGetComp<GoItmFriendDevil>();

        m_scroll_list.Init(prefab, 2);

        List<Mercenary> mercenary_list = m_dungeon.mercenary_list;
        List<Mercenary> back_mercenary_list = new List<Mercenary>();

        foreach (Mercenary data in mercenary_list)
        {
            GameObject gobj                     =   m_scroll_list.Add();
            GoItmFriendDevil item               =   gobj.FGetComp<GoItmFriendDevil>();
            item.UpdateItem(data, false);

            if (item.IsCoolDown())
            {
                back_mercenary_list.Add(data);
                m_scroll_list.Remove(gobj);
            }
        }

        foreach (Mercenary data in back_mercenary_list)
        {
            GameObject gobj = m_scroll_list.Add();
            GoItmFriendDevil item = gobj.FGetComp<GoItmFriendDevil>();
            item.UpdateItem(data, false);
        }

 
        m_scroll_list.MoveFront();

        m_dspr_price.spriteName = "icon_friend_point_mini_size";
        m_dspr_asset.spriteName = "icon_friend_point_mini_size";
        m_lbl_gold.SetText(App.my.asset_info.Get_fp());
        m_lbl_price.SetText(0);

        App.hom.Hide(lbl_refund_msg.gameObject);
    }

    void BtnCancel()
    {
        
    }

    /// <summary>
    /// Confirms the selection. A new supporters list is built from the selected cards. The cost is
    /// summed only outside Japan and Taiwan, so there select_cost stays 0. If friend points are
    /// below the cost, the supporters are cleared, a confirm dialog is shown and the button stays
    /// locked until that dialog closes. Otherwise the request tag is "support" for the friend tab,
    /// "mercenary" for the other tab, or "non" with cost 0 when nothing is selected. Example: a
    /// cost of 30 against 25 points shows the confirm.
    /// </summary>
    void BtnOk()
    {
        if (IsButtonLocked())
        {
            return;
        }

        if (m_check_friend)
        {
            int select_cost = 0;
            List<int> items = new List<int>();
            List<GameObject> gobj_items = m_scroll_list.GetSelectedItems();
            if (gobj_items!=null)
            {
                // The supporters list is replaced only when the scroll list returns a selection
                // list; the insufficient-points branch below clears whatever list is there.
                m_dungeon.supporters = new List<BattleCard>();
 
                foreach (GameObject gobj in gobj_items)
                {
                    GoItmFriendDevil item = gobj.FGetComp<GoItmFriendDevil>();
                    Card card = item.m_card;
                    BattleCard ret = new BattleCard(card);

                    m_dungeon.supporters.Add(ret);
                    if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan)
                    {
                        select_cost += item.m_cost;
                    }

                    items.Add(item.m_id);
                }
            }
           

            if( App.my.asset_info.Get_fp() < select_cost )
            {
                m_dungeon.supporters.Clear();
                DlgComp dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_FP), -40f);
                dlg.AddOutEndEvent(ButtonEnable);
                button_locked = true;
                return;
            }
            else
            {
                if (items.Count > 0)
                {
                    App.lp.ReqSelectSupport("support", items, select_cost);
                }
                else
                {
                    App.lp.ReqSelectSupport("non", items, 0);
                }
            }
        }
        else
        {
            int select_cost = 0;
            List<int> items = new List<int>();
            List<GameObject> gobj_items = m_scroll_list.GetSelectedItems();
            if (gobj_items != null)
            {
                m_dungeon.supporters = new List<BattleCard>();

                foreach (GameObject gobj in gobj_items)
                {
                    GoItmFriendDevil item = gobj.FGetComp<GoItmFriendDevil>();
                    Card card = item.m_card;
                    BattleCard ret = new BattleCard(card);
                    m_dungeon.supporters.Add(ret);

                    if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan)
                    {
                        select_cost += item.m_cost;
                    }
                    
                    items.Add(item.m_id);
                }
            }


            if (App.my.asset_info.Get_fp() < select_cost)
            {
                m_dungeon.supporters.Clear();
                DlgComp dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_FP), -40f);
                dlg.AddOutEndEvent(ButtonEnable);
                button_locked = true;
                return;
            }
            else
            {
                if (items.Count > 0)
                {
                    App.lp.ReqSelectSupport("mercenary", items, select_cost);
                }
                else
                {
                    App.lp.ReqSelectSupport("non", items, 0);
                }
            }
        }

        // Only reached after a request has been sent. The receiver is notified without requiring a
        // handler, and the button is then locked against a second send.
        if (m_receiver != null)
        {
            m_receiver.SendMessage(m_receive_function, SendMessageOptions.DontRequireReceiver);
        }
        button_locked = true;
    }

    void CashCharge()
    {
        App.fn.CashCharge();
    }

    private void ButtonEnable()
    {
        SetButtonLocked(false);
    }

    /// <summary>
    /// Used when switching tabs, so that the count and colors from the other tab's selection do not
    /// carry over.
    /// </summary>
    void InvalidateSupportLabel()
    {
        m_lbl_support_now.SetText(0);
        m_lbl_support_now.color = Color.white;
        m_lbl_support_total.color = Color.white;
    }
    #endregion
    private void OnDestroy()
    {
        m_dungeon = null;
    }
}
