/// <summary>
/// One slot of the room as the portal shows it.
/// </summary>
public class RoomSlotModel
{
	private readonly CoopManager.SlotInfo m_Slot;

	public RoomSlotModel(CoopManager.SlotInfo slot)
	{
		m_Slot = slot;
	}

	public RoomModel.SlotInfo.Status Status { get { return m_Slot.status; } }

	public CoopManager.ClientInfo Client { get { return m_Slot.clientInfo; } }

	/// <summary>
	/// The member is in the room and has not declared ready yet, so may still edit the party.
	/// </summary>
	public bool IsWait
	{
		get { return Client != null && Client.status <= CoopManager.ClientStatus.WAIT; }
	}
}
