// "battle_mode" of a battle screen context besides Def.BATTLE_MODE
public enum BattleMode { EVENT_BOSS = 10 }
