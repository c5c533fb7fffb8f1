/*
 * Single-weapon modify data response: Param holds one NextLevelParam with wId, level, cMoney and
 * the atk, def, hit and agi values, sharing that type with the list response.
 */
using System;

/// <summary>
/// 武器の改造情報取得リクエストのデータを定義
/// </summary>
public class DeckGetCompoWeaponDataModel : BaseModel
{
	public static string URL = "ajax/deck/getcompoweapondata";
	public DeckGetCompoWeaponDataModel.Param result = new DeckGetCompoWeaponDataModel.Param();

	public class Param
	{
		public NextLevelParam compoWeapon;
	}
	
	[Serializable]
	public class NextLevelParam
	{
		public int wId;
		public int level;
		public int cMoney;
		public int atk;
		public int def;
		public int hit;
		public int agi;
	}
}
