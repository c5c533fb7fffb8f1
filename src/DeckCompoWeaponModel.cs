/*
 * Weapon modify response: a money value and the updated weapon, which starts as an empty instance.
 */
using System;

/// <summary>
/// 武器の改造リクエストのデータを定義
/// </summary>
public class DeckCompoWeaponModel : BaseModel
{
	public static string URL = "ajax/deck/compoweapon";
	public DeckCompoWeaponModel.Param result = new DeckCompoWeaponModel.Param();

	[Serializable]
	public class Param
	{
		public int                 money;
		public WeaponModel.Param   weapon = new WeaponModel.Param();
	}
}
