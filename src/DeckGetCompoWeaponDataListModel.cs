/*
 * Response that lists next-level weapon data as DeckGetCompoWeaponDataModel.NextLevelParam
 * entries; the list stays null until assigned.
 */
using System.Collections.Generic;

/// <summary>
/// 武器の改造情報取得リクエストのデータを定義
/// </summary>
public class DeckGetCompoWeaponDataListModel : BaseModel
{
	public static string URL = "ajax/deck/getcompoweapondatalist";
	public DeckGetCompoWeaponDataListModel.Param result = new DeckGetCompoWeaponDataListModel.Param();

	public class Param
	{
		public List<DeckGetCompoWeaponDataModel.NextLevelParam> compoWeapons;
	}
}
