using System;

/// <summary>
/// What a client is editing in the room (StatusType as an int), so the others can show it.
/// </summary>
[Serializable]
public class Coop_Model_ClientEditStatus : Coop_Model_Base
{
	public enum StatusType
	{
		NONE = 0,
		CHARA,		// キャラ編集中
		WEAPON,		// 装備編集中
		DECK,		// デッキ編集中
	}

	public int status;

	public Coop_Model_ClientEditStatus()
	{
		packet_type = PACKET_TYPE.CLIENT_EDIT_STATUS;
		dest_object_id = (int)DEST_OBJECT_ID.COOP_MANAGER_ID;
	}
}
