/*
 * Loads encrypted JSON locale tables, one per value of an enum, into a dictionary keyed by locale
 * name. It then splits the patch tip keys into a tip id list and a story id list, and returns
 * localized strings for the current country. LoadTable must run before TipCount or GetLocale.
 * UnLoadTipTable empties the table, so the next LoadTable reads every file again.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class PatchTip
{
	// command_batch.sh 에 상수가 추가되어 있다.......
	const int START_STORY_INDEX = 1000;
	
	Dictionary<string, Dictionary<string, object>> patch_locale;
	public List<int> tip_ids;	// tip_and.bytes.
	public List<int> story_ids;	// story_and.bytes  -- from 1
		
	public void LoadTable<T>(string path)
	{
		if (patch_locale == null)
		{
			patch_locale = new Dictionary<string, Dictionary<string, object>>();
		}
		
		// Only the first call after creation or after UnLoadTipTable loads anything; later calls
		// return at once and keep the existing id lists.
		if (patch_locale.Count != 0)
		{
			return;
		}
		
		foreach (T locale in Enum.GetValues(typeof(T)))
		{
			string locale_str = locale.ToString();
			
			TextAsset ta = Resources.Load(path + locale_str) as TextAsset;
			string decrypted_str = App.crypto.ClientDecrypt(ta.bytes);
			
			var deserialized_obj = Json.Deserialize(decrypted_str) as Dictionary<string, object>;
			// Each decrypted file is a JSON object whose entry under its own locale name is the
			// table kept here.
			patch_locale[locale_str] = deserialized_obj[locale_str] as Dictionary<string, object>;
		}
		
		#region Patch
		tip_ids = new List<int>();
		story_ids = new List<int>();		
		
		// T must include PATCH_TIP_LOCALE. Keys look like "PATCH-12", and the number after the
		// first '-' picks the list: 12 goes to tip_ids, 1001 to story_ids, and 1000 itself stays a
		// tip.
		var keys = patch_locale["PATCH_TIP_LOCALE"].Keys;
		
		foreach (var key in keys)
		{
			int id = 0;
			
			bool is_parse = int.TryParse(key.Split('-')[1], out id);
			
			if (is_parse == true)
			{
				if (id > START_STORY_INDEX)
				{
					story_ids.Add(id);
				}
				else
				{
					tip_ids.Add(id);
				}
			}
		}                                           
		#endregion
	}
	
	public void UnLoadTipTable()
	{
		if (patch_locale != null)
		{
			patch_locale.Clear();
			patch_locale = null;
		}
	}
	
	public int TipCount()
	{
		return tip_ids.Count;
	}
	
	public string GetLocale(Enum e, string seq)
	{
		string enum_name = e.ToString();		
		var path = patch_locale[enum_name];		
		string category = enum_name.Split('_')[0];		
		// The category is the enum name up to its first '_', so PATCH_TIP_LOCALE with seq "3"
		// looks up "PATCH-3".
		string key = string.Format("{0}-{1}", category, seq);
		
		//Select multi column...
		if (!path.ContainsKey(key))
		{
			return string.Empty;
		}
		
		var l = path[key] as List<object>;
		// Each entry is a list of columns, one per country, so country code 1 reads column 0.
		var _str = l[(int)App.conf.country_code - 1];
		
		//프리팹 생성 시 에러 방지.. null 이면 그냥 빈문장.
		if (_str == null)
		{
			return string.Empty;
		}
		
		return _str.ToString();
	}
}
