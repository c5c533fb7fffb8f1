/// <summary>
/// A steady regeneration of HP or SP: every intervalTime seconds it gives baseValue plus baseRate
/// of the maximum, while it gives anything at all. ec is the effect shown meanwhile.
/// </summary>
public class RegenerationClass
{
	public int baseValue;
	public float baseRate;
	public float intervalTime = 1f;
	public float timer;
	public int effectId = -1;
	public EffectController ec;

	public bool isEnable
	{
		get { return baseValue > 0 || baseRate > 0f; }
	}

	public int GetCurrentValue(int max)
	{
		return baseValue + Util.Ftoi(max * baseRate);
	}
}
