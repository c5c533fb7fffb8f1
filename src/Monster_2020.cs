/// <summary>
/// Boss 2020; its actions come from its action and AI data.
/// </summary>
public class Monster_2020 : BossMonster
{
}
