// story ids of the tutorials that open with the user level
public enum STORY_TUTORIAL { MERGE = Def.MERGE_TUTORIAL, ARENA = Def.ARENA_TUTORIAL, SKILL_SWAP = Def.SKILLSWAP_TUTORIAL }
