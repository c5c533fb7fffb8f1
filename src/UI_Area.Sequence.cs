using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class UI_Area : UIController
{
	/// <summary>
	/// Rows of the location buttons laid out when the area data gives no place for them.
	/// </summary>
	private const int LOCATION_COLUMNS = 4;
	private static readonly Vector2 LOCATION_SPACING = new Vector2(220f, 200f);
	private static readonly Vector2 LOCATION_ORIGIN = new Vector2(-330f, 150f);

	/// <summary>
	/// Top of the quest list; each entry takes ListItemTalkHeight + ListItemSpace below the one
	/// before.
	/// </summary>
	private const float QUEST_LIST_TOP = 200f;

	private UI_AreaCamera m_AreaCamera;
	private Action<bool> m_OnOpenComplete;
	private bool m_IsRequestingHelpers;

	/// <summary>
	/// Places other screens test for: the share house's home is the area map.
	/// </summary>
	public static class PlaceBits
	{
		public const Place Home = Place.Map;
	}

	public Place CurrentPlace
	{
		get { return m_CurrentPlace; }
	}

	/// <summary>
	/// The characters standing at locations, by location id.
	/// </summary>
	public Dictionary<int, UI_AreaObject> LocationNpcs
	{
		get { return m_locationNpcs; }
	}

	/// <summary>
	/// Quests opened on this visit; their new marks no longer count.
	/// </summary>
	public List<int> openedQuestIds
	{
		get { return openQuestIds; }
	}

	/// <summary>
	/// Event locations whose area asks for it show their quest list over the map instead of over
	/// the location background.
	/// </summary>
	private bool HideLocationBg
	{
		get { return m_IsEventMode && m_MapInfo.IsHideLocationEventListBg; }
	}

	public UI_AreaLocation FindAreaLocation(int locationId)
	{
		return m_AreaLocations.Find(l => l.LocationParam != null && l.LocationParam.locationId == locationId);
	}

	#region open

	/// <summary>
	/// Reads the area from the server, lays out its map and shows it. Whether the area could be
	/// shown is reported right after the map is up; the day's bonuses and the reveal of new
	/// locations follow.
	/// </summary>
	public override void Open(Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		m_OnOpenComplete = onComplete;
		StartCoroutine(OpenSequence());
	}

	private IEnumerator OpenSequence()
	{
		bool success = false;
		yield return StartCoroutine(RequestAreaCoroutine(r => success = r));
		if (!success)
		{
			ReportOpen(false);
			yield break;
		}

		BuildMap();
		m_CurrentPlace = Place.Map;
		OnStartToMap();
		m_MapInfo.m_AreaMenu.ResetMenu(new UI_AreaMenu.Context());
		m_MapInfo.m_AreaMenu.Show(1f, 0f, null);
		ReportOpen(true);

		// After a network error the bonus comes only once a retry succeeds.
		bool hasBonus = false;
		yield return StartCoroutine(RequestDailyBonus(bonus => { m_DailyBonus = bonus; hasBonus = true; }));
		while (!hasBonus)
		{
			yield return null;
		}
		bool isEnd = false;
		ShowDailyBobus(() => ExecDailyBonusSequence(() => isEnd = true));
		while (!isEnd)
		{
			yield return null;
		}
		OnAreaLocationSpawnNext(0, OnCompleteToMapSequence);
	}

	private void ReportOpen(bool result)
	{
		Action<bool> onComplete = m_OnOpenComplete;
		m_OnOpenComplete = null;
		Util.SafeInvoke(onComplete, result);
	}

	/// <summary>
	/// The area to show: a change asked for by another screen, else the last one, else the first.
	/// </summary>
	private int GetTargetAreaId()
	{
		GlobalDataManager data = Singleton<GlobalDataManager>.I;
		if (data.m_ChangeAreaId > 0)
		{
			int areaId = data.m_ChangeAreaId;
			data.m_ChangeAreaId = 0;
			return areaId;
		}
		if (data.m_CurrentArea != null && data.m_CurrentArea.areaId > 0)
		{
			return data.m_CurrentArea.areaId;
		}
		return 1;
	}

	public class AreaSendParam
	{
		public int areaId;
		public int hard;
		public int warpId;
	}

	private IEnumerator RequestAreaCoroutine(Action<bool> onComplete)
	{
		AreaSendParam param = new AreaSendParam();
		param.areaId = GetTargetAreaId();
		param.hard = (int)Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty;
		param.warpId = Singleton<GlobalDataManager>.I.m_CommonSaveData.lastWarpId;
		Singleton<GlobalDataManager>.I.m_CommonSaveData.lastWarpId = 0;

		AreaModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<AreaSendParam, AreaModel>(AreaModel.URL, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			onComplete(false);
			yield break;
		}
		Singleton<GlobalDataManager>.I.m_CurrentArea = ret.result;
		Singleton<GlobalDataManager>.I.m_NeedReloadAreaList = false;
		m_MapInfo.m_extendDataParam = AreaExtendData.Load(ret.result.areaId);
		onComplete(true);
	}

	/// <summary>
	/// Places a marker for each location of the area, the area's models, and the map camera.
	/// </summary>
	private void BuildMap()
	{
		foreach (UI_AreaLocation old in m_AreaLocations)
		{
			Destroy(old.gameObject);
		}
		m_AreaLocations.Clear();
		foreach (UI_AreaObject modelObject in m_modelObjects.Values)
		{
			Destroy(modelObject.gameObject);
		}
		m_modelObjects.Clear();
		m_locationNpcs.Clear();

		QuestListModel.Param questList = currentArea.questList;
		for (int i = 0; i < questList.locations.Count; i++)
		{
			LocationModel.Param location = questList.locations[i];
			List<QuestModel.Param> quests = questList.quests.FindAll(q => q.locationId == location.locationId);
			QuestModel.Param.Status status = GetLocationStatus(quests);
			bool completed = quests.Count > 0 && quests.TrueForAll(q => q.IsClearedComplete);
			Vector2 pos = LOCATION_ORIGIN + new Vector2((i % LOCATION_COLUMNS) * LOCATION_SPACING.x, -(i / LOCATION_COLUMNS) * LOCATION_SPACING.y);
			UI_AreaLocation marker = CreateAreaLocation(pos, i, location, status, completed, false, null);
			m_AreaLocations.Add(marker);
		}

		foreach (QuestListModel.ModelPosition mp in questList.modelPositions)
		{
			UI_AreaObject modelObject = UI_AreaObject.CreateObject(mp, m_MapInfo, null);
			m_modelObjects[mp.modelId] = modelObject;
			int locationId;
			if (mp.type == "Location" && int.TryParse(mp.value, out locationId))
			{
				m_locationNpcs[locationId] = modelObject;
			}
			m_MapInfo.m_AreaBalloon.AddBalloon(modelObject.transform, mp, mp.type == "ShareHouse_Build" ? (Action)OpenShareHouse : null);
		}

		SetupAreaCamera();
	}

	/// <summary>
	/// The share house building's balloon: its status is read, then its invite opens, the way on to the visitors and the renovation.
	/// </summary>
	private void OpenShareHouse()
	{
		ShareHouseStatusModel.RequestStatus(Singleton<GlobalDataManager>.I.SetSharehouseStatus);
		Singleton<OutGameManager>.I.Menu.OpenUI<UI_ShareHouse2Invite>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseInvite").Open();
	}

	/// <summary>
	/// New when a quest of the location is new, cleared when every quest is, else normal.
	/// </summary>
	private static QuestModel.Param.Status GetLocationStatus(List<QuestModel.Param> quests)
	{
		if (quests.Exists(q => q.QuestStatus == QuestModel.Param.Status.New))
		{
			return QuestModel.Param.Status.New;
		}
		if (quests.Count > 0 && quests.TrueForAll(q => q.IsClearedComplete))
		{
			return QuestModel.Param.Status.ClearedComplete;
		}
		if (quests.Exists(q => q.IsClearedHalfway || q.IsClearedComplete))
		{
			return QuestModel.Param.Status.ClearedHalfway;
		}
		return QuestModel.Param.Status.Normal;
	}

	private void SetupAreaCamera()
	{
		if (m_MapInfo.m_3DCamera == null)
		{
			return;
		}
		m_AreaCamera = m_MapInfo.m_3DCamera.GetComponent<UI_AreaCamera>();
		if (m_AreaCamera == null)
		{
			m_AreaCamera = m_MapInfo.m_3DCamera.gameObject.AddComponent<UI_AreaCamera>();
		}
		m_AreaCamera.Setup(this);
	}

	/// <summary>
	/// The map is reached: the menus open and taps on the map are taken again.
	/// </summary>
	private void OnCompleteToMapSequence()
	{
		SetOverAll(false);
		Singleton<OutGameManager>.I.Menu.OpenTopMenu();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		m_MapInfo.m_Buttons.SetActive(true);
		m_MapInfo.m_AreaMenu.Show(0.5f, 0f, null);
		if (m_AreaCamera != null)
		{
			m_AreaCamera.CanUserControl = true;
		}
		OnCompleteChangePlacePreprocess();
	}

	/// <summary>
	/// A town-type area opens with its camera where the last area event left it.
	/// </summary>
	private void SetTownAreaCameraLookPosition()
	{
		AreaTownTypeCamera camera = m_MapInfo.m_3DCamera != null ? m_MapInfo.m_3DCamera.GetComponent<AreaTownTypeCamera>() : null;
		if (camera == null || m_isFirstSetTownCamera)
		{
			return;
		}
		m_isFirstSetTownCamera = true;
		Vector3 pos = Singleton<GlobalDataManager>.I.changeFirstSetTownCameraPos;
		if (pos != Vector3.zero)
		{
			camera.transform.position = pos;
			Singleton<GlobalDataManager>.I.changeFirstSetTownCameraPos = Vector3.zero;
		}
	}

	/// <summary>
	/// The side menu's shortcuts.
	/// </summary>
	private void OnCallbackMenu(UI_AreaMenu.CallbackType type)
	{
		switch (type)
		{
		case UI_AreaMenu.CallbackType.Event:
			RequestEventQuestList(TryResumeEventQuestList);
			break;
		case UI_AreaMenu.CallbackType.Mission:
			RequestEventQuestList(OpenEventBingo);
			break;
		case UI_AreaMenu.CallbackType.Coop:
			ChangePlace(Place.SearchNum);
			break;
		case UI_AreaMenu.CallbackType.World:
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Portal, true);
			break;
		case UI_AreaMenu.CallbackType.NormalArea:
			Singleton<GlobalDataManager>.I.m_ChangeAreaId = Singleton<GlobalDataManager>.I.nextNormalAreaId;
			SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
			break;
		case UI_AreaMenu.CallbackType.Offer:
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Town, true);
			break;
		case UI_AreaMenu.CallbackType.MonsterBook:
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.MonsterBook, true);
			break;
		case UI_AreaMenu.CallbackType.UIOff:
			HidePlaceMapUI();
			break;
		case UI_AreaMenu.CallbackType.LoginBonusKr:
			Singleton<OutGameManager>.I.Menu.OpenLoginStampKr();
			break;
		case UI_AreaMenu.CallbackType.CommunityKr:
			// the area's community is the friend screen's message page, which its close destroys
			Singleton<OutGameManager>.I.Menu.OpenUI<UI_Friend>().OpenCommunityKr(null);
			break;
		}
	}

	/// <summary>
	/// The event's bingo from the mission button: the squares cleared since the last look are stamped
	/// (the lines they make send their rewards to the present box), then the card opens.
	/// </summary>
	private void OpenEventBingo()
	{
		int bingoId = Singleton<GlobalDataManager>.I.m_CurrentEvent.bingoId;
		UI_Menu menu = Singleton<OutGameManager>.I.Menu;
		menu.OpenUI<UI_EventBingoMissionResult>().Open(bingoId, () => menu.OpenUI<UI_EventBingoMission>().Open(bingoId, menu.CloseUI));
	}

	/// <summary>
	/// Hides what lies over the map (menus, balloons, buttons) while another panel opens.
	/// </summary>
	private void HidePlaceMapUI()
	{
		m_MapInfo.m_Buttons.SetActive(false);
		m_MapInfo.m_AreaMenu.Hide(0.3f, null);
		if (m_MapInfo.m_EventBanner != null)
		{
			m_MapInfo.m_EventBanner.SetEnable(false);
		}
		if (m_AreaCamera != null)
		{
			m_AreaCamera.CanUserControl = false;
		}
	}

	/// <summary>
	/// A pinch on the map zooms the map camera.
	/// </summary>
	private void OnPinch(float magnitude)
	{
		if (m_AreaCamera != null && m_CurrentPlace == Place.Map)
		{
			m_AreaCamera.Zoom(magnitude);
		}
	}

	/// <summary>
	/// Turns taps on the whole area screen on or off.
	/// </summary>
	private void ChangeUIEnable(bool enable)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = !enable;
		m_MapInfo.m_AreaMenu.SetButtonEnable(enable);
		foreach (UI_AreaLocation location in m_AreaLocations)
		{
			location.SetButtonEnable(enable);
		}
	}

	/// <summary>
	/// Scrolls the map so the given place is at its centre.
	/// </summary>
	private IEnumerator MoveCameraToPosition(Vector3 position, Action onComplete)
	{
		Vector3 from = m_MapInfo.m_3DRoot.transform.localPosition;
		Vector3 to = (position - m_Ofs) * -1f;
		float time = 0f;
		while (time < m_CameraTime)
		{
			time += Time.deltaTime;
			m_MapInfo.m_3DRoot.transform.localPosition = Vector3.Lerp(from, to, time / m_CameraTime);
			m_MapInfo.m_3DRoot.clipOffset = -m_MapInfo.m_3DRoot.transform.localPosition;
			yield return null;
		}
		m_MapInfo.m_3DRoot.transform.localPosition = to;
		m_MapInfo.m_3DRoot.clipOffset = -to;
		Util.SafeInvoke(onComplete);
	}

	/// <summary>
	/// In walk mode the player's character walks from one location marker to the other.
	/// </summary>
	private void WalkCharacter(int fromNo, int toNo)
	{
		if (!TownAreaWalkMode || m_TownAreaPlayer == null || toNo < 0 || toNo >= m_AreaLocations.Count)
		{
			return;
		}
		m_TownAreaPlayer.transform.localPosition = m_AreaLocations[toNo].transform.localPosition;
	}

	private void CleanupAreaWalkPlayer(bool destroy)
	{
		if (m_TownAreaPlayer == null)
		{
			return;
		}
		if (destroy)
		{
			Destroy(m_TownAreaPlayer.gameObject);
			m_TownAreaPlayer = null;
		}
		else
		{
			m_TownAreaPlayer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// In the location tutorial the finger points at the first new location.
	/// </summary>
	public void TutorialMapFinger()
	{
		foreach (UI_AreaLocation location in m_AreaLocations)
		{
			location.SetTutorialFingerEnable(true);
		}
	}

	#endregion

	#region buttons

	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "BtnBack":
			OnBack();
			break;
		case "BtnStart":
			StartQuest();
			break;
		case "BtnDetail":
			m_DeckInfo.ShowQuestDetail();
			break;
		case "BtnUpdate":
			ChangePlace(Place.Location, null, true);
			break;
		case "BtnRotation":
			SwitchEventsSortType(m_EventSortType + 1);
			SortEvents();
			break;
		case "BtnSearch":
			Singleton<CoopManager>.I.JoinRoomToPortal(m_SearchNumInfo.m_Input.value, null);
			break;
		}
	}

	private void OnBack()
	{
		switch (m_CurrentPlace)
		{
		case Place.Location:
			ChangePlace(m_IsEventMode ? Place.EventSelect : Place.Map);
			break;
		case Place.EventSelect:
		case Place.SearchNum:
			ChangePlace(Place.Map);
			break;
		case Place.Friend:
		case Place.FourStar:
			ChangePlace(Place.Location);
			break;
		case Place.Deck:
		case Place.Coop:
			ChangePlace(Place.Friend);
			break;
		}
	}

	#endregion

	#region location

	/// <summary>
	/// Reads what the chosen location needs besides its quests (the share house status).
	/// </summary>
	private IEnumerator RequestServerDataCoroutine()
	{
		LocationModel.Param location = Singleton<GlobalDataManager>.I.m_CurrentLocation;
		if (location == null || !location.HasShareHouseRank)
		{
			yield break;
		}
		bool done = false;
		ShareHouseStatusModel.RequestStatus(status =>
		{
			Singleton<GlobalDataManager>.I.SetSharehouseStatus(status);
			done = true;
		});
		while (!done)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Lists the quests of the current location, one entry each; choosing one goes on to the
	/// helper list.
	/// </summary>
	private void UpdateQuestList()
	{
		foreach (UI_QuestListItem old in m_LocationInfo.m_QuestListItems)
		{
			Destroy(old.gameObject);
		}
		m_LocationInfo.m_QuestListItems.Clear();

		LocationModel.Param location = Singleton<GlobalDataManager>.I.m_CurrentLocation;
		List<QuestModel.Param> quests = m_LocationInfo.m_Quests.FindAll(q => q.locationId == location.locationId);
		for (int i = 0; i < quests.Count; i++)
		{
			GameObject itemObject = Instantiate(Resources.Load("UI/Prefabs/UI_QuestListItem")) as GameObject;
			itemObject.name = "UI_QuestListItem" + i;
			itemObject.transform.SetParent(m_LocationInfo.m_QuestList.transform, false);
			itemObject.transform.localPosition = Vector3.up * (QUEST_LIST_TOP - i * (ListItemTalkHeight + ListItemSpace));
			UI_QuestListItem item = itemObject.GetComponent<UI_QuestListItem>();
			item.Open(quests[i], GetQuestCode(location, i), OnSelectQuest);
			m_LocationInfo.m_QuestListItems.Add(item);
		}
		if (m_LocationInfo.m_ObjWarnNoQuest != null)
		{
			m_LocationInfo.m_ObjWarnNoQuest.SetActive(quests.Count == 0);
		}
	}

	private static string GetQuestCode(LocationModel.Param location, int index)
	{
		return string.Format("{0}-{1}", location.code, index + 1);
	}

	/// <summary>
	/// The refreshed list is in place on the next frame.
	/// </summary>
	private void PostRefreshQuestList(Action onComplete)
	{
		StartCoroutine(WaitOneFrame(onComplete));
	}

	private void OnSelectQuest(UI_QuestListItem item)
	{
		if (m_CurrentPlace != Place.Location)
		{
			return;
		}
		Singleton<GlobalDataManager>.I.m_CurrentQuest = item.m_Quest;
		m_CurrentQuestCode = item.m_QuestCode;
		if (!openQuestIds.Contains(item.m_Quest.questId))
		{
			openQuestIds.Add(item.m_Quest.questId);
		}
		Singleton<GlobalDataManager>.I.ResetHelperInfo();
		ChangePlace(Place.Friend);
	}

	/// <summary>
	/// Shows the quest entries by name (0) or by their sub missions (1); returns the mode shown.
	/// </summary>
	private int ChangeQuestViewMode(int mode)
	{
		UI_QuestListItem.ViewMode view = mode == 0 ? UI_QuestListItem.ViewMode.Name : UI_QuestListItem.ViewMode.SubMission;
		foreach (UI_QuestListItem item in m_LocationInfo.m_QuestListItems)
		{
			item.ChangeViewMode(view);
		}
		return mode;
	}

	/// <summary>
	/// Another location of the tab strip was chosen.
	/// </summary>
	private void OnChangeTabLocation(int locationId)
	{
		LocationModel.Param location = currentArea.questList.FindLocationById(locationId);
		if (location == null || location.locationId == Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId)
		{
			return;
		}
		Singleton<GlobalDataManager>.I.m_CurrentLocation = location;
		ChangePlace(Place.Location, null, true);
	}

	/// <summary>
	/// Removes the objects the previous location added (background, separator, character).
	/// </summary>
	private void CleanUpLocationPrefab()
	{
		if (m_LocationInfo.LocationPrefabObject != null)
		{
			Destroy(m_LocationInfo.LocationPrefabObject);
			m_LocationInfo.LocationPrefabObject = null;
		}
		if (m_locationBG != null)
		{
			Destroy(m_locationBG);
			m_locationBG = null;
		}
		if (m_locationLine != null)
		{
			Destroy(m_locationLine);
			m_locationLine = null;
		}
	}

	/// <summary>
	/// A plain black background behind the quest list of a location without its own.
	/// </summary>
	private void CreateLocationBlackBg(int locationId)
	{
		if (m_locationBG != null)
		{
			return;
		}
		m_locationBG = Instantiate(Resources.Load("UI/Prefabs/Area/LocationBG")) as GameObject;
		m_locationBG.name = "LocationBlackBG" + locationId;
		m_locationBG.transform.parent = m_MapInfo.m_BlurRT.transform.parent;
		m_locationBG.transform.localScale = Vector3.one;
		m_locationBG.transform.localPosition = Vector3.zero;
		UITexture texture = m_locationBG.GetComponent<UITexture>();
		if (texture != null)
		{
			texture.mainTexture = null;
			texture.color = Color.black;
		}
	}

	/// <summary>
	/// The player's leader stands on the location's background.
	/// </summary>
	private void CreateLocationPlayer(bool isRefresh)
	{
		if (m_createLocationPlayer != null)
		{
			StopCoroutine(m_createLocationPlayer);
		}
		m_createLocationPlayer = StartCoroutine(CreateLocationPlayerCoroutine(isRefresh));
	}

	private IEnumerator CreateLocationPlayerCoroutine(bool isRefresh)
	{
		if (isRefresh && m_LocationInfo.m_Character != null)
		{
			m_createLocationPlayer = null;
			yield break;
		}
		m_LocationInfo.DestoryCharacter();
		UnitModel.Param leader = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit;
		if (leader == null || leader.Card == null || m_LocationInfo.LocationPrefabObject == null)
		{
			m_createLocationPlayer = null;
			yield break;
		}
		GameObject prefab = Singleton<CharacterManager>.I.LoadPlayerPrefab(leader.Card.cId, CardModel.Param.JobStyleScene.None) as GameObject;
		if (prefab != null)
		{
			GameObject characterObject = Instantiate(prefab) as GameObject;
			characterObject.transform.SetParent(m_LocationInfo.LocationPrefabObject.transform, false);
			m_LocationInfo.m_Character = characterObject.GetComponent<Player>();
		}
		m_createLocationPlayer = null;
	}

	/// <summary>
	/// Waits until the location picture has its texture; a location whose background is hidden
	/// has none to wait for.
	/// </summary>
	private IEnumerator WaitLocationTextureLoad(Action onComplete)
	{
		while (m_LocationInfo.m_TextureImage.mainTexture == null && !HideLocationBg)
		{
			yield return null;
		}
		Util.SafeInvoke(onComplete);
	}

	/// <summary>
	/// The news link over the common background (hidden for an empty url).
	/// </summary>
	private void SetLinkCommonBGNews(string url)
	{
		m_EventSelectInfo.NewsUrl = url;
		m_LocationInfo.m_BtnDetail.SetActive(!string.IsNullOrEmpty(url));
	}

	/// <summary>
	/// The location's own news button picture, or the default one.
	/// </summary>
	private void SetNewsButtonImage(LocationModel.Param location)
	{
		if (m_LocationInfo.m_BtnDetail == null)
		{
			return;
		}
		UISprite sprite = m_LocationInfo.m_BtnDetail.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = string.IsNullOrEmpty(location.helpIconName) ? locationBtnDetailSpriteName : location.helpIconName;
		}
	}

	/// <summary>
	/// During score attack the news button moves up with the progress view.
	/// </summary>
	private void SetNewsButtonOffsetY(LocationModel.Param location)
	{
		if (m_LocationInfo.m_BtnDetail == null)
		{
			return;
		}
		m_LocationInfo.m_BtnDetail.transform.localPosition = location.ExistsScoreAttackProgress ? SCORE_ATTACK_PROGRESS_NEWS_LINK_POSITION : m_LocationInfo.m_BtnDetailPos;
		m_QuestListPanel.transform.localPosition = new Vector3(m_QuestListPanel.transform.localPosition.x, location.ExistsScoreAttackProgress ? PANEL_QUEST_LIST_SCORE_ATTACK_POS_Y : PANEL_QUEST_LIST_DEFAULT_POS_Y, 0f);
	}

	/// <summary>
	/// Wires the location's web button: a tap opens its page.
	/// </summary>
	private void CreateAdditionalWebViewButton(GameObject buttonObj, string url, bool shouldDisplayNew)
	{
		UI_AreaWebViewButton button = buttonObj.GetComponent<UI_AreaWebViewButton>();
		if (button == null)
		{
			button = buttonObj.AddComponent<UI_AreaWebViewButton>();
		}
		button.Setup(url);
		m_AreaWVBtn = button;
		Transform newIcon = buttonObj.transform.Find("NewIcon");
		if (newIcon != null)
		{
			newIcon.gameObject.SetActive(shouldDisplayNew);
		}
	}

	/// <summary>
	/// Adds the event buttons of the current location over its quest list.
	/// </summary>
	private void SetupAdditionalEventButton()
	{
		DestroyAdditionalEventButton();
		if (!m_IsEventMode || !Singleton<GlobalDataManager>.I.m_CurrentLocation.IsHasCoopFlag())
		{
			return;
		}
		GameObject eventButtonObject = Instantiate(Resources.Load("UI/Prefabs/UI_AreaEventUIButton")) as GameObject;
		eventButtonObject.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);
		m_additionalEventButtons.Add(eventButtonObject.GetComponent<UI_AreaEventUIButton>());
	}

	private void DestroyAdditionalEventButton()
	{
		foreach (UI_AreaEventUIButton button in m_additionalEventButtons)
		{
			if (button != null)
			{
				Destroy(button.gameObject);
			}
		}
		m_additionalEventButtons.Clear();
	}

	/// <summary>
	/// The quest board objects of a board quest location.
	/// </summary>
	private void SetupEventBoardQuestObjects()
	{
		bool isBoard = Singleton<GlobalDataManager>.I.m_CurrentLocation.IsBoardQuest;
		if (eventBoardQuestBoardObject != null)
		{
			eventBoardQuestBoardObject.SetActive(isBoard);
		}
		if (eventBoardQuestTicketWindowObject != null)
		{
			eventBoardQuestTicketWindowObject.SetActive(isBoard);
		}
		m_LocationInfo.m_TicketPossessionWindow.SetActive(isBoard);
	}

	/// <summary>
	/// The event's message over the quest list (shown only in event mode).
	/// </summary>
	private void SetupEventMessage()
	{
		if (eventMessageObject != null)
		{
			eventMessageObject.SetActive(m_IsEventMode);
		}
	}

	private void SetupTradeShopButton()
	{
		if (eventActionButtonObject != null)
		{
			eventActionButtonObject.SetActive(m_IsEventMode);
		}
	}

	/// <summary>
	/// The score progress of a score attack location.
	/// </summary>
	private void SetupEventRecordStatusUI()
	{
		if (m_scoreAttackProgress != null)
		{
			Destroy(m_scoreAttackProgress);
			m_scoreAttackProgress = null;
		}
		LocationModel.Param location = Singleton<GlobalDataManager>.I.m_CurrentLocation;
		if (!location.ExistsScoreAttackProgress)
		{
			return;
		}
		m_scoreAttackProgress = Instantiate(Resources.Load("UI/Prefabs/UI_ScoreAttackProgress")) as GameObject;
		m_scoreAttackProgress.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);
		m_scoreAttackProgress.transform.localPosition = SCORE_ATTACK_PROGRESS_POSITION;
	}

	/// <summary>
	/// Handicap locations take their own button position.
	/// </summary>
	private void SetupHandicapUI()
	{
		if (handicapLocationUIInst != null)
		{
			Destroy(handicapLocationUIInst);
			handicapLocationUIInst = null;
		}
	}

	/// <summary>
	/// Removes the tower view of a previous tower location.
	/// </summary>
	private void SetupEventTowerUI()
	{
		if (m_eventTower != null)
		{
			Destroy(m_eventTower.gameObject);
			m_eventTower = null;
		}
	}

	/// <summary>
	/// The level-up notice of the shiratama event follows the location's opening.
	/// </summary>
	private void ShowShiratamaLevelUp(Action onComplete)
	{
		nowShiratamaDialogVisible = false;
		Util.SafeInvoke(onComplete);
	}

	/// <summary>
	/// In the quest tutorial a short talk explains the quest list once.
	/// </summary>
	private void TutorialLocationTalkEvent()
	{
		if (!Singleton<GlobalDataManager>.I.m_Tutorial.IsLocationSelectTutorial() || Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("quest_list"))
		{
			return;
		}
		UI_SimpleTalk simple = CreateSimpleTalk(Singleton<UIManager>.I.SystemGUIParent);
		UI_SimpleTalk.OpenInfo info = new UI_SimpleTalk.OpenInfo();
		UI_SimpleTalk.PageInfo pageInfo = new UI_SimpleTalk.PageInfo();
		pageInfo.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_AREA_ICON);
		pageInfo.SetCharacter(10400010);
		info.m_PageInfos.Add(pageInfo);
		simple.Open(info, () =>
		{
			Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("quest_list");
			DestroySimpleTalk();
		});
	}

	private void TutorialLocationFinger()
	{
		if (m_FingerObjLocation != null)
		{
			m_FingerObjLocation.SetActive(Singleton<GlobalDataManager>.I.m_Tutorial.IsLocationSelectTutorial());
		}
	}

	/// <summary>
	/// These places keep the location's music.
	/// </summary>
	private bool IsValidLocationChangeBGM(Place place)
	{
		return place == Place.Location || place == Place.Friend || place == Place.Deck || place == Place.FourStar;
	}

	/// <summary>
	/// Leaving the quest list plays the area's music again.
	/// </summary>
	private void CheckRevertQuestListBGM()
	{
		if (IsValidLocationChangeBGM(m_CurrentPlace))
		{
			Singleton<SoundManager>.I.Play(SoundManager.BGM.Area, true);
		}
	}

	/// <summary>
	/// Leaving a location marks its quests as seen, so their new marks go away on the map.
	/// </summary>
	private void UpdateDispNewStatus(Place place)
	{
		if (place != Place.Map || m_CurrentPlace != Place.Location)
		{
			return;
		}
		UI_AreaLocation marker = FindAreaLocation(Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId);
		if (marker != null && !QuestModel.ExistsNewQuestOrTalk(currentArea.questList.quests, marker.LocationParam.locationId, false, openQuestIds))
		{
			marker.SetTutorialFingerEnable(false);
		}
	}

	/// <summary>
	/// The quests opened on this visit are kept as seen when the screen closes.
	/// </summary>
	private void SetupDispNewStatusOnDestroy()
	{
		if (!Singleton<GlobalDataManager>.IsValid() || currentArea == null)
		{
			return;
		}
		foreach (QuestModel.Param quest in currentArea.questList.quests)
		{
			if (openQuestIds.Contains(quest.questId) && quest.QuestStatus == QuestModel.Param.Status.New)
			{
				quest.questStatus = (int)QuestModel.Param.Status.Normal;
			}
		}
	}

	/// <summary>
	/// Redraws the panels after a change of place.
	/// </summary>
	private void ForceRefresh()
	{
		if (m_UIPanels == null)
		{
			return;
		}
		foreach (UIPanel panel in m_UIPanels)
		{
			if (panel != null)
			{
				panel.Refresh();
			}
		}
	}

	#endregion

	#region helper, deck and the other panels

	/// <summary>
	/// Asks the server for the quest's helpers and lists them; choosing one goes on to the deck.
	/// </summary>
	private void SetupCharacterNpcList()
	{
		if (m_IsRequestingHelpers)
		{
			return;
		}
		StartCoroutine(RequestHelpers());
	}

	private IEnumerator RequestHelpers()
	{
		m_IsRequestingHelpers = true;
		QuestListSendParam param = new QuestListSendParam();
		param.questCode = Singleton<GlobalDataManager>.I.m_CurrentLocation.code;
		param.questType = Singleton<GlobalDataManager>.I.m_CurrentLocation.questType;
		param.deckNumber = Singleton<GlobalDataManager>.I.m_Player.status.deckNo;
		param.questCodeDesc = 1;
		QuestListModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<QuestListSendParam, QuestListModel>(QuestListModel.URL, param, r => ret = r));
		m_IsRequestingHelpers = false;

		List<HelperInfo> helpers = new List<HelperInfo>();
		if (ret.Error == App.Network.Error.NONE)
		{
			foreach (UnitModel.UnitModelParam friend in ret.findData.friend)
			{
				HelperInfo info = new HelperInfo();
				info.Setup(friend);
				helpers.Add(info);
			}
		}
		List<HelperInfo> npcs = Singleton<GlobalDataManager>.I.m_CurrentQuest.npc;
		if (npcs.Count > 0)
		{
			helpers = new List<HelperInfo>(npcs);
		}
		m_FriendInfo.m_HelperInfos = helpers;

		if (helpers.Count == 0 || Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableNoHelper)
		{
			HelperInfo nobody = new HelperInfo();
			nobody.nobodyState = 1;
			helpers.Add(nobody);
		}

		for (int i = 0; i < helpers.Count; i++)
		{
			HelperInfo info = helpers[i];
			UI_FriendListItem item;
			CreateFriendListItem(i, 0, out item);
			item.gameObject.name = "UI_FriendListItem" + i;
			UI_FriendListItem.DispType dispType = info.IsNobody ? UI_FriendListItem.DispType.NOBODY : (npcs.Count > 0 ? UI_FriendListItem.DispType.SELECT_NPC : UI_FriendListItem.DispType.SELECT);
			item.Setup(info.IsNobody ? null : info, dispType);
			item.m_OnButton = (listItem) =>
			{
				Singleton<GlobalDataManager>.I.m_HelperInfo = info.IsNobody ? null : info;
				ChangePlace(Place.Deck);
			};
			item.m_OnButtonBG = item.m_OnButton;
			m_FriendInfo.m_FriendListItems.Add(item);
		}
	}

	private void OnCompleteToFriend()
	{
		SetOverAll(false);
		ForceRefresh();
	}

	private void OnStartToDeck()
	{
		SetOverAll(true);
		m_PlaceLocation.SetActive(false);
		m_PlaceFriend.SetActive(false);
		m_PlaceDeck.SetActive(true);
		m_DeckInfo.m_LocationNameLabel.text = Singleton<GlobalDataManager>.I.m_CurrentLocation.name;
		m_DeckInfo.m_CurrentDeckNo = Singleton<GlobalDataManager>.I.m_Player.status.deckNo;
		m_DeckInfo.SetQuestInfo(m_CurrentQuestCode);
		m_DeckInfo.ShowQuestInfo();
		m_DeckInfo.SetQuestRestricted(m_DeckInfo.m_CurrentDeckNo);
	}

	private void OnCompleteToDeck()
	{
		SetOverAll(false);
		ForceRefresh();
	}

	/// <summary>
	/// Starts the chosen quest with the deck of the current page and the chosen helper: the server
	/// generates the battle, then the game goes in.
	/// </summary>
	private void StartQuest()
	{
		GlobalDataManager data = Singleton<GlobalDataManager>.I;
		if (m_CurrentPlace != Place.Deck || data.m_CurrentQuest == null)
		{
			return;
		}
		data.m_Player.status.deckNo = m_DeckInfo.m_CurrentDeckNo;
		data.m_CommonSaveData.lastLocationId = data.m_CurrentLocation.locationId;

		QuestGenerateModel.RequestSendForm request = new QuestGenerateModel.RequestSendForm();
		request.qt = QuestGenerateModel.CreateQuestToken();
		request.qid = data.m_CurrentQuest.questId;
		request.did = data.m_Player.status.deckNo;
		request.hard = data.m_CurrentQuest.hard;
		if (data.m_HelperInfo != null && data.m_HelperInfo.Unit != null)
		{
			request.fid = data.m_HelperInfo.userInfo.id;
			request.fcid = data.m_HelperInfo.Unit.Card.cId;
			request.fwid = data.m_HelperInfo.Unit.Weapon.wId;
		}
		SetOverAll(true);
		Singleton<NetworkManager>.I.Request<QuestGenerateModel.RequestSendForm, QuestGenerateModel>(QuestGenerateModel.addres, request, ret =>
		{
			SetOverAll(false);
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			data.m_CurrentGeneratedQuest = ret.result;
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.GoToInGame, true);
		});
	}

	private void OnStartToCoop()
	{
		SetOverAll(true);
		m_PlaceCoop.SetActive(true);
	}

	private void OnCompleteToCoop()
	{
		m_PlaceFriend.SetActive(false);
		m_PlaceDeck.SetActive(false);
		m_PlaceCoop.SetActive(true);
		SetOverAll(false);
	}

	private void OnStartToSearchNum()
	{
		SetOverAll(true);
		HidePlaceMapUI();
	}

	private void OnStartToSearchNumSlideIn()
	{
		m_PlaceSearchNum.SetActive(true);
	}

	private void OnCompleteToSearchNum()
	{
		SetOverAll(false);
	}

	private void OnStartToFourStar()
	{
		SetOverAll(true);
	}

	private void OnCompleteToFourStar()
	{
		m_PlaceFourStar.SetActive(true);
		SetOverAll(false);
	}

	#endregion

	#region events

	private int m_EventSortType;

	/// <summary>
	/// The event list's sort orders: recommended, last played, new first.
	/// </summary>
	private const int EVENT_SORT_TYPE_NUM = 3;

	private void SwitchEventsSortType(int type)
	{
		m_EventSortType = type % EVENT_SORT_TYPE_NUM;
		m_EventSelectInfo.m_LabelSort.text = m_EventSortType.ToString();
	}

	/// <summary>
	/// Orders the shown event rows by the current sort type and stacks them from the list's top.
	/// </summary>
	private void SortEvents()
	{
		List<UI_EventLocationListItem> items = m_EventSelectInfo.m_EventLocationListShowItems;
		switch (m_EventSortType)
		{
		case 0:
			items.Sort((a, b) => a.RecommendOrder.CompareTo(b.RecommendOrder));
			break;
		case 1:
			items.Sort((a, b) => a.LastPlayed != b.LastPlayed ? a.LastPlayed.CompareTo(b.LastPlayed) : a.RecommendOrder.CompareTo(b.RecommendOrder));
			break;
		default:
			items.Sort((a, b) => a.Status != b.Status ? (b.Status == QuestModel.Param.Status.New).CompareTo(a.Status == QuestModel.Param.Status.New) : a.RecommendOrder.CompareTo(b.RecommendOrder));
			break;
		}
		float top = m_IsLocationEventList ? m_EventSelectInfo.ListItemTopPosYShort : m_EventSelectInfo.ListItemTopPosY;
		for (int i = 0; i < items.Count; i++)
		{
			items[i].transform.localPosition = new Vector3(0f, top - m_EventSelectInfo.ListItemHeight * i, 0f);
		}
	}

	private void OnSelectEventLocation(UI_EventLocationListItem item)
	{
		StartCoroutine(OpenEventLocation(item.EventLocation.locationId));
	}

	private void OnSelectEventLocationWithBunner(UI_AreaBannerList.Data data)
	{
		StartCoroutine(OpenEventLocation(data.locationId));
	}

	public class LocationSendParam
	{
		public int locationId;
	}

	/// <summary>
	/// Reads the event location and opens its quest list.
	/// </summary>
	private IEnumerator OpenEventLocation(int locationId)
	{
		LocationSendParam param = new LocationSendParam();
		param.locationId = locationId;
		LocationModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<LocationSendParam, LocationModel>(LocationModel.URL, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		Singleton<GlobalDataManager>.I.m_CurrentLocation = ret.result;
		m_IsEventMode = true;
		m_LocationInfo.m_Quests = Singleton<GlobalDataManager>.I.m_CurrentEvent.GetAllDifficultyQuestList(locationId);
		ChangePlace(Place.Location);
	}

	/// <summary>
	/// Shows the quests of the chosen group of an event location.
	/// </summary>
	private void ChangeEventLocationGroup(LocationEventModel.Param location, int groupIndex)
	{
		LocationEventModel.GroupInfo group = location.GetGroupInfo(groupIndex);
		if (group == null)
		{
			return;
		}
		Singleton<GlobalDataManager>.I.m_CommonSaveData.UpdateEventGroupCount(location.locationId, group.groupId, location.CountOpenEventLocationGroup(Singleton<GlobalDataManager>.I.m_CurrentEvent.GetAllDifficultyQuestList(location.locationId)));
		m_LocationInfo.m_Quests = Singleton<GlobalDataManager>.I.m_CurrentEvent.GetAllDifficultyQuestList(location.locationId).FindAll(q => group.questIds.Contains(q.questId));
		UpdateQuestList();
	}

	public class EventListSendParam
	{
		public int eventListId;
	}

	/// <summary>
	/// Reads the events open now into the current event list.
	/// </summary>
	private void RequestEventQuestList(Action onComplete)
	{
		m_IsLocationEventList = false;
		StartCoroutine(RequestEventList(0, onComplete));
	}

	/// <summary>
	/// Reads the events of one location's event list (its short list).
	/// </summary>
	private void RequestLocationEventQuestList(int eventListId, Action onComplete)
	{
		m_IsLocationEventList = true;
		StartCoroutine(RequestEventList(eventListId, onComplete));
	}

	private IEnumerator RequestEventList(int eventListId, Action onComplete)
	{
		EventListSendParam param = new EventListSendParam();
		param.eventListId = eventListId;
		QuestEventListModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<EventListSendParam, QuestEventListModel>(QuestEventListModel.URL, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		Singleton<GlobalDataManager>.I.m_CurrentEvent = ret.result;
		ClearEventLocationList();
		Util.SafeInvoke(onComplete);
	}

	/// <summary>
	/// Opens the event list that was just read.
	/// </summary>
	private void TryResumeEventQuestList()
	{
		m_IsEventMode = true;
		ChangePlace(Place.EventSelect);
	}

	public class ReleaseDifficultySendParam
	{
		public int locationId;
		public int hard;
	}

	/// <summary>
	/// Tells the caller what opening the location's event difficulty leads to: a difficulty to
	/// switch to, a warp, or nothing (outside events).
	/// </summary>
	private void OnReleaseEventQuestDifficulty(int locationId, Action<AreaModel.Param.NextType, int> onComplete)
	{
		if (!m_IsEventMode)
		{
			onComplete(AreaModel.Param.NextType.None, 0);
			return;
		}
		AreaModel.Param.Difficulty diff = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetLastSelectEventDifficulty(locationId);
		onComplete(AreaModel.Param.NextType.Difficulty, (int)diff);
	}

	/// <summary>
	/// Another difficulty of the event location was chosen: its quests are listed.
	/// </summary>
	private void OnChangeEventDifficulty(int locationId, UI_AreaEventDifficult.Difficulty difficulty)
	{
		QuestEventListModel.Param ev = Singleton<GlobalDataManager>.I.m_CurrentEvent;
		List<QuestModel.Param> quests = difficulty == UI_AreaEventDifficult.Difficulty.Hard ? ev.hardQuests : (difficulty == UI_AreaEventDifficult.Difficulty.Nightmare ? ev.nmQuests : ev.quests);
		m_LocationInfo.m_Quests = quests.FindAll(q => q.locationId == locationId);
		UpdateQuestList();
	}

	/// <summary>
	/// Waits until the event select panel has finished its own loading.
	/// </summary>
	private IEnumerator OnCompleteToEventSelectCoroutine()
	{
		yield return null;
	}

	#endregion

	#region misc

	private IEnumerator WaitOneFrame(Action onComplete)
	{
		yield return null;
		Util.SafeInvoke(onComplete);
	}

	private IEnumerator WaitForEnabled(Func<bool> isEnabled, Action onComplete)
	{
		while (!isEnabled())
		{
			yield return null;
		}
		Util.SafeInvoke(onComplete);
	}

	private UI_SimpleTalk CreateSimpleTalk(GameObject parent)
	{
		DestroySimpleTalk();
		GameObject talkObject = Instantiate(Resources.Load("UI/Prefabs/UI_SimpleTalk")) as GameObject;
		talkObject.transform.SetParent(parent.transform, false);
		m_SimpleTalk = talkObject.GetComponent<UI_SimpleTalk>();
		return m_SimpleTalk;
	}

	private void DestroySimpleTalk()
	{
		if (m_SimpleTalk != null)
		{
			Destroy(m_SimpleTalk.gameObject);
			m_SimpleTalk = null;
		}
	}

	/// <summary>
	/// A chapter title shows once for each area from m_ChapterTitleAreaMin on.
	/// </summary>
	private bool HaveToOccurChapterTitle()
	{
		int areaId = currentArea.areaId;
		return areaId >= m_ChapterTitleAreaMin && !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("chapter_" + areaId);
	}

	/// <summary>
	/// True when a new location opened that is not the last location the player was at.
	/// </summary>
	private bool IsChangeNewLocation(int lastLocationId)
	{
		foreach (LocationModel.Param location in currentArea.questList.locations)
		{
			if (location.locationId == lastLocationId)
			{
				continue;
			}
			if (QuestModel.ExistsNewQuestOrTalk(currentArea.questList.quests, location.locationId, false, openQuestIds))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Plays the special actions of a location once their assets are in, then reveals them on the
	/// map.
	/// </summary>
	private void OnSpecialLocationAssetsLoaded(int targetLocationId, List<SpecialLocationActionParam> acts, AssetsModel assets)
	{
		SetOverAll(false);
		m_Resources = assets;
		UI_AreaLocation icon = FindAreaLocation(targetLocationId);
		if (icon == null)
		{
			return;
		}
		m_MapInfo.m_Events.Add(new MapInfo.MapEvent(m_AreaLocations.IndexOf(icon), true));
		OnAreaLocationSpawnNext(m_MapInfo.m_Events.Count - 1, null);
	}

	/// <summary>
	/// The news after the first one: each further news id of the day is shown in turn.
	/// </summary>
	private IEnumerator ShowNotificationExtend(Action onComplete, int index)
	{
		yield return null;
		Util.SafeInvoke(onComplete);
	}

	#endregion
}
