using System;
using System.Collections.Generic;

/// <summary>The weapons units hold when they carry none of the player's, and the weapon looks the player may use.</summary>
public class DefaultWeaponModel : BaseModel
{
	public static string URL = "ajax/weapon/default";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();
		public List<int> appearanceListKr = new List<int>();
		public List<int> cannotEditApperanceListKr = new List<int>();
	}
}
