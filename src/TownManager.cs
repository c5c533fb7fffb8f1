using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town scene: loads the player's town (TownModel) and places its buildings, keeps the
/// selected building and its menus, and sends the building work (build, level-up, completion,
/// move, rotation, removal) and the exploration from the castle to the server. The OutGameManager
/// keeps one town and suspends it between visits.
/// </summary>
public class TownManager : Singleton<TownManager>
{
	public const string URL_BUILD = "ajax/city/build";
	public const string URL_LEVELUP = "ajax/city/levelup";
	public const string URL_MOVE = "ajax/city/move";
	public const string URL_ROTATE = "ajax/city/rotate";
	public const string URL_DESTROY = "ajax/city/destroy";
	public const string URL_CANCEL = "ajax/city/cancel";
	public const string URL_SHORTEN = "ajax/city/shorten";
	public const string URL_EXPLORE_START = "ajax/explore/start";
	public const string URL_EXPLORE_FINISH = "ajax/explore/finish";

	private const string PREFAB_ROOT = "Town/Prefabs/";
	private const float GRID_SPACE = 300f;

	/// <summary>
	/// The building that starts explorations.
	/// </summary>
	public const int EXPLORE_BUILDING_ID = 43;

	public const int BUILD_TIME_SHORTEN_TICKET_ID = 20400010;

	/// <summary>
	/// Seconds of construction one crystal skips.
	/// </summary>
	public float CrystalPerSeconds = 60f;

	/// <summary>
	/// Sent with every building request.
	/// </summary>
	public class BuildingSendParam
	{
		public int ubId;
		public int bId;
		public int posX;
		public int posY;
		public int direction;
		public int useCarpenterNum;
		public int useTicket;
		public int basement;
	}

	public class ExploreSendParam
	{
		public int bId;
		public List<string> ucIds = new List<string>();
		public int useCrystal;
		/// <summary>1 when a guild ticket calls the party back in place of crystals.</summary>
		public int useGuildTicket;
	}

	private readonly List<Building> m_Buildings = new List<Building>();
	private Building m_TargetBuilding;
	private UserExploreModel.Param m_UserExplore;
	private ExploreBalloon m_ExploreBalloon;

	private BuildingMenu m_BuildingMenu;
	private BuildingSkipMenu m_BuildingSkipMenu;
	private BuildingConfirmMenu m_BuildingConfirmMenu;
	private BuildingInfoMenu m_BuildingInfoMenu;
	private ChangeModelMenu m_ChangeModelMenu;
	private BuildingComposeMenu m_BuildingComposeMenu;
	private UI_BuildTimeShortenTicketDialog m_ShortenTicketDialog;
	private ExploreSkipMenu m_ExploreSkipMenu;
	private TownCamera m_MainCamera;

	public TownModel.Param Data { get; private set; }

	public List<Building> Buildings
	{
		get { return m_Buildings; }
	}

	public bool IsReady { get; private set; }
	public bool IsSuspend { get; private set; }
	public bool IsExploreTransition { get; private set; }
	public bool isScreenShotMode { get; set; }
	public bool isMultiStorageMode { get; set; }

	/// <summary>
	/// The card whose memory event is played next (set before changing to that scene).
	/// </summary>
	public CardModel.Param MemoryEventCardParam { get; set; }

	/// <summary>
	/// The card as it was before the evolution being shown.
	/// </summary>
	public CardModel.Param EvolutionCardBefore { get; set; }

	public UserExploreModel.Param UserExplore
	{
		get { return m_UserExplore; }
	}

	public BuildingMenu BuildingMenu
	{
		get
		{
			if (m_BuildingMenu == null)
			{
				m_BuildingMenu = CreateMenu<BuildingMenu>("BuildingMenu");
				m_BuildingMenu.SetBuidingSkipMenu(BuildingSkipMenu);
			}
			return m_BuildingMenu;
		}
	}

