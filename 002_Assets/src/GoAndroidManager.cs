/*
 * Forwards patch-download events to the PnlPatchDownload panel found by App.sm.PeekComp, and does
 * nothing when that panel is absent. UpdatePatchStatus and SetPatch2_SlideValue read their string
 * argument as a JSON array and pass its first two elements on as integers.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class GoAndroidManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one returned by Inst.
	/// </summary>
	private static GoAndroidManager s_inst = null;
	public static GoAndroidManager Inst { get { return s_inst; } }
	
#region Unity overridable Functions
	void Awake()
	{
		s_inst = this;
	}
#endregion

#region Facilities
	void PatchNRun(string str)
	{
		DebugEmptyLogger.Log("GoAndroidManager : PatchNRun - start");

		var pnl = App.sm.PeekComp<PnlPatchDownload>();
		if(pnl != null)
		{			
			DebugEmptyLogger.Log("GoAndroidManager : PatchNRun - run_go");
			pnl.PatchNRun();
			DebugEmptyLogger.Log("GoAndroidManager : PatchNRun - run_end");
		}

		DebugEmptyLogger.Log("GoAndroidManager : PatchNRun - end");
	}

	void UpdatePatchStatus(string args)
	{
		var pnl = App.sm.PeekComp<PnlPatchDownload>();
		if(pnl != null)
		{
			// The argument must parse to a JSON array, for example "[10,3]", which gives
			// total_count 10 and curr_count 3.
			var deserialized = Json.Deserialize(args);
			var list = deserialized as List<object>;
			int total_count		= list.Get<int>(0);
			int curr_count 		= list.Get<int>(1);
			pnl.UpdatePatchStatus_and(total_count, curr_count);
		}
	}
	
	void SetPatch2_SlideValue(string args)
	{
		var pnl = App.sm.PeekComp<PnlPatchDownload>();
		if(pnl != null)
		{
			var deserialized = Json.Deserialize(args);
			var list = deserialized as List<object>;
			int asset_count		= list.Get<int>(0);
			int total_size 		= list.Get<int>(1);
			pnl.UpdatePatch2_Status(asset_count, total_size);
		}
	}

	void Run(string args)
	{
		var pnl = App.sm.PeekComp<PnlPatchDownload>();
		if(pnl != null)
		{
			pnl.Run();
		}
	}
#endregion
}
