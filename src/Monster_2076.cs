/// <summary>
/// Boss 2076; its actions come from its action and AI data.
/// </summary>
public class Monster_2076 : BossMonster
{
}
