/// <summary>
/// Small monster 0055; its actions come from its action and AI data.
/// </summary>
public class Monster_0055 : LowMonster
{
}
