/*
 * Runs the patch download screen. Start passes the needed patch files to an Android
 * background-download plugin and asks the user to confirm. Update then polls the plugin's
 * completion flag, refreshes patch info and moves on. An in-process path also exists:
 * PatchDownload_http resumes each file over HTTP with a Range request, buffering bytes in a
 * RequestState filled by async callbacks, while coroutines poll that state to drive two progress
 * bars. Files are taken from the head of App.patch.need_patch_infos, and receive_size tracks bytes
 * already on disk. Meanwhile the screen rotates tips, face sprites, story cards and voice clips.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;

public class PnlPatchDownload : MonoBehaviour
{
	//목각어 음성파일 저장 숫자
	private const int MAX_DOWN_SND_KOR 	= 20;
	private const int MAX_DOWN_SND_JPN 	= 29;
	private const int BUFFER_SIZE 		= 1024;
	private const int DefaultTimeout 	= 2 * 60 * 1000; // 2 minute timeout 

	//Story 몇개의 카드가 있는지
	private int MAX_STORY_COUNT;

	private int tip_seq = 1;
	private int max_seq;

	private UISlider pb_patch;
	private UISlider pb_patch_2;
	private UILabel lbl_message;
	private UILabel lbl_patch;

	private UILabel lbl_card_name;
	private UILabel lbl_card_story;

	//스토리 텔링 캐릭터 유키 표정 (현재는 1~8개 랜덤으로 출력)
	private UISprite dspr_yuki_face;

	private string background_download;

	private bool is_error;
	private bool voice_delay;

	AndroidJavaClass 	back_ground_plugin;
	AndroidJavaObject 	back_ground_instance;

	/// <summary>
	/// Shared between the async web callbacks that fill it and the download_state coroutine that
	/// polls isDone and isError; _RecvSize counts bytes received by this request only, and
	/// startPoint is the file offset those bytes are written at.
	/// </summary>
	public class RequestState
	{
		// This class stores the State of the request.
		public const int BUFFER_SIZE = 1024;
		public byte[] BufferRead;
		public HttpWebRequest request;
		public HttpWebResponse response;
		public Stream streamResponse;

		public string FileName;
		public FileStream gFS;

		public int _RecvSize = 0;
		public bool isDone = false;
		public bool isError = false;

		public int startPoint = 0;
		public int max_size = 0;
		public int cur_size = 0;

		/// <summary>
		/// Holds the whole response in memory until FileWrite; ReadCallBack grows it with
		/// Array.Resize when a chunk would not fit.
		/// </summary>
		public byte[] recv_buffer = new byte[12485760];


		public RequestState()
		{
			BufferRead = new byte[BUFFER_SIZE];
			request = null;
			streamResponse = null;
		}

		/// <summary>
		/// Releases the file and network streams and drops the receive buffer, so it must run only
		/// after FileWrite has used recv_buffer.
		/// </summary>
		public void Close()
		{   
			_RecvSize = 0;

			recv_buffer = null;
			if(gFS != null) gFS.Close() ;
			if(streamResponse != null) streamResponse.Close();
			if(response != null) response.Close();
		}

	}

	/// <summary>
	/// The tip, face and story widgets are fetched before the first OnBtnText call because it reads
	/// them; the progress widgets are fetched afterwards and reset to zero.
	/// </summary>
	void Awake()
	{
		//패치중에 로드테이블 합니다.
		App.pt.LoadTable<LOCALE_DB.PT>("tip_locale/");
		max_seq = App.pt.TipCount();

		//스토리 아이디 매니저에 할당된 갯수를 구해옵니다.
		MAX_STORY_COUNT = App.pt.story_ids.Count;

		dspr_yuki_face 	= this.GetComp<UISprite> ("pnl_mid/dspr_yuki_face");

		this.FGetComp<UIButtonMessage>("pnl_mid/btn_msg").AddEvent(gameObject, "OnBtnText");
		lbl_message 	= this.FGetComp<UILabel> ("pnl_mid/lbl_message");
		
		//스토리 UI 를 가져옵니다.
		//한국은 캐릭터 그림을 보여주고
		//일본은 그림이랑 스토리를 보여줍니다.
		lbl_card_name 	= this.GetComp<UILabel> ("pnl_mid/lbl_card_name");
		lbl_card_story 	= this.GetComp<UILabel> ("pnl_mid/lbl_card_story");
		OnBtnText();

		pb_patch 		= this.FGetComp<UISlider> ("pnl_mid/pb_patch");
		pb_patch_2 		= this.FGetComp<UISlider> ("pnl_mid/pb_patch_2");
		lbl_patch 		= this.FGetComp<UILabel> ("pnl_mid/lbl_patch");
		pb_patch.sliderValue = 0f;
		pb_patch_2.sliderValue = 0f;
		lbl_patch.SetText(string.Empty);

		//백그라운드 다운로드 메세지 가져오기
		var textAsset = Resources.Load("BackgroundDownload") as TextAsset;

		string jsonString = textAsset.text;
		
		var dict = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string,object>;
		
		//국가별 백그라운드 메세지 가져오기
		switch(App.conf.country_code)
		{
			case Conf.LOCALE_COUNTRY.Korean:
				background_download = dict["KOREAN"]  as string;
				break;
			case Conf.LOCALE_COUNTRY.Japan:
				background_download = dict["JAPAN"]  as string;
				break;
			case Conf.LOCALE_COUNTRY.China:
				background_download = dict["CHINA"]  as string;
				break;
			case Conf.LOCALE_COUNTRY.Taiwan:
				background_download = dict["TAIWAN"]  as string;
				break;
			default:
				background_download = dict["ENGLISH"]  as string;
				break;
		}
		DebugEmptyLogger.Log(background_download);
	}

	void Start ()
	{
		DebugEmptyLogger.Log("PnlPatchDownload:start() - start");

		// Binds the background-download plugin and passes it the server and directories through
		// static fields; isComplite is cleared so Update does not act on a stale completion.
		back_ground_plugin = new AndroidJavaClass("com.nortator.background_download.AsyncTaskActivity");
		back_ground_instance = back_ground_plugin.CallStatic<AndroidJavaObject>("Instance");

		//패치 서버 지정
		back_ground_plugin.SetStatic<string>("patch_server",Patch.PATCH_SERVER);

		//디렉토리 설정
		back_ground_plugin.SetStatic<string>("patch_dir",Patch.PATCH_DIR);
		back_ground_plugin.SetStatic<string>("local_dir",Patch.PATCH_LOCAL);

		//완료상태
		back_ground_plugin.SetStatic<bool>("isComplite",false);

		//모든 플레이어의 패치 데이터를 모은다
		App.patch.need_patch_infos.ForEach((info)=>{

			//FileList 라는 리스트에 추가 한다
			back_ground_plugin.CallStatic("AddFilelist", info.fname);
		});


		//리시브 사이즈 구한다.
		List<PatchInfo> info_all = App.patch.need_patch_infos;

		// Bytes already on disk are total_size minus the sizes still queued: with receive_size at
		// zero beforehand, a 100 MB total with 30 MB queued gives 70 MB.
		for(int cur = 0,  max = info_all.Count; cur < max ; cur++)
		{
			App.patch.receive_size += int.Parse( info_all[cur].bytes);
		}

		//전체 사이즈에서 남은 패치 사이즈를 빼서 받은 사이즈를 구한다.
		App.patch.receive_size = App.patch.total_size - App.patch.receive_size;


		DebugEmptyLogger.Log("PnlPatchDownload:start() - end");

		// The download starts only when the user accepts this dialog, which invokes PatchNRun by
		// name.
		App.mdm.Confirm(background_download, this.gameObject, "PatchNRun");

	}

	/// <summary>
	/// Polls the plugin flag every frame; resetting it after handling makes one completion call Run
	/// only once.
	/// </summary>
	void Update()
	{
		bool isComplite = back_ground_plugin.GetStatic<bool>("isComplite");

		if(isComplite) 
		{
			DebugEmptyLogger.Log("Back ground downLoad Complite!");

			App.patch.RefreshPatchInfo(false);

			//uninit
			back_ground_plugin.SetStatic<bool>("isComplite",false);
			Run();
		}

	}

	/// <summary>
	/// Asks the plugin instance to start its async download task; CoPatchNRun also falls back to it
	/// when the in-process HTTP download fails.
	/// </summary>
	public void PatchNRun ()
	{
		back_ground_instance.Call("ExecuteAsyncTask");
	}

	/// <summary>
	/// Advances the scene only when the top panel is not the title panel; from the title screen
	/// nothing more happens here.
	/// </summary>
	public void Run ()
	{
		//login 까지 왔을 경우 처리
		if(!App.sm.Peek().pnl_name.Contains("pnl_title"))
		{
			DebugEmptyLogger.Log("AfterLoginListener - 2");
			App.patch.SetNextScene();
			DebugEmptyLogger.Log("AfterLoginListener - 3");
		}
	}

	/// <summary>
	/// Runs the in-process HTTP download and, on success, advances like Run; on failure it hands
	/// the remaining queue to the background plugin.
	/// </summary>
	IEnumerator CoPatchNRun ()
	{
		yield return StartCoroutine(PatchDownload_http());

		if(!is_error)
		{
			//login 까지 왔을 경우 처리
			if(!App.sm.Peek().pnl_name.Contains("pnl_title"))
			{
				DebugEmptyLogger.Log("AfterLoginListener - 2");
				App.patch.SetNextScene();
				DebugEmptyLogger.Log("AfterLoginListener - 3");
			}
		}
		else
		{
			DebugEmptyLogger.Log("CoPatchNRun : PatchNRun");
			PatchNRun();
		}
	}

	/// <summary>
	/// WWW-based variant of PatchDownload_http with the same size accounting and head-of-queue
	/// consumption, but each file is fetched whole and saved through App.patch.Save.
	/// </summary>
	IEnumerator PatchDownload ()
	{
		List<PatchInfo> patch_infos = App.patch.need_patch_infos;
		int patch_cnt = patch_infos.Count;

		int max = App.patch.total_patch_cnt;
		int cur = max - patch_cnt;

		for(int i = 0 ; i < patch_cnt ; i++)
		{
			App.patch.receive_size += int.Parse(patch_infos[i].bytes);
		}
		App.patch.receive_size = App.patch.total_size - App.patch.receive_size;

		UpdatePatchStatus(cur, max);
		is_error = false;

		for(int i = 0 ; i < patch_cnt ; i++)
		{
			UpdatePatchStatus(cur++, max);
			pb_patch_2.sliderValue = 0;
			// Index 0 is used rather than i because each saved file is removed from the head of
			// need_patch_infos further down.
			PatchInfo patch_info = patch_infos[0];
			string fname = patch_info.fname;
			WWW www = App.patch.GetServerWWW(fname);
			yield return StartCoroutine(WWWStatus(www));

			if(!string.IsNullOrEmpty(www.error))
			{
				// Stops at the first failed file, leaving it and the rest queued; RefreshPatchInfo
				// is then skipped.
				is_error = true;
				break;
			}
			App.patch.Save(fname, www.bytes);
			App.patch.receive_size += int.Parse(App.patch.need_patch_infos[0].bytes);
			App.patch.need_patch_infos.RemoveAt(0);

			yield return null;
		}

		if(!is_error)
		{
			UpdatePatchStatus(max, max);
			App.patch.RefreshPatchInfo(is_error);
		}
	}

	/// <summary>
	/// Polls every 10 ms and drives the per-file bar from _RecvSize over max_size. ReadCallBack
	/// sets isDone only after FileWrite, so the success-path Close runs after the bytes are on
	/// disk. A state that download_asyn returns already done ends the loop at once.
	/// </summary>
	IEnumerator download_state (RequestState rs) 
	{
		while(!rs.isDone)
		{
			if(!rs.isError)
			{
				int cur = rs._RecvSize;
				int max = rs.max_size;

				UpdatePatch2_Status(cur, max);

				yield return new WaitForSeconds(0.01f);
			}
			else
			{
				rs.Close ();
				DebugEmptyLogger.Log("download_state : error");
				yield break;
			}

		}

		DebugEmptyLogger.Log("download_state : OK");
		rs.Close();
	}

	/// <summary>
	/// Downloads each queued file in order with resume support, updating the overall bar per file
	/// and the per-file bar through download_state; receive_size grows by each finished file's
	/// listed size, so the overall bar counts completed files only.
	/// </summary>
	IEnumerator PatchDownload_http ()
	{
		List<PatchInfo> patch_infos = App.patch.need_patch_infos;

		DebugEmptyLogger.Log("PatchDownload_http() : start");
		int patch_cnt = patch_infos.Count;
		int max = App.patch.total_patch_cnt;
		int cur = max - patch_cnt;
		for(int i = 0 ; i < patch_cnt ; i++)
		{
			App.patch.receive_size += int.Parse(patch_infos[i].bytes);
		}
		App.patch.receive_size = App.patch.total_size - App.patch.receive_size;
		UpdatePatchStatus(cur, max);
		is_error = false;


		for(int i = 0 ; i < patch_cnt ; i++)
		{
			UpdatePatchStatus(cur++, max);
			pb_patch_2.sliderValue = 0;

			PatchInfo patch_info = patch_infos[0];
			//다운 받을 파일 이름 : 받을 파일 크기 ex) r/Android/s//UnitePacker.unity3d:10534555
			string fname = patch_info.fname;
			// Sizes are decimal strings; the parsed value is compared with the local file length
			// in download_asyn to detect a finished file.
			int file_size = int.Parse(App.patch.need_patch_infos[0].bytes);
			RequestState rs = download_asyn(fname, file_size);

			yield return StartCoroutine(download_state(rs));

			if(rs.isError)
			{
				is_error = true;
				DebugEmptyLogger.Log("error test !!!!");
				break;
			}
			App.patch.receive_size += file_size;
			App.patch.need_patch_infos.RemoveAt(0);

			DebugEmptyLogger.Log("need_patch_infos.RemoveAt!");

			yield return null;
		}

		if(!is_error)
		{
			UpdatePatchStatus(max, max);
			App.patch.RefreshPatchInfo(is_error);
		}
		DebugEmptyLogger.Log("PatchDownload_http() : end");
	}

	/// <summary>
	/// Completes the response begun in download_asyn and starts the chain of 1024-byte reads; a
	/// WebException here marks the state failed so download_state stops, writing any bytes already
	/// buffered.
	/// </summary>
	void AsyncGetRequestStream (IAsyncResult asynchronousResult)
	{
		DebugEmptyLogger.Log("AsyncGetRequestStream");
		try
		{
			// State of request is asynchronous.
			RequestState rs = (RequestState) asynchronousResult.AsyncState;
			HttpWebRequest myHttpWebRequest = rs.request;

			rs.response = (HttpWebResponse) myHttpWebRequest.EndGetResponse(asynchronousResult);
			
			// Read the response into a Stream object.
			Stream responseStream = rs.response.GetResponseStream();
			rs.streamResponse = responseStream;
			rs.streamResponse.BeginRead( rs.BufferRead, 0, RequestState.BUFFER_SIZE, new AsyncCallback( ReadCallBack ), rs);

			DebugEmptyLogger.Log("AsyncGetRequestStream OK");
		}
		catch (WebException e)
		{
			RequestState rs = (RequestState) asynchronousResult.AsyncState;
			rs.isError = true;
			if(rs._RecvSize > 0) FileWrite( rs );
			DebugEmptyLogger.Log("\nRespCallback Exception raised!");
			DebugEmptyLogger.Log("\nMessage:"+e.Message );
			DebugEmptyLogger.Log("\nStatus:"+e.Status );
		}
		
	}

	/// <summary>
	/// Each completed read appends its chunk at offset _RecvSize and queues the next read; a
	/// zero-byte read means end of stream, so the buffer is written and isDone set. On any
	/// exception the partial data is still written, so the file length becomes the resume point
	/// next time.
	/// </summary>
	private void ReadCallBack( IAsyncResult asyncResult )  
	{
		try
		{
			RequestState rs = (RequestState)asyncResult.AsyncState;
			Stream responseStream = rs.streamResponse;
			int read = responseStream.EndRead( asyncResult );
			if(read > 0)
			{ 
				// Grows to at least the needed size, doubling when that is larger, so a response
				// bigger than the initial buffer still fits.
				if(rs._RecvSize + read > rs.recv_buffer.Length)
					Array.Resize(ref rs.recv_buffer, Math.Max(rs.recv_buffer.Length * 2, rs._RecvSize + read));
				Array.Copy(rs.BufferRead, 0, rs.recv_buffer, rs._RecvSize, read); 
				rs._RecvSize += read;
				responseStream.BeginRead( rs.BufferRead, 0, RequestState.BUFFER_SIZE, new AsyncCallback( ReadCallBack ), rs);
				return;
			}
	  		FileWrite( rs );
			rs.isDone = true;
			DebugEmptyLogger.Log("ReadCallBack : download complite!!!!!!!!!!! ");
		} 
		catch(Exception e)
		{
			RequestState rs = (RequestState)asyncResult.AsyncState;
			rs.isError = true;
			FileWrite( rs );
			DebugEmptyLogger.Log("\nReadCallBack Exception raised!");
			DebugEmptyLogger.Log("\nMessage:" + e.Message);
			DebugEmptyLogger.Log("\nStatus:" + (e is WebException ? ((WebException)e).Status.ToString() : string.Empty));
			DebugEmptyLogger.Log(string.Format("\nException raised! => Write file ( {0} : {1} Byte ) ", rs.gFS.Name, rs.gFS.Length));
		}
	}

	/// <summary>
	/// Picks the start offset from the local file: a missing file is created with its directory and
	/// starts at 0; a file whose length equals max_size counts as downloaded and sends no request;
	/// otherwise the download resumes at the current length. Example: a 10,000,000-byte file with
	/// 4,000,000 bytes on disk requests from offset 4,000,000.
	/// </summary>
	RequestState download_asyn(string fname, int max_size)
	{
		string fpath = string.Format("{0}/{1}",Patch.PATCH_LOCAL,fname);
		DebugEmptyLogger.Log("download_asyn start");

		// Create start point 
		FileInfo LocalFileInfo = new FileInfo(fpath);

		RequestState rs = new RequestState();

		long StartPoint;

		if(LocalFileInfo.Exists == false)
		{
			// not find file in local

			string Path = System.IO.Path.GetDirectoryName(fpath);
			if(false == System.IO.Directory.Exists(Path))
			{
				// if Path isn't exist, need to make it
				System.IO.Directory.CreateDirectory(Path);
			}

			// An empty file is created because FileWrite opens with FileMode.Open, which requires
			// the file to exist.
			Stream F = System.IO.File.Create(fpath);
			F.Close();

			StartPoint = 0;
		}
		else
		{
			// find file in local
			long Length = LocalFileInfo.Length;

			if(max_size == Length)
			{
				DebugEmptyLogger.Log("File exist");

				// if local file exist and file is over, it is allready patched file.
				// this set to download complite.
				rs.isDone = true;

				rs._RecvSize = max_size;

				rs.max_size = max_size;

				return rs;
			}

			StartPoint = Length;

			DebugEmptyLogger.Log("start point = " + StartPoint);
		}

		string strUrl = App.patch.GetServerURL(fname);
		HttpWebRequest webrequest = ( HttpWebRequest )HttpWebRequest.Create(strUrl);

		// Sets an HTTP Range header from StartPoint to the end, so only the missing tail is
		// requested.
		webrequest.AddRange((int)StartPoint);

		rs.request = webrequest;
		rs.FileName = fpath;
		rs.startPoint = (int)StartPoint;
		rs.cur_size = (int)StartPoint;
		rs.max_size = max_size;
		// The transfer continues on the async callbacks; the caller gets the state at once and
		// polls it.
		webrequest.BeginGetResponse(new AsyncCallback(AsyncGetRequestStream), rs);

		return rs;
	}

	/// <summary>
	/// Writes the buffered bytes starting at startPoint and keeps the stream in gFS so
	/// RequestState.Close releases it.
	/// </summary>
	void FileWrite( RequestState rs )
	{
		FileStream fs = new FileStream(rs.FileName, FileMode.Open);

		fs.Seek(rs.startPoint, SeekOrigin.Begin);
		rs.gFS = fs;
		fs.Write(rs.recv_buffer, 0, rs._RecvSize);
	}

	/// <summary>
	/// Like UpdatePatchStatus, but also counts the listed sizes of the first cur entries of
	/// need_patch_infos as received.
	/// </summary>
	public void UpdatePatchStatus_and(int cur, int max)
	{

		int total_comsume_size = 0;

		for(int i = 0 ; i < cur; i++)
		{
			total_comsume_size += int.Parse(App.patch.need_patch_infos[i].bytes);
		}


		int rec = App.patch.receive_size + total_comsume_size;
		int tot = App.patch.total_size;

		int tot_mb = tot / (1024 * 1024);
		int rec_mb = rec / (1024 * 1024);
		
		if(tot_mb == 0) tot_mb = 1;	
		if(tot_mb == 0 && cur == max)
		{
			tot_mb = 1;
			rec_mb = 1;
		}

		
		float sub_total_mb = (float)tot_mb / 100.0f;
		
		lbl_patch.SetText("{0:0}%", (int)(rec_mb / sub_total_mb));
		pb_patch.sliderValue = (float)rec_mb / (float)tot_mb;
	}

	/// <summary>
	/// Byte counts become whole megabytes before the percentage, so progress moves in 1 MB steps
	/// and a total under 1 MB counts as 1 MB. Example: 100 MB of 250 MB gives sub_total_mb 2.5,
	/// label 40% and slider 0.4.
	/// </summary>
	public void UpdatePatchStatus(int cur, int max)
	{
		int rec = App.patch.receive_size;

		int tot = App.patch.total_size;

		int tot_mb = tot / (1024 * 1024);
		int rec_mb = rec / (1024 * 1024);
		
		if(tot_mb == 0) tot_mb = 1;	
		if(tot_mb == 0 && cur == max)
		{
			tot_mb = 1;
			rec_mb = 1;
		}
		
		float sub_total_mb = (float)tot_mb / 100.0f;
		
		lbl_patch.SetText("{0:0}%", (int)(rec_mb / sub_total_mb));
		pb_patch.sliderValue = (float)rec_mb / (float)tot_mb;
	}

	public void UpdatePatch2_Status(int cur, int max)
	{							
		float ratio = (float)cur / (float)max;
		pb_patch_2.sliderValue = ratio;
	}

	IEnumerator WWWStatus (WWW www)
	{
		while(!www.isDone)
		{
			if(string.IsNullOrEmpty(www.error))
			{
				pb_patch_2.sliderValue = www.progress;
				yield return new WaitForSeconds(0.01f);
			}
			else
			{
				yield break;
			}
		}
	} 

	/// <summary>
	/// Bound to the message button and called once from Awake. tip_seq cycles from 1 to max_seq and
	/// wraps: with max_seq 3 the tips shown are 1, 2, 3, 1. Story cards appear for Japan and
	/// Taiwan, voice clips for Korea, Japan and Taiwan.
	/// </summary>
	private void OnBtnText()
	{
		//스토리 캐릭터 랜덤 
		int rnd = App.rand.Range(1,9);
		dspr_yuki_face.spriteName = "yuki_face_" + rnd;

		string msg = App.pt.GetLocale(LOCALE_DB.PT.PATCH_TIP_LOCALE, tip_seq.ToString());
		lbl_message.SetText(msg);

		//일본, 대만일 경우 스토리 텍스트를 출력
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			OnBtnText_Story();
		}

		if(tip_seq >= max_seq)
		{
			tip_seq = 1;
		}
		else
		{
			tip_seq++;
		}

		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Korean)
		{
			OnBtnVoice(MAX_DOWN_SND_KOR);
		}

		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan  || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			OnBtnVoice(MAX_DOWN_SND_JPN);
		}
	}

	/// <summary>
	/// The locale text must contain a '|' separator: the part before it is the card name, the part
	/// after it the story.
	/// </summary>
	private void OnBtnText_Story()
	{
		//스토리 텔링 텍스트 출력 단, 아이템이 존재할때
		//포멧 "스토리 이름 | 그림 |"

		//몇개중에 하나를 가져와서
		int rnd = App.rand.Range(0, MAX_STORY_COUNT);

		//매니저 안에 있는 스토리 text id 를 구해온다.
		string text = App.pt.GetLocale(LOCALE_DB.PT.PATCH_TIP_LOCALE, App.pt.story_ids[rnd].ToString());

		//구분자 | 가 들어가 있기 때문에 구분 할 수 있도록
		//분해 합니다.
		string[] texts = text.Split('|');

		string card_name  = texts[0];
		string card_story = texts[1];

		//패치화면 스토리 를 출력합니다.
		lbl_card_name.SetText(card_name);
		lbl_card_story.SetText(card_story);
	}

	/// <summary>
	/// voice_delay blocks another clip until Delay clears it one second later, so rapid taps do not
	/// stack voices; the random index is shifted by one so clip names start at patch_1.
	/// </summary>
	private void OnBtnVoice(int MAX)
	{
		if(!voice_delay)
		{
			voice_delay = true;

			int snd = App.rand.Range(0, MAX)+1;
			string snd_name = "patch_" + snd;
			App.sound.PlayInternalChannel(snd_name,0);

			StartCoroutine(Delay(1.0f));
		}
	}


	IEnumerator Delay(float time)
	{
		yield return new WaitForSeconds(time);
		voice_delay = false;
	}
}
