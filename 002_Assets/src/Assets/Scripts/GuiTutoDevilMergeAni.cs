/*
 * Waits for the particle on child card1 to finish, then preloads and opens pnl_merge_devil_result,
 * registers it in App.tr.t_res and destroys this animation object.
 */
using UnityEngine;


/// <summary>
/// Gui devil merge ani.
/// 合成演出
/// </summary>
public class GuiTutoDevilMergeAni : MonoBehaviour
{
    NParticle particle;
    void Awake()
    {
        particle = this.FGetComp<NParticle>("card1");
        particle.SetCallBack(OnParticleEnd);
    }

    void OnParticleEnd()
    {
        StartCoroutine(GoScreenManager.Inst.PreLoading("pnl_merge_devil_result"));
        GameObject screen;
        screen = App.prefab.InstantiatePrefab("Panels/pnl_merge_devil_result");
        App.tr.t_res.Add(screen);
        screen.FGetComp<GuiTutoDevilMergeRe>();
        Destroy(this.gameObject);
    }

}