	public BuildingSkipMenu BuildingSkipMenu
	{
		get { return m_BuildingSkipMenu != null ? m_BuildingSkipMenu : (m_BuildingSkipMenu = CreateMenu<BuildingSkipMenu>("BuildingSkipMenu")); }
	}

	public BuildingConfirmMenu BuildingConfirmMenu
	{
		get { return m_BuildingConfirmMenu != null ? m_BuildingConfirmMenu : (m_BuildingConfirmMenu = CreateMenu<BuildingConfirmMenu>("BuildingConfirmMenu")); }
	}

	public BuildingInfoMenu BuildingInfoMenu
	{
		get { return m_BuildingInfoMenu != null ? m_BuildingInfoMenu : (m_BuildingInfoMenu = CreateMenu<BuildingInfoMenu>("BuildingInfoMenu")); }
	}

	public ChangeModelMenu ChangeModelMenu
	{
		get { return m_ChangeModelMenu != null ? m_ChangeModelMenu : (m_ChangeModelMenu = CreateMenu<ChangeModelMenu>("ChangeModelMenu")); }
	}

	public BuildingComposeMenu BuildingComposeMenu
	{
		get { return m_BuildingComposeMenu != null ? m_BuildingComposeMenu : (m_BuildingComposeMenu = CreateMenu<BuildingComposeMenu>("BuildingComposeMenu")); }
	}

	public ExploreSkipMenu ExploreSkipMenu
	{
		get { return m_ExploreSkipMenu != null ? m_ExploreSkipMenu : (m_ExploreSkipMenu = CreateMenu<ExploreSkipMenu>("ExploreSkipMenu")); }
	}

	public TownCamera MainCamera
	{
		get
		{
			if (m_MainCamera == null)
			{
				GameObject cameraObject = new GameObject("TownCamera");
				cameraObject.transform.SetParent(transform, false);
				cameraObject.AddComponent<Camera>();
				m_MainCamera = cameraObject.AddComponent<TownCamera>();
			}
			return m_MainCamera;
		}
	}

	private T CreateMenu<T>(string name) where T : Component
	{
		GameObject menuObject = Instantiate(Resources.Load(PREFAB_ROOT + name)) as GameObject;
		menuObject.name = name;
		menuObject.transform.SetParent(Singleton<UIManager>.I.UIParent.transform, false);
		menuObject.SetActive(false);
		return menuObject.GetComponent<T>();
	}

