using System;
using System.Collections.Generic;

/// <summary>A deck (party): the units in it, the first being the leader.</summary>
public class DeckModel : BaseModel
{
	public static string URL = "ajax/deck/list";

	public List<Param> result = new List<Param>();

	/// <summary>Units a player takes into a quest.</summary>
	public const int HAND_UNIT_MAX = 4;

	[Serializable]
	public class Param
	{
		public int deckNo;
		public string name = string.Empty;
		public List<UnitModel.Param> units = new List<UnitModel.Param>();

		/// <summary>The units that go into battle (the first HAND_UNIT_MAX with a card).</summary>
		public List<UnitModel.Param> HandUnits
		{
			get
			{
				var handUnits = new List<UnitModel.Param>();
				foreach (UnitModel.Param unit in units)
				{
					if (unit.Card != null && handUnits.Count < HAND_UNIT_MAX)
					{
						handUnits.Add(unit);
					}
				}
				return handUnits;
			}
		}

		public UnitModel.Param HandLeaderUnit
		{
			get
			{
				List<UnitModel.Param> hand = HandUnits;
				return hand.Count > 0 ? hand[0] : null;
			}
		}
	}
}
