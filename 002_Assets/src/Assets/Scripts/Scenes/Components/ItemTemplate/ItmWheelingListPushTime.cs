using UnityEngine;

// 푸시 예약 시간 스크롤 아이템 - 스크롤 옵션과 출력되는 내용만 다를 뿐 별 차이가 없습니다.
public class ItmWheelingListPushTime : NScrollItem
{
    // params
    private int time;

    // components
    private UILabel lbl_time;

    // 초기화
    private void Awake()
    {
        // The time label is found under the sort item's name, lbl_sort_name.
        lbl_time = this.FGetComp<UILabel>("lbl_sort_name");
    }

    /// <summary>
    /// 시간 단위를 인자로 스크롤  옵션 선택 아이템의 역할을 초기화합니다.
    /// </summary>
    /// <param name="time">몇 시가 설정 되어 있는지</param>
    public void Init(int time)
    {
        this.time = time;
        // Pads to at least two digits, so 7 shows as "07" and 12 stays "12".
        lbl_time.SetText(string.Format("{0:00}", time));
    }

    public int GetTime()
    {
        return time;
    }
}
