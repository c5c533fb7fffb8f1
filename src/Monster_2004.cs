/// <summary>
/// Boss 2004; its actions come from its action and AI data.
/// </summary>
public class Monster_2004 : BossMonster
{
}
