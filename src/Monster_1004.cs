/// <summary>
/// Middle monster 1004; its actions come from its action and AI data.
/// </summary>
public class Monster_1004 : MiddleMonster
{
}
