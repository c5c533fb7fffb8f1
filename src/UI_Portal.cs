using System;
using System.Collections.Generic;
using App.Network;
using CoopPortal;
using UnityEngine;

/// <summary>
/// The co-op portal scene: the public rooms and a button to open a room for a quest; in a room, its
/// quest, its members, the header buttons (change the quest or the unit), start (owner) and leave.
/// Its views talk to it through a ViewManager; it makes the requests through the CoopManager and
/// redraws when the room changes.
/// </summary>
public class UI_Portal : UIController
{
	private const string UnitCoopListPath = "UI/Prefabs/UI_UnitCoopList";

	[SerializeField] private ViewManager m_ViewManager;
	[SerializeField] private GameObject m_LobbyRoot;
	[SerializeField] private RoomList m_RoomList;
	[SerializeField] private QuestSelectorView m_QuestSelector;
	[SerializeField] private GameObject m_RoomRoot;
	[SerializeField] private QuestInfo m_QuestInfo;
	[SerializeField] private RoomPlayerInfoList m_PlayerInfoList;
	[SerializeField] private RoomHeaderButtonControl m_HeaderButtons;
	[SerializeField] private GameObject m_StartButton;

	private CoopQuestModel.Param m_QuestList;
	private int m_RoomQuestId;
	private UI_UnitCoopList m_UnitList;

	public override void Open(Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		Singleton<OutGameManager>.I.Menu.OpenTopMenu();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		m_ViewManager.m_OnViewEvent = OnViewEvent;
		m_ViewManager.SetupView(m_QuestSelector);
		m_PlayerInfoList.SetViewManager(m_ViewManager);
		m_HeaderButtons.AddListener(null, null, OpenUnitList, null, OpenQuestSelector);
		Singleton<CoopManager>.I.OnRoomChanged += Refresh;

		var send = new CoopQuestModelSendParam();
		Singleton<NetworkManager>.I.Request<CoopQuestModelSendParam, CoopQuestModel>(CoopQuestModel.path, send, (CoopQuestModel ret) =>
		{
			bool ok = ret.Error == Error.None;
			if (ok)
			{
				m_QuestList = ret.result;
				Singleton<CoopManager>.I.isAutoMatchingOpen = ret.result.isAutoMultiEnabled;
				Refresh();
			}
			onComplete(ok);
		});
	}

	private void OnDestroy()
	{
		if (Singleton<CoopManager>.IsValid())
		{
			Singleton<CoopManager>.I.OnRoomChanged -= Refresh;
		}
	}

	/// <summary>
	/// Shows the room the player is in, or the public rooms when in none.
	/// </summary>
	private void Refresh()
	{
		CoopManager coop = Singleton<CoopManager>.I;
		bool inRoom = coop.IsInLobby();
		m_LobbyRoot.SetActive(!inRoom);
		m_RoomRoot.SetActive(inRoom);
		if (!inRoom)
		{
			m_RoomQuestId = 0;
			CloseUnitList();
			RequestRoomList();
			return;
		}

		RoomModel room = coop.Room;
		m_StartButton.SetActive(coop.IsHostPlayer());
		m_HeaderButtons.Setup(room);
		m_PlayerInfoList.Setup(room);
		m_ViewManager.SendModelEvent(new RefreshRoomInfoEvent(room));
		if (m_RoomQuestId != room.result.userLobby.questInfo.questId)
		{
			m_RoomQuestId = room.result.userLobby.questInfo.questId;
			RequestQuestInfo(m_RoomQuestId);
		}
	}

	/// <summary>
	/// The public rooms, listed, or handed to onList when given.
	/// </summary>
	private void RequestRoomList(Action<PublicRoomModel[]> onList = null)
	{
		var send = new PublicRoomListModel.SendData();
		Singleton<NetworkManager>.I.Request<PublicRoomListModel.SendData, PublicRoomListModel>(PublicRoomListModel.URL, send, (PublicRoomListModel ret) =>
		{
			if (ret.Error != Error.None || this == null || Singleton<CoopManager>.I.IsInLobby())
			{
				return;
			}
			var rooms = new List<PublicRoomModel>();
			foreach (LobbyInfo lobby in ret.result.lobbies)
			{
				rooms.Add(new PublicRoomModel(lobby, ret.result.friends));
			}
			if (onList != null)
			{
				onList(rooms.ToArray());
				return;
			}
			m_RoomList.Open(rooms.ToArray(), JoinRoom);
		});
	}

