// パラメータ
public class TradeListSendParam {
	/// thema.csvの持つ街ID（建物レベル環境の上）
	public int bId;
	// CPC-USにはない項目　CPC-USにそったマスターの管理しかしてない
	/// QuestManager経由で必要だったのかもしれない・・・とりあえず残しておくけど値はQuestManagerのSetLocationParameterId(areaId)から持ってきてる
	public int areaId;
	/// groupId
	public int groupId;
}
