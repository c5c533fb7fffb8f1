/// <summary>A raise of a player's buffs for each buff it has, from passive skills.</summary>
public class OnParameterUpBuffNumBoost
{
	public int BoostNum { get; private set; }
	public float BoostRate { get; private set; }

	public void AddParamter(PassiveSkill.ParameterUpBuffNumBoostParam param)
	{
		if (param == null)
		{
			return;
		}
		BoostNum += param.boostNum;
		BoostRate += param.boostRate;
	}

	/// <summary>The raise for the given number of buffs (counting at most BoostNum of them).</summary>
	public float GetRate(int buffNum)
	{
		return BoostRate * UnityEngine.Mathf.Min(buffNum, BoostNum);
	}
}
