/*
 * Models the weapon customization list: weapons, accessories, costs, and sets of costs tied to
 * locked slots. GetLockPattern turns a set's 1-based lock numbers into a bit mask.
 */
using System;
using System.Collections.Generic;

public class WeaponCustomListModel : BaseModel
{
	/// <summary>
	/// Numbering starts at 1, so Card is 1 and ExBoard is 11.
	/// </summary>
	public enum TypeIndex
	{
		Card = 1,
		Gold,
		Eather,
		Mate,
		Crystal,
		Weapon,
		Building,
		Item,
		Soul,
		Accessory,
		ExBoard
	}

	[Serializable]
	public class Param
	{
		public LockedCutomCost[] lockedCosts;

		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();

		public List<AccessoryModel.Param> accessories = new List<AccessoryModel.Param>();

		public List<CustomCost> costs = new List<CustomCost>();

		public int maxLockable = 1;
	}

	[Serializable]
	public class CustomCost
	{
		public int type;

		public int num;

		public int id;

		public string name = string.Empty;
	}

	public class LockedCutomCost
	{
		public List<CustomCost> costs;

		public int[] lockNo = new int[0];

		public byte GetLockPattern()
		{
			// Slot number n sets bit n - 1; for example, lockNo {1, 3} gives 1 | 4 = 5.
			byte b = 0;
			for (int i = 0; i < lockNo.Length; i++)
			{
				b |= (byte)(1 << lockNo[i] - 1);
			}
			return b;
		}
	}

	public static string URL = "ajax/deck/combineweaponlist";

	public Param result = new Param();
}
