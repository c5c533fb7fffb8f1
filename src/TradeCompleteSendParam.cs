// パラメータ
using System.Collections.Generic;

/// <summary>
/// Body for the trade execution request; nowItems lets the server check item state.
/// </summary>
public class TradeCompleteSendParam {

	/// tradeListで現在設定しているスロットに対応するid
	public int id;

	/// thema.csvの持つ街ID（建物レベル環境の上）
	public int bId;

	/// groupId
	public int groupId;

	/// areadId
	public int areaId;

	/// 同期を取るためにtradeServer側で保持しているアイテム持ってるかどうか
	public List<string> nowItems;
}
