/// <summary>
/// Counts down a duration in milliseconds and calls back when it ends, and optionally at a fixed
/// interval while it runs. A negative duration makes an endless timer that only makes interval
/// calls. It does nothing until SetTimer enables it, and it advances only through Update, which
/// GoTimer calls each frame with the frame time in seconds.
/// </summary>
public class CallbackTimer{

	public delegate void CallBackFunction();

	private bool is_endless_timer;	//無限ループのタイマーか
	private double		total_time;		//タイマーの時間
	private double		lastTime;				//最後の時間からの累計時間
	private CallBackFunction 	completed_callback; //終わった時にコールする関数
	private CallBackFunction 	interval_callback; //一定時間毎にコールする関数

	public CallbackTimer() {
		Enabled = false;
		total_time = 0;
		IntervalTime = 0;
		lastTime				= 0;
		is_endless_timer = false;
		completed_callback = null;
		interval_callback = null;
	}

	public bool Enabled {set;get;}
	public double IntervalTime { set; get; }

	public bool Is_Endless_Timer() {
		return is_endless_timer;
	}

	public void SetTimer(float total_time) {
		this.total_time = total_time;
		Enabled = true;

		// A duration of exactly zero enables the timer, but LimitedTimer then skips it, so no
		// callback runs and it stays enabled.
		if (total_time < 0)
			is_endless_timer = true;
	}
	
	public double GetTotalTime() {
		return total_time;
	}
	
	public void SetCompletedCallback(CallBackFunction callback) {
		this.completed_callback = callback;
	}

	public void SetIntervalCallback(CallBackFunction callback) {
		this.interval_callback = callback;
	}

	public void Update(float delta_time) {
		if (Enabled == false) return;

		// For example, a 0.016 s frame becomes 16 ms, the unit of total_time and IntervalTime.
		double dt = delta_time * 1000;		//ミリ秒に変換

		if (is_endless_timer) {
			EndlessTimer(dt);
		} else {
			LimitedTimer(dt);
		}
	}

	private void LimitedTimer(double last_time){
		if( total_time > 0 ){
			//タイマー
			total_time -= last_time;

			//終了チャック
			if( total_time <= 0 ){

				total_time = 0;
				Enabled = false;
				if( completed_callback != null ){
					completed_callback();
					completed_callback = null;
				}

				// After the completed callback, a pending interval callback runs one last time,
				// and then both are cleared.
				if (interval_callback != null) {
					interval_callback();
					interval_callback = null;
				}

			}else{

				//一定時間ごとに処理
				if( interval_callback != null && IntervalTime > 0){
					lastTime += last_time;
					// There is at most one interval call per update, and the remainder carries
					// over. With IntervalTime 100 and a 250 ms frame, it calls once and leaves
					// 150, which calls again on the next frame.
					if( lastTime >= IntervalTime ){
						lastTime -= IntervalTime;
						interval_callback();
					}
				}
			}
		}
	}

	private void EndlessTimer(double last_time) {
		if( interval_callback != null && IntervalTime > 0 ){
			lastTime += last_time;
			if( lastTime >= IntervalTime ){
				lastTime -= IntervalTime;
				interval_callback();
			}
		}
	}
}
