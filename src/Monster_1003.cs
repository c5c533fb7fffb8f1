/// <summary>
/// Middle monster 1003; its actions come from its action and AI data.
/// </summary>
public class Monster_1003 : MiddleMonster
{
}
