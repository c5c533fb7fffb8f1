using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A present in the present box (or a bonus given as one): what it is, how many, and its message.</summary>
public class PresentModel : BaseModel
{
	public static string URL = "ajax/present/info";

	public Param result = new Param();

	/// <summary>Every kind of present, for the filter dialog.</summary>
	public static Param.TypeIndex[] GetAllFilters()
	{
		return (Param.TypeIndex[])Enum.GetValues(typeof(Param.TypeIndex));
	}

	/// <summary>Kinds as the server takes them: their numbers joined by commas.</summary>
	public static string FilterTypesToString(Param.TypeIndex[] types)
	{
		return string.Join(",", types.Select(t => ((int)t).ToString()).ToArray());
	}

	/// <summary>The reverse of FilterTypesToString; unknown or empty parts are skipped.</summary>
	public static Param.TypeIndex[] StringToFilterTypes(string text)
	{
		var filterTypes = new List<Param.TypeIndex>();
		if (string.IsNullOrEmpty(text))
		{
			return filterTypes.ToArray();
		}
		foreach (string part in text.Split(','))
		{
			int n;
			if (int.TryParse(part, out n) && Enum.IsDefined(typeof(Param.TypeIndex), n))
			{
				filterTypes.Add((Param.TypeIndex)n);
			}
		}
		return filterTypes.ToArray();
	}

	[Serializable]
	public class Param
	{
		/// <summary>Kind of a present; also the filter values of the present box.</summary>
		public enum TypeIndex
		{
			Card = 0,
			Weapon = 1,
			Accessory = 2,
			Item = 3,
			Money = 4,
			Soul = 5,
			Crystal = 6,
			Ticket = 7,
			ExBoard = 8,
			Stamp = 9,
			Emblem = 10,
			Building = 11,
			Aether = 12,
			AdvancedJobItem = 13,
			Other = 14,
			Costume = 15,
			Jewel = 16,
		}

		public enum SortOrder
		{
			Asc = 0,
			Desc = 1,
		}

		public string id = string.Empty;
		public int type;
		public string val = string.Empty;
		public string name = string.Empty;
		public int num = 1;
		public string message = string.Empty;
		public string limitDate = string.Empty;

		public TypeIndex PresentType
		{
			get { return (TypeIndex)type; }
		}
	}
}
