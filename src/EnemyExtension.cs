/// <summary>
/// Combines an enemy's generated parameters with its parameter step. Step values are rates in
/// thousandths, so a step of 1500 makes the value one and a half times its base.
/// </summary>
public static class EnemyExtension
{
	public class EnemyParam
	{
		public int hp;
		public int level;
	}

	public static EnemyParam GetParam(InGameManager.Enemy enemy)
	{
		EnemyParam ret = new EnemyParam();
		int hpRate = 1000;
		int levelRate = 1000;
		if (enemy.step != null)
		{
			hpRate = (int)enemy.step.hp;
			levelRate = (int)enemy.step.level;
		}
		ret.hp = (int)((long)(int)enemy.param.hp * hpRate / 1000);
		ret.level = (int)((long)(int)enemy.param.level * levelRate / 1000);
		// A living enemy always has at least 1 HP and level 1.
		if (ret.hp < 1) ret.hp = 1;
		if (ret.level < 1) ret.level = 1;
		return ret;
	}
}
