/*
 * Builds the ticket-gacha execute request from either a GachaMaster or a weapon gacha Info,
 * together with the tickets to use. Both overloads fill the same three fields, so the body itself
 * does not say which kind of gacha it targets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ガチャ実行リクエストのために Unity 側から POST する対象のクラス
/// </summary>
public class TicketGachaExeSendParam
{
	/// <summary>
	/// このクラスをガチャ情報から作成するためのコンストラクタ
	/// </summary>
	private TicketGachaExeSendParam()
	{
	}
	/// <summary>ガチャ情報と使用チケットから送信パラメータを作成する.</summary>
	public static TicketGachaExeSendParam Create(GachaMaster gachaMaster, IEnumerable<ItemModel.Param> useTickets)
	{
		TicketGachaExeSendParam param = new TicketGachaExeSendParam();
		param.gId = gachaMaster.id;
		// nowTicketNum comes from the GetTotalCount extension over the same tickets that supply
		// itemIds.
		param.nowTicketNum = useTickets.GetTotalCount();
		// Gives one id per ticket entry, in enumeration order, and keeps duplicate ids.
		param.itemIds = useTickets.Select(ticket => ticket.iId).ToArray();
		return param;
	}

	public static TicketGachaExeSendParam Create(GachaWeaponInfoModel.Param.Info gachaInfo, IEnumerable<ItemModel.Param> useTickets)
	{
		TicketGachaExeSendParam param = new TicketGachaExeSendParam();
		param.gId = gachaInfo.id;
		param.nowTicketNum = useTickets.GetTotalCount();
		param.itemIds = useTickets.Select(ticket => ticket.iId).ToArray();
		return param;
	}

	public int gId;
	public int nowTicketNum;
	public int[] itemIds;
}
