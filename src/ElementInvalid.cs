/// <summary>
/// Element flags of a defence: the elements whose damage it ignores (from passive skills), and the
/// element resistances a status has switched off (SetInvalid) until Reset.
/// </summary>
public class ElementInvalid
{
	public bool IsFireInvalid;
	public bool IsWaterInvalid;
	public bool IsThunderInvalid;

	private bool[] resistInvalids = new bool[System.Enum.GetNames(typeof(Refer.ElementType)).Length];

	public void SetInvalid(int element)
	{
		if (element > 0 && element < resistInvalids.Length)
		{
			resistInvalids[element] = true;
		}
	}

	public void Reset()
	{
		for (int i = 0; i < resistInvalids.Length; i++)
		{
			resistInvalids[i] = false;
		}
	}

	public bool IsResistInvalid(Refer.ElementType element)
	{
		int index = (int)element;
		return index > 0 && index < resistInvalids.Length && resistInvalids[index];
	}

	public bool IsDamageInvalid(Refer.ElementType element)
	{
		switch (element)
		{
		case Refer.ElementType.Fire: return IsFireInvalid;
		case Refer.ElementType.Water: return IsWaterInvalid;
		case Refer.ElementType.Thunder: return IsThunderInvalid;
		}
		return false;
	}
}
