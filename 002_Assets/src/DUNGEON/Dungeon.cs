/*
 * Holds the state of one dungeon run as plain public fields: progress, rewards, event bonus ids
 * and dungeon type. MissionReward pairs an untyped reward object with a tag that says whether it
 * is a card or a coin.
 */
using System.Collections.Generic;

namespace DUNGEON{
public class Dungeon
	{
		public int dungeon_id = 0;
		public bool is_clear = false;				//던전 클리어 여부
		public bool is_levelup;
		public bool is_ent_raid = false;
		public Mission mission;
		public MissionReward mission_reward;
		public int cur_p = 0;
		public int max_p = 0;
		public int	cur_meter;
		public bool is_stepable = false;
		public bool is_jump = false;
		public int watch_point = 0;
		public StepReward step_reward;
		public List<object> boost_item = new List<object>();
		public ItmDungeon ent_info = null;			

		public int bonus_evt_type;
		public int bonus_evt_id;

		public List<object> clear_reward;			
		public List<object> raid_reward_cards;		
		public Dictionary<string,object> clear_point;		
		public int world_map_id;
		public AutoProgress auto_progress;

		public bool occupied_dungeon;
		/// <summary>
		/// EventManager.IsEventDun compares this value with DUN_TYPE.EVENT to choose between
		/// event-dungeon and normal-dungeon display flags.
		/// </summary>
		public DUN_TYPE dun_type;

		/// <summary>
		/// These three objects are created with each Dungeon, so they start non-null, unlike the
		/// reward lists, which stay null until assigned.
		/// </summary>
		public Explorer explorer = new Explorer();
		public BattleLogic battle_logic = new BattleLogic();
		public PvpUserInfo pvp_user_info = new PvpUserInfo();

	}
	/// <summary>
	/// 던전 미션 보상
	/// </summary>
	public class MissionReward{
		
		public enum MISSION_REWARD_TYPE
		{
			CARD = 0,
			COIN
		}

		/// <summary>
		/// Tells readers what kind of value reward holds, so they can check it before casting.
		/// </summary>
		public MISSION_REWARD_TYPE mrt;
		public object reward;

		public MissionReward(MISSION_REWARD_TYPE mrt, object reward){
			this.mrt = mrt;
			this.reward = reward;
		}
	}
}
