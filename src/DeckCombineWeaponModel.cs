/*
 * Weapon combine response: result.Param holds a money value, an exp-up flag, weapons and warehouse
 * entries. Each ParamWarehouseWeapons pairs a warehouse id with its own weapon list. All lists
 * start empty, not null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 武器の肥料インベントリ取得リクエストのデータを定義
/// </summary>
public class DeckCombineWeaponModel : BaseModel
{
	public static readonly string URL = "ajax/deck/combineweapon";
	public DeckCombineWeaponModel.Param result = new DeckCombineWeaponModel.Param();
	
	[Serializable]
	public class Param
	{
		public int                    money;
		public bool                   isExpUp;
		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();
		public List<DeckCombineWeaponModel.ParamWarehouseWeapons> warehouseList = new List<DeckCombineWeaponModel.ParamWarehouseWeapons>();
	}
	
	[Serializable]
	public class ParamWarehouseWeapons
	{
		public int                    id;
		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();
	}
}
