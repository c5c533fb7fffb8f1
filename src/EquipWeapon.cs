using UnityEngine;

/// <summary>
/// The weapon a character holds: its class, its models (a second one for two-handed classes), and
/// the attribute and element its attacks carry.
/// </summary>
public class EquipWeapon
{
	public Refer.WeaponType type;
	public GameObject model;
	public GameObject model2;
	public Refer.WeaponAttribute attribute;
	public Refer.ElementType element;
	public int elementAttack;

	/// <summary>The physical attribute of each weapon class.</summary>
	public static Refer.WeaponAttribute GetAttribute(Refer.WeaponType type)
	{
		switch (type)
		{
		case Refer.WeaponType.Sword:
		case Refer.WeaponType.DoubleSword:
		case Refer.WeaponType.RuneSaber:
			return Refer.WeaponAttribute.Slash;
		case Refer.WeaponType.Spear:
		case Refer.WeaponType.RiderLance:
		case Refer.WeaponType.Bow:
			return Refer.WeaponAttribute.Stab;
		case Refer.WeaponType.Axe:
		case Refer.WeaponType.Glove:
		case Refer.WeaponType.Berserker:
		case Refer.WeaponType.FIST:
			return Refer.WeaponAttribute.Beat;
		case Refer.WeaponType.Rod:
		case Refer.WeaponType.Orb:
			return Refer.WeaponAttribute.Magic;
		}
		return Refer.WeaponAttribute.None;
	}
}
