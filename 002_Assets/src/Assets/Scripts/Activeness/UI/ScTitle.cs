/*
 * Runs the title screen's startup: it shows the version and extracts pending tar patch files into
 * the persistent data path. It then loads the databases and shows the age rating. Awake either
 * pushes dlg_main_loading and unpacks after it, or goes straight to CoLoadDataBase; UnPacking pops
 * that dialog and then starts CoLoadDataBase as well. Login is gated by enable_login, which
 * EnableLogin sets and OnClick consumes before requesting a session ticket.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using tar_cs;

public class ScTitle : MonoBehaviour {
	/// <summary>
	/// The values are the numbers compared against the first rate list entry.
	/// </summary>
	private enum AGE_RATE {
		RATE_15 = 15,
		RATE_18 = 18,
	};

	private bool enable_login = false;
	private GameObject icon_15_age_rate;
	private GameObject icon_porn;

	private string patch_local = string.Empty;

	private void Awake() {
		InitComponent();

		patch_local = Application.persistentDataPath;
		if(!Directory.Exists(patch_local)) {
			Directory.CreateDirectory(patch_local);
		}

		App.pt.UnLoadTipTable();

		string temp = "ppl-";
		UILabel lbl_version = this.GetComp<UILabel>("pnl_mid/anchor_version/lbl_version");
		lbl_version.SetText(temp +App.conf.version);
		
		
		// UpdateProgressDlg later finds this dialog on top of the stack to report unpack progress.
		if(NeedUnPacking()) {
			App.mdm.Push("dlg_main_loading", null).AddInEndEvent(StartUnPacking);
		} else {


			StartCoroutine(CoLoadDataBase());
		}
		this.FGetComp<BoxCollider>().size = new Vector3(2222, 2222, 0);
	}

	private void InitComponent() {
		icon_15_age_rate	= this.GetGobj("pnl_mid/spr_icon_n_store");
		icon_porn			= this.GetGobj("pnl_mid/spr_icon_porn");
		icon_15_age_rate.SetActiveR(false);
		icon_porn.SetActiveR(false);
	}

	private void InvalidateGameRate() {
		List<object> rateList = Def.DMKR_RATE;

		int rate15 = rateList.Get<int>(0);

		// Rate 15 shows both icons, 18 pushes dlg_grade instead, and any other value shows
		// nothing.
		if(rate15 == (int)AGE_RATE.RATE_15) {
			icon_15_age_rate.SetActiveR(true);
			icon_porn.SetActiveR(true);
		} else if(rate15 == (int)AGE_RATE.RATE_18) {
			App.mdm.Push("dlg_grade", null);
		}

	}


	#region PATCH : EXTRACT A TAR FILE
	/// <summary>
	/// True when an explicit extract list is pending; otherwise true when any file named in
	/// zip_list_infos still exists under persistentDataPath.
	/// </summary>
	private bool NeedUnPacking() {
		if(App.patch.extract_zip_infos.Count > 0) {
			return true;
		} else {
			if(App.patch.zip_list_infos.Count > 0) {
				foreach(PatchInfo tmp in App.patch.zip_list_infos) {
					string tar_path		= string.Format("{0}/{1}", patch_local, tmp.fname);
					
					if(File.Exists(tar_path)) {
						return true;
					}
				}
			}
		}

		return false;
	}

	private void StartUnPacking() {
		StartCoroutine(UnPacking());
	}

	private void Start() {
		Screen.sleepTimeout		= SleepTimeout.SystemSetting;
	}

	private void ExtractTarFile(string file_name, float progress, bool is_extra_path = false) {

		DebugEmptyLogger.Log("ExtractTarFile = " + file_name);

		string data_path		= string.Empty;
		string path				= string.Empty;
		string tar_path			= string.Empty;
		string extra_path		= string.Empty;



		data_path				= Application.persistentDataPath;
		if(!Directory.Exists(data_path)) {
			Directory.CreateDirectory(data_path);
		}

		tar_path				= string.Format("{0}/{1}", data_path, file_name);

		if(is_extra_path) {
			path				= string.Format("{0}", data_path + extra_path);

		} else {
			path				= string.Format("{0}", data_path);

		}


		if(!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}

		// A missing tar returns before extraction, so its progress step is never reported.
		if(!File.Exists(tar_path)) {
			DebugEmptyLogger.Log("tar not exist : " + tar_path);
			return;
		}

		DebugEmptyLogger.Log("tar_path = " + tar_path);
		DebugEmptyLogger.Log("path = " + path);

		using(FileStream fileStream = File.OpenRead(tar_path)) {
			TarReader tarReader = new TarReader(fileStream);
			tarReader.ReadToEnd(path);
		}

		// Deleting the tar after extraction means NeedUnPacking will not find it again on the next
		// start.
		File.Delete(tar_path);

		UpdateProgressDlg(progress);
		
	}

	private void UpdateProgressDlg(float pro) {
		if(App.mdm.Count > 0) {
			var comp = App.mdm.PeekComp<DlgMainLoading>();
			if(comp != null) {
				comp.UpdateProgress(pro);
			}
		}
	}

	private IEnumerator RealUnPacking(List<PatchInfo> p_info) {
		int i = 0;
		foreach(PatchInfo tmp in p_info) {
			i++;
			bool extra_path = false;
			if(tmp.fname.Contains("client_data")) {
				extra_path = true;
			}

			// i counts from 1, so four files report 0.25, 0.5, 0.75 and 1.0.
			float pro = (float)i / (float)p_info.Count;

			ExtractTarFile(tmp.fname, pro, extra_path);
			// The short wait gives a frame between files so the progress can be drawn.
			yield return new WaitForSeconds(0.01f);
		}
	}

	private IEnumerator UnPacking() {
		yield return new WaitForSeconds(1.5f);
		if(App.patch.extract_zip_infos.Count > 0) {
			DebugEmptyLogger.Log("ExtractTarFile() -- start");

			App.loading.On();
			yield return StartCoroutine(RealUnPacking(App.patch.extract_zip_infos));
			// Cleared after extraction so the same list is not unpacked again.
			App.patch.extract_zip_infos.Clear();

			DebugEmptyLogger.Log("ExtractTarFile() -- end");
			App.loading.Off();
		} else {
			// Only zip list files still on disk are extracted.
			string patch_local = Application.persistentDataPath;
			if(!Directory.Exists(patch_local)) {
				Directory.CreateDirectory(patch_local);
			}
			List<PatchInfo> temp_lst = new List<PatchInfo>();
			foreach(PatchInfo tmp in App.patch.zip_list_infos) {
				string tar_path = string.Format("{0}/{1}", patch_local, tmp.fname);
				
				if(File.Exists(tar_path)) {
					temp_lst.Add(tmp);
				}
			}
			App.loading.On();
			yield return StartCoroutine(RealUnPacking(temp_lst));
			App.loading.Off();
		}

		// Pops the loading dialog pushed in Awake, then loads the databases as the no-unpack path
		// does.
		App.mdm.Pop();
		StartCoroutine(CoLoadDataBase());
	}
	#endregion

	#region 
	public void RegisteredRegID() {

	}
	#endregion

	private IEnumerator CoLoadDataBase() {
		App.loading.On();
		// The loads run one after another, and InvalidateGameRate runs only after both have
		// finished.
		yield return StartCoroutine(App.db.Load());
		yield return StartCoroutine(App.sp.Load());
		App.loading.Off();
		
		InvalidateGameRate();

		PostOfficeTest.Instance.TryRegisterRegid();
	}

	private void OnClick() {
		DebugEmptyLogger.Log("OnClick");
		if(enable_login) {
			DebugEmptyLogger.Log("OnClick1");
			// Cleared before the request so further clicks do nothing until EnableLogin is called
			// again.
			enable_login = false;
			DebugEmptyLogger.Log("OnClick2");
			App.pc.GetSecureSessionTicket();
		} else {
			DebugEmptyLogger.Log("OnClick5");
		}
	}

	public void EnableLogin() {
		DebugEmptyLogger.Log("EnableLogin");
		enable_login = true;
	}

	private void PampleLogin() {

	}

	private void Update() {

	}

}
