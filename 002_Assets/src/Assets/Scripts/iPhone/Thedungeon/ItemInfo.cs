/*
 * Holds the count of each item in an array indexed by (int)Def.ITEM_ID and sized by
 * Def.ITEM_ID.MAX. Init fills nine named slots, Set and Add change one slot, and
 * Check_item_storage tests whether an addition would stay within the 99 cap.
 */
using UnityEngine;

public class ItemInfo
{
	private int[] _item_storage = new int[(int)Def.ITEM_ID.MAX];

	
	public int Get_item_count(Def.ITEM_ID type) { return _item_storage[(int)type]; }	


	public void Set_item_count(Def.ITEM_ID type, int cnt) {_item_storage[(int)type] = cnt;}	
	public void Add_item_count(Def.ITEM_ID type, int cnt) {_item_storage[(int)type] += cnt;}	
	
	// 아이템 수량 제한//
	public bool Check_item_storage(int type, int add_value) {
		add_value += _item_storage[type];
		if(type > 0 && type <= 6) {
			if(add_value <= 99) return true;
		} else if(type > 0 && type <= 8) {
			if(add_value <= 99) return true;
		}
		return false;
	}

	/// <summary>
	/// Slots not named here keep their previous values.
	/// </summary>
	public void Init(int health_potion,int p_health_potion,int revive_potion,int energy_potion,int watch_point_potion,int gacha_ticket,int recontract_ticket,int fortune_potion, int parts){
			_item_storage[(int)Def.ITEM_ID.HEALTH_POTION] = health_potion;
			_item_storage[(int)Def.ITEM_ID.P_HEALTH_POTION] = p_health_potion;
			_item_storage[(int)Def.ITEM_ID.REVIVE_POTION] = revive_potion;
			_item_storage[(int)Def.ITEM_ID.ENERGY_POTION] = energy_potion;
			_item_storage[(int)Def.ITEM_ID.WATCH_POINT_POTION] = watch_point_potion;
			_item_storage[(int)Def.ITEM_ID.FORTUNE_POTION] = fortune_potion;
			_item_storage[(int)Def.ITEM_ID.GACHA_TICKET] = gacha_ticket;
			_item_storage[(int)Def.ITEM_ID.RECONTRACT_TICKET] = recontract_ticket;
			_item_storage[(int)Def.ITEM_ID.PARTS] = parts;

		}
	
	}
