// The boss of the guild raid (Qcrewraidinfo "crb": id, level, max hp, hp, param).
public class CrewRaidBoss
{
	public int id;
	public int level;
	public long hp_total;
	public long hp;
	public uint param;

	public void SetRaidBossInfo(int id, int level, long hp_total, long hp, uint param)
	{
		this.id = id;
		this.level = level;
		this.hp_total = hp_total;
		this.hp = hp;
		this.param = param;
	}

	// a living boss is being raided; a beaten one (hp 0) waits for the next one
	public ScGuildRaid.RAID_STATE CheckState(long hp)
	{
		// Judges the hp passed in, not the stored field, so any value of 0 or below counts as
		// beaten and gives FIRST.
		return hp > 0 ? ScGuildRaid.RAID_STATE.ING : ScGuildRaid.RAID_STATE.FIRST;
	}
}
