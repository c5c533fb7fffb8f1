using UnityEngine;

/// <summary>
/// Pop-up telling that a hit struck a weak or a resistant point for the weapon's attribute. It
/// rises, fades and goes back to the pool.
/// </summary>
public class WeakResistFont : RisingFont
{
	public const float ShowTime = 0.8f;
	public const float RiseHeight = 24f;

	protected override float ShowSeconds { get { return ShowTime; } }

	protected override float RiseDistance { get { return RiseHeight; } }

	/// <summary>
	/// position is in the 2D UI world.
	/// </summary>
	public void Play(Vector3 position, DamageData.WeakResistType weakResist, Refer.WeaponAttribute weaponAttribute)
	{
		Play(position, weakResist.ToString().ToUpper() + " " + weaponAttribute.ToString().ToUpper());
	}
}
