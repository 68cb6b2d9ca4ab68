/*
 * Lays out items from item_prefab in an NGUI UIGrid inside a draggable, clipped panel, keeps one
 * highlighted selection, and springs the panel so an item sits on the center_slot position.
 * OnItemClick selects the tapped item and, except in RECENTER_ONLY, centers it through
 * RecenterSelectedItem and Recenter. The receiver is notified by SendMessage on every tap.
 * Recenter finds the parent UIDraggablePanel on first use and hooks its drag-finished callback.
 * Update returns to nearest-item snapping once the spring is disabled.
 */
using UnityEngine;

/// <summary>
/// NGUIのWrapシステム付Gridを左右にメニュー表示を行うためのスクリプト
/// タップしたい項目を中央のセンターに移動する機能を持つ
/// </summary>

[RequireComponent(typeof(UIGrid))]
public class FENVIVIAGridSelection : MonoBehaviour
{
    /// <summary>
    /// With NORMAL, the nearest child is snapped to; with SELECTED_ITEM, mCenteredObject is forced
    /// as the target until the spring stops.
    /// </summary>
    private enum CENTER_MOVE_TYPE
    {
        NORMAL,
        SELECTED_ITEM,
    }

    /// <summary>
    /// RECENTER_ONLY only selects on a tap; RECENTER_SELECT_ITEM also scrolls the tapped item into
    /// place; RECENTER_SELECT_ITEM_MOVABLE also lets scrolling to a new nearest item change the
    /// selection.
    /// </summary>
    public enum SELECT_OPTION
    {
        RECENTER_ONLY,
        RECENTER_SELECT_ITEM,
        RECENTER_SELECT_ITEM_MOVABLE
    }

    public SELECT_OPTION option;

    public UnityEngine.GameObject item_prefab = null;
    public UnityEngine.GameObject receive_object = null;
    public string receive_func;
    public int center_slot = 0;         // グリッド表示の中心アイテム番号

    UIGrid grid;
    UIPanel pnl_parent;
    UIDraggablePanel drag_pnl;

    GameObject item_selected = null;

    void Awake()
    {
        grid = GetComponent<UIGrid>();
        pnl_parent = NGUITools.FindInParents<UIPanel>(gameObject);
        drag_pnl = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
    }

    /// <summary>
    /// Unfreezes static widgets only while the child is added and the layout refreshed, then
    /// restores the flag.
    /// </summary>
    public GameObject Add()
    {
        // パネルのSoftnessが起動時に勝手に登録され固定にされてしまうため
        // 他パネルへのリサイズ影響を防ぐためにバックアップしておく
        bool bac = pnl_parent.widgetsAreStatic;
        pnl_parent.widgetsAreStatic = false;

        // Add new object
        GameObject go = NGUITools.AddChild(gameObject, item_prefab);
        grid.Reposition();
        pnl_parent.Refresh();

        pnl_parent.widgetsAreStatic = bac;

        return go;
    }

    /// <summary>
    /// Call after the Add batch: it highlights the first child without scrolling, then pulls the
    /// panel back inside its bounds.
    /// </summary>
    public void CompleteAddItem()
    {
        if (transform.GetChildCount() > 0)
        {
            SetSelectedItem(transform.GetChild(0).gameObject);

			// 親の位置を固定
			pnl_parent.transform.localPosition = pnl_parent.cachedTransform.localPosition;

			grid.Reposition();
			pnl_parent.Refresh();

			// 自動スクロールで見切れないように端の位置に戻す
			drag_pnl.RestrictWithinBounds(true);
        }
    }

    public void Remove(GameObject go)
    {
        GameObject.Destroy(go);

        // Clears the selection only when the removed item was the selected one.
        if (item_selected == go) item_selected = null;
        grid.Reposition();
        pnl_parent.Refresh();
    }

