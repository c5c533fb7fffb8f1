/// <summary>
/// Middle monster 1000; its actions come from its action and AI data.
/// </summary>
public class Monster_1000 : MiddleMonster
{
}
