using System;
using System.Collections.Generic;

/// <summary>
/// A battle core (ex board fragment) the player owns: a board piece of some size that adds status
/// to the unit it is set on.
/// </summary>
public class ExBoardModel : BaseModel
{
	public static string URL = "ajax/exboard/list";

	public List<Param> result = new List<Param>();

	[Serializable]
	public class Param
	{
		public string ufId = "0";
		public int fId;
		public string name = string.Empty;
		public int rarity;
		public int cost;
		public int size = 1;
		public float hp;
		public float sp;
		public float atk;
		public float def;
		public float hit;
		public float agi;
		/// <summary>Skill the piece opens on the soul board (0 for none).</summary>
		public int fs1;
		public string fs1Name = string.Empty;
		/// <summary>ucId of the card it is set on, "0" when free.</summary>
		public string eqUcId = "0";

		public bool HasSkill
		{
			get { return fs1 != 0; }
		}

		public int UfId
		{
			get { int id; return int.TryParse(ufId, out id) ? id : 0; }
		}

		public int EqUcId
		{
			get { int id; return int.TryParse(eqUcId, out id) ? id : 0; }
		}

		public bool isEquip
		{
			get { return EqUcId != 0; }
		}

		/// <summary>Number of slots the piece covers.</summary>
		public int Size
		{
			get { return size; }
		}
	}
}
