// result of an arena battle (ArenaInfo keeps one; nothing reads it yet)
public class BattleResult
{
}
