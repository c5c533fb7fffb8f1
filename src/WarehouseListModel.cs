/*
 * Warehouse contents response: the weapon and accessory lists, both created empty rather than
 * null.
 */
using System;
using System.Collections.Generic;

public class WarehouseListModel : BaseModel
{
	[Serializable]
	public class Param
	{
		public List<WeaponModel.Param> weaponList = new List<WeaponModel.Param>();

		public List<AccessoryModel.Param> accessoryList = new List<AccessoryModel.Param>();
	}

	public static string URL = "ajax/weapon-warehouse/list";

	public Param result = new Param();
}
