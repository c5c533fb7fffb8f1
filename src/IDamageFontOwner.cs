/// <summary>Owner of damage fonts, told when one of them is released.</summary>
public interface IDamageFontOwner
{
	void NotifyRelease();
}
