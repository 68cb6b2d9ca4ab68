/*
 * Advances every registered CallbackTimer once per frame by the frame time, and holds a reference
 * to each one in callback_timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoTimer : MonoBehaviour {
	public static GoTimer s_inst = null;

	//ここに保存しないとCallbackTimerはGCのpointerになったから開放されます
	public List<CallbackTimer> callback_timers = new List<CallbackTimer>();

	private void Awake() {
		s_inst = this;
	}

	public void AddCallbackTimer(CallbackTimer ct) {
		callback_timers.Add(ct);
	}

	void Update() {
		// Iterates over a copy so callbacks can add timers and finished ones can be removed. A
		// limited timer leaves the list once disabled, but an endless one stays even when
		// disabled.
		foreach (var timer in callback_timers.ToArray()) {
			timer.Update(Time.deltaTime);

			if (timer.Is_Endless_Timer() == false) {
				if (timer.Enabled == false) {
					callback_timers.Remove(timer);
					DebugEmptyLogger.Log(string.Format("timer count : {0}", callback_timers.Count));
				}
			}
		}
	}
}
