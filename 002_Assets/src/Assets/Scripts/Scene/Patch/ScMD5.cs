/*
 * Runs the patch check that comes before downloading. Start either sets default server addresses
 * and initializes the client, or calls StartPatch, which resets patch state and runs
 * CoCheckMD5AndRun. That coroutine fetches the patch directory, the encrypted file list and
 * per-zip lists through CoTimerWWW, then compares the server list with the local one to build
 * need_patch_infos. CoCheckMD5 drops entries already on disk, and the result either opens the
 * download panel or advances the scene. A failed fetch sets is_error, stops the chain and offers a
 * retry dialog that restarts from the first fetch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScMD5 : MonoBehaviour 
{
	private const float GET_S_PATCH_TIMEOUT_SEC = 20.0f;

	private bool is_error;
	private bool isFirst;
	private bool one_time_flag;
	private bool onclick;

	private int tip_seq = 1;
	private int max_seq;

	private UILabel lbl_message;
	private UISlider pb_patch;
	private UILabel lbl_patch;

	private UISprite dspr_yuki_face;

	private EUIImageButton 		btn_nortator_patch;
	private EUIImageButton 		btn_dorlevio_patch;

	private UILabel 			lbl_dispatch;
	
	private EUIImageButton 		btn_basic_set;

	public bool excutableAwake = true;

	/// <summary>
	/// The tip table loads once per instance; with excutableAwake false the cache clearing and UI
	/// binding below are skipped, and Start returns early too.
	/// </summary>
	void Awake()
	{
		App.rand.ResetSeed_Time();

		if(!one_time_flag)
		{
			//언어 테이블 로드
			App.pt.LoadTable<LOCALE_DB.PT>("tip_locale/");
			one_time_flag = true;
		}

		//만약 excutable 이 false 되면 업데이트가 되지 않는다
		if(!excutableAwake) return;

		// Deletes the asset bundles cached by Unity before the patch check.
		Caching.CleanCache();

		dspr_yuki_face 	= this.GetComp<UISprite> ("pnl_mid/dspr_yuki_face");
		this.FGetComp<UIButtonMessage>("pnl_mid/btn_msg").AddEvent(gameObject, "OnBtnText");
		lbl_message 	= this.FGetComp<UILabel> ("pnl_mid/lbl_message");
		pb_patch 		= this.FGetComp<UISlider> ("pnl_mid/pb_patch");
		lbl_patch 		= this.FGetComp<UILabel> ("pnl_mid/lbl_patch");
		pb_patch.sliderValue = 0f;
		lbl_patch.SetText(string.Empty);

		//테스트 영역
		GameObject test = this.GetGobj ("pnl_mid/grp_test");
		
		//테스트 버튼 영역은 숨긴다.
		App.hom.Hide(test);
		
		GameObject dispatch = this.GetGobj ("pnl_mid/grp_dispatch");
		
		//디스패치 입력 영역은 숨긴다.
		App.hom.Hide(dispatch);

	}

	/// <summary>
	/// Without a prior dispatch, default server and CDN addresses are set and client initialization
	/// takes over; otherwise patching starts with the current patch type.
	/// </summary>
	void Start ()
	{
		if(!excutableAwake) return;

		//디스패치 된적 없을때
		if(!App.lp.dispatched)
		{
			App.lp.server_url = GS.TALLENO_SERVER_URL;
			App.lp.s_server_url = GS.S_TALLENO_SERVER_URL;
			Patch.PATCH_SERVER  = GS.PATCH_SERVER_CDN;

			DebugEmptyLogger.Log("App.pc.Initialize : BeforeDispatch");
			//클라이언트 설정
			App.pc.Initialize();  
		}
		else
		{
			StartPatch(App.patch.CurPatchType);
		}
	}

	IEnumerator ReqDispatch()
	{
		yield return new WaitForSeconds(0.5f);
		App.lp.ReqDispatch();
	}

	/// <summary>
	/// Keeps the screen awake during patching and shows the first tip before the checks begin.
	/// </summary>
	public void StartPatch(Def.PATCHTYPE reqeustType)
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep ;
		
		//패치 상태 초기화
		App.patch.Init();
		
		App.sound.StopBgm();

		App.pt.LoadTable<LOCALE_DB.PT>("tip_locale/");
		max_seq = App.pt.TipCount();
		OnBtnText();
		
		//MD5 파일 받아서 비교하기
		CheckMD5AndRun();
	}

	void CheckMD5AndRun()
	{
		StartCoroutine(CoCheckMD5AndRun());
	}

	/// <summary>
	/// Retry target of the error dialog: clears is_error and restarts the whole check from the
	/// first server fetch.
	/// </summary>
	void RestartMD5AndRun()
	{
		is_error = false;
		CheckMD5AndRun();
	}

	/// <summary>
	/// Example: cur 30 of max 120 gives ratio 1.2, label 25% and slider 0.25.
	/// </summary>
	void UpdatePatchStatus(int cur, int max)
	{
		float ratio = max / 100.0f;
		lbl_patch.SetText("{0:0}%", (int)(cur / ratio));
		pb_patch.sliderValue = (float)cur / (float)max;
	}

	/// <summary>
	/// Waits until the request finishes, reports an error or 20 seconds of frame time pass;
	/// is_error is true unless it finished cleanly. On failure the retry dialog appears after a
	/// 3-second pause, and callers must check is_error after yielding.
	/// </summary>
	IEnumerator CoTimerWWW(WWW www)
	{
		float timeout = 0.0f;
		while(!www.isDone && string.IsNullOrEmpty(www.error) && timeout < GET_S_PATCH_TIMEOUT_SEC)
		{
			timeout += Time.deltaTime;
			yield return 0;
		}
		is_error = !(www.isDone && string.IsNullOrEmpty(www.error));

		if(is_error)
		{
			yield return new WaitForSeconds(3.0f);
			App.mdm.Confirm(App.pt.GetLocale(LOCALE_DB.PT.PATCH_TIP_LOCALE,"-1"), this.gameObject, "RestartMD5AndRun");
		}
	}

	IEnumerator CoCheckMD5AndRun()
	{
		UnityEngine.WWW s_patch_info = App.patch.GetServerInfoWWW();
		yield return StartCoroutine(CoTimerWWW(s_patch_info));
		if(is_error) yield break;

		//PATCH_DIR 에 버전 정보를 등록한다
		string patch_dir = s_patch_info.text;
		// The server info text names the patch directory and is trimmed before SetPatchDir.
		App.patch.SetPatchDir(patch_dir.Trim());

		string patch_md5_fname = Patch.PATCH_MD5_FNAME;
		UnityEngine.WWW s_patch_www = App.patch.GetServerWWW(patch_md5_fname);

		yield return StartCoroutine(CoTimerWWW(s_patch_www));
		if(is_error) yield break;
		// The file list arrives encrypted and is decrypted before parsing into PatchInfo entries.
		string s_patch_str = App.crypto.ClientDecrypt(s_patch_www.bytes);
		List<PatchInfo> s_patch_infos = App.patch.GetPatchInfos(s_patch_str);


		//zip_list 받아오기
		App.patch.zip_list_infos = App.patch.GetNeedZipInfos(s_patch_infos);
		// Each zip entry has its own encrypted list named fname plus .bytes; parsed lists are
		// stored in zip_list_dic by zip name.
		foreach(PatchInfo temp in App.patch.zip_list_infos){

			string name = temp.fname +".bytes";

			UnityEngine.WWW temp_www = App.patch.GetServerWWW(name);

			yield return StartCoroutine(CoTimerWWW(temp_www));
			byte[] temp_bytes = temp_www.bytes;
			string temp_str = App.crypto.ClientDecrypt(temp_bytes);
			
			List<PatchInfo> temp_infos = App.patch.GetPatchInfos(temp_str);

			App.patch.zip_list_dic[temp.fname] = temp_infos; 

			if(is_error) yield break;
		}

		//로컬 MD5 파일을 요청한다
		if (System.IO.File.Exists(App.patch.GetLocalPath(patch_md5_fname)))
		{
			// If the local list fails to load, the comparison runs against no local list, as on a
			// first install.
			UnityEngine.WWW c_patch_www = App.patch.GetLocalWWW(patch_md5_fname);

			yield return c_patch_www;
			
			if(string.IsNullOrEmpty(c_patch_www.error))
			{
				App.patch.UpdateNeedPatchInfos(s_patch_www.bytes, c_patch_www.bytes);
			}
			else
			{
				App.patch.UpdateNeedPatchInfos(s_patch_www.bytes, null);
			}
		}
		else
		{
			//로컬에 정보가 없을 경우
			App.patch.UpdateNeedPatchInfos(s_patch_www.bytes, null);
			// isFirst switches CoCheckMD5 to the scan that stops at the first file not already on
			// disk.
			isFirst = true;
		}

		yield return StartCoroutine(CoCheckMD5());

		//패치 해야되나?
		if (App.patch.IsNeedPatching)
		{
			DebugEmptyLogger.Log("App.patch.IsNeedPatching = true");
			// Replaces this screen with the download panel, which uses need_patch_infos as its
			// queue.
			App.sm.ReplaceCom<PnlPatchDownload>("pnl_patch_downLoad", null);
		} 
		else if(!App.sm.Peek().pnl_name.Contains("pnl_title"))
		{
			//login 까지 왔을 경우 처리
			DebugEmptyLogger.Log("AfterLoginListener - 2");
			App.patch.SetNextScene();
			DebugEmptyLogger.Log("AfterLoginListener - 3");
		}
	}
	
	/// <summary>
	/// With a local list, every entry not yet patched is kept, advancing the bar each frame.
	/// Without one, it scans from the head while entries are patched; range holds the index of the
	/// last such entry and that many entries are removed from the front. Example: entries 0 to 2
	/// patched and 3 not gives range 2, dropping entries 0 and 1.
	/// </summary>
	IEnumerator CoCheckMD5 ()
	{
		List<PatchInfo> patch_infos = App.patch.need_patch_infos;
		List<PatchInfo> new_patch_infos = new List<PatchInfo>();

		int cur = 0;
		int max = patch_infos.Count;

		//이전 패치가 없을 경우 건너 뛰기
		if(!isFirst)
		{
			while(cur < max)
			{
				PatchInfo patch_info = patch_infos[cur];

				if(!App.patch.IsPatched(patch_info)) new_patch_infos.Add(patch_info); 

				UpdatePatchStatus(cur, max);
				yield return null;

				++cur;
			}
		}
		else
		{
			int range = 0;
			while(cur < max)
			{
				PatchInfo patch_info = patch_infos[cur];

				//원래 존재 하는 인포만 체크한다
				if(App.patch.IsPatched(patch_info)) 
				{
					range = cur;
					UpdatePatchStatus(cur, max);
					yield return null;
				}
				else
				{
					// The first unpatched entry ends the scan and fills the bar.
					UpdatePatchStatus(max, max);
					yield return null;
					break;
				}

				++cur;
			}
			
			//중복되는 부분은 제거한다
			patch_infos.RemoveRange(0, range);
			//이 값을 패치할 데이터로 한다
			new_patch_infos = patch_infos;
		}

		App.patch.need_patch_infos = new_patch_infos;
	}

	/// <summary>
	/// Tips show only when both tip and story id lists are loaded; tip_seq wraps from max_seq back
	/// to 1.
	/// </summary>
	private void OnBtnText()
	{
		//패치 화면 경고 랜덤 
		int rnd = App.rand.Range(1,9);
		dspr_yuki_face.spriteName = "yuki_face_" + rnd;

		if(App.pt.story_ids != null && App.pt.tip_ids != null)
		{
			string msg = App.pt.GetLocale(LOCALE_DB.PT.PATCH_TIP_LOCALE, tip_seq.ToString());
			lbl_message.SetText(msg);

			if(tip_seq >= max_seq)
			{
				tip_seq = 1;
			}
			else
			{
				tip_seq++;
			}
		}
	}


	private void SetBtnEvent_InternalPatch()
	{
		btn_nortator_patch 	 = btn_nortator_patch.AddEvent(this, "pnl_mid/grp_test/btn_quick", "OnBtnNortatorPatch");
		btn_dorlevio_patch 	 = btn_dorlevio_patch.AddEvent(this, "pnl_mid/grp_test/btn_exit", "OnBtnDorlevioPatch");
	}

	//테스트 버튼 없음 자동 패치 로직 변경으로
	private void OnBtnNortatorPatch()
	{
	}

	private void OnBtnDorlevioPatch()
	{
	}




	private void SetLabelAndBtn_InternalDispatch()
	{
		lbl_dispatch 		= this.FGetComp<UILabel>("pnl_mid/grp_dispatch/grp_input_text/lbl_dispatch");
		
		btn_basic_set 		= btn_basic_set.AddEvent(this, "pnl_mid/grp_dispatch/btn_basic_set", "OnBtnDispatch");
	}

	private void OnBtnDispatch()
	{
		if(onclick) return;
		onclick = true;
		
		if(lbl_dispatch.text.Trim().Equals(string.Empty))
		{
		}
		else
		{
			App.lp.s_server_url = "https://" + lbl_dispatch.text;
		}
		
		StartCoroutine(ReqDispatch());
	}
}
