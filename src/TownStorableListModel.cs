/*
 * Defines the request and response shapes for the storable-buildings list. The request carries a
 * basement id. The result holds basement and gallery flags, a page size, a bulk-store limit and
 * the stored-building entries.
 */
using System.Collections.Generic;

/// <summary>
/// 倉庫一覧
/// </summary>
public class TownStorableListModel : BaseModel {

	public static string path = "ajax/city/storablelist";

	public Param result = new Param();

	public class Param {

		/// 地下があるか
		public bool hasBasement;

		/// コレクションハウスがあるか
		public bool hasGallery;

		/// 一覧表示数
		public int listNumPerPage = 10;

		/// 畳みすぎる数
		public int multipleKeepLimit = 10;

		/// 保存建物リスト
		public List<TownStorableInfo> userCityStorableArr = new List<TownStorableInfo>();
	}

	public class TownStorableInfo {
		public int ubId;
		public int bId;
		public int bLevel;
		public BuildingModel.Param buildingModelParam;
	}

	public class RequestTownStorableList {

		/// 空白なら地上 地下の場合は地下ID
		public int basementId;
	}
}
