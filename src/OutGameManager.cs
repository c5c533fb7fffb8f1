/*
 * Drives the out-game scene flow. Start enters State_Init, which hands over to State_Exec; that
 * state creates the menu and inn UI, then calls ChangeScene with the default scene. ChangeScene
 * blocks input and may defer through the m_OnChangeScene hook. It then fades out, or uses the
 * splash screen, and runs ChangeScene_Impl. That coroutine runs the previous scene's m_CloseGroup
 * teardown, unloads caches, loads masters, checks the asset bundle version, then builds and opens
 * the target UI group and fades back in. The rest covers world map paging, card favorite sync,
 * event list logs, roulettes, action playback and cut-scene transitions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class OutGameManager : Singleton<OutGameManager>
{
	/// <summary>
	/// Area IDs 1 to 8 fall on page 1 and 9 to 999999 on page 2; anything else maps to PageMax in
	/// getWorldMapPageFromAreaID.
	/// </summary>
	public const int WORLD_MAP_AREA_MAX_PAGE_1 = 8;
	public const int WORLD_MAP_AREA_MAX_PAGE_2 = 999999;

	/// <summary>
	/// Ticked every frame from Update; its current state runs the startup sequence.
	/// </summary>
	private UIStateContext<State_Base> m_StateContext;
	/// <summary>
	/// Written only in ChangeScene_Impl, after the previous group has been closed.
	/// </summary>
	private Scene m_CurrentScene = Scene.None;
	/// <summary>
	/// Static and public so it can be set before State_Exec reads it to choose the first scene.
	/// </summary>
	public static Scene m_DefaultScene = Scene.Title;
	/// <summary>
	/// Not None from the moment the scene change actually starts until ChangeScene_Impl swaps it
	/// into m_CurrentScene. IsChangingScene and the guard in ChangeScene read it.
	/// </summary>
	private Scene m_NextScene = Scene.None;
	/// <summary>
	/// Receives the continuation that performs the scene change. It is cleared when that
	/// continuation runs, so a registered hook applies to one transition only.
	/// </summary>
	public System.Action<System.Action> m_OnChangeScene;
	public bool IsChangingScene(){ return m_NextScene != Scene.None;}

	public UI_Menu Menu { get; private set; }
	/// <summary>
	/// The inn UI outlives scene changes: leaving Inn only hides it, and it is destroyed only when
	/// entering the dungeon-like scenes handled by DestroyGroupInnUI.
	/// </summary>
	private UIController m_GroupInn;
	private UIController m_CurrentGroup = null;
	public UIController CurrentGroup { get { return m_CurrentGroup; } }
	[SerializeField]
	private float m_FadeTimeSec = 0.3f; // フェード時間
	public float FadeTimeSec { get { return m_FadeTimeSec; } }

	/// <summary>
	/// Kept alive across visits. Leaving Town suspends it and returning resumes it; it is destroyed
	/// for the dungeon-like scenes or in OnDestroy.
	/// </summary>
	private TownManager m_TownManager = null;

	/// <summary>
	/// Teardown action set by the scene being entered and run at the start of the next
	/// ChangeScene_Impl, then reset to null.
	/// </summary>
	private System.Action m_CloseGroup = null;

	/// <summary>
	/// Set by the Town teardown and cleared by the TownManager.Suspend callback. ChangeScene_Impl
	/// waits frame by frame while it is true.
	/// </summary>
	private bool m_isCloseWait = false;

	public UserActionLog userActionLog;

	/// <summary>
	/// This manager's own GameObject is the owner key passed to ResourceManager.Unload during scene
	/// changes.
	/// </summary>
	public GameObject CachedResourcesOwnerObject { get { return gameObject; } }

	public OutGameManager() : base()
	{
		m_WeaponShopAssetNameKr = string.Empty;
		m_StateContext = new UIStateContext<State_Base>();
		userActionLog = new UserActionLog();
	}

	/// <summary>
	/// Fades to black instantly with zero durations and clears the camera to black, so nothing
	/// shows before the first scene fades in.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (Singleton<TransitionManager>.IsValid())
			Singleton<TransitionManager>.I.FadeOut(0.0f, 0.0f, null, null);

		camera.backgroundColor = Color.black;
	}

	// Use this for initialization
	void Start()
	{
		// State_Init performs one-time setup and moves to State_Exec on its first Update.
		m_StateContext.SetState(new State_Init(this));
	}

	// Update is called once per frame
	void Update()
	{
		m_StateContext.Update();
	}

	/// <summary>
	/// Releases the town manager and the two master tables that ChangeScene_Impl loads, before the
	/// base singleton teardown.
	/// </summary>
	protected override void OnDestroy()
	{
		if (m_TownManager != null)
		{
			DestroyImmediate(m_TownManager);
			m_TownManager = null;
		}

		if (Singleton<GlobalDataManager>.IsValid())
		{
			Singleton<GlobalDataManager>.I.ClearPassiveSkillGroupMaster();
			Singleton<GlobalDataManager>.I.ClearRaceNameMaster();
		}
		base.OnDestroy();
	}

	public Scene GetCurrentScene()
	{
		return this.m_CurrentScene;
	}

	public void RefreshInnWeaponUI()
	{
		// No-op until State_Exec or an Inn visit has created the inn UI.
		if (m_GroupInn == null) return;

		var inn = m_GroupInn as UI_Inn;
		inn.InitWeaponUI();
	}

	public void RefreshInnAccessoryUI()
	{
		if (m_GroupInn == null) return;

		var inn = m_GroupInn as UI_Inn;
		inn.InitAccessoryUI();
	}

	/// <summary>
	/// Defaults to InfinitePortal; PartyFixDungeon is chosen only when a current location exists
	/// and is a challenge dungeon.
	/// </summary>
	public void ChangeDungeonScene()
	{
		LocationModel.Param currentLocation = Singleton<GlobalDataManager>.I.m_CurrentLocation;
		Scene scene = Scene.InfinitePortal;
		if (currentLocation != null)
		{
			if (currentLocation.IsChallengeDungeon)
			{
				scene = Scene.PartyFixDungeon;
			}
		}
		// シーン遷移
		ChangeScene(scene);
	}

	//----------------------------------------------------------------------
	/**
	 * シーン遷移関係
	 */
	public void ChangeScene(Scene scene, bool forceChange = true)
	{
		// Ignores the request while another transition is pending, that is, after its continuation
		// has set m_NextScene.
		if (this.m_NextScene != Scene.None) return;

		// With forceChange false, re-entering the current scene is skipped; by default the scene
		// is reloaded anyway.
		if (!forceChange && m_CurrentScene == scene)
		{
			return;
		}

		// Blocks touches during the transition. It is released in the splash branch below or when
		// the color-out completes.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		// For these scenes the home info refresh starts as a separate coroutine. The transition
		// does not wait for it.
		switch (scene)
		{
			case Scene.Area:
			case Scene.Inn:
			case Scene.Portal:
			case Scene.Gacha:
			case Scene.Town:
				StartCoroutine(UpdateOutGameInfoKr());
				break;
			default:
				break;
		}

		// With a splash screen present there is no color fade, so the collider sprite is hidden
		// and the fade texture is made fully transparent.
		if (Splash.Instance != null)
		{
			Singleton<UIManager>.I.CommonUI.FrontalColliderSpriteVisible = false;
			Singleton<UIManager>.I.CommonUI.FadeTexture.color = new Color(0f, 0f, 0f, 0f);
		}

		// Captures scene by reference. During the first in-game quest tutorial a request for Area
		// is rewritten to Intro before it is stored.
		System.Action execute_change_scene = () =>
		{
			if (Singleton<GlobalDataManager>.I.m_Tutorial.IsInGameFirstQuestTutorial() && scene == Scene.Area)
			{
				scene = Scene.Intro;
			}

			this.m_OnChangeScene = null;
			this.m_NextScene = scene;

			if (Splash.Instance != null)
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				Singleton<UIManager>.I.CommonUI.FrontalColliderSpriteVisible = true;

				if (Menu != null)
				{
					Menu.ScreenInTopMenu();
					Menu.ScreenInItemAndMenu();
					Menu.ScreenInBottomMenu();
					Menu.CloseAll();
				}

				StartCoroutine(this.ChangeScene_Impl());
			}
			else
			{
				var ti = new TransitionManager.TransitionInfo();
				ti.time = this.m_FadeTimeSec;
				ti.isShowHint = true;
				// m_NextScene was just set from scene, so the hint is hidden only when the target
				// is None and SceneManager has no previous scene.
				if ((m_NextScene == Scene.None) && (SceneManager.OldScene == SceneManager.Scene.None))
				{
					ti.isShowHint = false;
				}
				// ゲームルームに遷移する際は、ヒント非表示
				if (m_NextScene == Scene.GoToInGame)
				{
					ti.isShowHint = false;
				}
				// Runs only after the fade-out finishes, so the menu reset and ChangeScene_Impl
				// happen off-screen.
				ti.onComplete = () =>
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

					if (Menu != null)
					{
						Menu.ScreenInTopMenu();
						Menu.ScreenInItemAndMenu();
						Menu.ScreenInBottomMenu();
						Menu.CloseAll();
					}

					this.StartCoroutine(this.ChangeScene_Impl());
				};
				Singleton<TransitionManager>.I.ColorOut(ti);
			}
		};

		// A registered hook gets the continuation and decides when, or whether, to call it.
		// Without a hook the change starts at once.
		if (m_OnChangeScene != null)
		{
			this.m_OnChangeScene(execute_change_scene);
		}
		else
		{
			execute_change_scene();
		}
	}

	IEnumerator ChangeScene_Impl()
	{
		// Must run before the swap below, because the timing choice depends on both the old and
		// the new scene.
		CheckMeasurementPreProc();

		System.GC.Collect();

		/* 遷移元の後始末処理 */
		// GC負荷穴塞ぎ
		if (m_CloseGroup != null)
		{
			m_CloseGroup();
			while (m_isCloseWait)
			{
				yield return new WaitForEndOfFrame();
			}
			m_CloseGroup = null;
			this.m_isCloseWait = false;
		}

		// From here on m_CurrentScene is the target. CheckToBackLoadingSpriteAnimation and
		// CheckSpTips rely on that.
		m_CurrentScene = m_NextScene;
		m_NextScene = Scene.None;

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Unloads resources owned by the inn UI while keeping its GameObject.
		if (m_GroupInn != null)
		{
			Singleton<ResourceManager>.I.Unload(m_GroupInn);
		}

		CheckToBackLoadingSpriteAnimation();
		CheckSpTips();

		if (Singleton<CharacterManager>.IsValid())
			Singleton<ResourceManager>.I.Unload(Singleton<CharacterManager>.I);

		if (Singleton<SoundManager>.IsValid())
		{
			Singleton<SoundManager>.I.ClearAudioCache();
			Singleton<SoundManager>.I.UnloadImmediate();
		}
		
		Singleton<EffectManager>.I.ClearEffectCache();
		Singleton<ResourceManager>.I.Unload(CachedResourcesOwnerObject);
		Singleton<ResourceManager>.I.CheckRemoveAllAsset(unloadUnengaged: false);
		Singleton<EffectManager>.I.CleanUpQuestEffects();
		Singleton<ProjectileWeaponManager>.I.Unload();

		// Master tables are dropped for GoToInGame and Town and left alone for Fatal. For every
		// other scene both are loaded in order. If either one is not initialized afterwards, the
		// flow switches to Fatal and this coroutine stops.
		switch (this.m_CurrentScene)
		{
			case Scene.GoToInGame:
			case Scene.Town:
			{
				Singleton<GlobalDataManager>.I.ClearPassiveSkillGroupMaster();
				Singleton<GlobalDataManager>.I.ClearRaceNameMaster();
			}	break;
			case Scene.Fatal:
				break;
			default: 
			{
				yield return StartCoroutine(Singleton<GlobalDataManager>.I.LoadPassiveSkillGroupMaster());
				if (!Singleton<GlobalDataManager>.I.m_PassiveSkillGroupMaster.initilaized)
				{
					SceneManager.ChangeOutGame(Scene.Fatal);
					yield break;
				}

				yield return StartCoroutine(Singleton<GlobalDataManager>.I.LoadRaceNameMaster());
				if (!Singleton<GlobalDataManager>.I.m_RaceNameMaster.initilaized)
				{
					SceneManager.ChangeOutGame(Scene.Fatal);
					yield break;
				}
			}	break;
		}

		// StampManager is unloaded for every target except GoToInGame, which gets OnGotoInGame
		// instead.
		if (Singleton<StampManager>.IsValid())
		{
			if (this.m_CurrentScene != Scene.GoToInGame)
			{
				Singleton<StampManager>.I.Unload();
			}
			else
			{
				Singleton<StampManager>.I.OnGotoInGame();
			}
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Util.GCCollect();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		/* 遷移先の下準備処理 */
		switch (this.m_CurrentScene)
		{
			case Scene.Title:
			case Scene.GoToInGame:
			case Scene.Fatal:
				break;
			default:
			{
				bool isSuccess = false;
				bool isExec = true;

				// アセットバンドルのバージョンアップ確認
				Singleton<NetworkManager>.I.Request<AssetBundleVersionModel>(
					AssetBundleVersionModel.URL,
					(ret) =>
					{
						isSuccess = (ret.Error == App.Network.Error.None);
						isExec = false;
					}
				);

				while(isExec)
				{
					yield return new WaitForEndOfFrame();
				}

				if (isSuccess)
				{
					isExec = true;
					Singleton<GlobalDataManager>.I.UpdateAssetBundleVersionRequest(
						() =>
						{
							isExec = false;
						}
					);

					while(isExec)
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}	break;
		}

		// Out-game effects are loaded at most once for these scenes, guarded by IsOutGameReady.
		switch(this.m_CurrentScene)
		{
			case Scene.Dream:
			case Scene.Intro:
			case Scene.Area:
			case Scene.Inn:
			case Scene.Portal:
			case Scene.Town:
			{
				if (!Singleton<EffectManager>.I.IsOutGameReady)
				{
					yield return StartCoroutine(Singleton<EffectManager>.I.LoadOutgameAsync());
				}
			}	break;
			default:	break;
		}

		// Entering Inn starts the inn UI's async load; entering GoToInGame cleans it up instead.
		switch (m_CurrentScene)
		{
			case Scene.Inn:
			{
				if (m_GroupInn != null)
				{
					var inn = m_GroupInn as UI_Inn;
					inn.LoadAsync();
				}
			}	break;
			case Scene.GoToInGame:
			{
				if (m_GroupInn != null)
				{
					var inn = m_GroupInn as UI_Inn;
					inn.Cleanup();
				}
			}break;
			default: break;
		}

		// 遷移先へ
		switch (this.m_CurrentScene)
		{
			// Looks for the current event by quest location ID first, then by area ID. A match is
			// recorded in save data before control passes to the in-game scene, and no out-game
			// group is opened.
			case Scene.GoToInGame:
			{
				int loctionId = Singleton<GlobalDataManager>.I.m_CurrentQuest.locationId;
				var eventParam = Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Find((LocationEventModel.Param e) => { return e.locationId == loctionId; });

				// locationid指定で見つからない場合はareaId基準で確認する
				if (eventParam == null)
				{
					int areaId = Singleton<GlobalDataManager>.I.m_CurrentArea.areaId;
					eventParam = Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Find((LocationEventModel.Param e) => { return e.areaId == areaId; });
				}

				if (eventParam != null)
				{
					Singleton<GlobalDataManager>.I.m_CommonSaveData.InsertEventLocationIdRecord(eventParam.locationId);
				}

				CheckMeasurementPostProc();
				SceneManager.ChangeScene(SceneManager.Scene.InGame);
				yield break;
			}
			// Town is driven by the TownManager prefab rather than a UI group. The close action
			// stores the result of Suspend back into m_TownManager. This path ends without the
			// Open and fade-in below.
			case Scene.Town:
			{
				if (m_TownManager == null)
				{
					var townManagerObject = Instantiate(UnityEngine.Resources.Load("Town/Prefabs/TownManager")) as GameObject;
					m_TownManager = townManagerObject.GetComponent<TownManager>();
					m_TownManager.transform.parent = this.transform;
				}
				else
				{
					m_TownManager.Resume();
				}

				m_CloseGroup = () =>
				{
					if (m_TownManager != null)
					{
						this.m_isCloseWait = true;
						m_TownManager = m_TownManager.Suspend(() =>
						{
							this.m_isCloseWait = false;
						});
					}
				};

				CheckMeasurementPostProc();
				yield break;
			}
			// Reuses the inn UI if it already exists. Its close action hides it instead of
			// destroying it, so the next Inn visit skips instantiation.
			case Scene.Inn:
			{
				if (m_GroupInn == null)
				{
					var innObject = Instantiate(Resources.Load("UI/Prefabs/UI_Inn")) as GameObject;
					innObject.transform.parent = Singleton<UIManager>.I.UIParent.transform;
					innObject.transform.localScale = UnityEngine.Vector3.one;
					m_GroupInn = innObject.GetComponent<UIController>();
					var inn = m_GroupInn as UI_Inn;
					inn.LoadAsync();
				}

				m_CurrentGroup = m_GroupInn;
				m_CloseGroup = () =>
				{
					m_CurrentGroup.Close();
					m_CurrentGroup.gameObject.SetActive(false);
					m_CurrentGroup = null;
				};
			}	break;
			// These scenes first destroy the persistent inn UI and town manager and then build
			// their own group.
			case Scene.Explore:
			case Scene.Museum:
			case Scene.InfinitePortal:
			case Scene.Vote:
			case Scene.JetTravel:
			case Scene.PartyFixDungeon:
			{
				DestroyGroupInnUI();
				DestroyTownManager();
				CreateUIController(m_CurrentScene);
			}	break;
			// The prefab is looked up by the enum name; for example, Scene.Gacha loads
			// "UI/Prefabs/UI_Gacha".
			default:
			{
				CreateUIController(m_CurrentScene);
			}	break;
		}

		// Open reports success through the callback. Success fades in, by color without a splash
		// and through Splash.FadeIn only for Area, Portal and Inn when a splash exists. Failure
		// redirects to Fatal.
		if (m_CurrentGroup != null)
		{
			m_CurrentGroup.Open(result => {
				CheckMeasurementPostProc();

				if (result)
				{
					if (Splash.Instance == null)
					{
						var ti = new TransitionManager.TransitionInfo();
						ti.time = this.m_FadeTimeSec;
						Singleton<TransitionManager>.I.ColorIn(ti);
					}
					else
					{
						if (m_CurrentScene == Scene.Area || m_CurrentScene == Scene.Portal || m_CurrentScene == Scene.Inn)
						{
							Splash.FadeIn();
						}
					}
				}
				else
				{
					ChangeScene(Scene.Fatal);
				}
			});
		}
		else
		{
			CheckMeasurementPostProc();
		}
	}

	/// <summary>
	/// The startup chain None to Title, Title to StartupDownload and StartupDownload to Area keeps
	/// the Register timer running and starts nothing else. For example, StartupDownload to Area
	/// returns here without starting QuestTop. Any other transition resets Register and starts the
	/// timer for the target scene.
	/// </summary>
	private void CheckMeasurementPreProc()
	{
		if (!Singleton<TimeManager>.IsValid()) return;

		if ((m_NextScene == Scene.Title && m_CurrentScene == Scene.None)
			|| (m_NextScene == Scene.StartupDownload && m_CurrentScene == Scene.Title)
			|| (m_NextScene == Scene.Area && m_CurrentScene == Scene.StartupDownload))
		{
			Singleton<TimeManager>.I.PauseMeasurement(TimeMeasurementLogModel.TypeId.Register);
			Singleton<TimeManager>.I.ResumeMeasurement(TimeMeasurementLogModel.TypeId.Register);
			return;
		}
		else
		{
			Singleton<TimeManager>.I.ResetMeasurement(TimeMeasurementLogModel.TypeId.Register);
		}

		if (m_NextScene == Scene.Area)
		{
			Singleton<TimeManager>.I.StartMeasurement(TimeMeasurementLogModel.TypeId.QuestTop);
		}
		else if (m_NextScene == Scene.Town)
		{
			Singleton<TimeManager>.I.StartMeasurement(TimeMeasurementLogModel.TypeId.Town);
		}
		else if (m_NextScene == Scene.Inn)
		{
			Singleton<TimeManager>.I.StartMeasurement(TimeMeasurementLogModel.TypeId.Party);
		}
		else if (m_NextScene == Scene.Portal)
		{
			Singleton<TimeManager>.I.StartMeasurement(TimeMeasurementLogModel.TypeId.CoopPortal);
		}
		else if (m_NextScene == Scene.Gacha)
		{
			Singleton<TimeManager>.I.StartMeasurement(TimeMeasurementLogModel.TypeId.Gacha);
		}
		else if (m_NextScene == Scene.GoToInGame)
		{
			if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop)
			{
				Singleton<TimeManager>.I.PauseMeasurement(TimeMeasurementLogModel.TypeId.CoopQuest);
				Singleton<TimeManager>.I.ResumeMeasurement(TimeMeasurementLogModel.TypeId.CoopQuest);
			}
			else
			{
				Singleton<TimeManager>.I.StartMeasurement(TimeMeasurementLogModel.TypeId.SingleQuest);
			}
		}
	}

	/// <summary>
	/// Called once the target scene is ready. Area stops both Register and QuestTop; Inn, Portal
	/// and Gacha stop their timers; Town and the quest timers are paused and resumed.
	/// </summary>
	private void CheckMeasurementPostProc()
	{
		if (!Singleton<TimeManager>.IsValid()) return;

		if (m_CurrentScene == Scene.Area)
		{
			Singleton<TimeManager>.I.StopMeasurement(TimeMeasurementLogModel.TypeId.Register);
		}

		if (m_CurrentScene == Scene.Area)
		{
			Singleton<TimeManager>.I.StopMeasurement(TimeMeasurementLogModel.TypeId.QuestTop);
		}
		else if (m_CurrentScene == Scene.Inn)
		{
			Singleton<TimeManager>.I.StopMeasurement(TimeMeasurementLogModel.TypeId.Party);
		}
		else if (m_CurrentScene == Scene.Town)
		{
			Singleton<TimeManager>.I.PauseMeasurement(TimeMeasurementLogModel.TypeId.Town);
			Singleton<TimeManager>.I.ResumeMeasurement(TimeMeasurementLogModel.TypeId.Town);
		}
		else if (m_CurrentScene == Scene.Portal)
		{
			Singleton<TimeManager>.I.StopMeasurement(TimeMeasurementLogModel.TypeId.CoopPortal);
		}
		else if (m_CurrentScene == Scene.Gacha)
		{
			Singleton<TimeManager>.I.StopMeasurement(TimeMeasurementLogModel.TypeId.Gacha);
		}
		else if (m_CurrentScene == Scene.GoToInGame)
		{
			if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop)
			{
				Singleton<TimeManager>.I.PauseMeasurement(TimeMeasurementLogModel.TypeId.CoopQuest);
				Singleton<TimeManager>.I.ResumeMeasurement(TimeMeasurementLogModel.TypeId.CoopQuest);
			}
			else
			{
				Singleton<TimeManager>.I.PauseMeasurement(TimeMeasurementLogModel.TypeId.SingleQuest);
				Singleton<TimeManager>.I.ResumeMeasurement(TimeMeasurementLogModel.TypeId.SingleQuest);
			}
		}
	}

	private void DestroyGroupInnUI()
	{
		if (m_GroupInn != null)
		{
			Destroy(m_GroupInn.gameObject);
			m_GroupInn = null;
		}
	}

	private void DestroyTownManager()
	{
		if (m_TownManager != null)
		{
			Destroy(m_TownManager.gameObject);
			m_TownManager = null;
		}
	}

	/// <summary>
	/// Every instantiated group gets a close action that closes and destroys it, unlike the Inn
	/// group, which is only hidden.
	/// </summary>
	private void CreateUIController(Scene scene)
	{
		var groupObject = Instantiate(Resources.Load("UI/Prefabs/UI_" + scene.ToString())) as GameObject;
		m_CurrentGroup = groupObject.GetComponent<UIController>();

		m_CurrentGroup.transform.parent = Singleton<UIManager>.I.UIParent.transform;
		m_CurrentGroup.transform.localScale = UnityEngine.Vector3.one;

		m_CloseGroup = () =>
		{
			m_CurrentGroup.Close();
			Destroy(m_CurrentGroup.gameObject);
			m_CurrentGroup = null;
		};
	}

	/// <summary>
	/// Whatever button closes the dialog, the game is soft-reset.
	/// </summary>
	private void ShowAssetBundleVersionUpDialog()
	{
		var common = Singleton<UIManager>.I.CommonUI;
		var type = Dialog.Type.OK;
		var msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.DETECTION_STARTUPDOWNLOADDATA_VERSIONUP);
		common.OpenDialog(
			type,
			msg,
			(r) => {
				Singleton<GlobalDataManager>.I.SoftReset();
			}
		);
	}

	/// <summary>
	/// Examples: areaId 8 gives Page1, 9 gives Page2, and 0 or any negative value gives PageMax.
	/// </summary>
	public WorldMapPage getWorldMapPageFromAreaID(int areaId)
	{
		if (areaId > 0 && areaId <= WORLD_MAP_AREA_MAX_PAGE_1)
		{
			return WorldMapPage.Page1;
		}
		else if (areaId > WORLD_MAP_AREA_MAX_PAGE_1 && areaId <= WORLD_MAP_AREA_MAX_PAGE_2)
		{
			return WorldMapPage.Page2;
		}
		else
		{
			return WorldMapPage.PageMax;
		}
	}

	/// <summary>
	/// True only when both areas fall on the same real page. With the current area at 3, areaId 7
	/// gives true and 12 gives false; a current area outside both ranges always gives false.
	/// </summary>
	public bool isAreaInCurrentWorldMapPage(int areaId)
	{
		WorldMapPage worldMapPageOfCurrentArea = getWorldMapPageFromAreaID(Singleton<GlobalDataManager>.I.m_CurrentArea.areaId);
		if (worldMapPageOfCurrentArea < WorldMapPage.PageMax && worldMapPageOfCurrentArea == getWorldMapPageFromAreaID(areaId))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// PageMax marks an area ID outside both page ranges; it also works as the upper bound in
	/// comparisons.
	/// </summary>
	public enum WorldMapPage : int
	{
		Page1 = 0,
		Page2,
		PageMax
	}

	/// <summary>
	/// A null current area falls back to the Area BGM.
	/// </summary>
	public SoundManager.BGM getSoundMngIdxMapBGM()
	{
		if ( Singleton<GlobalDataManager>.I.m_CurrentArea != null && getWorldMapPageFromAreaID(Singleton<GlobalDataManager>.I.m_CurrentArea.areaId) == WorldMapPage.Page2 ) 
		{
			return SoundManager.BGM.World02;
		}
		else
		{
			return SoundManager.BGM.Area;
		}
	}

	//--------------------------------------- 描画側カードお気に入り登録関連 ---------------------------------------
	public bool IsUpdateCardFavorite
	{
		get { return isUpdateCardFavorite; }
		set { isUpdateCardFavorite = value; }
	}

	/// <summary>
	/// 所持カードお気に入り情報一括登録
	/// </summary>
	public void RequestCardUpdateFavorite(System.Action onComplete = null)
	{
		if (IsUpdateCardFavorite)
		{
			var sendParam = new CardUpdateFavoriteSendParam();
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
			Singleton<NetworkManager>.I.Request<CardUpdateFavoriteSendParam, CardUpdateFavoriteModel>(
				CardUpdateFavoriteSendParam.URL, sendParam,
				(response) =>
				{
					var error = response.Error;
					if (error == App.Network.Error.None)
					{
						IsUpdateCardFavorite = false;
						Singleton<GlobalDataManager>.I.m_Player.SetStockCards(response.result.cards);
						Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
						if (onComplete != null)
							onComplete();
						return;
					}

					Singleton<UIManager>.I.CommonUI.OpenDialog(
						Dialog.Type.YesNo,
						response.Error,
						(result) =>
						{
							if (result == Dialog.Result.Yes)
							{
								RequestCardUpdateFavorite(onComplete);
							}
							else
							{
								Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
								SceneManager.ChangeOutGame(Scene.Fatal);
							}
						}
					);
				}
			);
		}
		else
		{
			if (onComplete != null)
				onComplete();
		}
	}
	//--------------------------------------------------------------------------------------------------------------
	private bool isUpdateCardFavorite;

	/// <summary>
	/// 事前読み込みしたアセットバンドルをアウトゲームのローディングアニメーションに
	/// </summary>
	private void CheckToBackLoadingSpriteAnimation()
	{
		// Returns the loading animation to the default unless a custom one is set or the new scene
		// is InfinitePortal or GoToInGame.
		if (!Singleton<UIManager>.IsValid())
		{
			return;
		}

		// 指定カスタムローディング中はスキップ
		if (Singleton<GraphicsManager>.I.IsCustomLoadingAnimationSet)
		{
			return;
		}

		// 除外シーン以外
		if (m_CurrentScene != Scene.InfinitePortal && m_CurrentScene != Scene.GoToInGame)
		{
			Singleton<GraphicsManager>.I.LoadingSpriteAnimation = null;
			Singleton<UIManager>.I.CommonUI.SetDefaultLoadingAnimation();
		}
	}

	/// <summary>
	/// spTipsの情報をクリアする
	/// </summary>
	private void CheckSpTips()
	{
		// ただいま、かえりなさいはクリアしない(quest action shortを見たい為)
		// 除外シーン以外
		if (m_CurrentScene != Scene.InfinitePortal
			&& m_CurrentScene != Scene.GoToInGame
			&& Singleton<GlobalDataManager>.IsValid())
		{
			Singleton<GlobalDataManager>.I.m_spTipsGroups = null;
		}
	}

	/// <summary>
	/// EventListのActionLogを送る
	/// </summary>
	public void RequestEventListActionLog()
	{
		UserActionLog.EventList.Status statusEventList = Singleton<OutGameManager>.I.userActionLog.eventList.peek;
		if (statusEventList == null)
		{
			statusEventList = Singleton<OutGameManager>.I.userActionLog.eventList.SetReferer(EventListActionLogModel.eRefererType.None);
		}
		if (!statusEventList.SendEventList)
		{
			return;
		}

		statusEventList.IsSendEventList = true;
		EventListActionLogModel.Request logData = new EventListActionLogModel.Request();
		logData.SetupEventList(statusEventList);
		Singleton<NetworkManager>.I.Request<EventListActionLogModel.Request, EventListActionLogModel>(EventListActionLogModel.URL, logData,
																										(EventListActionLogModel response) =>{;}
		);
	}

	/// <summary>
	/// EventListDetailのActionLogを送る
	/// </summary>
	public void RequestEventListDetailActionLog()
	{
		if (!Singleton<OutGameManager>.I.userActionLog.eventList.IsSendEventList)
		{
			return;
		}
		UserActionLog.EventList.Status statusEventList = Singleton<OutGameManager>.I.userActionLog.eventList.dequeue;
		if (statusEventList == null || !statusEventList.detail.CheckSend())
		{
			return;
		}

		EventListActionLogModel.Request logData = new EventListActionLogModel.Request();
		logData.SetupEventDetail(statusEventList);
		Singleton<NetworkManager>.I.Request<EventListActionLogModel.Request, EventListActionLogModel>(EventListActionLogModel.URL, logData,
																										(EventListActionLogModel response) =>{;}
		);
	}

	/// <summary>
	/// デイリーボーナスダイアログからルーレットを表示する
	/// </summary>
	/// <param name="daily">Daily.</param>
	/// <param name="bgEnable">If set to <c>true</c> background enable.</param>
	/// <param name="onComplete">On complete.</param>
	public void CreateRoulette(DailyBonusModel.Param daily, bool bgEnable, System.Action<UI_Roulette> onComplete = null)
	{
		if (daily == null || daily.rouletteReward == null)
		{
			return;
		}
		CreateImp(daily.rouletteReward, daily.campaignBonus, daily.totalLoginCount, bgEnable, onComplete);
	}

	/// <summary>
	/// リンクスからルーレットを表示する
	/// </summary>
	/// <param name="param">Param.</param>
	/// <param name="bgEnable">If set to <c>true</c> background enable.</param>
	/// <param name="onComplete">On complete.</param>
	public void CreateRoulette(RouletteModel.Param param, bool bgEnable, System.Action<UI_Roulette> onComplete = null)
	{
		if (param == null)
		{
			return;
		}
		CreateImp(param, null, -1, bgEnable, onComplete);
	}

	/// <summary>
	/// Replaces any roulette already on the menu. It loads the roulette prefab, plus the background
	/// prefab when bgEnable is set. If the roulette prefab is missing from the results, nothing is
	/// built and onComplete is not called.
	/// </summary>
	public void CreateImp(RouletteModel.Param param, DailyBonusModel.CampaignBonus campaignBonus, int totalLoginCount, bool bgEnable, System.Action<UI_Roulette> onComplete = null)
	{
		// すでにルーレットが表示されている場合は、表示されているルーレットを消す
		if (Singleton<OutGameManager>.IsValid() &&
			Singleton<OutGameManager>.I.Menu != null && 
			Singleton<OutGameManager>.I.Menu.Roulette != null)
		{
			Destroy(Singleton<OutGameManager>.I.Menu.Roulette.gameObject);
			Singleton<OutGameManager>.I.Menu.Roulette = null;
		}

		// 表示に使うプレハブ取得 
		var roulettePath = RouletteModel.GetRouletteModelPath(param.id);
		var backPath = RouletteModel.GetRouletteBackModelPath(param.id);

		List<string> loadPaths = new List<string>(2);
		loadPaths.Add(roulettePath);
		if (bgEnable)
		{
			loadPaths.Add(backPath);
		}
		Singleton<ResourceManager>.I.LoadAsyncRequest(loadPaths, Singleton<OutGameManager>.I, (ret) =>
		{
			if (ret.results.ContainsKey(roulettePath))
			{
				var rouletteObj = Instantiate(ret.results[roulettePath].asset) as GameObject;
				rouletteObj.transform.parent = Singleton<OutGameManager>.I.transform;
				rouletteObj.transform.localPosition = Vector3.zero;
				rouletteObj.transform.localScale = Vector3.one;
				rouletteObj.transform.localRotation = Quaternion.identity;

				var childs = rouletteObj.GetComponentsInChildren<Transform>();
				foreach (Transform trans in childs)
				{
					// Moves the whole hierarchy onto the StageAction layer so the roulette's own
					// camera can isolate it.
					trans.gameObject.layer = LayerMask.NameToLayer("StageAction");
				}

				// カメラ位置調整
				var cameraComponent = rouletteObj.gameObject.GetComponentInChildren<UnityEngine.Camera>();
				// Shift binds tighter than &, so this is (1 << StageAction) & ~(1 << Water); only
				// the StageAction bit remains unless both names map to the same layer.
				cameraComponent.cullingMask = 1 << LayerMask.NameToLayer("StageAction") & ~(1 << LayerMask.NameToLayer("Water"));
				cameraComponent.depth = 4.0f;	// アウトゲームカメラより前に出したい

				var rouletteComp = rouletteObj.GetComponent<UI_Roulette>();
				rouletteComp.Setup(param);
				rouletteComp.m_Root.SetActive(false);  // Setup後に非表示にする

				if (Singleton<OutGameManager>.IsValid() && Singleton<OutGameManager>.I.Menu != null)
				{
					Singleton<OutGameManager>.I.Menu.Roulette = rouletteComp;
				}

				if (campaignBonus != null)
				{
					rouletteComp.CampaignBonus = campaignBonus;
				}

				// -1 is the sentinel meaning no login count to show.
				if (totalLoginCount > -1)
				{
					rouletteComp.TotalLoginCount = totalLoginCount;
				}

				// The background is parented to the roulette camera, so it stays centred in that
				// camera's view.
				if (bgEnable && rouletteComp != null && ret.results.ContainsKey(backPath))
				{
					rouletteComp.IsBgEnable = true;
					var backObj = Instantiate(ret.results[backPath].asset) as GameObject;
					backObj.transform.parent = cameraComponent.transform;
					backObj.transform.localPosition = Vector3.zero;
					backObj.transform.localScale = Vector3.one;
					backObj.transform.localRotation = Quaternion.identity;

					rouletteComp.SetBackGroundObj(backObj);
				}

				// ロード処理後
				if (onComplete != null)
				{
					onComplete(rouletteComp);
				}
			}
		}, true);
	}

	/// <summary>
	/// 現在のルーレットを表示しているかどうか
	/// <returns><c>true</c>, if playing roulette was ised, <c>false</c> otherwise.</returns>
	/// </summary>
	public bool IsPlayingRoulette()
	{
		if (Menu != null && Menu.Roulette != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// アウトゲームのアクションを再生する.
	/// </summary>
	public void PlayAction(string fileName, System.Action onComplete = null, System.Action onLoadComplete = null, bool enableSkip = true, bool needBackGroundGrayOut = true)
	{
		GameObject actionPlayerObject = Instantiate(Resources.Load("UI/Prefabs/OutGameActionPlayer")) as GameObject;
		actionPlayerObject.transform.SetParent(Singleton<UIManager>.I.SystemGUIParent.transform, false);

		var actionPlayer = actionPlayerObject.GetComponent<OutGameActionPlayer>();
		actionPlayer.Open(
			fileName,
			() => {
				Destroy(actionPlayerObject.gameObject);
				Util.SafeInvoke(onComplete);
			},
			() => {
				Util.SafeInvoke(onLoadComplete);
			},
			enableSkip,
			needBackGroundGrayOut
		);
	}

	/// <summary>
	/// Goes straight to JetTravel during a tutorial or once the jet travel tutorial flag is saved.
	/// Otherwise the flag is saved first and the cut scene plays before the transition, so the cut
	/// scene plays only once.
	/// </summary>
	public void ChangeSceneToJetTravel(System.Action onPlayJetTravelTutorialScene = null)
	{
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() || Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("jet_travel_open_area_tutorial"))
		{
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.JetTravel);
		}
		else
		{
			if (onPlayJetTravelTutorialScene != null)
			{
				onPlayJetTravelTutorialScene();
			}

			Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("jet_travel_open_area_tutorial");
			PlayChangeSceneCutScene(
				AssetModel.CutScene.GetCutScenePath("CutScene_0017"),
				"JetTravelTop",
				"dl_se_tutorial_rune_memory",
				OutGameManager.Scene.JetTravel);
		}
	}

	#region CutScene

	private GameObject m_CutScenePrefab;

	// カットシーン再生しシーン遷移する
	public void PlayChangeSceneCutScene(string path, string bgmname, string sename, Scene scene)
	{
		if (string.IsNullOrEmpty(bgmname))
		{
			Singleton<SoundManager>.I.StopBGM();
		}
		else
		{
			Singleton<SoundManager>.I.PlayWithoutCheck(bgmname, true);
		}

		Singleton<UIManager>.I.UICamera.gameObject.SetActive(false);
		Singleton<UIManager>.I.SystemGUICamera.gameObject.SetActive(false);

		List<string> ress = new List<string>();
		ress.Add(path);
		if (!string.IsNullOrEmpty(sename))
		{
			ress.Add(AssetModel.Sound.GetAssetPath(sename));
		}

		// シーケンス再生
		Singleton<ResourceManager>.I.LoadAsyncRequest(
			ress,
			this,
			(assets) =>
			{
				System.Action onClose = () =>
				{
					Singleton<OutGameManager>.I.ChangeScene(scene);
				};

				if (assets == null || assets.results == null || assets.results.Count == 0)
				{
					onClose();
					return;
				}

				if (!string.IsNullOrEmpty(sename))
				{
					// 破棄担当の分離版SE
					Singleton<SoundManager>.I.PlaySplitSE(sename, true);
				}

				// カットシーン用
				m_CutScenePrefab = Instantiate(assets.results[path].asset) as GameObject;
				Singleton<CutSceneManager>.I.Play(m_CutScenePrefab);
				Singleton<CutSceneManager>.I.SetCameraPriority(10.0f);
				m_CutScenePrefab.transform.localPosition = Vector3.down * 2000.0f;
				Singleton<GlobalDataManager>.I.SetSleepTimeOutEnable(false, 0.0f);
				Singleton<OutGameManager>.I.StartCoroutine(WaitCutSceneRoutine(onClose));
			}
			, true);
	}

	/// <summary>
	/// Polls once per frame until the cut scene stops or the manager is gone. It then restores the
	/// UI cameras and the white fade, waits one frame, destroys the cut scene and calls oncomplete.
	/// </summary>
	private IEnumerator WaitCutSceneRoutine(System.Action oncomplete)
	{
		while (Singleton<CutSceneManager>.IsValid() && Singleton<CutSceneManager>.I.IsPlaying)
		{
			yield return 0;
		}

		Singleton<SoundManager>.I.StopSELoop();
		Singleton<UIManager>.I.UICamera.gameObject.SetActive(true);
		Singleton<UIManager>.I.SystemGUICamera.gameObject.SetActive(true);

		Singleton<CutSceneManager>.I.CreateSceneFadeWhite();
		// 白飛び防止
		yield return 0;

		Singleton<CutSceneManager>.I.DestroyPlayingObject();

		if (oncomplete != null)
		{
			oncomplete();
		}
	}

	#endregion

	#region State

	public abstract class State_Base : StateBase<OutGameManager>
	{
		public State_Base(OutGameManager owner) : base(owner)
		{
		}
	}

	public class State_Init : State_Base
	{
		public State_Init(OutGameManager owner) : base(owner)
		{
		}

		/// <summary>
		/// One-time startup work. The next Update always returns State_Exec.
		/// </summary>
		public override void OnEnter(IState prevState)
		{
			Native.CheckReferrerSendToAppBrowser();
			Singleton<UIManager>.I.CommonUI.OpenTouchEffect();
			Singleton<NetworkManager>.I.LeaveSession();
			RenderSettings.fog = false;

			// The old cache is cleared once; the static flag keeps later runs from repeating it.
			if (NetworkManager.HasOldCacheDirectory && !GlobalDataManager.IsOldCacheRemoved)
			{
				GlobalDataManager.IsOldCacheRemoved = true;
				Singleton<GlobalDataManager>.I.ClearOldCache();
			}
		}

		public override IState Update()
		{
			return new State_Exec(owner);
		}
	}

	public class State_ServerSelect : State_Base
	{
		public State_ServerSelect(OutGameManager owner) : base(owner)
		{
		}

		/// <summary>
		/// Moves on to State_Exec immediately on entry.
		/// </summary>
		public override void OnEnter(IState prevState)
		{
			owner.m_StateContext.SetState(new State_Exec(owner));
		}
	}

	public class State_Exec : State_Base
	{
		public State_Exec(OutGameManager owner) : base(owner)
		{
		}

		/// <summary>
		/// Creates the persistent menu and a hidden inn UI if they are missing, then starts the
		/// first transition to m_DefaultScene.
		/// </summary>
		public override void OnEnter(IState prevState)
		{
			if (owner.Menu == null)
			{
				var menuObject = Instantiate(Resources.Load("UI/Prefabs/UI_Menu")) as GameObject;
				menuObject.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
				menuObject.transform.localScale = Vector3.one;
				owner.Menu = menuObject.GetComponent<UI_Menu>();
			}

			if (owner.m_GroupInn == null)
			{
				var innObject = Instantiate(Resources.Load("UI/Prefabs/UI_Inn")) as GameObject;
				innObject.transform.parent = Singleton<UIManager>.I.UIParent.transform;
				innObject.transform.localScale = Vector3.one;
				owner.m_GroupInn = innObject.GetComponent<UIController>();
				owner.m_GroupInn.gameObject.SetActive(false);
			}

			owner.ChangeScene(m_DefaultScene);
		}
	}

	#endregion

	/// <summary>
	/// Enum names double as prefab suffixes in CreateUIController, so renaming a value changes the
	/// prefab that is loaded.
	/// </summary>
	public enum Scene : int
	{
		None = 0,
		Dream,
		Intro,
		Title,
		Area,
		Inn,
		Portal,
		Gacha,
		Friend,
		GoToInGame,
		Town,
		CharaEvolu,
		CharaSecondEvolu,
		Explore,
		Museum,
		InfinitePortal,
		Vote,
		Paddock,
		Fatal,
		StartupDownload,
		Result,
		JetTravel,
		CharaMemoryEvent,
		VoteMatchUp,
		RuneDriver,
		MonsterBook,
		PartyFixDungeon,
	}
}
