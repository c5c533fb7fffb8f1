/// <summary>A regeneration a passive skill adds on top of the usual one, of HP or of SP.</summary>
public class HpSpRegenEx
{
	public bool isHp;
	public RegenerationClass regen = new RegenerationClass();

	public HpSpRegenEx(bool isHp, RegenerationClass regen)
	{
		this.isHp = isHp;
		this.regen = regen;
	}
}
