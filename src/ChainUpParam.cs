/// <summary>A damage raise that grows with the chain of hits (every chainCount hits, up to a max).</summary>
public class ChainUpParam
{
	private int chainCount;
	private float damageUpRate;
	private float maxRate;
	private Player owner;

	public void SetParam(PassiveSkill.ChainUp param, Player player)
	{
		if (param == null)
		{
			return;
		}
		owner = player;
		chainCount = param.chainCount;
		damageUpRate += param.damageUpRate;
		maxRate += param.maxRate;
	}

	public float GetDamageUpRate(int chain)
	{
		if (chainCount <= 0)
		{
			return 0f;
		}
		return UnityEngine.Mathf.Min(maxRate, damageUpRate * (chain / chainCount));
	}
}
