using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A building of the town: its master data (Data), the player's built instance (Info), its level,
/// direction and construction. While under construction (isStartup) its state is a
/// BuildingStateConstruction that finishes when the work time has passed or is skipped.
/// </summary>
public class Building : StageObject
{
	public enum Type
	{
		Normal,
		BasementEntrance,
		Museum,
		Gallery,
		GalleryBasementNext,
		GalleryBasementPre,
		JukeBox,
		EvolveTree,
		AlbumBuilding,
		AlbumBuilding3,
		Projector,
		JewelGenerator,
		CharaAlbumBuilding,
	}

	public enum MoveMode
	{
		None,
		BuildingMove,
		Construction,
	}

	public enum MoveState
	{
		NONE,
		MOVING,
	}

	/// <summary>
	/// Building ids of the kinds of building that have their own menu.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<int, Type> s_TypeByBuildingId = new System.Collections.Generic.Dictionary<int, Type>
	{
		{ 50, Type.BasementEntrance },
		{ 51, Type.Museum },
		{ 52, Type.Gallery },
		{ 53, Type.GalleryBasementNext },
		{ 54, Type.GalleryBasementPre },
		{ 55, Type.JukeBox },
		{ 56, Type.EvolveTree },
		{ 57, Type.AlbumBuilding },
		{ 58, Type.AlbumBuilding3 },
		{ 59, Type.Projector },
		{ 60, Type.JewelGenerator },
		{ 61, Type.CharaAlbumBuilding },
	};

	/// <summary>
	/// Buildings whose construction can never be shortened with a ticket.
	/// </summary>
	private static readonly int[] s_TicketProhibitedIds = { 0, 43, 47 };

	/// <summary>
	/// Buildings that run a trade shop.
	/// </summary>
	private static readonly int[] s_TradeShopIds = { 44, 45 };

	public const string MODEL_ROOT = "Town/Building/";

	private readonly StateContext<Building> m_StateContext = new StateContext<Building>();

	public BuildingModel.Param Data { get; private set; }
	public TownModel.BuiltBuildingInfo Info { get; private set; }
	public int Level { get; set; }
	public Refer.TownDirectionType DirectionType { get; set; }
	public bool IsUpdateDirectionType { get; set; }
	public int useCarpenterNum;
	public GameObject ModelObject { get; private set; }
	public MoveState MoveStateMode { get; private set; }
	public MoveMode CurrentMoveMode { get; private set; }
	public bool IsSelected { get; private set; }

	/// <summary>
	/// True while the building is being built or levelled up.
	/// </summary>
	public bool isStartup
	{
		get { return m_StateContext.CurrentState is BuildingStateConstruction; }
	}

	public StateContext<Building> StateContext
	{
		get { return m_StateContext; }
	}

	public bool IsUsedShortenTicket { get; set; }

	/// <summary>
	/// Takes the building's data and places it: the built instance gives level, position,
	/// direction and the end of a running construction.
	/// </summary>
	public void Setup(BuildingModel.Param data, TownModel.BuiltBuildingInfo info)
	{
		Data = data;
		Info = info;
		Level = info.bLevel;
		useCarpenterNum = info.useCarpenterNum;
		DirectionType = (Refer.TownDirectionType)info.direction;
		transform.localPosition = new Vector3(info.posX, info.posY, 0f);
		TeamID = -1;
		name = "Building" + info.ubId;

		// the look chosen in the model change menu, else the level's model
		TownModel.ChangeModel chosen = info.models.Find(m => m.modelChangeNo == info.currentModelNo);
		BuildingModel.BuildingInfo levelInfo = GetBuildingInfo();
		if (chosen != null)
		{
			StartCoroutine(CoroutineCreateModelObject(BuildingModel.BuildingInfo.GetModelId(chosen.modelId, chosen.themeTimeIds, Singleton<TownManager>.I.Data.shipThemeOrder), false));
		}
		else if (levelInfo != null)
		{
			StartCoroutine(CoroutineCreateModelObject(levelInfo.GetModelId(info.currentModelNo), false));
		}

		if (!string.IsNullOrEmpty(info.endDate) && GetConstructionEndDate() > Singleton<GlobalDataManager>.I.GetServerTime())
		{
			m_StateContext.SetState(new BuildingStateConstruction(this), true);
		}
		else
		{
			m_StateContext.SetState(new BuildingStateIdle(this), true);
		}
	}

