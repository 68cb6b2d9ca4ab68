/*
 * Tracks achievement progress in three lists grouped by the table's type column: daily, normal and
 * main. Each Achieve pairs per-slot progress counts with required counts and target values read
 * from ACHIEVEMENT_LIST. Achieves are built from saved counts or from scratch, filed by
 * AddAchieve, and advanced by CheckAchieve when an event of a clear type is reported. Every update
 * recomputes the clear flag through IsClearAchieve. Both Achieve constructors call App.acm, so the
 * global manager is reached while each Achieve is being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchieveManager
{
	public class Achieve
	{
		public int id;
		public Def.ACHIEVE_CLEAR_TYPE clear_type;
		public List<int> value_lst;
		public List<int> count_lst;
		public List<int> clear_count_lst;
		public bool clear;
		
		/// <summary>
		/// Builds from saved progress. The caller's list is stored as is, so for the level clear
		/// type, emptying it and adding the current user level also changes the caller's list.
		/// </summary>
		public Achieve(int id, List<int> count_lst)
		{
			this.id = id;
			this.count_lst = count_lst;
			
			clear_type = (Def.ACHIEVE_CLEAR_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.clear_type, id);
			
			if ( clear_type == Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV )
			{
				this.count_lst.Clear();
				this.count_lst.Add(App.my.user_info.Get_lvl());
			}
			
			// The table holds value and value_count as object lists, and each element is unboxed
			// to int. An element boxed as any other type throws InvalidCastException.
			value_lst = App.db.Get<List<object>>(DATA_DB.DT.ACHIEVEMENT_LIST,	DATA_DB.ACHIEVEMENT_LIST.value,		id).ConvertAll(o => (int)o);
			clear_count_lst	= App.db.Get<List<object>>(DATA_DB.DT.ACHIEVEMENT_LIST,	DATA_DB.ACHIEVEMENT_LIST.value_count, id).ConvertAll(o => (int)o);
			
			clear = App.acm.IsClearAchieve(this);
		}
		
		/// <summary>
		/// Builds without saved progress. With complete set, every slot starts at its requirement.
		/// Otherwise the level type gets one entry holding the user level, and other types get one
		/// zero per required slot.
		/// </summary>
		public Achieve(int id, bool complete = false)
		{
			this.id = id;
			
			clear_type = (Def.ACHIEVE_CLEAR_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.clear_type, id);
			
			value_lst = App.db.Get<List<object>>(DATA_DB.DT.ACHIEVEMENT_LIST,	DATA_DB.ACHIEVEMENT_LIST.value,		id).ConvertAll(o => (int)o);
			clear_count_lst	= App.db.Get<List<object>>(DATA_DB.DT.ACHIEVEMENT_LIST,	DATA_DB.ACHIEVEMENT_LIST.value_count, id).ConvertAll(o => (int)o);
			
			if ( complete )
			{
				// From here count_lst and clear_count_lst refer to one list object.
				this.count_lst = clear_count_lst;
			}
			else
			{
				count_lst = new List<int>();
				if ( clear_type == Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV )
				{
	                count_lst.Add(App.my.user_info.Get_lvl());
				}
	            else
	            {
		            for ( int i = 0; i < clear_count_lst.Count; i++)
		            {
		            	count_lst.Add(0);
		            }
	            }
	        }
            clear = App.acm.IsClearAchieve(this);
		}
	}
	
	
	public List<Achieve> m_achieve_lst = new List<Achieve>();
	public List<Achieve> n_achieve_lst = new List<Achieve>();
	public List<Achieve> d_achieve_lst = new List<Achieve>();
	public List<int> complete_achieve_lst;
	
	public AchieveManager()
	{	
	}
	
	/// <summary>
	/// Joins normal, daily and main, moves cleared entries to the end, then reverses. Example:
	/// normal [1 open, 2 cleared] and daily [3 open] give [1,3,2], which reverses to [2,3,1], so
	/// cleared entries lead.
	/// </summary>
	public List<Achieve> SortAchieve()
	{
		DebugEmptyLogger.Log("SortAchieve");
		
		List<Achieve> list = new List<Achieve>();
		
		list.AddRange(n_achieve_lst);
		list.AddRange(d_achieve_lst);
		list.AddRange(m_achieve_lst);
		
		List<Achieve> clear_list = new List<Achieve>();
		
		for ( int i = 0; i < list.Count; i++)
		{
			if ( list[i].clear )
			{
				Achieve obj = list[i];
				clear_list.Add(obj);
			}
		}
		
		// Removal happens after the scan so the list is not changed while it is being indexed.
		foreach ( Achieve a in clear_list)
		{
			list.Remove(a);
		}
		
		list.AddRange(clear_list);
		list.Reverse();
		return list;
	}
	
	/// <summary>
	/// Gathers achieves of the given type from all three lists and advances slots by count. Slots
	/// are indexed up to clear_count_lst.Count, so count_lst and value_lst must be at least that
	/// long. With max_value, a slot at 3/4 given count 2 becomes min(5,4)=4; without it, the slot
	/// reaches 5.
	/// </summary>
	public void CheckAchieve(Def.ACHIEVE_CLEAR_TYPE type, int clear_value = -1, int count = 1, bool max_value = false)
	{
		DebugEmptyLogger.Log("CheckAchieve!! type: "+type+", clear_value : "+clear_value+", count : "+count);
		
		List<Achieve> lst = n_achieve_lst.FindAll(a => a.clear_type == type);
		
		lst.AddRange(d_achieve_lst.FindAll(a => a.clear_type == type));
		lst.AddRange(m_achieve_lst.FindAll(a => a.clear_type == type));
		
		foreach ( Achieve a in lst )
		{
			for ( int i = 0; i < a.clear_count_lst.Count; i++ )
			{
				// For WIN, CARD_GET and DUGEON_ENTER, only slots whose target value equals
				// clear_value advance. The default of -1 matches only slots whose value is -1.
				if ( IsNeedValueType(type) ) 
				{
					if ( a.value_lst[i] == clear_value )
					{
						if ( !max_value ) a.count_lst[i] += count;
						else a.count_lst[i] = Math.Min(a.count_lst[i]+count, a.clear_count_lst[i]);
						
						a.clear = IsClearAchieve(a);
						DebugEmptyLogger.Log("check!!");
					}
				}
				else
				{
					if ( !max_value ) a.count_lst[i] += count;
					else a.count_lst[i] = Math.Min(a.count_lst[i]+count, a.clear_count_lst[i]);
					
					a.clear = IsClearAchieve(a);
					DebugEmptyLogger.Log("check!!");
				}
			}
		}
	}
	
	/// <summary>
	/// START_CLEAR counts as cleared at once. Otherwise every slot needs count at least its
	/// requirement, and an empty requirement list yields true.
	/// </summary>
	bool IsClearAchieve(Achieve a)
	{
		if ( a.clear_type == Def.ACHIEVE_CLEAR_TYPE.START_CLEAR )
		{
			return true;
		}
		
		for ( int i = 0; i < a.clear_count_lst.Count; i++ )
		{
			if ( a.count_lst[i] < a.clear_count_lst[i] ) return false;
		}
		
		return true;
	}
	
	bool IsNeedValueType( Def.ACHIEVE_CLEAR_TYPE type )
	{
		return type == Def.ACHIEVE_CLEAR_TYPE.WIN
			|| type == Def.ACHIEVE_CLEAR_TYPE.CARD_GET
			|| type == Def.ACHIEVE_CLEAR_TYPE.DUGEON_ENTER;
	}
	
	/// <summary>
	/// Files the achieve by its table type and re-sorts that list ascending by id after each
	/// insert. A type other than these three is not stored.
	/// </summary>
	public void AddAchieve(Achieve a)
	{
		Def.ACHIEVE_TYPE lst = (Def.ACHIEVE_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.type, a.id);
		switch (lst)
		{
		case Def.ACHIEVE_TYPE.DAILY:
			d_achieve_lst.Add(a);
			d_achieve_lst.Sort((x, y) => x.id - y.id);
			break;
		case Def.ACHIEVE_TYPE.NORMAL:
			n_achieve_lst.Add(a);
			n_achieve_lst.Sort((x, y) => x.id - y.id);
			break;
		case Def.ACHIEVE_TYPE.MAIN:
			m_achieve_lst.Add(a);
			m_achieve_lst.Sort((x, y) => x.id - y.id);
			break;
		}
		
	}
	
	/// <summary>
	/// complete_achieve_lst has no initializer, so it must be assigned before this is called.
	/// Duplicates are kept, and the list stays sorted ascending.
	/// </summary>
	public void CompleteAchieveAdd(int i)
	{
		complete_achieve_lst.Add(i);
		complete_achieve_lst.Sort((x, y) => x - y);
	}
	
}
