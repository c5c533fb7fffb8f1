using UnityEngine;

/// <summary>
/// One member slot in the room: the member's name, rank and whether they are ready, or the empty
/// mark. It redraws itself when the room's data changes. The owner sees a kick button on the others.
/// </summary>
public class RoomPlayerInfoView : MonoBehaviour, IView
{
	[SerializeField] private GameObject m_InfoRoot;
	[SerializeField] private GameObject m_EmptyRoot;
	[SerializeField] private UILabel m_UserName;
	[SerializeField] private UILabel m_UserRank;
	[SerializeField] private GameObject m_ReadyMark;
	[SerializeField] private GameObject m_KickButton;

	private ViewManager m_Manager;
	private int m_Index;
	private int m_UserId;

	public void SetViewManager(ViewManager viewManager)
	{
		m_Manager = viewManager;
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

		m_UserId = client.userId;
		m_UserName.text = client.userName;
		m_UserRank.text = "Rank " + client.level;
		m_ReadyMark.SetActive(client.status == CoopManager.ClientStatus.READY);
		m_KickButton.SetActive(Singleton<CoopManager>.I.IsHostPlayer() && client.userId != Singleton<GlobalDataManager>.I.m_Player.info.id);
	}

	private void OnButtonKick(GameObject button)
	{
		if (m_Manager != null)
		{
			m_Manager.SendViewEvent(new KickMemberViewEvent(m_UserId), ControllerFilter.All);
		}
	}
}
