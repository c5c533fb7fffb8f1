/// <summary>
/// Small monster 0033; its actions come from its action and AI data.
/// </summary>
public class Monster_0033 : LowMonster
{
}
