/// <summary>
/// Boss 2035; its actions come from its action and AI data.
/// </summary>
public class Monster_2035 : BossMonster
{
}
