/*
 * Time picker for push settings that lists times from first_time to end_time in steps of interval.
 * On confirmation it sends the chosen time and its type to the DlgPushEdit dialog underneath.
 * SetInfo must be called before Start, because Start builds the rows from those fields.
 */
using UnityEngine;

public class DlgWheelingListPushTime : DlgComp
{
    NScrollList scroll_list;
    ItmWheelingListPushTime itm;
    GameObject go;
    int first_time;
    int end_time;
    int interval;
    Def.PUSH_TIME_TYPE push_time_type;

    public DlgWheelingListPushTime()
    {

    }


    void Awake()
    {
	    InitComponent();
    }

    void Start()
    {
	    // The end is inclusive: first_time 0, end_time 60 and interval 30 give rows for 0, 30 and
	    // 60.
	    for(int i = first_time; i <= end_time; i += interval)
        {
	        scroll_list.Add().FGetComp<ItmWheelingListPushTime>().Init(i);
        }
        scroll_list.AddConfirmEvt(gameObject, "OnConfirmed");
        // Once the rows exist, the template instance is no longer needed and is destroyed.
        Destroy(go);
    }

    void InitComponent()
    {
	    this.AddEvent(this.FGetComp<UIButtonMessage>("btn_back"), this.gameObject, "OnBack");
        scroll_list = this.FGetComp<NScrollList>("grp_list");
        scroll_list.start_p = new Vector2(0,-90);
        go = App.prefab.InstantiatePrefab("ScrollList/itm_wheeling_list");
        this.FGetComp<ItmWheelingListPushTime>(go);
        scroll_list.Init(go, 1);
    }

    void OnConfirmed(ItmWheelingListPushTime itm)
    {
        this.itm = itm;
        this.AddOutEndEvent(UpdatePushTime);
        App.mdm.Pop();
    }

    /// <summary>
    /// This runs after this dialog has been popped, so the dialog then on top is expected to be
    /// DlgPushEdit.
    /// </summary>
    void UpdatePushTime()
    {
        App.mdm.PeekComp<DlgPushEdit>().UpdateText(push_time_type, itm.GetTime());
    }

    public void Move(int index)
    {
        scroll_list.Move(index);
    }

    public void SetInfo(int first_time, int end_time, int interval, Def.PUSH_TIME_TYPE push_time_type)
    {
        this.first_time = first_time;
	    this.end_time = end_time;
	    this.interval = interval;
	    this.push_time_type = push_time_type;
    }

    void OnBack()
    {
        App.mdm.Pop();
    }

    /// <summary>
    /// Returns the zero-based position of the first row whose time equals the argument; with rows
    /// 0, 30 and 60, a time of 60 gives 2. An unmatched time logs an error and returns 0, the first
    /// row.
    /// </summary>
    public int GetIndexForTime(int time)
    {
        int result = 0;
	    var lst = scroll_list.GetAllItems().ConvertAll<ItmWheelingListPushTime>(o => (ItmWheelingListPushTime)o);
        foreach(var itm in lst)
        {
            if(itm.GetTime() == time)
                return result;

            result++;
        }

        DebugEmptyLogger.LogError("not found index for time");

        return 0;

    }
}
