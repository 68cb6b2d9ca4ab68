/*
 * Reference-counted loading overlay. Each On or BlindOn adds one to the count and creates the
 * overlay prefab if it is absent, and each Off removes one, destroying the overlay once the count
 * reaches zero. On shows the spinner sprite, while BlindOn shows the background instead.
 */
using UnityEngine;

public class Loading 
{
	public bool IsOn
	{
		get
		{
			return m_loading_obj != null;
		}
	}
	
	public void On()
	{
		m_cnt++;
		this.CreateLoadingObj();
		this.ShowBlindSpr(false);

		DebugEmptyLogger.Log("on : "+m_cnt);
	}

	public void BlindOn()
	{
		m_cnt++;
		this.CreateLoadingObj();
		this.ShowBlindSpr(true);

		DebugEmptyLogger.Log("blind_on : "+m_cnt);
	}
	
	/// <summary>
	/// Counts one more user without creating or changing the overlay, so it must be balanced by an
	/// Off.
	/// </summary>
	public void Add_Count()
	{
		m_cnt++;

		DebugEmptyLogger.Log("on : "+m_cnt);
	}

	public void Off()
	{
		m_cnt--;

		DebugEmptyLogger.Log("off : "+m_cnt);

		// E.g. On, On, Off leaves the count at 1 with the overlay still up; the next Off reaches 0
		// and destroys it.
		if(m_cnt <= 0)
		{
			this.Cleanup();
		}
	}

	public void Cleanup()
	{
		m_cnt = 0;
		this.DestroyLoadingObj();
	}

	private void CreateLoadingObj()
	{
		if(m_loading_obj != null) return;

		m_loading_obj = App.prefab.InstantiatePrefab("Dial/dlg_loading");
		// Placed at z -150, with its collider widened to 2000 by 2000 so that it covers the view
		// while shown.
		m_loading_obj.transform.localPosition = new Vector3(0,0,-150.0f);

		BoxCollider col = m_loading_obj.FGetComp<BoxCollider>();
		col.center = new Vector3(0,0,1.0f);
		col.size = new Vector3(2000,2000,1.0f);
	}
	
	private void DestroyLoadingObj()
	{
		if(m_loading_obj != null)
		{
			GameObject.Destroy(m_loading_obj);
			m_loading_obj = null;
		}
	}
	
	private void ShowBlindSpr(bool bShow)
	{
		UISprite bg_spr = m_loading_obj.FGetComp<UISprite>("spr_bg");
		bg_spr.SetActiveR(bShow);

		UISprite loading_spr = m_loading_obj.FGetComp<UISprite>("spr_loading");
		loading_spr.SetActiveR(!bShow);
	}
	
	GameObject m_loading_obj;
	int m_cnt;
}
