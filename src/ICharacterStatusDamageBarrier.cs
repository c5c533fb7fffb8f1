/// <summary>A damage barrier status, which a knockback may break.</summary>
public interface ICharacterStatusDamageBarrier
{
	void OnKnockBack();
}
