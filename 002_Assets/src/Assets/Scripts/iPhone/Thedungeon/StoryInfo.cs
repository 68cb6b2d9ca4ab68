/*
 * Tracks completed story request ids. Ids of 10000 and above count as tutorial entries, and lower
 * ids count as stories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class StoryInfo {
	List<int> _completed_ids = new List<int>();

	public bool IsClearRequest(int request_id) {
		return _completed_ids.Contains(request_id);
	}

	public void SetCompletedIds(List<int> completed_ids) {
		// The caller's list is kept rather than copied, so later changes to it show here.
		_completed_ids = completed_ids;
	}
	public void AddCompletedId(int request_id) {
		_completed_ids.Add(request_id);
	}

	public int GetCompletedCount() {
		return _completed_ids.Count();
	}
	public int IsTutorialClearCount() {
		// Counts completed ids of 10000 or more.
		return _completed_ids.FindAll(id => id >= 10000).Count;
	}

	public int GetEnterStoryCount() {
		int count = 0;
		// Story table keys are strings converted to int. Those below 10000 are counted when the
		// player's level meets their registrict_level.
		List<int> stories = App.db.GetKeys(DATA_DB.DT.STORY_INFO).ConvertAll<int>(s => Convert.ToInt32(s)).
															FindAll(s => s < 10000);
		for(int idx = 0; idx < stories.Count; idx++) {
			if(App.my.user_info.Get_lvl() >= App.db.Get<int>(DATA_DB.DT.STORY_INFO,DATA_DB.STORY_INFO.registrict_level,stories[idx]))
				count++;
		}
		return count;
	}
}
