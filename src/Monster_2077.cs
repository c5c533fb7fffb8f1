/// <summary>
/// Boss 2077; its actions come from its action and AI data.
/// </summary>
public class Monster_2077 : BossMonster
{
}