	private void Start()
	{
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize()
	{
		Singleton<CameraManager>.I.root3D = MainCamera.camera;
		yield return StartCoroutine(RequestTownInfo());
		GameObject shop = Instantiate(Resources.Load(PREFAB_ROOT + "ShopTownBuildingList")) as GameObject;
		shop.name = "ShopTownBuildingList";
		shop.transform.SetParent(transform, false);
		Singleton<OutGameManager>.I.Menu.OpenTopMenu();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		IsReady = true;
	}

	#region town data

	private IEnumerator RequestTownInfo()
	{
		TownModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<TownModel>(TownModel.URL, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		yield return StartCoroutine(ApplyTownData(ret.result));
	}

	/// <summary>
	/// Takes the town the server sent: buildings that are gone are removed, new ones placed, and
	/// the others take their new level, construction and place.
	/// </summary>
	private IEnumerator ApplyTownData(TownModel.Param data)
	{
		Data = data;

		List<int> bIds = new List<int>();
		foreach (TownModel.BuiltBuildingInfo info in data.userCityBuildingArr)
		{
			bIds.Add(info.bId);
		}
		yield return StartCoroutine(LoadBuildingMaster(bIds, this));

		for (int i = m_Buildings.Count - 1; i >= 0; i--)
		{
			Building building = m_Buildings[i];
			if (!data.userCityBuildingArr.Exists(o => o.ubId == building.Info.ubId))
			{
				m_Buildings.RemoveAt(i);
				Destroy(building.gameObject);
			}
		}

		foreach (TownModel.BuiltBuildingInfo info in data.userCityBuildingArr)
		{
			Building building = m_Buildings.Find(b => b.Info.ubId == info.ubId);
			if (building == null)
			{
				GameObject buildingObject = new GameObject("Building" + info.ubId);
				buildingObject.transform.SetParent(transform, false);
				building = buildingObject.AddComponent<Building>();
				building.Setup(Singleton<GlobalDataManager>.I.buildingMaster[info.bId], info);
				m_Buildings.Add(building);
				continue;
			}
			bool wasStartup = building.isStartup;
			building.UpdateInfo(info);
			building.transform.localPosition = new Vector3(info.posX, info.posY, 0f);
			bool working = !string.IsNullOrEmpty(info.endDate) && building.GetConstructionRemainingTime() > TimeSpan.Zero;
			if (working && !wasStartup)
			{
				building.StartConstruction();
			}
		}
	}

	/// <summary>
	/// Loads the master data of the buildings not loaded yet into GlobalDataManager.buildingMaster.
	/// </summary>
	public static IEnumerator LoadBuildingMaster(List<int> bIds, MonoBehaviour owner)
	{
		foreach (int bId in bIds)
		{
			yield return owner.StartCoroutine(LoadBuildingMaster(bId, owner));
		}
	}

	public static IEnumerator LoadBuildingMaster(int bId, MonoBehaviour owner)
	{
		if (Singleton<GlobalDataManager>.I.buildingMaster.ContainsKey(bId))
		{
			yield break;
		}
		BuildingSendParam param = new BuildingSendParam();
		param.bId = bId;
		BuildingModel ret = null;
		yield return owner.StartCoroutine(Singleton<NetworkManager>.I.Request<BuildingSendParam, BuildingModel>(BuildingModel.URL, param, r => ret = r));
		if (ret.Error == App.Network.Error.NONE)
		{
			Singleton<GlobalDataManager>.I.buildingMaster[bId] = ret.result;
		}
	}

	/// <summary>
	/// Reads the town again from the server (after presents or other screens changed it).
	/// </summary>
	public void UpdateTownInfo()
	{
		StartCoroutine(RequestTownInfo());
	}

	/// <summary>
	/// Applies a card the server changed to the cards the town shows.
	/// </summary>
	public void SyncCardInfo(CardModel.Param card)
	{
		List<CardModel.Param> cards = Singleton<GlobalDataManager>.I.m_Player.stockCards;
		int index = cards.FindIndex(c => c.ucId == card.ucId);
		if (index >= 0)
		{
			cards[index] = card;
		}
		else
		{
			cards.Add(card);
		}
	}

	#endregion

	#region suspend

	/// <summary>
	/// Hides the town while another scene is shown; onComplete runs once it is hidden. The town
	/// is kept for the next visit.
	/// </summary>
	public TownManager Suspend(Action onComplete)
	{
		CancelSelectBuilding(null, false);
		IsSuspend = true;
		gameObject.SetActive(false);
		Util.SafeInvoke(onComplete);
		return this;
	}

	public void Resume()
	{
		IsSuspend = false;
		IsExploreTransition = false;
		gameObject.SetActive(true);
		Singleton<CameraManager>.I.root3D = MainCamera.camera;
		Singleton<OutGameManager>.I.Menu.OpenTopMenu();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		UpdateTownInfo();
	}

	#endregion

	#region selection

	public Building GetTargetBuilding()
	{
		return m_TargetBuilding;
	}

	/// <summary>
	/// Selects a building: the camera turns to it and its menu opens.
	/// </summary>
	public void SelectBuilding(Building building)
	{
		if (IsSuspend || IsExploreTransition)
		{
			return;
		}
		if (m_TargetBuilding != null && m_TargetBuilding != building)
		{
			m_TargetBuilding.OnUnselect();
		}
		m_TargetBuilding = building;
		building.OnSelect();
		MainCamera.LookAt(building.transform);
		BuildingMenu.Show(building);
	}

	/// <summary>
	/// Clears the selection and closes the menus; next is selected instead when given.
	/// </summary>
	public void CancelSelectBuilding(Building next, bool returnCamera)
	{
		if (m_BuildingMenu != null && m_BuildingMenu.gameObject.activeSelf)
		{
			m_BuildingMenu.Close();
		}
		if (m_TargetBuilding != null)
		{
			m_TargetBuilding.OnUnselect();
			m_TargetBuilding = null;
		}
		if (next != null)
		{
			SelectBuilding(next);
		}
		else if (returnCamera)
		{
			MainCamera.ReturnHome();
		}
	}

	/// <summary>
	/// The building's own action: the castle offers to end a running exploration; other buildings
	/// just close their menu.
	/// </summary>
	public void OnAction(Building building)
	{
		if (building.Data.bId == EXPLORE_BUILDING_ID && IsExploring())
		{
			OnExploreAction();
			return;
		}
		CancelSelectBuilding(null, true);
	}

	#endregion

	#region carpenters and materials

	private int GetWorkingCarpenterNum()
	{
		int workingCarpenters = 0;
		foreach (Building building in m_Buildings)
		{
			if (building.isStartup)
			{
				workingCarpenters += Mathf.Max(1, building.useCarpenterNum);
			}
		}
		return workingCarpenters;
	}

	/// <summary>
	/// The first place of the town's grid (GRID_SPACE apart, row by row from the top left) where no
	/// building stands: where a building bought in the shop goes up.
	/// </summary>
	public Vector3 GetFreePlace()
	{
		for (int i = 0; ; i++)
		{
			Vector3 place = new Vector3((i % 5 - 2) * GRID_SPACE, (2 - i / 5) * GRID_SPACE, 0f);
			if (!m_Buildings.Exists(b => b.transform.localPosition == place))
			{
				return place;
			}
		}
	}

	public int GetFreeCarpenterNum()
	{
		return Data.carpenterNum - GetWorkingCarpenterNum();
	}

	public bool CheckCarpentersFree()
	{
		return GetFreeCarpenterNum() > 0;
	}

	public int GetDefaultUseCarpenterNum(BuildingModel.BuildingInfo info)
	{
		return info.carpenterNum;
	}

	/// <summary>
	/// True when the player has the gold that the level's row asks for.
	/// </summary>
	public bool CheckBuildingMaterial(BuildingModel.Param data, int level)
	{
		BuildingModel.BuildingInfo info = data.cityBuildlingLevelMasterArr.Find(o => o.bLevel == level);
		int money = info != null ? info.money : 0;
		return Singleton<GlobalDataManager>.I.m_Player.status.gold >= money;
	}

	#endregion

	#region server requests

	private BuildingSendParam CreateSendParam(TownModel.BuiltBuildingInfo info)
	{
		BuildingSendParam param = new BuildingSendParam();
		param.ubId = info.ubId;
		param.bId = info.bId;
		param.posX = Mathf.RoundToInt(info.posX);
		param.posY = Mathf.RoundToInt(info.posY);
		param.direction = info.direction;
		param.useCarpenterNum = info.useCarpenterNum;
		param.basement = (int)Singleton<GlobalDataManager>.I.m_CurrentBasementType;
		return param;
	}

	/// <summary>
	/// Sends a building request whose reply is the whole town, and applies it.
	/// </summary>
	private IEnumerator RequestTownChange(string url, BuildingSendParam param, Action onSuccess)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		TownModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<BuildingSendParam, TownModel>(url, param, r => ret = r));
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		yield return StartCoroutine(ApplyTownData(ret.result));
		Util.SafeInvoke(onSuccess);
		Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
	}

