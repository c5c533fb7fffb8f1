/// <summary>
/// Small monster 0001; its actions come from its action and AI data.
/// </summary>
public class Monster_0001 : LowMonster
{
}
