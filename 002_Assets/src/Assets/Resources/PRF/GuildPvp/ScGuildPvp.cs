/*
 * Top-level guild PvP screen with two tabs, occupation requests and point gacha. Each tab is bound
 * to a highlight object, a panel and its own bottom buttons. Awake wires up the buttons, registers
 * both tabs and shows a reward effect if App.my.get_crewpvp_reward is set; Start opens the request
 * tab. The bottom-button handlers forward to the panel methods, and UpdatePvpPoint lets outside
 * code refresh the gacha panel's balance.
 */
using UnityEngine;

public class ScGuildPvp : MonoBehaviour
{
    /// <summary>
    /// BtnShowHide uses these enum values as indexes into tab_btns, so their order must match that
    /// array.
    /// </summary>
    public enum GUILD_PVP_STATE
    {
        REQUEST = 0,
        POINT_GACHA,
    }

    /*===========================================================================*/
    private UITabControl2                           tab_control     = new UITabControl2();

    private EUIImageButton[]                        tab_btns        = null;
    private EUIImageButton                          btn_occupied_request    = null;
    private EUIImageButton                          btn_occupied_point_gacha    = null;
    public GuiGuildPvpRequest                       pnl_occupied_request_list    = null;
    public GuiGuildPvpPointGacha                    pnl_occupied_point_gacha_list    = null;

    private EUIImageButton                          btn_guild_occupy    = null;
    private EUIImageButton                          btn_reward          = null;
    private EUIImageButton                          btn_pull            = null;
    private EUIImageButton                          btn_back            = null;
    
    /// <summary>
    /// Reward effect created on first need by InvalidEffect and then reused; it stays null until
    /// the reward flag is first seen set.
    /// </summary>
    GameObject                                      eff                 = null;
    
    /*===========================================================================*/
    private void Awake()
    {
        InitComponent();

        InvalidEffect();
    }

    /*===========================================================================*/
    private void Start()
    {
        StartTab(GUILD_PVP_STATE.REQUEST);
    }

    /*===========================================================================*/
    private void InitComponent()
    {
        // AddEvent returns the button found at the path; the returned button is stored so it can
        // go into tab_btns and the tab groups.
        btn_occupied_request        = btn_occupied_request.AddEvent(this, "pnl_mid/btn_occupied_request", "OnBtnRequest");
        btn_occupied_point_gacha    = btn_occupied_point_gacha.AddEvent(this, "pnl_mid/btn_occupied_point_gacha", "OnBtnPointGacha");

        var occupied_request_select                  = this.GetGobj("pnl_mid/grp_occupied_request_select");
        var occupied_point_gacha_select              = this.GetGobj("pnl_mid/grp_occupied_point_gacha_select");

        pnl_occupied_request_list        = this.FGetComp<GuiGuildPvpRequest>("pnl_mid/pnl_occupied_request_list");
        pnl_occupied_point_gacha_list    = this.FGetComp<GuiGuildPvpPointGacha>("pnl_mid/pnl_occupied_point_gacha_list");

        btn_guild_occupy    = btn_guild_occupy.AddEvent(this, "pnl_bottom/grp_button/btn_guild_occupy", "OnBtnOccupy");
        btn_reward          = btn_reward.AddEvent(this, "pnl_bottom/grp_button/btn_reward", "OnBtnReward");
        btn_pull            = btn_pull.AddEvent(this, "pnl_bottom/grp_button/btn_pull", "OnBtnPull"); 
        
        // Groups each tab's objects under its state: the request tab owns the occupy and reward
        // buttons, while the gacha tab owns only the pull button.
        tab_control.JoinTab(GUILD_PVP_STATE.REQUEST,
            occupied_request_select,
            pnl_occupied_request_list.gameObject,
            btn_guild_occupy.gameObject,
            btn_reward.gameObject);
        tab_control.JoinTab(GUILD_PVP_STATE.POINT_GACHA,
            occupied_point_gacha_select,
            pnl_occupied_point_gacha_list.gameObject,
            btn_pull.gameObject);

        // The order here must follow GUILD_PVP_STATE, with the request button at 0 and the gacha
        // button at 1.
        tab_btns    = new EUIImageButton[]
            {
                btn_occupied_request,
                btn_occupied_point_gacha
            };

        btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
    }

    /*===========================================================================*/
    private void InvalidEffect()
    {
        if (App.my.get_crewpvp_reward)
        {
            // The effect is instantiated only once, and later calls just reactivate it. If the
            // flag is unset, nothing happens, so an existing effect keeps its current active
            // state.
            if (eff == null)
            {
                eff = App.prefab.InstantiatePrefab("Motion/ani_lucky_skill_potion");
                eff.gameObject.transform.parent = this.gameObject.transform;

                eff.transform.position = this.GetGobj("pnl_bottom/grp_button/btn_reward").transform.position;
                // This localPosition assignment comes after the world position copy, so it decides
                // the final offset relative to this screen.
                eff.transform.localPosition = new Vector3(90f, -557f, -20f);
            }
            
            eff.SetActiveR(true);
        }
    }

    /*===========================================================================*/
    
    private void OnBtnRequest()
    {
        InvalidEffect();
        StartTab(GUILD_PVP_STATE.REQUEST);
    }

    private void OnBtnPointGacha()
    {
        if (eff != null)
        {
            // The effect is hidden on the gacha tab. Returning to the request tab calls
            // InvalidEffect, which shows it again only if the reward flag is still set.
            eff.SetActiveR(false);
        }

        StartTab(GUILD_PVP_STATE.POINT_GACHA);
    }

    private void StartTab(GUILD_PVP_STATE stat)
    {
        tab_control.SetTab(stat);
        BtnShowHide(stat);
    }

    private void BtnShowHide(GUILD_PVP_STATE stat)
    {
        int _stat = (int)stat;
        for (int i = 0; i < tab_btns.Length; i++)
        {
            var btn = tab_btns[i];
            // The active tab's own button is hidden and the other stays visible, so on the request
            // tab (0) only the gacha button shows.
            App.hom.SetVisible(btn.gameObject, i != _stat);
        }
    }

    private void OnBtnBack()
    {
        App.sm.Pop();
    }

    void OnBtnOccupy()
    {
        pnl_occupied_request_list.Occupy();
    }

    void OnBtnPull()
    {
        pnl_occupied_point_gacha_list.OnBtnPull();
    }

    void OnBtnReward()
    {
        // Sends a request for the accumulate reward type; it does not switch to any panel of this
        // screen.
        App.lp.ReqCrewPvpReward(Def.CREW_RANK_REWARD_TYPE.ACCUMULATE);
    }

    public void UpdatePvpPoint(int crew_pvp_point)
    {
        // Forwards to the gacha panel, which updates both its stored balance and its label.
        pnl_occupied_point_gacha_list.UpdatePvpPoint(crew_pvp_point);
    }
}