	/// <summary>
	/// One of the public rooms, at random; with none open, the search finds no room.
	/// </summary>
	private void JoinRandomRoom(PublicRoomModel[] rooms)
	{
		if (rooms.Length == 0)
		{
			OnEnterRoom(Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
			return;
		}
		JoinRoom(rooms[UnityEngine.Random.Range(0, rooms.Length)].InviteCode);
	}

	/// <summary>
	/// The room's quest is the current quest: the quest panel shows it and the quest starts from it.
	/// </summary>
	private void RequestQuestInfo(int questId)
	{
		var send = new QuestModel.SendParam();
		send.questId = questId;
		Singleton<NetworkManager>.I.Request<QuestModel.SendParam, QuestModel>(QuestModel.URL, send, (QuestModel ret) =>
		{
			if (ret.Error != Error.None || this == null)
			{
				return;
			}
			Singleton<GlobalDataManager>.I.m_CurrentQuest = ret.result;
			m_QuestInfo.Setup(ret);
		});
	}

	// ---- views ----

	private void OnViewEvent(ViewEventBase ev, ControllerFilter filter)
	{
		if (ev is SelectQuestViewEvent)
		{
			OnSelectQuest(((SelectQuestViewEvent)ev).QuestId);
		}
		else if (ev is SelectDifficultViewEvent)
		{
			// back from the quest selector
			StartCoroutine(m_QuestSelector.Hide());
		}
		else if (ev is KickMemberViewEvent)
		{
			Singleton<CoopManager>.I.KickMember(((KickMemberViewEvent)ev).UserId, null);
		}
		else if (ev is SelectJoinModeViewEvent)
		{
			// the selector's random match: a room of any quest
			StartCoroutine(m_QuestSelector.Hide());
			RequestRoomList(JoinRandomRoom);
		}
	}

	/// <summary>
	/// The quests of the first co-op location at the lowest difficulty it has.
	/// </summary>
	private void OpenQuestSelector()
	{
		if (m_QuestList == null || m_QuestList.coopLists.Count == 0)
		{
			return;
		}
		int difficulty = int.MaxValue;
		foreach (CoopQuestModel.Quest quest in m_QuestList.coopQuests)
		{
			difficulty = Mathf.Min(difficulty, quest.difficulty);
		}
		StartCoroutine(m_QuestSelector.Show(new DifficultModel(m_QuestList, m_QuestList.coopLists[0], difficulty)));
	}

	/// <summary>
	/// A quest picked in the selector: the owner's room takes it, or a room is opened for it.
	/// </summary>
	private void OnSelectQuest(int questId)
	{
		StartCoroutine(m_QuestSelector.Hide());
		CoopManager coop = Singleton<CoopManager>.I;
		if (coop.IsInLobby())
		{
			if (coop.IsHostPlayer())
			{
				coop.ChangeQuest(questId, null);
			}
			return;
		}
		m_ViewManager.SendModelEvent(new CreateRoomStatusEvent(CreateRoomStatusEvent.StatusType.Started, Error.None));
		coop.CreateRoom(questId, OnEnterRoom);
	}

	private void JoinRoom(string inviteCode)
	{
		Singleton<CoopManager>.I.JoinRoom(inviteCode, OnEnterRoom);
	}

	private void OnEnterRoom(Error error)
	{
		var status = error == Error.None ? CreateRoomStatusEvent.StatusType.Succeeded : CreateRoomStatusEvent.StatusType.Failed;
		m_ViewManager.SendModelEvent(new CreateRoomStatusEvent(status, error));
		if (error != Error.None)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, error, null);
			RequestRoomList();
		}
	}

	/// <summary>
	/// The unit list over the player's deck: the unit picked is the one brought to the quest.
	/// </summary>
	private void OpenUnitList()
	{
		CoopManager.ClientInfo me = Singleton<CoopManager>.I.GetLocalClientInfo();
		if (m_UnitList != null || me == null)
		{
			return;
		}
		var unitListObject = Instantiate(Resources.Load(UnitCoopListPath)) as GameObject;
		unitListObject.transform.SetParent(transform, false);
		m_UnitList = unitListObject.GetComponent<UI_UnitCoopList>();
		UnitModel.Param current = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.units.Find(u => u.ueId == me.equipment.eid);
		m_UnitList.Open(current, (UnitModel.Param unit) =>
		{
			CloseUnitList();
			if (unit != null && unit.ueId != me.equipment.eid)
			{
				Singleton<CoopManager>.I.UpdateDeck(unit, null);
			}
		});
	}

	private void CloseUnitList()
	{
		if (m_UnitList != null)
		{
			Destroy(m_UnitList.gameObject);
			m_UnitList = null;
		}
	}

	// ---- buttons ----

	private void OnButtonCreate(GameObject button)
	{
		OpenQuestSelector();
	}

	private void OnButtonStart(GameObject button)
	{
		if (Singleton<CoopManager>.I.IsHostPlayer())
		{
			Singleton<CoopManager>.I.PrepareInvokeMatch();
		}
	}

	private void OnButtonLeave(GameObject button)
	{
		Singleton<CoopManager>.I.ExitRoom(null);
	}
}
