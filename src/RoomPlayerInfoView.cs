using UnityEngine;

/// <summary>
/// One member slot in the room: the member's name, rank and whether they are ready, or the empty
/// mark. It redraws itself when the room's data changes.
/// </summary>
public class RoomPlayerInfoView : MonoBehaviour, IView
{
	[SerializeField] private GameObject m_InfoRoot;
	[SerializeField] private GameObject m_EmptyRoot;
	[SerializeField] private UILabel m_UserName;
	[SerializeField] private UILabel m_UserRank;
	[SerializeField] private GameObject m_ReadyMark;

	private int m_Index;

	public void SetViewManager(ViewManager viewManager)
	{
		// This view only receives; it sends no view events.
	}

	public void RecvModelEvent(ModelEventBase evBase)
	{
		if (evBase.GetEventId() == ModelEventId.RefreshRoomInfo)
		{
			var ev = (RefreshRoomInfoEvent)evBase;
			Setup(m_Index, ev.Room.SlotList[m_Index]);
		}
	}

	public void Setup(int index, RoomSlotModel slot)
	{
		m_Index = index;

		CoopManager.ClientInfo client = slot.Client;
		bool isMember = slot.Status == RoomModel.SlotInfo.Status.APPLIED && client != null;
		m_InfoRoot.SetActive(isMember);
		m_EmptyRoot.SetActive(!isMember);
		if (!isMember)
		{
			return;
		}

		m_UserName.text = client.userName;
		m_UserRank.text = "Rank " + client.level;
		m_ReadyMark.SetActive(client.status == CoopManager.ClientStatus.READY);
	}
}