	/// <summary>
	/// Builds a new building of bId at a place of the town; the work starts at once.
	/// </summary>
	public void RequestServerBuildBuilding(int bId, Vector3 position)
	{
		StartCoroutine(RequestBuild(bId, position));
	}

	private IEnumerator RequestBuild(int bId, Vector3 position)
	{
		yield return StartCoroutine(LoadBuildingMaster(bId, this));
		BuildingModel.Param data = Singleton<GlobalDataManager>.I.buildingMaster[bId];
		BuildingModel.BuildingInfo first = data.cityBuildlingLevelMasterArr.Find(o => o.bLevel == 1);
		BuildingSendParam param = new BuildingSendParam();
		param.bId = bId;
		param.posX = Mathf.RoundToInt(position.x);
		param.posY = Mathf.RoundToInt(position.y);
		param.useCarpenterNum = first != null ? Mathf.Max(1, first.carpenterNum) : 1;
		param.basement = (int)Singleton<GlobalDataManager>.I.m_CurrentBasementType;
		yield return StartCoroutine(RequestTownChange(URL_BUILD, param, () =>
		{
			if (first != null)
			{
				Singleton<GlobalDataManager>.I.m_Player.status.gold -= first.money;
			}
		}));
	}

	public void RequestServerLevelupBuilding(TownModel.BuiltBuildingInfo info)
	{
		RequestServerLevelupBuilding(info, false);
	}

