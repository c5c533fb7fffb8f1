using System;

/// <summary>
/// The end of a status on a character, sent by the side that owns the character.
/// </summary>
[Serializable]
public class Coop_Model_StatusEnd : Coop_Model_Base
{
	public int sid;
	public Refer.Status Status { get { return (Refer.Status)sid; } set { sid = (int)value; } }

	public Coop_Model_StatusEnd()
	{
		packet_type = PACKET_TYPE.STATUS_END;
	}

	public Coop_Model_StatusEnd(int statusId) : this()
	{
		sid = statusId;
	}
}
