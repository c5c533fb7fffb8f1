using System;
using System.Collections.Generic;

/// <summary>An item the player holds, by item id and count.</summary>
public class ItemModel : BaseModel
{
	public static string URL = "ajax/item/list";

	public List<Param> result = new List<Param>();

	public static string GetImagePath(int iId)
	{
		return "Textures/ItemIcon/item_" + iId + ".png";
	}

	/// <summary>Prefab shown when the item is drawn from a gacha.</summary>
	public static string GetModelPath(int iId)
	{
		return "Item/item_" + iId;
	}

	[Serializable]
	public class Param
	{
		public int iId;
		public int num;
		public string name = string.Empty;
		public string desc = string.Empty;
		public int rarity;

		public void clone(Param other)
		{
			iId = other.iId;
			num = other.num;
			name = other.name;
			desc = other.desc;
			rarity = other.rarity;
		}
	}
}

/// <summary>Sums over lists of items.</summary>
public static class ItemModelExtension
{
	/// <summary>Total count of the items.</summary>
	public static int GetTotalCount(this IEnumerable<ItemModel.Param> items)
	{
		int total = 0;
		foreach (ItemModel.Param item in items)
		{
			total += item.num;
		}
		return total;
	}
}
