/// <summary>
/// Small monster 0013; its actions come from its action and AI data.
/// </summary>
public class Monster_0013 : LowMonster
{
}
