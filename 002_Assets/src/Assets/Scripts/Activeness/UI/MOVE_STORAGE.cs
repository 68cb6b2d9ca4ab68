// "fromto" of Qmovestorage: 0 moves cards into the storage, 1 takes them back
public enum MOVE_STORAGE { RECEIVE = 1 }
