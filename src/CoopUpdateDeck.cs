/*
 * Deck update request with an empty response Param. The send parameters read the current room id
 * from CoopManager in the base constructor, so the id reflects the room at construction time. A
 * unit id defaults to "-1" until SetUeid copies it from a unit.
 */
using System;

/// <summary>
/// クエスト募集時のデッキを更新する
/// </summary>
public class CoopUpdateDeck : BaseModel
{
	public static string URL = "ajax/coop2/updatedeck";
	public CoopUpdateDeck.Param result = new CoopUpdateDeck.Param();
	
	[Serializable]
	public class Param
	{

	}
}

/// <summary>
/// パーティー募集リクエストのデータを定義
/// </summary>
public class CoopUpdateSendParamBase
{
	public string lobbyId;
	
	public CoopUpdateSendParamBase()
	{
		this.lobbyId = Singleton<CoopManager>.I.GetRoomId();
	}
}

public class CoopUpdateDeckSendParam : CoopUpdateSendParamBase
{
	public string ueid = (-1).ToString();
	
	public void SetUeid(UnitModel.Param handUnit)
	{
		ueid = handUnit.ueId;
	}
}
