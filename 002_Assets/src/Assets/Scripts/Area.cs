/*
 * Holds per-area dungeon data handed in from outside and answers lookups over it: admission list,
 * hidden ids, buff dictionary and premium cost. Setters keep the given references, and getters
 * return those same objects, so callers share the collections. Methods that take an area id scan
 * the DUNGEON_DATA table on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Area
{
    List<DungeonData> admission_dungeon = new List<DungeonData>();
    Dictionary<string, object> Buff_Dungeon;
    public Premium_Cost premium;
    List<int> Hidden_dungeon = new List<int>();

    #region 프리미엄

    /// <summary>
    /// A struct field, so premium.Init updates the stored value in place; calling Init on a copy
    /// would leave the field unchanged.
    /// </summary>
    public struct Premium_Cost
    {
        public int dun_id;
        public string type;
        public int cost;

        public void Init(int _id, string _type, int _cost)
        {
            dun_id = _id;
            type = _type;
            cost = _cost;
        }
    }
    #endregion

    #region 세팅
    /// <summary>
    /// Uses only the first key, a dungeon id string, and its int value as the cost, with type
    /// always "coin". Null gives id -1 and cost 0. An empty dictionary makes First throw, and a
    /// non-numeric key makes Convert throw.
    /// </summary>
    public void SetPremiumCost(Dictionary<string, object> data)
    {
        if (data != null)
        {
            string first = data.Keys.First();
            int second = data.Get<int>(first);
            premium.Init(Convert.ToInt32(first), "coin", second);
        }
        else
        {
            premium.Init(-1, "coin", 0);
        }
    }
    public void SetDengeonList(List<DungeonData> list)
    {
        admission_dungeon = list;
    }

    public void SetHiddenDungeonList(List<int> list)
    {
        Hidden_dungeon = list;
    }

    public void SetBuffDungeonDic(Dictionary<string, object> dic)
    {
        Buff_Dungeon = dic;
    }
    #endregion

    #region Getter
    public DungeonData GetData_from_DunID(int dun_id)
    {
        // Returns the first match, or the type's default when no dungeon has that id.
        return admission_dungeon.Find(ad => ad.dun_id == dun_id);
    }
    public List<DungeonData> GetData_from_AreaID(int area_id)
    {
        return admission_dungeon.FindAll(ad => ad.area_id == area_id);
    }
    public int GetDunCount_InArea(int area_id)
    {
        return admission_dungeon.FindAll(ad => ad.area_id == area_id).Count;
    }

    public List<int> GetHiddenDungeonList()
    {
        return Hidden_dungeon;
    }

    public Dictionary<string, object> GetBuffDungeonDic()
    {
        return Buff_Dungeon;
    }

    public List<DungeonData> GetDeongeonList()
    {
        return admission_dungeon;
    }

    /// <summary>
    /// Ids arrive sorted ascending, so the infos keep that order.
    /// </summary>
    public List<DungeonInfo> GetDungeonInfos(int area_id)
    {
        List<int> dungeon_ids = GetDungeonIds(area_id);
        return dungeon_ids.Select(id =>
        {
            return GetDungeonInfo(id);
        }).ToList<DungeonInfo>();
    }

    /// <summary>
    /// Keys are table row ids stored as strings and are converted to int, so a non-numeric key
    /// throws.
    /// </summary>
    List<int> GetDungeonIds(int area_id)
    {
        var table = App.db.GetTable(DATA_DB.DT.DUNGEON_DATA);
        List<int> list = new List<int>();

        foreach (var item in table)
        {
            List<object> data = item.Value as List<object>;
            if (area_id == data.Get<int>(DATA_DB.DUNGEON_DATA.area_name))
                list.Add(Convert.ToInt32(item.Key));
        }

        list.Sort((x, y) => x- y );
        return list;
    }

    /// <summary>
    /// 던전 정보 반환
    /// </summary>
    /// <param name="dungeon_id">던전 아이디</param>
    /// <returns>던전 정보</returns>
    public DungeonInfo GetDungeonInfo(int dungeon_id)
    {
        // The name is resolved by passing the row's dungeon_name number into the locale table.
        var data = App.db.GetRow(DATA_DB.DT.DUNGEON_DATA, dungeon_id.ToString());
        return new DungeonInfo
        {
            id = dungeon_id,
            need_energy = data.Get<int>(DATA_DB.DUNGEON_DATA.energy),
            min_user_level = data.Get<int>(DATA_DB.DUNGEON_DATA.min_user_level),
            max_user_level = data.Get<int>(DATA_DB.DUNGEON_DATA.max_user_level),
            length = data.Get<int>(DATA_DB.DUNGEON_DATA.length),
            name = App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, data.Get<int>(DATA_DB.DUNGEON_DATA.dungeon_name))
        };
    }

    /// <summary>
    /// Returns int.MaxValue when no row belongs to the area. Each ElementAt restarts enumeration,
    /// so one call costs quadratic time in the table size.
    /// </summary>
    public int GetMinLevel(int area_id)
    {
        var db = App.db.GetTable(DATA_DB.DT.DUNGEON_DATA);
        int min = int.MaxValue;

        for (int i = 0; i < db.Count; i++)
        {
            var table = db.ElementAt(i).Value as List<object>;

            if (area_id == (int)table[(int)DATA_DB.DUNGEON_DATA.area_name])
            {
                min = Math.Min(min, (int)table[(int)DATA_DB.DUNGEON_DATA.min_user_level]);
            }
        }

        return min;
    }

    /// <summary>
    /// Returns int.MinValue when no row belongs to the area. Columns are unboxed directly, so
    /// non-int values throw.
    /// </summary>
    public int GetMaxLevel(int area_id)
    {
        var db = App.db.GetTable(DATA_DB.DT.DUNGEON_DATA);

        int max = int.MinValue;

        for (int i = 0; i < db.Count; i++)
        {
            var table = db.ElementAt(i).Value as List<object>;

            if (area_id == (int)table[(int)DATA_DB.DUNGEON_DATA.area_name])
            {
                max = Math.Max(max, (int)table[(int)DATA_DB.DUNGEON_DATA.max_user_level]);
            }
        }

        return max;
    }
    #endregion
}
