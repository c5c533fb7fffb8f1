/*
 * Deck list response: result.Param bundles decks with the cards, weapons, accessories, fragments
 * and items they use, plus advanced job item info. Every field starts as an empty instance rather
 * than null, so readers can iterate without null checks.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// デッキ編成一覧取得リクエストのデータを定義
/// </summary>
public class DeckAllListModel : BaseModel
{
	public static string URL = "ajax/deck/alllist";
	public DeckAllListModel.Param result = new DeckAllListModel.Param();
	
	[Serializable]
	public class Param
	{
		public List<DeckModel.Param>   decks = new List<DeckModel.Param>();
		public List<CardModel.Param>   cards = new List<CardModel.Param>();
		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();
		public List<AccessoryModel.Param> accessories = new List<AccessoryModel.Param>();
		public List<ExBoardModel.Param> fragments = new List<ExBoardModel.Param>();
		public List<ItemModel.Param> items = new List<ItemModel.Param>();
		public AdvancedJobItemModel.Param advancedJobItemInfo = new AdvancedJobItemModel.Param();
	}
}
