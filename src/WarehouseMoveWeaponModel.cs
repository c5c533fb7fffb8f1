/*
 * Result of moving weapons between warehouses: one weapon list for the source warehouse and one
 * for the target, both starting null.
 */
using System;
using System.Collections.Generic;

public class WarehouseMoveWeaponModel : BaseModel
{
	[Serializable]
	public class WeaponList
	{
		public List<WeaponModel.Param> weaponList = new List<WeaponModel.Param>();
	}

	[Serializable]
	public class Param
	{
		public WeaponList fromWarehouse;

		public WeaponList toWarehouse;
	}

	public static string URL = "ajax/weapon-warehouse/move-weapon";

	public Param result = new Param();
}
