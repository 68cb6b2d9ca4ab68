using UnityEngine;

// 스크롤 리스트 설정에서 사용되는 옵션스크롤 리스트 아이템- 스크롤 옵션 아이템
public class ItmWheelingList : NScrollItem
{
    // 스크롤 정렬 옵션이 정의된 enum 상수
    public Def.OWN_CARD_LIST_SORT_OPT opt;
    /// <summary>
    /// Only the field matching the Init overload that was called is set. The other one keeps its
    /// default value.
    /// </summary>
    public Def.OWN_TITLE_LIST_SORT_OPT title_opt;

    // components
    private UILabel lbl_sort_name;

    // 초기화
    private void Awake()
    {
        lbl_sort_name = this.FGetComp<UILabel>("lbl_sort_name");
    }

    /// <summary>
    /// Def.OWN_CARD_LIST_SORT_OPT 값을 인자로 스크롤 정렬 옵션 선택 아이템의 역할을 초기화합니다.
    /// </summary>
    /// <param name="opt"></param>
    public void Init(Def.OWN_CARD_LIST_SORT_OPT opt)
    {
        this.opt = opt;
        lbl_sort_name.SetText(App.fn.GetSortOptLocale(opt));
    }

    public void Init(Def.OWN_TITLE_LIST_SORT_OPT opt)
    {
        this.title_opt = opt;
        lbl_sort_name.SetText(App.fn.GetSortTitleOptLocale(opt));
    }
}
