/// <summary>
/// Small monster 0050; its actions come from its action and AI data.
/// </summary>
public class Monster_0050 : LowMonster
{
}