	protected override void Update()
	{
		m_StateContext.Update();
	}

	protected override void OnDestroy()
	{
		m_StateContext.OnDestroy();
		base.OnDestroy();
	}

	public DateTime GetConstructionEndDate()
	{
		return DateTime.Parse(Info.endDate, System.Globalization.CultureInfo.InvariantCulture);
	}

	public TimeSpan GetConstructionRemainingTime()
	{
		if (string.IsNullOrEmpty(Info.endDate))
		{
			return TimeSpan.Zero;
		}
		TimeSpan remain = GetConstructionEndDate() - Singleton<GlobalDataManager>.I.GetServerTime();
		return remain.Ticks > 0 ? remain : TimeSpan.Zero;
	}

	/// <summary>
	/// The master row of the current level (or of the level being built).
	/// </summary>
	public BuildingModel.BuildingInfo GetBuildingInfo()
	{
		return Data.cityBuildlingLevelMasterArr.Find(o => o.bLevel == Level);
	}

	/// <summary>
	/// "Name Lv.n" (while building, the level being built).
	/// </summary>
	public string GetLevelLabelName()
	{
		return string.Format("{0} Lv.{1}", Data.name, Level);
	}

	public bool HasMultiLevel()
	{
		return Data.cityBuildlingLevelMasterArr.Count > 1;
	}

	/// <summary>
	/// A finished building whose master has a next level.
	/// </summary>
	public bool EnableLevelUp()
	{
		return !isStartup && Data.cityBuildlingLevelMasterArr.Exists(o => o.bLevel == Level + 1);
	}

	/// <summary>
	/// A finished city building at its top level can join an association.
	/// </summary>
	public bool IsComposeEnable()
	{
		return !isStartup && Data.category == BuildingModel.Category.CITY && HasMultiLevel() && !EnableLevelUp();
	}

	public bool IsTradeShop()
	{
		return Array.IndexOf(s_TradeShopIds, Data.bId) >= 0;
	}

	/// <summary>
	/// The change-model button shows when the building has more than one model to choose from.
	/// </summary>
	public bool IsEnableChangeButton()
	{
		return Info.models != null && Info.models.Count > 1;
	}

	public bool IsBuildingType(Type type)
	{
		Type own;
		return s_TypeByBuildingId.TryGetValue(Data.bId, out own) ? own == type : type == Type.Normal;
	}

	public bool IsBasementEntrance() { return IsBuildingType(Type.BasementEntrance); }
	public bool IsMuseum() { return IsBuildingType(Type.Museum); }
	public bool IsGallery() { return IsBuildingType(Type.Gallery); }
	public bool IsGallerBasementNext() { return IsBuildingType(Type.GalleryBasementNext); }
	public bool IsGalleryBasementPre() { return IsBuildingType(Type.GalleryBasementPre); }
	public bool IsJukeBox() { return IsBuildingType(Type.JukeBox); }
	public bool IsEvolveTree() { return IsBuildingType(Type.EvolveTree); }
	public bool IsAlbumBuilding() { return IsBuildingType(Type.AlbumBuilding) || IsBuildingType(Type.AlbumBuilding3); }
	public bool IsProjector() { return IsBuildingType(Type.Projector); }
	public bool IsJewelGenerator() { return IsBuildingType(Type.JewelGenerator); }
	public bool IsCharaAlbumBuilding() { return IsBuildingType(Type.CharaAlbumBuilding); }

