/// <summary>
/// A quest's party restriction: mainType says what is restricted and checkVal the allowed value
/// (a weapon type, an element, a highest rarity). text is the condition as shown to the player.
/// </summary>
public class QuestRestrict
{
	public enum RestrictMainType
	{
		NONE = 0,
		WEAPON_TYPE,			// checkVal の武器種のみ
		ELEMENT,				// checkVal の属性のみ
		RARITY_UPPER,			// レア度 checkVal 以下のみ
		WEAPON_UNIQUE_ONLY,		// 同じ武器種は1体まで
	}

	public int id;
	public int mainType;
	public int subType;
	public int checkVal;
	public string text = string.Empty;

	public RestrictMainType MainType { get { return (RestrictMainType)mainType; } }

	/// <summary>
	/// Whether unit breaks the restriction when it is in a party with the other units of deck.
	/// </summary>
	public bool IsUnitRestricted(UnitModel.Param unit, DeckModel.Param deck)
	{
		return IsUnitRestricted(unit, deck.HandUnits.ToArray(), false);
	}

	/// <summary>
	/// handUnits are the party unit is in (it may be among them). With ignoreParty only the unit's
	/// own card is checked, so rules about the party as a whole never restrict it.
	/// </summary>
	public bool IsUnitRestricted(UnitModel.Param unit, UnitModel.Param[] handUnits, bool ignoreParty)
	{
		if (unit == null || unit.Card == null)
		{
			return false;
		}

		switch (MainType)
		{
		case RestrictMainType.WEAPON_TYPE:
			return (int)unit.Card.WeaponType != checkVal;
		case RestrictMainType.ELEMENT:
			return unit.Card.elementType != checkVal;
		case RestrictMainType.RARITY_UPPER:
			return unit.Card.rarity > checkVal;
		case RestrictMainType.WEAPON_UNIQUE_ONLY:
			if (ignoreParty)
			{
				return false;
			}
			foreach (UnitModel.Param other in handUnits)
			{
				if (other != null && other != unit && other.Card != null && other.Card.WeaponType == unit.Card.WeaponType)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	public bool IsDeckRestricted(DeckModel.Param deck)
	{
		foreach (UnitModel.Param unit in deck.HandUnits)
		{
			if (IsUnitRestricted(unit, deck))
			{
				return true;
			}
		}
		return false;
	}
}
