/*
 * Tracks the offset between the device's UTC clock and the server's clock so server time can be
 * estimated locally, and converts between uint Unix seconds and DateTime. SyncServerTime or
 * CheckDayChanged(uint) records a server timestamp and recomputes the offset. time_zone is a
 * number of seconds added to UTC to get server-local time. The day-change checks compare
 * day-of-month values of server-local times, then reset the daily potion count or prompt the
 * player to return to the main screen.
 */
using System;
using MiniJSON;

public class Clock
{
    /// <summary>
    /// Device UtcNow minus server time at the last sync. If the device runs 10 s ahead, this is 10
    /// s, and GetSyncUtcTime turns a device time of 12:00:10 into 12:00:00.
    /// </summary>
    private TimeSpan time_sync;

    /// <summary>
    /// Offset in seconds applied with AddSeconds by every GetServerLocalTime overload.
    /// </summary>
    private uint time_zone;
    private DateTime server_time;

    public bool show_main = false;
    public bool use_potion = true;

    public bool req_attendance = false;

    public Clock() { }

    public uint TimeZone
    {
        get { return time_zone; }
        set { time_zone = value; }
    }

    public static DateTime _base_unix_time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);	// C# uses gmt 00:00 for unittime 00:00

    public void SyncServerTime(uint time, uint zone)
    {
        server_time = GetDateTimeFromUnixTime(time);					// c# uses gmt 00:00

        time_sync = (DateTime.UtcNow - server_time);

        time_zone = zone;
    }

    /// <summary>
    /// The cast truncates fractional seconds, so 12.9 s past the epoch becomes 12.
    /// </summary>
    public uint GetUnixTime(DateTime dt)
    {
        return (uint)(dt - _base_unix_time).TotalSeconds;
    }

    public DateTime GetDateTimeFromUnixTime(uint unix_time)
    {
        return _base_unix_time.AddSeconds(unix_time);
    }

    public DateTime GetSyncUtcTime()
    {
        return DateTime.UtcNow.Add(-time_sync);
    }

    public uint GetSyncUtcUnixTime()
    {
        return GetUnixTime(DateTime.UtcNow.Add(-time_sync));
    }

    public DateTime GetServerLocalTime(uint unix_time)
    {
        // Adds the zone offset before the conversion; unix_time 0 with time_zone 3600 gives
        // 1970-01-01 01:00.
        return _base_unix_time.AddSeconds(unix_time + time_zone);
    }

    public DateTime GetServerLocalTime(DateTime time)
    {
        return time.AddSeconds(time_zone);
    }

    public DateTime GetServerLocalTime()
    {
        return server_time.AddSeconds(time_zone);
    }

    /// <summary>
    /// Positive when utime lies in the past of the estimated server time.
    /// </summary>
    public TimeSpan GetBetweenTimeSpan(uint utime)
    {
        return GetSyncUtcTime() - GetDateTimeFromUnixTime(utime);
    }

    /// <summary>
    /// Compares whole-day counts of both server-local times, so any midnight crossing counts as one
    /// day: 23:00 and 01:00 on the next day give 1.
    /// </summary>
    public int GetBetweenDays(uint utime, bool server = false)
    {
        TimeSpan ts = new TimeSpan(GetServerLocalTime(utime).Ticks);
        TimeSpan ts2 = new TimeSpan(GetServerLocalTime(GetSyncUtcTime()).Ticks);
        int passDay = (int)ts2.TotalDays - (int)ts.TotalDays;

        return passDay;
    }

    /// <summary>
    /// Reports a day change when attendance was requested or the pushed time falls on a different
    /// day-of-month than the last recorded server time, then records the pushed time as the new
    /// sync point in every case.
    /// </summary>
    public bool CheckDayChanged(uint time)
    {
        DateTime push_time = GetServerLocalTime(time);
        DateTime last_time = GetServerLocalTime(server_time);

        bool day_changed = false;
        
        if (req_attendance == true || push_time.Day != last_time.Day)
        {
            DayChange();
            day_changed = true;
            req_attendance = false;
        }

        server_time = GetDateTimeFromUnixTime(time);
        time_sync = (DateTime.UtcNow - server_time);
        
        return day_changed;
    }

    /// <summary>
    /// Acts only while the top panel is one of the listed ones and both show_main and use_potion
    /// are set; on a new server-local day it shows a confirm dialog, and closing it pops every
    /// dialog and requests the main explore screen.
    /// </summary>
    public bool CheckDayChanged()
    {
        bool day_changed = false;
        if (App.sm.Peek() != null)
        {
            if (
                App.sm.Peek().pnl_name.Contains("pnl_guild") ||
                App.sm.Peek().pnl_name.Contains("pnl_explore") ||
                App.sm.Peek().pnl_name.Contains("pnl_pvp_main") ||
                App.sm.Peek().pnl_name.Contains("pnl_devil_work")
                )
            {
                if (show_main == true && use_potion == true)
                {
                    DateTime last_time = GetServerLocalTime(server_time);
                    DateTime now = GetServerLocalTime(GetSyncUtcTime());

                    if (req_attendance == true || now.Day != last_time.Day)
                    {
                        show_main = false;
                        use_potion = true;
                        DlgConfirm dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOTO_MAIN), -40);
                        dlg.AddOutEndEvent(() =>
                        {
                            App.mdm.PopAll();
                            App.lp.ReqMainExplore();
                        });
                    }
                }
            }
        }
        
        return day_changed;
    }
  
    /// <summary>
    /// Resets today's energy potion count to 1.
    /// </summary>
    private void DayChange()
    {
        App.my.daily_event.today_energy_potion = 1;
    }
}
