// The world boss of the boss raid (Qglobalraidinfo "grb": id, level, hp, max hp, kill time).
public class RaidBoss
{
	public int id;
	public int level;
	public long hp;
	public long hp_total;
	public uint kill_time;

	public void SetRaidBossInfo(int id, int level, long hp, long hp_total, uint kill_time)
	{
		this.id = id;
		this.level = level;
		this.hp = hp;
		this.hp_total = hp_total;
		this.kill_time = kill_time;
	}

	// a living boss is being raided; a beaten one (hp 0) waits for the next one
	public ScBRaidMain.RAID_STATE CheckState(long hp)
	{
		return hp > 0 ? ScBRaidMain.RAID_STATE.ING : ScBRaidMain.RAID_STATE.FIRST;
	}
}
