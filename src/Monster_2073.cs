/// <summary>
/// Boss 2073; its actions come from its action and AI data.
/// </summary>
public class Monster_2073 : BossMonster
{
}