	public bool IsProhibitUseBuildTimeShortenTicket()
	{
		return Array.IndexOf(s_TicketProhibitedIds, Data.bId) >= 0;
	}

	/// <summary>
	/// One ticket per construction.
	/// </summary>
	public bool IsEnableUseBuildTimeShortenTicket()
	{
		return isStartup && !IsProhibitUseBuildTimeShortenTicket() && !IsUsedShortenTicket;
	}

	/// <summary>
	/// A building that matches no menu of its own shows info and move.
	/// </summary>
	public void SetDefaultBuildingMenu()
	{
		BuildingMenu menu = Singleton<TownManager>.I.BuildingMenu;
		menu.SetBuildingNameLabel(GetLevelLabelName());
		menu.SetInfoButton(true);
		menu.SetMoveButton(0 != Data.move);
	}

	/// <summary>
	/// Loads and shows the model of the given id in place of the current one.
	/// </summary>
	public IEnumerator CoroutineCreateModelObject(string modelId, bool isChange)
	{
		string path = MODEL_ROOT + modelId + ".prefab";
		AssetModel asset = null;
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(path, this, r => asset = r));
		if (ModelObject != null)
		{
			Destroy(ModelObject);
		}
		ModelObject = asset != null && asset.asset != null ? Instantiate(asset.asset) as GameObject : new GameObject(modelId);
		ModelObject.transform.SetParent(transform, false);
		// the model's box places the completion banner (CompleteLogo); the building's own takes the taps
		foreach (GameObject obj in new[] { ModelObject, gameObject })
		{
			if (obj.GetComponent<BoxCollider>() == null)
			{
				obj.AddComponent<BoxCollider>();
			}
		}
		RotateModelObject();
	}

	/// <summary>
	/// Turns the model to the building's direction (a quarter turn per step).
	/// </summary>
	public void RotateModelObject()
	{
		if (ModelObject != null)
		{
			ModelObject.transform.localRotation = Quaternion.Euler(0f, 0f, 90f * (int)DirectionType);
		}
	}

	/// <summary>
	/// Starts moving the building: a drag over the town moves it (TownCamera) until it is unselected, which sends its place.
	/// </summary>
	public void OnMoving(MoveMode mode)
	{
		CurrentMoveMode = mode;
		MoveStateMode = MoveState.MOVING;
	}

	public void MoveRelative(Vector3 move)
	{
		if (MoveStateMode == MoveState.MOVING)
		{
			transform.localPosition += move;
		}
	}

	/// <summary>
	/// Ends a move at the current place and sends it to the server.
	/// </summary>
	public void EndMoving()
	{
		if (MoveStateMode != MoveState.MOVING)
		{
			return;
		}
		MoveStateMode = MoveState.NONE;
		CurrentMoveMode = MoveMode.None;
		Singleton<TownManager>.I.RequestServerMoveBuilding(this);
	}

	public void OnSelect()
	{
		IsSelected = true;
	}

	public void OnUnselect()
	{
		IsSelected = false;
		if (MoveStateMode == MoveState.MOVING)
		{
			EndMoving();
		}
	}

	/// <summary>
	/// Takes the built instance the server sent back after a level-up, move or completion.
	/// </summary>
	public void UpdateInfo(TownModel.BuiltBuildingInfo info)
	{
		Info = info;
		Level = info.bLevel;
		useCarpenterNum = info.useCarpenterNum;
	}

	/// <summary>
	/// Starts the construction of the current level (new building or level-up).
	/// </summary>
	public void StartConstruction()
	{
		IsUsedShortenTicket = false;
		m_StateContext.SetState(new BuildingStateConstruction(this), true);
	}

	/// <summary>
	/// Construction is over: the building stands finished at its level.
	/// </summary>
	public void FinishConstruction()
	{
		Info.endDate = string.Empty;
		m_StateContext.SetState(new BuildingStateIdle(this), true);
	}

	private void OnClick()
	{
		Singleton<TownManager>.I.SelectBuilding(this);
	}
}