    /// <summary>
    /// destroy_immediate removes the children at once, so code later in the same frame sees an
    /// empty grid; otherwise Unity removes them at frame end.
    /// </summary>
    public void Clear(bool destroy_immediate)
    {
        int count = transform.GetChildCount();
        if (count <= 0)
        {
            // 子要素無し
            return;
        }

        // パネルのSoftnessが起動時に勝手に登録され固定にされてしまうため
        // 他パネルへのリサイズ影響を防ぐためにバックアップしておく
        bool bac = pnl_parent.widgetsAreStatic;
        pnl_parent.widgetsAreStatic = false;
        
        // 子要素を削除
        for (int i = count - 1; i >= 0; --i)
        {
            Transform child_trans = transform.GetChild(i);
            if (child_trans == null) continue;

            GameObject go = child_trans.gameObject;
            if (go == null) continue;

            if (destroy_immediate) NGUITools.DestroyImmediate(go);
            else Destroy(go);
        }

        // コンテンツの位置を固定
        SpringPanel spring_panel = pnl_parent.GetComponent<SpringPanel>();
        // Points any existing spring at the origin, so a running snap heads back to the start
        // instead of an old item position.
        if (spring_panel)
        {
            Vector3 targetLocalPos = spring_panel.target;
            targetLocalPos.Set(0f, 0f, 0f);
            spring_panel.target = targetLocalPos;
        }

        pnl_parent.widgetsAreStatic = bac;
    }

    public GameObject GetSelectedItem()
    {
        return item_selected;
    }

    /// <summary>
    /// The receiver is notified on every tap, including a re-tap of the already selected item.
    /// </summary>
    public void OnItemClick(GameObject item_new_select)
    {
        if (option == SELECT_OPTION.RECENTER_ONLY)
        {
            SetSelectedItem(item_new_select);
            SendToReceiver();
        }
        else
        {
            SetSelectedItem(item_new_select);
            RecenterSelectedItem();
            SendToReceiver();
        }
    }

    /// <summary>
    /// Both items need FENVIVIAContensSelection; the old highlight is turned off before the new one
    /// is turned on.
    /// </summary>
    void SetSelectedItem(GameObject item_new)
    {
        // 前の選択アイテムのボタンを消灯
        if (item_selected != null)
        {
            FENVIVIAContensSelection selected = item_selected.GetComponent<FENVIVIAContensSelection>();
            selected.ButtonSelect = false;
        }

        // 新しい選択アイテムのボタンを点灯
        FENVIVIAContensSelection new_select = item_new.GetComponent<FENVIVIAContensSelection>();
        new_select.ButtonSelect = true;

        item_selected = item_new;
    }

