/// <summary>
/// The co-op portal's model: how the player asked to join a room.
/// </summary>
public class PortalModel
{
	public enum JoinMode
	{
		CreateRoom,				// ルーム作成
		InviteCode,				// 合言葉で入室
		RandomRoom,				// 選んだクエストのルームにランダム入室
		RandomRoomNoQuest,		// クエストを問わずランダム入室
	}
}