	/// <summary>
	/// Starts the work to the next level; the gold of that level's row is spent.
	/// </summary>
	public void RequestServerLevelupBuilding(TownModel.BuiltBuildingInfo info, bool useTicket)
	{
		BuildingSendParam param = CreateSendParam(info);
		param.useTicket = useTicket ? 1 : 0;
		Building building = m_Buildings.Find(b => b.Info.ubId == info.ubId);
		BuildingModel.BuildingInfo next = building != null ? building.Data.cityBuildlingLevelMasterArr.Find(o => o.bLevel == building.Level + 1) : null;
		StartCoroutine(RequestTownChange(URL_LEVELUP, param, () =>
		{
			if (next != null)
			{
				Singleton<GlobalDataManager>.I.m_Player.status.gold -= next.money;
			}
		}));
	}

	public void RequestServerRotateBuilding(Building building, int direction)
	{
		building.Info.direction = direction;
		StartCoroutine(RequestTownChange(URL_ROTATE, CreateSendParam(building.Info), null));
	}

	public void RequestServerMoveBuilding(Building building)
	{
		Vector3 pos = building.transform.localPosition;
		building.Info.posX = pos.x;
		building.Info.posY = pos.y;
		StartCoroutine(RequestTownChange(URL_MOVE, CreateSendParam(building.Info), null));
	}

	/// <summary>
	/// Takes the building away; the gold of its level, which its destroy button shows, is spent.
	/// </summary>
	public void RequestServerDestroyBuilding(Building building)
	{
		BuildingModel.BuildingInfo level = building.GetBuildingInfo();
		StartCoroutine(RequestTownChange(URL_DESTROY, CreateSendParam(building.Info), () =>
		{
			Singleton<GlobalDataManager>.I.m_Player.status.gold -= level.money;
		}));
	}

	/// <summary>
	/// Stops the work; the gold of the level being built comes back.
	/// </summary>
	public void RequestServerCancelBuilding(Building building)
	{
		BuildingModel.BuildingInfo work = building.GetBuildingInfo();
		StartCoroutine(RequestTownChange(URL_CANCEL, CreateSendParam(building.Info), () =>
		{
			Singleton<GlobalDataManager>.I.m_Player.status.gold += work.money;
		}));
	}

