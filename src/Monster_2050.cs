/// <summary>
/// Boss 2050; its actions come from its action and AI data.
/// </summary>
public class Monster_2050 : BossMonster
{
}
