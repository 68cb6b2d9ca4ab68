/*
 * Plays a scene's scripted request sequence one entry at a time. BeginScene loads the sequence
 * from RequestSequenceMgr and resets the index. Each Update then waits at a SEPERATOR entry for a
 * tap, quick mode or the Q key; otherwise, while nothing animates and the tutorial is not holding
 * the flow, it executes the next entry. Each entry is a List<object> with a SUBJECT at index 0,
 * usually an OP at 1, an id, sequence or delay at 2 and a position at 3. After the last entry,
 * Update stops and sends the callback set through RegisterCallBack.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoRequestSequencer : MonoBehaviour {
	RequestSequenceMgr rsm = new RequestSequenceMgr();
	/// <summary>
	/// Null until BeginScene; Update returns early until then, so IsProcessingEnd never reads it
	/// before it is loaded.
	/// </summary>
	RequestSequence request_seq;

	/// <summary>
	/// True only while ProcessSequence runs, which blocks Update's third branch from starting
	/// another entry.
	/// </summary>
	bool is_processing = false;
	/// <summary>
	/// Set by a SEPERATOR entry and cleared in Update once the player acts.
	/// </summary>
	bool is_wating = false;
	bool is_begined = false;
	/// <summary>
	/// While true, IsActable returns false and a waiting sequence cannot move on.
	/// </summary>
	bool is_dlg = false;

	/// <summary>
	/// Index of the next entry to execute.
	/// </summary>
	int m_curr_seq = 0;

	private GameObject callback_obj;
	private string callback_func_str;
	/// <summary>
	/// Passed as the SendMessage argument when the sequence ends.
	/// </summary>
	private int callback_val;

	ScRequest gui_request;
	GoRequestFuncMgr gui_func;

	private bool _isTouching = false;
	
	public GoRequestSequencer()
	{
	}

	/// <summary>
	/// Calling this again restarts at entry 0 but leaves is_wating and the registered callback
	/// unchanged.
	/// </summary>
	public void BeginScene(int scene_id)
	{
		request_seq = rsm.GetRequestSequence(scene_id);
		m_curr_seq = 0;
		
		is_begined = true;
	}

	/// <summary>
	/// Overwrites any earlier callback; only the one set before the sequence ends is sent.
	/// </summary>
	public void RegisterCallBack(GameObject callback_obj, string callback_func_str, int callback_val)
	{
		this.callback_obj = callback_obj;
		this.callback_func_str = callback_func_str;
		this.callback_val = callback_val;
	}

	void Start()
	{
		// Both components must sit on the same GameObject as this sequencer.
		gui_request = GetComponent<ScRequest>();
		gui_func = GetComponent<GoRequestFuncMgr>();
	}

	// 터치 완료 or 퀵 상태 or Q 키 눌렀을 때 true
	private bool IsActable()
	{
		// The pause check comes first, so during a pause IsShootAble is not called and touch
		// tracking is skipped. Holding Q makes this true every frame.
		return (!App.android.IsPaused && (IsShootAble() || gui_request.IsQuicking() || Input.GetKey(KeyCode.Q)) && !is_dlg);
	}

	void Update () {
		if (!is_begined)
			return;
		
		// While waiting, an action that is still playing is first cut short by QuickActEnd, so a
		// further input is needed to clear the wait.
		if(is_wating)
		{
			if (IsActable())
			{
				if (IsActing())
					QuickActEnd();
				else
					is_wating = false;
			}
		}
		else if (!IsTutorial() && IsProcessingEnd() && !IsAnimating())
		{
			// is_begined is cleared before sending so that the callback fires only once per
			// BeginScene.
			is_begined = false;
			if(callback_obj != null)
				callback_obj.SendMessage(callback_func_str, callback_val, SendMessageOptions.DontRequireReceiver);
		}
		else if (!IsAnimating() && !is_processing && !IsTutorial())
		{
			// At most one entry is executed per frame.
			ProcessSequence();
		}

	}

	public void IsDlg(bool is_dlg)
	{
		this.is_dlg = is_dlg;
	}

	private bool IsActing()
	{
		return gui_request.IsActing();
	}

	private bool IsAnimating()
	{
		return gui_request.IsAnimating();
	}

	private bool IsTutorial()
	{
		return gui_func.IsTutorial();
	}

	private void QuickActEnd()
	{
		gui_request.QuickActEnd();
	}

	private bool IsProcessingEnd()
	{
		// For example, with Count 5 the sequence ends once m_curr_seq reaches 5.
		return m_curr_seq >= request_seq.Count;
	}

	private void ProcessSequence()
	{
		is_processing = true;

		// Post-increment consumes the entry even if its subject matches no case below.
		List<object> rseq = request_seq.Get<List<object>>(m_curr_seq++);
		ExecuteSequence(rseq);

		is_processing = false;
	}

	private void ExecuteSequence(List<object> rseq)
	{
		RequestSequence.SUBJECT sub = rseq.Get<RequestSequence.SUBJECT>(0);

		switch(sub)
		{
		case RequestSequence.SUBJECT.TALK:
			{
				ProcessTalk(rseq);
			}
			break;

		case RequestSequence.SUBJECT.BACKGROUND:
			{
				ProcessBackground(rseq);
			}
			break;

		case RequestSequence.SUBJECT.IMAGE:
			{
				ProcessImage(rseq);
			}
			break;

		case RequestSequence.SUBJECT.SOUND:
			{
				ProcessSound(rseq);
			}
			break;

		case RequestSequence.SUBJECT.ANIMATION:
			{
				ProcessAnimation(rseq);
			}
			break;


		case RequestSequence.SUBJECT.DISPLAY:
			{
				ProcessDisplay(rseq);
			}
			break;

		case RequestSequence.SUBJECT.EXPLORATION:
			{
				ProcessExploration(rseq);
			}
			break;

		case RequestSequence.SUBJECT.TUTORIAL:
			{
				ProcessTutorial(rseq);
			}
			break;

		case RequestSequence.SUBJECT.DELAY:
			{
				ProcessDelay(rseq);	
			}
			break;

		case RequestSequence.SUBJECT.SEPERATOR:
			{
				// Only sets the wait flag; Update decides when to move on.
				is_wating = true;
			}
			break;
		}
	}

	private void ProcessTalk(List<object> rseq)
	{
		// TALK layout: [1] OP, [2] dialog sequence, [3] position; ACTIVE also reads an int at [4]
		// and an object at [5].
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);
		RequestDlgManager mgr = gui_request.request_dlg_mgr;
		int dlg_seq = rseq.Get<int>(2);
		RequestSequence.TARGET_POS pos = rseq.Get<RequestSequence.TARGET_POS>(3);

		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				mgr.Show(dlg_seq, pos);
			}
			break;

		case RequestSequence.OP.HIDE:
			{
				mgr.Hide(dlg_seq, pos);
			}
			break;

		case RequestSequence.OP.ACTIVE:
			{
				mgr.Active(
					dlg_seq,
					pos,
					rseq.Get<int>(4),
					rseq.Get<object>(5));
			}
			break;

		case RequestSequence.OP.DEACTIVE:
			{
				mgr.Disable(pos);
			}
			break;
		}
	}

	private void ProcessBackground(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);
		int target_id = rseq.Get<int>(2);

		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				gui_request.ShowBackGround(target_id);
			}
			break;

		case RequestSequence.OP.HIDE:
			{
				gui_request.HideBackGround();
			}
			break;
		}
	}

	private void ProcessEffect(List<object> rseq)
	{
	}

	private void ProcessSound(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);

		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				// SHOW plays the sound named at [2]; HIDE stops the BGM through App.sound.
				gui_request.SoundPlay(rseq.Get<string>(2));
			}
			break;

		case RequestSequence.OP.HIDE:
			{
				App.sound.StopBgm();
			}
			break;
		}
	}

	/// <summary>
	/// Shared by the SHAKING and ATTACKED display targets; HIDE does nothing.
	/// </summary>
	private void ProcessScreen(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);

		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				gui_request.ShakeScreen();
			}
			break;
			
		case RequestSequence.OP.HIDE:
			{
			}
			break;
		}
	}

	private void ProcessAnimation(List<object> resq)
	{
		RequestSequence.OP op = resq.Get<RequestSequence.OP>(1);
		int target_id = resq.Get<int>(2);

		gui_request.AnimationPlay(target_id, op);
	}

	private void ProcessDisplay(List<object> resq)
	{
		// DISPLAY entries keep their target at [2], and only ProcessScreen reads the OP at [1].
		RequestSequence.TARGET_ID target_id = resq.Get<RequestSequence.TARGET_ID>(2);

		switch(target_id)
		{
		case RequestSequence.TARGET_ID.SHAKING:
			{
				ProcessScreen(resq);
			}
			break;

		case RequestSequence.TARGET_ID.WHITEOUT:
			{
				gui_request.WhiteOut(true);
			}
			break;

		case RequestSequence.TARGET_ID.DEVILMOVE:
			{
				gui_request.WorkEffect();
			}
			break;

		case RequestSequence.TARGET_ID.SCREENFLASH:
			{
				gui_request.DisPlay(true, "ani_screen_flash");
			}
			break;

		case RequestSequence.TARGET_ID.ATTACKED:
			{
				ProcessScreen(resq);
			}
			break;

		case RequestSequence.TARGET_ID.RUNAWAY:
			{
				ProcessRunAway(resq);
			}
			break;

		case RequestSequence.TARGET_ID.FADEOUT:
			{
				gui_request.FadeOut();
			}
			break;

		case RequestSequence.TARGET_ID.FADEAWAY:
			{
				ProcessFadeAway(resq);
			}
			break;
		}
	}

	private void ProcessExploration(List<object> rseq)
	{
		int step_seq = rseq.Get<int>(2);

		// Uses the GoRequestFuncMgr at the top of App.sm, not the component cached in Start.
		GoRequestFuncMgr gui_func = App.sm.PeekComp<GoRequestFuncMgr>();
		gui_func.StartExplorer(step_seq);
	}

	private void ProcessTutorial(List<object> rseq)
	{
		int target_seq = rseq.Get<int>(2);

		GoRequestFuncMgr gui_func = App.sm.PeekComp<GoRequestFuncMgr>();
		gui_func.StartTutorial(target_seq);
	}

	private void ProcessDelay(List<object> rseq)
	{
		float target_delay = rseq.Get<float>(2);

		GoRequestFuncMgr gui_func = App.sm.PeekComp<GoRequestFuncMgr>();
		gui_func.StartDelay(target_delay);
	}

	private void ProcessRunAway(List<object> rseq)
	{
		RequestSequence.TARGET_POS pos = rseq.Get<RequestSequence.TARGET_POS>(3);

		RequestDlgManager mgr = gui_request.request_dlg_mgr;
		mgr.RunAway(pos);
	}

	private void ProcessFadeAway(List<object> rseq)
	{
		RequestSequence.TARGET_POS pos = rseq.Get<RequestSequence.TARGET_POS>(3);

		RequestDlgManager mgr = gui_request.request_dlg_mgr;
		mgr.FadeAway(pos);
	}

	private void ProcessDevilMove(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);

		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				gui_request.DevilMove(true);
			}
			break;
			
		case RequestSequence.OP.HIDE:
			{
				gui_request.DevilMove(false);
			}
			break;
		}
	}

	private void ProcessBlackImage(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);

		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				gui_request.BlackImage(true);
			}
			break;
			
		case RequestSequence.OP.HIDE:
			{
				gui_request.BlackImage(false);
			}
			break;
		}
	}

	private void ProcessGachaSymbol(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);
		
		switch(op)
		{
		case RequestSequence.OP.SHOW:
			{
				gui_request.GachaSymbol(true);
			}
			break;
			
		case RequestSequence.OP.HIDE:
			{
				gui_request.GachaSymbol(false);
			}
			break;
		}
	}

	private void ProcessImage(List<object> rseq)
	{
		RequestSequence.OP op = rseq.Get<RequestSequence.OP>(1);
		int target_id = rseq.Get<int>(2);
		// Any OP other than SHOW hides the image.
		gui_request.SetImage(target_id, op == RequestSequence.OP.SHOW);
	}

	/// <summary>
	/// Tracks only touches[0]. On the frame it begins, _isTouching is set and false is returned;
	/// true is returned only on the later frame when that touch ends.
	/// </summary>
	public bool IsShootAble()
	{
		if(Input.touchCount > 0)
		{
			TouchPhase phase = Input.touches[0].phase;

			if(!_isTouching && phase == TouchPhase.Began)
			{
				_isTouching = true;
			}
			else if(_isTouching && phase == TouchPhase.Ended)
			{
				_isTouching = false;
				return true;
			}
		}

		return false;
	}
}
