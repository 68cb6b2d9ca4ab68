/*
 * Shows the guild's current level and next level as number sprites. It looks up the next level's
 * coin, upgrade-point and fame costs, plus the inventory and member limits, in the CREW_LEVEL
 * table. OK checks the guild wallet against those costs in the order fame, silver, upgrade points,
 * and sends the level-up request with the target level. BtnOkComplete raises the local level by
 * one, takes the new member cap from the table and refreshes the guild management screen.
 */
using UnityEngine;

public class DlgGuildLevelUp : DlgComp
{
    private EUIImageButton btn_ok;
    private EUIImageButton btn_cancel;

    //Label
    private UISprite dspr_level_next;
    private UISprite dspr_level_now;

    private UILabel lbl_inventory_next;
    private UILabel lbl_inventory_now;
    private UILabel lbl_member_next;
    private UILabel lbl_member_now;
    private UILabel lbl_guild_coin;
    private UILabel lbl_guild_up;
    private UILabel lbl_honor_point;
    private UILabel lbl_msg_1;
    private UILabel lbl_msg_2;

    /// <summary>
    /// Costs for reaching the next level, filled in SetData during Start and read by BtnOk; they
    /// are 0 before Start runs.
    /// </summary>
    int m_need_coin;
    int m_need_up;
    int m_need_fm;

    private void Awake()
    {
        InitComponent();
    }

    void Start()
    {
        SetData();
    }

    void Update()
    {

    }

    void InitComponent()
    {
        btn_ok = btn_ok.AddEvent(this, "btn_ok", "BtnOk");
        btn_cancel = btn_cancel.AddEvent(this, "btn_cancel", "BtnCancel");

        dspr_level_next = this.GetComp<UISprite>("dspr_level_next");
        dspr_level_now = this.GetComp<UISprite>("dspr_level_now");

        lbl_inventory_next = this.GetComp<UILabel>("grp_change_list/lbl_inventory_next");
        lbl_inventory_now = this.GetComp<UILabel>("grp_change_list/lbl_inventory_now");
        lbl_member_next = this.GetComp<UILabel>("grp_change_list/lbl_member_next");
        lbl_member_now = this.GetComp<UILabel>("grp_change_list/lbl_member_now");

        lbl_guild_coin = this.GetComp<UILabel>("grp_guild_coin/lbl_guild_coin");
        // Looked up by the lbl_guild_coin name inside grp_guild_fp, so it is a different label
        // from lbl_guild_coin above.
        lbl_honor_point = this.GetComp<UILabel>("grp_guild_fp/lbl_guild_coin");
        lbl_guild_up = this.GetComp<UILabel>("grp_guild_up/lbl_guild_up");

        lbl_msg_1 = this.GetComp<UILabel>("lbl_msg_1");
        lbl_msg_2 = this.GetComp<UILabel>("lbl_msg_2");
    }

    void BtnOk()
    {
        GuildWallet target_wallet = GuildManager.instance.m_GuildInfo.Wallet;
        // The first shortfall found pops this dialog, shows its message and returns, so only one
        // missing resource is reported.
        if(target_wallet.fame < m_need_fm) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_FAME));
            return;
        }
        if(target_wallet.silver < m_need_coin) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_COIN));
            return;
        }
        if(target_wallet.upgradepoint < m_need_up) {
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CREW_UP_POINT));
            return;
        }
        // Sends the costs that SetData read when the dialog started, and the current level plus
        // one as the target.
        App.lp.ReqCrewLevelUp(m_need_coin, m_need_up, m_need_fm, GuildManager.instance.m_GuildInfo.guildlevel + 1);
    }

    public void BtnOkComplete()
    {
        int level;
        // The pre-increment stores the new level and passes it to the member-limit lookup. For
        // example, level 4 becomes 5 and memberMax takes join_limited from row 5.
        level = ++GuildManager.instance.m_GuildInfo.guildlevel;
        int member = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.join_limited, level);
        GuildManager.instance.m_GuildInfo.memberMax = member;
        ScGuildManagement.instance.DataUpdate();
        App.mdm.Pop();
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_LEVEL_UP));
    }

    void BtnCancel()
    {
        App.mdm.Pop();
    }

    private void SetData()
    {
        int level_now = GuildManager.instance.m_GuildInfo.guildlevel;
        int level_next = level_now + 1;

        dspr_level_now.spriteName = "white_number_" + level_now.ToString();
        dspr_level_now.MakePixelPerfect();

        // Uses one sprite per digit. Below 10 the existing next-level sprite is enough. Otherwise
        // the first digit reuses it, and each later digit gets a new child sprite from the
        // ui_battle_1 atlas.
        if (level_next < 10) {
            dspr_level_next.spriteName = "white_number_" + level_next.ToString();
            dspr_level_next.MakePixelPerfect();
        } else {
            string level_next_string = level_next.ToString();
            for (int i = 0; i < level_next_string.Length; i++)
            {
                if (i == 0)
                {
                    dspr_level_next.spriteName = "white_number_" + level_next_string[i];
                    dspr_level_next.MakePixelPerfect();
                }
                else
                {
                    // For level 12, '1' goes on the existing sprite and a child named spr_number_2
                    // shows '2'.
                    GameObject newGobj = new GameObject();
                    this.gameObject.AddChild(newGobj);
                    UISprite newSprite = newGobj.AddComponent<UISprite>();
                    AppTools.ChangeUISpriteAtlas(newSprite, "Dalvera/UI/ui_battle_1", "white_number_" + level_next_string[i]);
                    newSprite.MakePixelPerfect();
                    newGobj.name = "spr_number_" + level_next_string[i];

                    // Each extra digit is placed one localScale.x to the right of the existing
                    // next-level sprite, measured from that sprite rather than from the previous
                    // digit.
                    Vector3 pos = dspr_level_next.transform.localPosition;
                    pos.x += dspr_level_next.transform.localScale.x;
                    newGobj.transform.localPosition = pos;
                }
            }
        }

		this.m_need_coin = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.coin_cost, level_next);
		this.m_need_up = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.up_cost, level_next);
		this.m_need_fm = App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.fame_cost, level_next);

        lbl_inventory_now.SetText(App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.inventory_size, level_now));
        lbl_inventory_next.SetText(App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.inventory_size, level_next));
        lbl_member_now.SetText(App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.join_limited, level_now));
        lbl_member_next.SetText(App.db.Get<int>(DATA_DB.DT.CREW_LEVEL, DATA_DB.CREW_LEVEL.join_limited, level_next));

        lbl_guild_coin.SetText(m_need_coin);
        lbl_guild_up.SetText(m_need_up);
        lbl_honor_point.SetText(m_need_fm);

        lbl_msg_1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_LEVEL_UP_QUESTION));
        lbl_msg_2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_NEED_FAME_CONDITION) + "\n" + App.db.GetLocale(LOCALE_DB.UI_LOCALE.CREW_LEVEL_UP_NEDD_GOODS));
    }
}
