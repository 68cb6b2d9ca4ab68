/*
 * Forwards exceptions from Unity's log to a remote URL as a form post. The URL and game data
 * version are read once, on the first log after the game database has loaded. From then on, when
 * the log flag is 1, each exception is packed with player, device and version fields and posted by
 * a coroutine that stops waiting after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LogReport : MonoBehaviour
{
    /// <summary>
    /// Seconds waited on the current post; this value is shared by all sends and reset before each
    /// one.
    /// </summary>
    private float time_out = 0;

    private const float TIMEOUT_SEC = 5.0f;
    private string game_data_version = "before load";
    private string server_version = "before load";

    private string postURL = string.Empty;
    private bool url_set = false;

    string JSONSerialize(object body)
    {
        return MiniJSON.Json.Serialize(body);
    }

    void Awake()
    {
        Application.RegisterLogCallback(CaptureLog);
    }

    IEnumerator TimerWWW(WWW www)
    {
        DebugEmptyLogger.Log("timer www");

        // Polls once per frame until the request finishes, reports an error, or TIMEOUT_SEC of
        // frame time has passed; the loop only stops waiting and does not abort the request.
        while(! www.isDone && string.IsNullOrEmpty(www.error) && time_out < TIMEOUT_SEC)
        {
            time_out += Time.deltaTime;
            yield return 0;
        }
    }

    IEnumerator SendDebugToServer(WWWForm form)
    {
        yield return new WaitForEndOfFrame();

        WWW www = new WWW(this.postURL, form);
        yield return StartCoroutine(TimerWWW(www));

        // Logs timeout when the wait ran past roughly three seconds.
        if( time_out > 2.9999f)
            DebugEmptyLogger.Log("timeout");
    }

    void CaptureLog(string logString, string stackTrace, LogType type)
    {
        // Logs made before the database loads are not sent, because url_set stays false until
        // then.
        if(App.db.IsLoaded && !this.url_set)
        {
            this.game_data_version = App.conf.GameDataVersion;

            this.postURL = App.lp.log_url;

            this.url_set = true;
        }

        if(type == LogType.Exception && App.lp.log_flag == 1 && this.url_set)
        {
            this.server_version = App.sv.server_version;

            WWWForm form = new WWWForm();

            form.AddField("uid", App.my.Get_useruid());
            form.AddField("country", (int)App.conf.country_code);
            form.AddField("username", App.my.user_info.Get_nickname());
            form.AddField("msg", "logString = "+ logString +"\r\nstackTrace = "+ stackTrace);
            form.AddField("utime", App.clock.GetSyncUtcUnixTime().ToString());
            form.AddField("app_ver", App.conf.version.version());
            form.AddField("gamedata_ver", this.game_data_version);
            form.AddField("device", SystemInfo.deviceModel);
            form.AddField("os_ver", SystemInfo.operatingSystem);
            form.AddField("server_ver", this.server_version);

            time_out = 0;
            StartCoroutine(SendDebugToServer(form));
        }
    }
}