    void SendToReceiver()
    {
        if (string.IsNullOrEmpty(receive_func) || receive_object == null)
            return;
        receive_object.SendMessage(receive_func, gameObject, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Removes the highlight from the selected item but keeps item_selected.
    /// </summary>
    void ClearSelection()
    {
        FENVIVIAContensSelection[] contens_list = gameObject.GetComponentsInChildren<FENVIVIAContensSelection>();

        foreach (FENVIVIAContensSelection contens in contens_list)
        {
            if (item_selected == contens.gameObject)
                contens.ButtonSelect = false;
        }
    }

    #region スクロール挙動
    void OnEnable() { Recenter(); }

    /// <summary>
    /// Skipped while a spring toward a tapped item is running, so releasing a drag doesn't change
    /// the target.
    /// </summary>
    void OnDragFinished()
    {
        // ドラッグ終了時に中心に移動する
        if (enabled && type_center_move == CENTER_MOVE_TYPE.NORMAL)
            Recenter();
    }

    void RecenterSelectedItem()
    {
        // 現在のアイテムに移動
        type_center_move = CENTER_MOVE_TYPE.SELECTED_ITEM;
        mCenteredObject = item_selected;
        Recenter();
    }


    CENTER_MOVE_TYPE type_center_move = CENTER_MOVE_TYPE.NORMAL;

    void Update()
    {
        // 移動後の座標取得後は座標取得は手動centering
        if (type_center_move == CENTER_MOVE_TYPE.SELECTED_ITEM)
        {
            // Once that spring is disabled, drag ends snap to the nearest child again.
            if (!mDrag.GetComponent<SpringPanel>().enabled)
                type_center_move = CENTER_MOVE_TYPE.NORMAL;
        }
    }

    UIDraggablePanel mDrag;

    GameObject mCenteredObject = null;

    /// <summary>
    /// Same snapping as the multi-selection grid, but the target is the plain clip center with no
    /// extra offset. Example in a horizontal grid: clip.z 600, collider width 100 and center_slot 0
    /// give x += 300 − 50 = +250.
    /// </summary>
    public void Recenter()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            if (mDrag == null)
            {
                DebugEmptyLogger.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            else mDrag.onDragFinished = OnDragFinished;
        }

        if (mDrag.panel == null) return;

        // クリップ領域とこの要素のトランスフォーム
        Vector4 clip = mDrag.panel.clipRange;
        Transform myTrans = mDrag.panel.cachedTransform;

        // クリップ領域中央の位置に移動
        Vector3 targetLocalPos = myTrans.localPosition;
        targetLocalPos.x += clip.x;
        targetLocalPos.y += clip.y;


        if (transform.GetChildCount() > 0)
        {
            // うまく取れないので手打ちした値
            if (mDrag.scale.x == 0f && mDrag.scale.y != 0f) // 縦
            {
                targetLocalPos.y += clip.w * 0.5f;
                targetLocalPos.y -= grid.transform.GetChild(0).GetComponent<BoxCollider>().size.y * 0.5f;
                targetLocalPos.y -= grid.cellHeight * center_slot; // 中心アイテム位置
            }
            else if (mDrag.scale.x != 0f && mDrag.scale.y == 0f) // 横
            {
                targetLocalPos.x += clip.z * 0.5f;
                targetLocalPos.x -= grid.transform.GetChild(0).GetComponent<BoxCollider>().size.x * 0.5f;
                targetLocalPos.x -= grid.cellWidth * center_slot; // 中心アイテム位置
            }
        }


        // ローカル位置からグローバル位置に変換
        targetLocalPos = myTrans.parent.TransformPoint(targetLocalPos);


        // ドラッグしても終了直前まで位置が動かないように停止
        Vector3 pos = targetLocalPos - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);

        // 移動する対象要素
        mDrag.currentMomentum = Vector3.zero;

        // 中心に一番近い要素を探す
        float min = float.MaxValue;
        Transform closestTrans = null;
        Transform trans = transform;

        // Takes the child nearest the momentum-adjusted point, with the earlier child winning a
        // tie.
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);
            float sqrDist = Vector3.SqrMagnitude(t.position - pos);

            if (sqrDist < min)
            {
                min = sqrDist;
                closestTrans = t;
            }
        }

        // 中心に移動
        if (closestTrans != null)
        {
            // A tapped item overrides the nearest-child choice until Update clears SELECTED_ITEM.
            if (type_center_move == CENTER_MOVE_TYPE.SELECTED_ITEM)
            {
                closestTrans = mCenteredObject.transform;
            }
            else if (mCenteredObject != closestTrans.gameObject)
            {
                mCenteredObject = closestTrans.gameObject;

                // フォーカス要素が変わったからコールバックを読んどく
                if (option == SELECT_OPTION.RECENTER_SELECT_ITEM_MOVABLE)
                    SetSelectedItem(mCenteredObject);
            }

            // 移動後の座標取得
            Vector3 closest_local_pos = myTrans.InverseTransformPoint(closestTrans.position);
            Vector3 target_local_pos = myTrans.InverseTransformPoint(targetLocalPos);

            Vector3 offs = closest_local_pos - target_local_pos;

            // ドラッグの軸設定(固定なら方向変更しない)
            if (mDrag.scale.x == 0f)
                offs.x = 0f;
            if (mDrag.scale.y == 0f)
                offs.y = 0f;
            if (mDrag.scale.z == 0f)
                offs.z = 0f;

            // パネルの座標にスナップさせる
            SpringPanel.Begin(mDrag.gameObject, myTrans.localPosition - offs, 8f);
        }
        else
        {
            mCenteredObject = null;
        }
    }
    #endregion
}
