namespace DUNGEON
{
	// the mission of the dungeon being explored: a row of the DUNGEON_MISSION_<colum> sheet; a value (the tutorial sets default(Mission).is_checked)
	public struct Mission
	{
		/// <summary>
		/// id picks the row within the sheet that colum names; default(Mission) has both flags
		/// false.
		/// </summary>
		public int id;
		public int colum;
		public bool is_clear;
		public bool is_checked;
	}
}
