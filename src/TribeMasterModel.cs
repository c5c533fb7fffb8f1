/*
 * Holds the master list of tribes, each with an id, a name and a short name.
 */
using System.Collections.Generic;

/// CPC-USにない
/// マスターの部族情報一覧API
public class TribeMasterModel : BaseModel {

	public class Param {

		public static string path = string.Empty;

		/// 部族情報リスト
		public List<TribeParam> tribeArr = new List<TribeParam>();
	}

	public class TribeParam {
		/// 部族ID
		public int id;

		/// 部族名
		public string name;

		/// 略名
		public string shortName;
	}
}
