/*
 * Result of moving accessories between warehouses: one accessory list for the source warehouse and
 * one for the target, both starting null.
 */
using System;
using System.Collections.Generic;

public class WarehouseMoveAccessoryModel : BaseModel
{
	[Serializable]
	public class AccessoryList
	{
		public List<AccessoryModel.Param> accessoryList = new List<AccessoryModel.Param>();
	}

	[Serializable]
	public class Param
	{
		public AccessoryList fromWarehouse;

		public AccessoryList toWarehouse;
	}

	public static string URL = "ajax/weapon-warehouse/move-accessory";

	public Param result = new Param();
}
