/// <summary>
/// Boss 2005; its actions come from its action and AI data.
/// </summary>
public class Monster_2005 : BossMonster
{
}
