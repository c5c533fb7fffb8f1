/// <summary>
/// Boss 2000; its jumps and shots are driven by its action data through the Monster members.
/// </summary>
public class Monster_2000 : BossMonster
{
}
