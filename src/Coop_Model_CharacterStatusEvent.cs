using System;

/// <summary>
/// An event for one status of a character: the receiver looks the status up by statusId on the
/// character named by dest_object_id and hands it the packet.
/// </summary>
[Serializable]
public class Coop_Model_CharacterStatusEvent : Coop_Model_Base
{
	public int statusId;

	public Coop_Model_CharacterStatusEvent()
	{
	}

	public Coop_Model_CharacterStatusEvent(Character owner, int statusId)
	{
		dest_object_id = Singleton<StageManager>.I.GetStageObjectId(owner);
		this.statusId = statusId;
	}
}
