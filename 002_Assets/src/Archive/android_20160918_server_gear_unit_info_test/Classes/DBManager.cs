/*
 * Loads every game data table and locale table as encrypted JSON over WWW, decrypts each one and
 * stores it as a map from row key to a list of column values, then serves typed lookups. Load is a
 * coroutine that yields on each request, so it must run to the end before IsLoaded turns true.
 * After the core tables, it loads the extra sheets named in ADDITIONAL_SHEET_INFO, appends a
 * computed status column to CARD_OPTION, checks column counts, loads the locale tables and calls
 * App.Def.init. The accessors catch exceptions, show a confirm dialog with the table and key, then
 * retry the lookup or return a default.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using MiniJSON;

public class DB
{
    /// <summary>
    /// Table name to rows; each row maps a string key to a List&lt;object&gt; of column values,
    /// indexed by that table's column enum.
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> db = new Dictionary<string, Dictionary<string, object>>();
    private bool is_loaded;

    public DB() { }

    public bool IsLoaded { get { return is_loaded; } }

    public IEnumerator Load()
    {
        foreach (DATA_DB.DT table in Enum.GetValues(typeof(DATA_DB.DT)))
        {
            // The enum name is used both as the file name and as the single top-level key inside
            // the decrypted JSON.
            string table_name = table.ToString();								// same name

            WWW www = App.patch.GetClientDataWWW("db/" + table_name + ".bytes");	// send request

            yield return www;

            string json_str = App.crypto.ClientDecrypt(www.bytes);

            Dictionary<string, object> dic = Json.Deserialize(json_str) as Dictionary<string, object>;

            db[table_name] = dic[table_name] as Dictionary<string, object>;

        }

        List<string> add_sheet_infos = new List<string>();

        // Sheet names are read through App.db; null entries and "0" entries are skipped.
        List<string> keys = GetKeys(DATA_DB.DT.ADDITIONAL_SHEET_INFO);
        foreach (string key in keys)
        {
            string sheet_name = App.db.Get<string>(DATA_DB.DT.ADDITIONAL_SHEET_INFO, DATA_DB.ADDITIONAL_SHEET_INFO.sheet_names, Convert.ToInt32(key));
            if (sheet_name != null && sheet_name != "0")
            {
                add_sheet_infos.Add(sheet_name);
            }
        }

        foreach (string si in add_sheet_infos)
        {
            string table_name = si.ToString();								// same name

            WWW www = App.patch.GetClientDataWWW("db/" + table_name + ".bytes");	// send request

            yield return www;

            string json_str = App.crypto.ClientDecrypt(www.bytes);

            Dictionary<string, object> dic = Json.Deserialize(json_str) as Dictionary<string, object>;

            db[table_name] = dic[table_name] as Dictionary<string, object>;
        }

        // card option. add open option
        {
            // Appends the computed status flag to every row, so CARD_OPTION rows carry one more
            // column than the file, and the length check below passes only if the column enum
            // counts that extra column.
            Dictionary<string, object> card_opt = db["CARD_OPTION"];

            if (null != card_opt)
            {
                foreach (KeyValuePair<string, object> data in card_opt)
                {
                    List<object> values = data.Value as List<object>;

                    // The flag is narrowed to short and then widened to int before it is stored in
                    // the row.
                    int status = (short)Get_Opt_Status_from_Data(Convert.ToInt32(data.Key));

                    values.Add(status);
                }
            }
        }

        // check the length
        foreach (DATA_DB.DT table in Enum.GetValues(typeof(DATA_DB.DT))) 
        {
            // Compares the member count of the column enum named after each table with the length
            // of that table's first row; a mismatch shows a dialog but loading continues.
            string table_name = table.ToString();
            // mission table is handled on deiff place
            if (table_name.Contains("DUNGEON_MISSION_")) continue;

            Type type = Type.GetType("DATA_DB." + table_name);
            int count = Enum.GetValues(type).Length;

            keys = GetKeys(table);                              
            List<object> row = GetRow(table, keys[0]);
            if (count != row.Count)                             
            {
                App.mdm.Confirm(String.Format("data loading err(table name : {0})", table_name));   
            }
        }
           
        // Locale tables share the dictionary with data tables, so their names must not collide.
        foreach (LOCALE_DB.LT table in Enum.GetValues(typeof(LOCALE_DB.LT)))
        {
            string table_name = table.ToString();

            WWW www = App.patch.GetClientDataWWW("locale/" + table_name + ".bytes");	// send request

            yield return www;

            string json_str = App.crypto.ClientDecrypt(www.bytes);

            Dictionary<string, object> dic = Json.Deserialize(json_str) as Dictionary<string, object>;

            db[table_name] = dic[table_name] as Dictionary<string, object>;
        }

        // Runs only after all tables are in place, just before the loaded flag is set.
        App.Def.init();

        is_loaded = true;
    }

    /// <summary>
    /// Builds a bit flag by setting bit n for each listed status value n: [0, 2] gives 1 | 4 = 5. A
    /// missing list is logged and gives NONE.
    /// </summary>
    Def.OPT_STATUS_FLAG Get_Opt_Status_from_Data(int id)
    {
        Def.OPT_STATUS_FLAG status = Def.OPT_STATUS_FLAG.NONE;

        List<object> opt_values = App.db.Get<List<object>>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_status, id);
        List<int> opt_statuses = opt_values == null ? null : opt_values.ConvertAll<int>(val => Convert.ToInt32(val));

        if (opt_statuses == null)
        {
            DebugEmptyLogger.Log(string.Format("{0}옵션의 속성이 null 입니다.", id));
            return status;
        }

        for (int i = 0; i < opt_statuses.Count; ++i)
        {
            int opt_status_value = opt_statuses[i];
            status = (Def.OPT_STATUS_FLAG)((short)status | (1 << opt_status_value));
        }
        return status;
    }

    /// <summary>
    /// On an unknown table the dialog is shown and the lookup repeats outside the try, so the
    /// KeyNotFoundException still reaches the caller.
    /// </summary>
    public Dictionary<string, object> GetTable(DATA_DB.DT table)
    {
        try
        {
            return db[table.ToString()];
        }
        catch (Exception e)
        {
            string ment = string.Format("GetTable(table) : Table name = {0}", table.ToString());
            App.mdm.Confirm(ment);
        }
        return db[table.ToString()];
    }

    public List<string> GetKeys(DATA_DB.DT table)
    {
        try
        {
            return GetTable(table).Keys.ToList();
        }
        catch(Exception e)
        {
            string ment = string.Format("GetKeys(table): Table name = {0}", table.ToString());
            App.mdm.Confirm(ment);
        }

        return GetTable(table).Keys.ToList();
    }

    /// <summary>
    /// Delegates to the string-key overload; failures follow the same dialog-then-repeat pattern.
    /// </summary>
    public List<object> GetRow(DATA_DB.DT table, int key)
    {
        try
        {
            return GetRow(table, key.ToString());
        }
        catch (Exception e)
        {
            string ment = string.Format("GetRow(table, int key) : Table name = {0}, Key = {1}", table.ToString(), key);
            App.mdm.Confirm(ment);
        }

        return GetRow(table, key.ToString());
    }

    public List<object> GetRow(DATA_DB.DT table, string key)
    {
        try
        {
            return (GetTable(table)[key] as IEnumerable<object>).ToList();
        }
        catch (Exception e)
        {
            string ment = string.Format("GetRow(table, string key) : Table name = {0}, Key = {1}", table.ToString(), key);
            App.mdm.Confirm(ment);
        }

        return (GetTable(table)[key] as IEnumerable<object>).ToList();
    }

    /// <summary>
    /// An unknown table name or key shows a dialog and returns an empty list; a table stored as
    /// null returns an empty list with no dialog.
    /// </summary>
    public List<object> GetRow(string name, string key)
    {
        try
        {
            Dictionary<string, object> table = db[name];
            if (table == null)
                return new List<object>();

            return (table[key] as IEnumerable<object>).ToList();
        }
        catch (Exception e)
        {
            string ment = string.Format("GetRow(string name, string key) : Table name = {0}, Key = {1}", name, key);
            App.mdm.Confirm(ment);
        }
        return new List<object>();
    }

    public T Get<T>(DATA_DB.DT table, Enum e, int idx)
    {
        return Get<T>(table, e, idx.ToString());
    }

    /// <summary>
    /// Missing rows in PACKAGE_IMAGE, CARD_OPTION and the one listed CARD_SKILL key return default
    /// silently. float and long go through Convert, so any boxed numeric type works; any other T
    /// must match the stored boxed type exactly, or the cast throws and the catch returns default
    /// after a dialog.
    /// </summary>
    public T Get<T>(DATA_DB.DT table, Enum e, string key)
    {
        T ret = default(T);
        try
        {
            object o;
            GetTable(table).TryGetValue(key, out o);

            if (table == DATA_DB.DT.PACKAGE_IMAGE
            || table == DATA_DB.DT.CARD_OPTION
            || (table == DATA_DB.DT.CARD_SKILL && key == "200000"))
            {
                if (o == null)
                {
                    return ret;
                }
            }

            o = (o as List<object>).Get<object>(e);
            if (o == null)
                return ret;
            if (typeof(T) == typeof(float))
                return (T)(object)Convert.ToSingle(o);
            if (typeof(T) == typeof(long))
                return (T)(object)Convert.ToInt64(o);
            return (T)o;
        }
        catch (Exception ex)
        {
            string ment = string.Format("Table name = {0}, Enum e = {1}, string Key = {2}", table.ToString(), e.ToString(), key);
            App.mdm.Confirm(ment);
        }
        return ret;
    }

    /// <summary>
    /// Same lookup as above but by table name, with no silently tolerated missing rows.
    /// </summary>
    public T Get<T>(string name, Enum e, string key)
    {
        T ret = default(T);
        try
        {
            Dictionary<string, object> table = db[name];

            object o;
            table.TryGetValue(key, out o);
            o = (o as List<object>).Get<object>(e);
            if (o == null)
                return ret;
            if (typeof(T) == typeof(float))
                return (T)(object)Convert.ToSingle(o);
            if (typeof(T) == typeof(long))
                return (T)(object)Convert.ToInt64(o);
            return (T)o;

        }
        catch (Exception ex)
        {
            string ment = string.Format("String name = {0}, Enum e = {1}, string Key = {2}", name, e.ToString(), key);
            App.mdm.Confirm(ment);
        }
        return ret;
    }

    public string GetLocale(Enum e, int seq) 
    {
        return GetLocale(e, seq.ToString());
    }

   
    /// <summary>
    /// The key is the part of the table name before the first '_', a hyphen, then seq:
    /// CHATTING_DESC_LOCALE with seq 5 looks up "CHATTING-5". A missing key or a null cell returns
    /// an empty string.
    /// </summary>
    public string GetLocale(Enum e, string seq)
    {
        try
        {
            string table_name = e.ToString();
            Dictionary<string, object> table = db[table_name];

            string tbl = table_name.Split('_')[0];

            string key = String.Format("{0}-{1}", tbl, seq);

            if (!table.ContainsKey (key))
                return string.Empty;

            List<object> row = table[key] as List<object>;
            object o = row[(int)App.conf.country_code - 1];
            if (o == null)
                return string.Empty;
            return o.ToString();

        }
        catch (Exception ex)
        {
            string ment = string.Format("GetLocale(Enum e, string seq) : Enum e = {0}, string seq = {1}", e.ToString(), seq);
            App.mdm.Confirm(ment);
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the enum's type name as the table and its integer value as seq, so each locale enum
    /// type must match a loaded table name; a null cell returns a single space instead of an empty
    /// string.
    /// </summary>
    public string GetLocale(Enum e)
    {
        try
        {
            string table_name = e.GetType().Name;
            Dictionary<string, object> table = db[table_name];

            string tbl = table_name.Split('_')[0];

            string key = String.Format("{0}-{1}", tbl, Convert.ToInt32(e));

            if (!table.ContainsKey(key))
                return string.Empty;

            List<object> row = table[key] as List<object>;
            object o = row[(int)App.conf.country_code - 1];
            if (o == null)
                return " ";

            string returnStr = o.ToString();

            return returnStr;
        }
        catch (Exception ex)
        {
            string ment = string.Format("GetLocale(Enum e) : Enum e = {0}", e.ToString());
            App.mdm.Confirm(ment);
        }

        return string.Empty;
    }
}
