/*
 * Describes the calls that put town buildings into storage, one at a time by building id or in
 * bulk by a list of ids plus a basement id. Both calls share one result: updated user status,
 * extra parameters, card rewards and stored-building entries reused from TownStorableListModel.
 */
using System.Collections.Generic;

/// <summary>
/// 街の建物を収納する
/// </summary>
public class TownStorageModel : BaseModel {
	public Param result = new Param();

	public class Param {

		/// ユーザーステータス
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();

		/// 属性抗争情報
		public UserStatusModel.AddParameter addParameter = new UserStatusModel.AddParameter();

		/// サービスルームガチャ報酬
		public List<CardModel.Param> cards = new List<CardModel.Param>();

		/// 収納アニメーション
		public List<TownStorableListModel.TownStorableInfo> userCityStorableArr = new List<TownStorableListModel.TownStorableInfo>();
	}

	public class RequestStorageBuilding {
		// 収納アニメーションのために追加した
		/// <summary>
		/// userCityBuildingのID
		/// </summary>
		public int ubId;

		/// <summary>
		/// The path sits on each request type, so single and bulk storage use different endpoints.
		/// </summary>
		public static string path = "ajax/city/keep";
	}

	/// 複数収納
	public class RequestMultipleStorageBuilding {
		/// <summary>
		///userCityBuildingのID
		/// </summary>
		public List<int> ubId;

		/// <summary>
		/// 空白なら地上 地下の場合は地下ID
		/// </summary>
		public int basementId;

		public static string path = "ajax/city/multiplekeep";
	}
}
