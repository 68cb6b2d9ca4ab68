// kind of attack step in BattleLogic
public enum STEP_TYPE { NORMAL, GUARDIAN_ASSIST }