	/// <summary>
	/// Shortens the work with one of the player's tickets.
	/// </summary>
	public void RequestServerUseShortenTicket(Building building)
	{
		BuildingSendParam param = CreateSendParam(building.Info);
		param.useTicket = 1;
		StartCoroutine(RequestTownChange(URL_SHORTEN, param, () =>
		{
			building.IsUsedShortenTicket = true;
			Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(i => i.iId == BUILD_TIME_SHORTEN_TICKET_ID).num--;
		}));
	}

	/// <summary>
	/// Finishes a construction; with useCrystal it is skipped for the crystals of its remaining
	/// time. The building then stands finished and the completion logo plays.
	/// </summary>
	public void RequestServerCompleteBuilding(Building building, bool useCrystal)
	{
		StartCoroutine(RequestComplete(building, useCrystal));
	}

	private IEnumerator RequestComplete(Building building, bool useCrystal)
	{
		BuildingCompleteModel.RequestCompleteBuilding param = new BuildingCompleteModel.RequestCompleteBuilding();
		param.ubId = building.Info.ubId;
		param.bUseCrystal = useCrystal ? 1 : 0;
		param.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
		param.basement = (int)Singleton<GlobalDataManager>.I.m_CurrentBasementType;
		BuildingCompleteModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<BuildingCompleteModel.RequestCompleteBuilding, BuildingCompleteModel>(BuildingCompleteModel.RequestCompleteBuilding.path, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		if (ret.result.userStatus != null)
		{
			Singleton<GlobalDataManager>.I.m_Player.status = ret.result.userStatus;
			Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
		}
		foreach (CardModel.Param card in ret.result.cards)
		{
			SyncCardInfo(card);
		}
		building.FinishConstruction();
		if (building.ModelObject != null)
		{
			GameObject logo = Instantiate(Resources.Load(PREFAB_ROOT + "CompleteLogo")) as GameObject;
			CompleteLogo comp = logo.GetComponent<CompleteLogo>();
			if (comp != null)
			{
				yield return StartCoroutine(comp.PlayLogo(building));
			}
			Destroy(logo);
		}
	}

	/// <summary>
	/// Joins the building whose menu chose target (the menu's building) to target: the two combine
	/// into the building target unites into.
	/// </summary>
	public void ComposeBuilding(Building target)
	{
		StartCoroutine(RequestCompose(target, BuildingMenu.targetBuilding));
	}

	private IEnumerator RequestCompose(Building target, Building material)
	{
		BuildingComposeModel.RequestBuildingCompose param = new BuildingComposeModel.RequestBuildingCompose();
		param.buildingId = target.Data.bId;
		param.baseId = target.Info.ubId;
		param.materialIds.Add(material.Info.ubId);
		param.basement = (int)Singleton<GlobalDataManager>.I.m_CurrentBasementType;
		BuildingComposeModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<BuildingComposeModel.RequestBuildingCompose, BuildingComposeModel>(BuildingComposeModel.path, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		yield return StartCoroutine(RequestTownInfo());
	}

	#endregion

	#region explore

	/// <summary>
	/// True while a party is out (until its result is collected).
	/// </summary>
	public bool IsExploring()
	{
		return m_UserExplore != null;
	}

	/// <summary>
	/// Time until the party is back (zero once it is), counted like the skip menu counts it.
	/// </summary>
	public TimeSpan GetExploreRemainingTime()
	{
		if (m_UserExplore == null || string.IsNullOrEmpty(m_UserExplore.endDate))
		{
			return TimeSpan.Zero;
		}
		TimeSpan remain = DateTime.Parse(m_UserExplore.endDate) - DateTime.UtcNow;
		return remain.Ticks > 0 ? remain : TimeSpan.Zero;
	}

	/// <summary>
	/// A party still out can be called back for crystals; a party that is back brings its result.
	/// </summary>
	private void OnExploreAction()
	{
		if (GetExploreRemainingTime() > TimeSpan.Zero)
		{
			OpenExploreSkipMenu();
		}
		else
		{
			StartCoroutine(RequestExploreFinish(0));
			CancelSelectBuilding(null, true);
		}
	}

	/// <summary>
	/// The castle's exploration: proposes the current party and sends it out once accepted.
	/// </summary>
	public void ExploreEntrance(Building building)
	{
		if (IsExploring())
		{
			OnExploreAction();
			return;
		}
		GameObject dialogObject = Instantiate(Resources.Load("UI/Prefabs/UI_DialogExploreRecommend")) as GameObject;
		dialogObject.transform.SetParent(Singleton<UIManager>.I.SystemGUIParent.transform, false);
		UI_DialogExploreRecommend dialog = dialogObject.GetComponent<UI_DialogExploreRecommend>();
		List<UnitModel.Param> units = new List<UnitModel.Param>(Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.units);
		dialog.SetRecommendInfo(units, units.Count);
		dialog.OnPressOK = (UnitModel.Param[] party) =>
		{
			StartCoroutine(RequestExploreStart(building, party));
		};
	}

	private IEnumerator RequestExploreStart(Building building, UnitModel.Param[] party)
	{
		ExploreSendParam param = new ExploreSendParam();
		param.bId = building.Data.bId;
		foreach (UnitModel.Param unit in party)
		{
			if (unit.Card != null)
			{
				param.ucIds.Add(unit.Card.ucId);
			}
		}
		UserExploreModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<ExploreSendParam, UserExploreModel>(URL_EXPLORE_START, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		m_UserExplore = ret.result;
		IsExploreTransition = true;
		CancelSelectBuilding(null, false);

		GameObject cutSceneObject = Instantiate(Resources.Load("OutGame/Explore/ExploreCutSceneDeparture")) as GameObject;
		ExploreCutSceneDeparture cut = cutSceneObject.GetComponent<ExploreCutSceneDeparture>();
		bool closed = false;
		cut.Setup(m_UserExplore, building.Info.models != null && building.Info.models.Count > 0 ? building.Info.models[0].modelId.ToString() : string.Empty, () => cut.Play(), () => closed = true);
		while (!closed)
		{
			yield return null;
		}
		Destroy(cutSceneObject);
		IsExploreTransition = false;
		ShowExploreBalloon(building);
	}

	private void ShowExploreBalloon(Building building)
	{
		if (m_ExploreBalloon == null)
		{
			GameObject balloonObject = Instantiate(Resources.Load(PREFAB_ROOT + "ExploreBalloon")) as GameObject;
			balloonObject.transform.SetParent(transform, false);
			m_ExploreBalloon = balloonObject.GetComponent<ExploreBalloon>();
		}
		m_ExploreBalloon.SetUp(building, 100f);
		m_ExploreBalloon.Show(IsExploring());
	}

	/// <summary>
	/// Offers to end the running exploration for crystals, or (behind the user's guild encounter
	/// flag) for a guild ticket that calls a monster.
	/// </summary>
	public void OpenExploreSkipMenu()
	{
		ExploreSkipMenu.Open(m_UserExplore, (bool result, int crystal) =>
		{
			if (result)
			{
				StartCoroutine(RequestExploreFinish(crystal));
			}
			CancelSelectBuilding(null, true);
		}, (bool result) =>
		{
			if (result)
			{
				StartCoroutine(RequestExploreFinish(0, ExploreSkipMenu.GetGuildTicketKrId));
			}
			CancelSelectBuilding(null, true);
		});
	}

	private IEnumerator RequestExploreFinish(int crystal, int guildTicketId = 0)
	{
		ExploreSendParam param = new ExploreSendParam();
		param.bId = EXPLORE_BUILDING_ID;
		param.useCrystal = crystal;
		param.useGuildTicket = guildTicketId != 0 ? 1 : 0;
		UserExploreModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<ExploreSendParam, UserExploreModel>(URL_EXPLORE_FINISH, param, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			yield break;
		}
		Singleton<GlobalDataManager>.I.m_Player.status.crystal -= crystal;
		if (guildTicketId != 0)
		{
			Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(i => i.iId == guildTicketId).num--;
		}
		m_UserExplore = null;
		if (m_ExploreBalloon != null)
		{
			m_ExploreBalloon.Show(false);
		}
		Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
	}

	#endregion

	#region other screens

	public void OpenTownEvolMenu()
	{
		CancelSelectBuilding(null, false);
		TownEvolMenu menu = CreateMenu<TownEvolMenu>("TownEvolMenu");
		menu.gameObject.SetActive(true);
		menu.Open(Singleton<GlobalDataManager>.I.m_Player.stockCards, () =>
		{
			Destroy(menu.gameObject);
			CancelSelectBuilding(null, true);
		});
	}

	public void OpenJukeBoxUI()
	{
		OpenSubScreen("UI_JukeBox");
	}

	public void OpenMuseumUI()
	{
		CancelSelectBuilding(null, false);
		Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Museum, true);
	}

	public void OpenAlbumMenu(int bId)
	{
		OpenSubScreen("UI_Album");
	}

	/// <summary>
	/// The illustration gallery of a gallery building, over the town; closing it gives the town back.
	/// </summary>
	public void OpenIllustrationGallery(int bId)
	{
		CancelSelectBuilding(null, false);
		GameObject galleryObject = Instantiate(Resources.Load(IllustrationGallery.UI_DivaGallery.AssetPath)) as GameObject;
		galleryObject.transform.SetParent(Singleton<UIManager>.I.UIParent.transform, false);
		galleryObject.GetComponent<IllustrationGallery.UI_DivaGallery>().Open(bId, () =>
		{
			Destroy(galleryObject);
			CancelSelectBuilding(null, true);
		});
	}

	public void OpenCharaAlbumUI(int bId)
	{
		OpenSubScreen("UI_CharaAlbum");
	}

	public void OpenJewelGeneratorNotificationSettingsUI()
	{
		OpenSubScreen("UI_JewelGeneratorNotificationSettings");
	}

	/// <summary>
	/// Opens a screen of the town over it; the menu is closed first.
	/// </summary>
	private void OpenSubScreen(string name)
	{
		CancelSelectBuilding(null, false);
		GameObject screenObject = Instantiate(Resources.Load("UI/Prefabs/" + name)) as GameObject;
		screenObject.transform.SetParent(Singleton<UIManager>.I.SystemGUIParent.transform, false);
	}

	public UI_BuildTimeShortenTicketDialog GetShortenTicketDialog()
	{
		if (m_ShortenTicketDialog == null)
		{
			m_ShortenTicketDialog = CreateMenu<UI_BuildTimeShortenTicketDialog>("UI_BuildTimeShortenTicketDialog");
		}
		return m_ShortenTicketDialog;
	}

	/// <summary>
	/// Opens the web page of the building's web button.
	/// </summary>
	public void OpenWebView(Building building)
	{
		if (building.Info.webviewButton == null)
		{
			return;
		}
		Singleton<NotificationManager>.I.Open(building.Info.webviewButton.url, null, true);
	}

	#endregion

	/// <summary>
	/// "1d 2h", "2h 5m", "5m 3s" or "3s": the two largest units of a remaining time.
	/// </summary>
	public static string GetRemainingTimeString(TimeSpan time)
	{
		if (time.TotalDays >= 1)
		{
			return string.Format("{0}d {1}h", (int)time.TotalDays, time.Hours);
		}
		if (time.TotalHours >= 1)
		{
			return string.Format("{0}h {1}m", (int)time.TotalHours, time.Minutes);
		}
		if (time.TotalMinutes >= 1)
		{
			return string.Format("{0}m {1}s", (int)time.TotalMinutes, time.Seconds);
		}
		return string.Format("{0}s", Math.Max(0, (int)time.TotalSeconds));
	}
}
