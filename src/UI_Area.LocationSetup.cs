/*
 * Switches the area screen between its map, event-select, location and helper-list places, and
 * builds the location view from the current location and event held by the GlobalDataManager
 * singleton. Each OnStartTo handler calls SetOverAll(true), shows its own panel, hides the others
 * and clears what the previous visit left behind. The OnCompleteTo handlers shown end with
 * SetOverAll(false). OnStartToLocation removes the old location UI and then builds the background
 * through SetCurrentLocationAsset (a prefab whose BGCamera renders into a texture) or
 * SetLocationEventBgImage (a plain texture). Both load their assets asynchronously and hand the
 * results to FinishCurrentLocationSetting, which looks them up by the same paths that
 * GetCurrentLocationOtherAssetPaths produced.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public partial class UI_Area : UIController
{
  /// <summary>
  /// Shows only the map panel and hides every other place panel, including the map's frontal
  /// collider.
  /// </summary>
  private void OnStartToMap()
  {
    SetOverAll(true);

    m_CommonBG.SetActive(false);

    m_PlaceMap.SetActive(true);
    m_PlaceEventSelect.SetActive(false);
    m_PlaceLocation.SetActive(false);
    m_PlaceFriend.SetActive(false);
    m_PlaceDeck.SetActive(false);
    m_PlaceCoop.SetActive(false);
    m_PlaceSearchNum.SetActive(false);
    m_MapInfo.m_FrontalCollider.gameObject.SetActive(false);
    m_PlaceFourStar.SetActive(false);

    SetTownAreaCameraLookPosition();

    // Unless m_CurrentPlace is already Map, the warp-effect flag is cleared here. So the return
    // effect below can start only when m_CurrentPlace is Map and the flag was already set.
    if (m_CurrentPlace != Place.Map)
      Singleton<GlobalDataManager>.I.IsDuringLocationWarpEffect = false;

    if (Singleton<GlobalDataManager>.I.IsDuringLocationWarpEffect)
      StartLocationReturnEffect(null);
  }

  private void OnStartToEventSelect()
  {
    SetOverAll(true);

    // The location background prefab is removed because the event-select screen draws its own
    // common background instead.
    CleanUpLocationPrefab();

    m_CommonBG.SetActive(true);

    m_PlaceEventSelect.SetActive(true);
    m_PlaceLocation.SetActive(false);
    m_PlaceFriend.SetActive(false);
    m_PlaceDeck.SetActive(false);
    m_PlaceCoop.SetActive(false);
    m_PlaceSearchNum.SetActive(false);
    m_PlaceFourStar.SetActive(false);

    // Both the full and the short event location lists are scrolled back to the origin before they
    // are rebuilt from the current event's category data.
    Util.ClearPanelScroll(m_EventSelectInfo.m_EventLocationList, Vector3.zero);
    Util.ClearPanelScroll(m_EventSelectInfo.m_EventLocationListShort, Vector3.zero);
    SetupEventLocationTabs(Singleton<GlobalDataManager>.I.m_CurrentEvent.categoryDataList);
    SetupEventLocationList();

    SetupRuneMemoryButton();

    // In location event-list mode the window background uses the same position that
    // OnStartToLocation sets. Otherwise it uses the event-select position, and only in that case
    // is the rotation button shown.
    m_LocationInfo.m_WindowImageBG.transform.localPosition = m_IsLocationEventList ? locationWindowImageBGPosition : m_EventSelectInfo.LocationWindowImageBGPos;
    m_EventSelectInfo.m_BtnRotation.gameObject.SetActive(m_IsLocationEventList == false);

    // This overrides the m_CommonBG.SetActive(true) above. With a location event list and the
    // map's hide flag set, both the common background and the advertise list stay hidden.
    if (m_IsLocationEventList && m_MapInfo.IsHideLocationEventListBg)
    {
      m_CommonBG.gameObject.SetActive(false);
      m_EventSelectInfo.m_AdvertiseList.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Runs after the move to event select: it refreshes the view and releases the overlay. The rune
  /// memory button is driven through its menu view state outside the tutorial and turned off
  /// completely during it.
  /// </summary>
  private void OnCompleteToEventSelect()
  {
    ForceRefresh();

    SetOverAll(false);

    if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() == false) 
    {
      m_EventSelectInfo.m_runeMemoryButton.SetMenuViewState(UI_AreaMenu.ViewState.Show);
    }
	else 
	{
      m_EventSelectInfo.m_runeMemoryButton.gameObject.SetActive(false);
	}

    // The EventList timing is stopped only when TimeManager reports itself valid, so this handler
    // also runs without a timer.
    if (TimeManager.IsValid())
    {
      TimeManager.I.StopMeasurement(TimeMeasurementLogModel.TypeId.EventList);
    }
  }

  /// <summary>
  /// Collects the extra asset paths for the current location in a fixed order: quest-list
  /// background, separator atlas, separator prefab, talk-item atlas, then the design atlas. Empty
  /// paths are skipped. Only the separator atlas and the talk-item atlas are checked against
  /// entries already in the list. The design atlas path is added whenever IsExistDesignAtlas is
  /// true, without an empty check. The list can come back empty.
  /// </summary>
  private List<string> GetCurrentLocationOtherAssetPaths()
  {
    List<string> paths = new List<string>();

    // クエストリスト背景
    string questListBgPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetQuestListBgImagePath();
    if (!string.IsNullOrEmpty(questListBgPath))
    {
      paths.Add(questListBgPath);
    }

    // 引き出し線
    string separatorPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetSeparatorImageAtlasPath();
    if (!string.IsNullOrEmpty(separatorPath) && !paths.Contains(separatorPath))
    {
      paths.Add(separatorPath);
    }
    string subSeparatorPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetSeparatorPrefabPath();
    if (!string.IsNullOrEmpty(subSeparatorPath))
    {
      paths.Add(subSeparatorPath);
    }

    // 吹き出し
    string talkItemImageAtlasPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetTalkItemImageAtlasPath();
    if (!string.IsNullOrEmpty(talkItemImageAtlasPath) && !paths.Contains(talkItemImageAtlasPath))
    {
      paths.Add(talkItemImageAtlasPath);
    }

    // FinishCurrentLocationSetting later reads this atlas from the load results using
    // GetLocationDesignAtlasPath, so the path added here must be that same string.
    if (Singleton<GlobalDataManager>.I.m_CurrentLocation.IsExistDesignAtlas)
    {
      paths.Add(Singleton<GlobalDataManager>.I.m_CurrentLocation.GetLocationDesignAtlasPath());
    }

    return paths;
  }

  /// <summary>
  /// First stacks optional overlays under m_EventUIRoot: a location tab, the share-house event and
  /// friend points, a progress tab and a situation view. Each is loaded synchronously. Unless
  /// HideLocationBg is set, it then starts an asynchronous load of the background prefab plus the
  /// extra assets, and that load finishes in FinishCurrentLocationSetting.
  /// </summary>
  private void SetCurrentLocationAsset()
  {
    // When the location belongs to a tab group, the texture image switches to the render texture
    // and its shader. The tab prefab comes from ResourceManager for external assets and from
    // Resources otherwise, and the tab then hides the plain location name.
    QuestListModel.LocationGroupInfo info = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.FindLocationGroupByLocationId(Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId, QuestListModel.LocationGroupInfo.AssetUsage.LOCATION_TAB);
    if(info != null)
    {
      m_LocationInfo.m_TextureImage.mainTexture = m_LocationInfo.m_RenderTexture;
      m_LocationInfo.m_TextureImage.shader = m_LocationInfo.m_RenderShader;
      string resource = info.GetAssetPath();
      UnityEngine.Object res = info.IsExternalAsset ? Singleton<ResourceManager>.I.Load(resource) : Resources.Load(resource);
      GameObject tabObject = (GameObject)GameObject.Instantiate(res);
      tabObject.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);

      UI_LocationTab comp = tabObject.GetComponent<UI_LocationTab>();
      comp.Setup(Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId, info, OnChangeTabLocation);

      m_LocationInfo.m_LocationName.SetActive(false);
    }

    if(Singleton<GlobalDataManager>.I.m_CurrentLocation.HasShareHouseRank)
    {
      // The event point widget is set up with both the location's share-house rank and the current
      // share-house event money.
      string assetPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.SharehouseRank.GetAssetPath();
      var resource = Resources.Load(assetPath);
      GameObject eventPointObject = (GameObject)GameObject.Instantiate(resource);
      eventPointObject.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);

      UI_ShareHouseLocationEventPoint comp = eventPointObject.GetComponent<UI_ShareHouseLocationEventPoint>();
      comp.Setup(Singleton<GlobalDataManager>.I.m_CurrentLocation.SharehouseRank, Singleton<GlobalDataManager>.I.ShareHouseStatus.eventMoney);

    }
    // A friend point is added only when share-house status exists and has character data with a
    // non-empty asset name for this location. OnUpdate runs right after Setup so it starts out
    // updated.
    if(Singleton<GlobalDataManager>.I.ShareHouseStatus != null) 
    {
      var charaData = Singleton<GlobalDataManager>.I.ShareHouseStatus.GetCharacterData(Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId);
      if(charaData != null && !string.IsNullOrEmpty(charaData.assetName)) 
      {
        string assetPath = charaData.GetAssetPath();
        var resource = Resources.Load(assetPath);
        GameObject friendPointObject = (GameObject)GameObject.Instantiate(resource);
        friendPointObject.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);

        UI_ShareHouseLocationFriendPoint2 comp = friendPointObject.GetComponent<UI_ShareHouseLocationFriendPoint2>();
        comp.Setup(charaData.locationId);

        comp.OnUpdate();
      }
    }

    // [From model] クエスト進度情報
    LocationAdditionalInfo additionalinfo = Singleton<GlobalDataManager>.I.m_CurrentLocation.additionalInfo;
    if (additionalinfo != null)
    {
      string assetPath = additionalinfo.GetAssetPath();
      if (!string.IsNullOrEmpty(assetPath))
      {
        UnityEngine.Object prefab = Singleton<ResourceManager>.I.Load(assetPath);
        GameObject progressTabObject = (GameObject)GameObject.Instantiate(prefab);
        progressTabObject.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);

        UI_LocationProgressTabBase comp = progressTabObject.GetComponent<UI_LocationProgressTabBase>();
        comp.Setup(additionalinfo);

        m_LocationInfo.m_LocationName.SetActive(false);
      }
    }

    // [From model] 状態イラスト情報
    LocationSituation situation = currentArea.questList.FindLocationSituationById(Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId);
    // The situation prefab is looked up by location id. Its view is found through the
    // ILocationSituationView interface and opened with the current location.
    if (situation != null)
    {
      GameObject situationObject = GameObject.Instantiate(Resources.Load(situation.GetPrefabPath())) as GameObject;
      situationObject.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);

      ILocationSituationView comp = situationObject.GetInterface<ILocationSituationView>();
      comp.Open(Singleton<GlobalDataManager>.I.m_CurrentLocation, situation);
    }

    // 背景非表示対象のイベントなら処理を終了
    if (HideLocationBg)
    {
      // On this path no background prefab is loaded, so FinishCurrentLocationSetting never runs.
      // That means no quest-list background, separator or design atlas is applied. The render
      // texture is still assigned, the common background is hidden, and the quest list is
      // refreshed before returning.
      m_LocationInfo.m_LocationName.SetActive(false);
      m_LocationInfo.m_TextureImage.mainTexture = m_LocationInfo.m_RenderTexture;
      m_LocationInfo.m_TextureImage.shader = m_LocationInfo.m_RenderShader;
      m_CommonBG.SetActive(false);
      UpdateQuestList();
      return;
    }

    // [Hard coding] 背景
    string bgImgPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetPrefabAssetPath();

    // [Load] エリア背景
    List<string> assetPaths = new List<string>();
    // The background prefab path goes first, and the callback reads it back from asset.results
    // with this same bgImgPath key.
    assetPaths.Add(bgImgPath);
    // [Load] その他必要アセット.
    assetPaths.AddRange(GetCurrentLocationOtherAssetPaths());

    // ロード.
    Singleton<ResourceManager>.I.LoadAsyncRequest(assetPaths, this, (AssetsModel asset) =>{
      // ロード中OutGameから
      if (m_LocationInfo == null)
        return; 

      // [Set] 背景
      // プレハブで再生
      m_LocationInfo.LocationPrefabObject = (GameObject)GameObject.Instantiate(asset.results[bgImgPath].asset as GameObject);
      // Assigning transform.parent keeps the world position, so local position and scale are reset
      // right after. This puts the prefab at the OutGameManager's origin at unit scale.
      m_LocationInfo.LocationPrefabObject.transform.parent = Singleton<OutGameManager>.I.transform;
      m_LocationInfo.LocationPrefabObject.transform.localPosition = Vector3.zero;
      m_LocationInfo.LocationPrefabObject.transform.localScale = Vector3.one;

      // カメラ作り直し.
      Camera camera = m_LocationInfo.LocationPrefabObject.transform.FindChild("BGCamera").GetComponent<Camera>();
      // The camera comes from the prefab's BGCamera child. Its rect is read before targetTexture
      // is assigned and written back afterwards, so the viewport is the same once it renders into
      // m_RenderTexture.
      if (camera != null)
      {
        Rect rect = camera.rect;
        camera.targetTexture = m_LocationInfo.m_RenderTexture;
        camera.rect = rect;
      }
      m_LocationInfo.m_TextureImage.mainTexture = m_LocationInfo.m_RenderTexture;
      m_LocationInfo.m_TextureImage.shader = m_LocationInfo.m_RenderShader;

      CreateLocationPlayer(false);

      // The finishing step is passed to Util.InvokeAfterCoroutine with no coroutine, the same way
      // SetLocationEventBgImage does it.
      Util.InvokeAfterCoroutine(this, null, () =>{
        FinishCurrentLocationSetting(asset);
      });
    }, true);

    return;
  }

  /// <summary>
  /// Applies the extra assets only while m_CurrentPlace is still Location. A load that completes
  /// after the screen has moved to another place therefore adds nothing. Each lookup into
  /// asset.results uses a path that GetCurrentLocationOtherAssetPaths added under the same
  /// condition.
  /// </summary>
  private void FinishCurrentLocationSetting(AssetsModel asset)
  {
    if (m_CurrentPlace == Place.Location)
    {
      // [Get] 追加した背景があるかどうか
      string questListBgPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetQuestListBgImagePath();

      // [Set] 追加した背景を表示
      if (!string.IsNullOrEmpty(questListBgPath))
      {
        // The LocationBG prefab becomes a sibling of the map's blur render target and shows the
        // loaded quest-list texture.
        m_locationBG = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/Area/LocationBG"));
        m_locationBG.transform.parent = m_MapInfo.m_BlurRT.gameObject.transform.parent;
        m_locationBG.transform.localScale = Vector3.one;
        m_locationBG.transform.position = Vector3.zero;

        UITexture texture = m_locationBG.GetComponent<UITexture>();
        texture.mainTexture = asset.results[questListBgPath].asset as Texture2D;
      }

      // [Get] 引き出し線を追加する場合はPrefabが存在する場合のみ
      string separatorPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetSeparatorPrefabPath();

      // [Set] 引き出し線を表示
      if (!string.IsNullOrEmpty(separatorPath))
      {
        // The separator is attached only if the window image has this named sprite child. If it
        // doesn't, the loaded prefab is left unused.
        Transform spriteParent = m_LocationInfo.m_WindowImage.transform.FindChild("Sprite (pl_nquest2)");
        if (spriteParent != null)
        {
          m_locationLine = (GameObject)GameObject.Instantiate(asset.results[separatorPath].asset);
          m_locationLine.transform.parent = spriteParent;
          m_locationLine.transform.localScale = Vector3.one;
          m_locationLine.transform.localPosition = Vector3.one;
        }
      }

      // [Get] デザインアトラスが存在する場合はデザインアトラスを使用する
      if (Singleton<GlobalDataManager>.I.m_CurrentLocation.IsExistDesignAtlas)
      {
        // The design atlas is taken from the UIAtlas component of the loaded GameObject. It is
        // applied to the title only when the location also asks for a title background change,
        // together with its title color and background names.
        UIAtlas atlas = (asset.results[Singleton<GlobalDataManager>.I.m_CurrentLocation.GetLocationDesignAtlasPath()].asset as GameObject).GetComponent<UIAtlas>();
        if (Singleton<GlobalDataManager>.I.m_CurrentLocation.IsNeedChangeTitleBG)
        {
          string questListTitleColor = Singleton<GlobalDataManager>.I.m_CurrentLocation.questListTitleColor;
          string questListTitleBG = Singleton<GlobalDataManager>.I.m_CurrentLocation.questListTitleBG;
          m_LocationInfo.ChangeLocationNameDesign(atlas, questListTitleColor, questListTitleBG);
        }
      }
    }    
  }

  /// <summary>
  /// Picks the event background texture. A preloaded texture is shown at once and leaves bgImgPath
  /// empty; otherwise the location image path is used. The selected group's bgImg can then replace
  /// that path. For example, with a preloaded texture and a group whose bgImg is set, "" differs
  /// from bgImg, so a path is loaded and its texture replaces the preloaded one.
  /// </summary>
  private void SetLocationEventBgImage(UnityEngine.Texture preloadedEventBg)
  {
    List<string> assetPaths = new List<string>();

    int locationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;
    // This requires the current event to have an entry for this location id, because First throws
    // InvalidOperationException when nothing matches.
    LocationEventModel.Param loationEvent = Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Where((LocationEventModel.Param o) => o.locationId == locationId).First();
    string bgImgPath = string.Empty;
    if (preloadedEventBg != null)
    {
      m_LocationInfo.LocationPrefabObject = null;
      m_LocationInfo.m_TextureImage.mainTexture = preloadedEventBg;
    }
    else
    {
      bgImgPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetImageAssetPath();
    }

    if (loationEvent.HasGroupInfo)
    {
      // The group is the one last selected for this location, as stored in the common save data,
      // and it is turned into an index and then into the group info.
      int lastGroupId = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetLastSelectEventGroupId(loationEvent.locationId);
      LocationEventModel.GroupInfo info = loationEvent.GetGroupInfo(loationEvent.GetGroupIndex(lastGroupId));

      // 掛け合い情報にbgImgが設定されている場合は上書き
      if (!string.IsNullOrEmpty(info.bgImg) && bgImgPath != info.bgImg)
      {
        bgImgPath = LocationModel.Param.GetLocationImageAssetPath(info.bgImg);
      }
    }

    if (!string.IsNullOrEmpty(bgImgPath))
    {
      assetPaths.Add(bgImgPath);
    }

    // ロード
    assetPaths.AddRange(GetCurrentLocationOtherAssetPaths());

    // If there is neither a background path nor any extra path, nothing is loaded and
    // FinishCurrentLocationSetting is not called.
    if (0 < assetPaths.Count)
    {
      Singleton<ResourceManager>.I.LoadAsyncRequest(assetPaths, this, (AssetsModel asset) =>
      {

        // The texture is replaced only when a path was requested and the location UI still exists
        // when the load finishes. Clearing LocationPrefabObject keeps the screen on this texture
        // rather than a prefab.
        if (!string.IsNullOrEmpty(bgImgPath) && m_LocationInfo != null && m_LocationInfo.m_TextureImage != null)
        {
          m_LocationInfo.LocationPrefabObject = null;
          m_LocationInfo.m_TextureImage.mainTexture = (asset.results[bgImgPath].asset as Texture2D);
        }

        Util.InvokeAfterCoroutine(this, null, () =>
        {
          FinishCurrentLocationSetting(asset);
        });
      }, true);
    }
  }

  /// <summary>
  /// Chooses the difficulty widget and fills it in. By default it uses
  /// m_LocationInfo.m_EventDifficult. When the event names a hard-tab asset, it uses a
  /// bundle-loaded widget instead and hides the default one. The widget is shown, and the location
  /// name hidden, only when the event has a hard or nightmare mode.
  /// </summary>
  private void SetEventDifficultButton()
  {
    int locationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;
    LocationEventModel.Param loationEvent = Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Where((LocationEventModel.Param o) => o.locationId == locationId).First();

    var eventDifficult = m_LocationInfo.m_EventDifficult;
    // Cleared on every call, so only this location's hard-tab asset can set it again. An earlier
    // bundle widget was a child of m_EventUIRoot, which OnStartToLocation destroys before calling
    // this method.
    m_BundleEventDifficult = null;
    if (!string.IsNullOrEmpty(loationEvent.hardTabAssetName))
    {
      var m_BundleEventDifficultObj = (GameObject)GameObject.Instantiate(Singleton<ResourceManager>.I.Load(loationEvent.HardAssetPath));
      m_BundleEventDifficultObj.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);
      m_BundleEventDifficult = m_BundleEventDifficultObj.GetComponent<UI_AreaEventDifficult>();
      eventDifficult = m_BundleEventDifficult;
      m_LocationInfo.m_EventDifficult.gameObject.SetActive(false);
    }

    eventDifficult.AddListenr(locationId, OnChangeEventDifficulty);

    var param = Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Find(e => (e.locationId == locationId));
    if (param != null)
    {
      if (param.HasHardMode || param.HasNightmareMode)
      {
        // [Basic] 開いているイベント＝解放済みイベント で考える.
        eventDifficult.gameObject.SetActive(true);
        m_LocationInfo.m_LocationName.SetActive(false);

        // The lock list always starts with an unlocked normal entry, then adds one entry for each
        // mode the event has. Hard only and locked gives [false, true]. Both modes with hard open
        // and nightmare locked gives [false, false, true].
        List<bool> locks = new List<bool>();
        locks.Add(false);
        if (param.HasHardMode)
          locks.Add(param.IsLockHard);
        if (param.HasNightmareMode)
          locks.Add(param.IsLockNightmare);

        // The difficulty last saved for this location is converted to the widget's difficulty
        // value before Setup.
        var diff = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetLastSelectEventDifficulty(locationId);
        var difficulty = UI_AreaEventDifficult.ConvertDifficulty(diff);
        eventDifficult.Setup(difficulty, locks.ToArray());
      }
      else
      {
        eventDifficult.gameObject.SetActive(false);
        m_LocationInfo.m_LocationName.SetActive(true);
      }
    }
    else
    {
      eventDifficult.gameObject.SetActive(false);
      m_LocationInfo.m_LocationName.SetActive(true);
    }
  }

  /// <summary>
  /// Rebuilds the location place. It saves the location as the last visited, sets the name labels,
  /// removes the previous prefab, overlays and web-view button, and then sets up the event or
  /// normal variant. After that it configures the news link, refreshes the quest list and resets
  /// the quest view mode to 0.
  /// </summary>
  private void OnStartToLocation(bool isRefreshQuestList, UnityEngine.Texture preloadedEventBg)
  {
    SetOverAll(true);

    m_CommonBG.SetActive(true);

    m_PlaceEventSelect.SetActive(false);
    m_PlaceLocation.SetActive(true);
    m_PlaceFriend.SetActive(false);
    m_PlaceFourStar.SetActive(false);
    m_PlaceSearchNum.SetActive(false);

    m_LocationInfo.m_WindowImageBG.transform.localPosition = locationWindowImageBGPosition;
    m_LocationInfo.m_WindowImageBG.SetActive(true);

    // 最終選択エリア記録を保存.
    Singleton<GlobalDataManager>.I.m_CommonSaveData.lastLocationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;

    // 画面設定.
    m_LocationInfo.SetLocationName(Singleton<GlobalDataManager>.I.m_CurrentLocation.name);
    m_LocationInfo.SetLocationNameDesignDefault();
    m_DeckInfo.m_LocationNameLabel.text = Singleton<GlobalDataManager>.I.m_CurrentLocation.name;

    // 前回エリアの情報を削除.
    CleanUpLocationPrefab();
    // When only the quest list is being refreshed, the current texture and shader are kept so the
    // background stays visible until the new one arrives.
    if (!isRefreshQuestList)
    {
      m_LocationInfo.m_TextureImage.mainTexture = null;
      m_LocationInfo.m_TextureImage.shader = null;
    }

    // GameObject.Destroy only takes effect at the end of the frame. The children are still present
    // while the loop runs, so indexing by i visits all of them.
    for (int i=0; i<m_LocationInfo.m_EventUIRoot.childCount; ++i)
    {
      GameObject childObject = m_LocationInfo.m_EventUIRoot.GetChild(i).gameObject;
      GameObject.Destroy(childObject);
    }

    // The previous web-view button is destroyed. Its replacement is loaded asynchronously and
    // placed under the mission button, and the callback reads the current location again when the
    // load finishes.
    if(m_webviewButton != null) 
    {
      GameObject.Destroy(m_webviewButton);
      m_webviewButton = null;
    }

    if(Singleton<GlobalDataManager>.I.m_CurrentLocation.webviewButton != null && !string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentLocation.webviewButton.prefab)) 
    {
      List<string> webviewButtonPath = new List<string>();
      webviewButtonPath.Add(Singleton<GlobalDataManager>.I.m_CurrentLocation.webviewButton.prefab);
      Singleton<ResourceManager>.I.LoadAsyncRequest(webviewButtonPath, this, (AssetsModel asset) => 
      {
        m_webviewButton = GameObject.Instantiate(asset.results[Singleton<GlobalDataManager>.I.m_CurrentLocation.webviewButton.prefab].asset) as GameObject;
        m_webviewButton.transform.SetParent(m_LocationInfo.m_BtnMission.transform, false);
        CreateAdditionalWebViewButton(m_webviewButton, Singleton<GlobalDataManager>.I.m_CurrentLocation.webviewButton.url, Singleton<GlobalDataManager>.I.m_CurrentLocation.webviewButton.shouldDisplayNew);
      }, true);
    }

    // In event mode the difficulty widget and the mission button are set up, group tabs are added
    // if the event has group info, and the background comes from an event image or the location's
    // assets. The coop button is shown only when the location has the coop flag.
    if (m_IsEventMode)
    {
      int locationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;
      LocationEventModel.Param loationEvent = Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Where((LocationEventModel.Param o) => o.locationId == locationId).First();

      // [Method] 難易度ボタンセットアップ
      SetEventDifficultButton();
      m_LocationInfo.m_BtnMission.SetActive(true);

      // [Method] 掛け合いボタンセットアップ
      if (loationEvent.HasGroupInfo)
      {
        SetupEventLocationGroupTab(loationEvent);
      }

      // [Set] 背景
      if (Singleton<GlobalDataManager>.I.m_CurrentLocation.IsEventBgImage())
      {
        // [Method] 画像差し替え
        SetLocationEventBgImage(preloadedEventBg);
      }
      else
      {
        SetCurrentLocationAsset();
      }

      if (Singleton<GlobalDataManager>.I.m_CurrentLocation.IsHasCoopFlag())
      {
        m_LocationInfo.m_BtnMultibattle.SetActive(true);
      }
      else
      {
        m_LocationInfo.m_BtnMultibattle.SetActive(false);
      }
    }
    else
    {
      // 難易度ボタン無し
      m_LocationInfo.m_EventDifficult.gameObject.SetActive(false);
      // The bundle-loaded difficulty widget is hidden as well, so neither widget appears outside
      // event mode.
      if (HasEventDifficultBundle)
      {
        m_BundleEventDifficult.gameObject.SetActive(false);
      }

      // エリア名
      if (Singleton<GlobalDataManager>.I.m_CurrentLocation.IsBoardQuest)
      {
        m_LocationInfo.m_LocationName.SetActive(false);
      }
      else
      {
        m_LocationInfo.m_LocationName.SetActive(true);
      }

      // 掛け合いボタンセットアップ
      m_LocationInfo.m_BtnMission.SetActive(false);

      // [Set] 背景
      SetCurrentLocationAsset();

      // コープボタン
      m_LocationInfo.m_BtnMultibattle.SetActive(false);
    }

    // ニュースボタンの場所とロゴの登録
    int locationid = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;
    // Event mode uses the difficulty saved for this location, and normal mode uses the last quest
    // difficulty. With score-attack progress shown as a news link in that difficulty's mode, the
    // news link is set empty; otherwise the location's news link, image and offset are applied.
    AreaModel.Param.Difficulty diff = m_IsEventMode ? Singleton<GlobalDataManager>.I.m_CommonSaveData.GetLastSelectEventDifficulty(locationid) : Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty;
    if (Singleton<GlobalDataManager>.I.m_CurrentLocation.ExistsScoreAttackProgress && Singleton<GlobalDataManager>.I.m_CurrentLocation.scoreAttackProgressUI.IsDisplayAsNewsLink() &&
        Singleton<GlobalDataManager>.I.m_CurrentLocation.scoreAttackProgressUI.IsDisplayMode((int)UI_AreaEventDifficult.ConvertDifficulty(diff)))
    {
      // スコア・アタック周りはニュースを非表示。
      SetLinkCommonBGNews(string.Empty);
    }
    else
    {
      SetLinkCommonBGNews(Singleton<GlobalDataManager>.I.m_CurrentLocation.newsUrl);
      SetNewsButtonImage(Singleton<GlobalDataManager>.I.m_CurrentLocation);
      SetNewsButtonOffsetY(Singleton<GlobalDataManager>.I.m_CurrentLocation);
    }

    // [Method] クエスト選択肢更新.
    UpdateQuestList();

    // Case #57293 ロケーション切り替え時にスコアアタック進捗状況をリセットする
    m_LocationInfo.m_ShowParamIndex = ChangeQuestViewMode(0);
  }

  /// <summary>
  /// Runs after the move to the location. It hides the area event list immediately and waits for
  /// the event-quest difficulty release result. It then waits for OnCompleteToEventSelectCoroutine
  /// before refreshing, running the tutorial steps, releasing the overlay and stopping the
  /// EventQuest timing.
  /// </summary>
  private void OnCompleteToLocation()
  {
    if (m_AreaEventUIList != null)
    {
      m_AreaEventUIList.HideImmediate();
    }

    OnReleaseEventQuestDifficulty(Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId, (AreaModel.Param.NextType ret, int view) =>
    {
      Util.InvokeAfterCoroutine(this, StartCoroutine(OnCompleteToEventSelectCoroutine()), () =>
      {
        ForceRefresh();

        TutorialLocationTalkEvent();
        TutorialLocationFinger();

        SetOverAll(false);

        if (TimeManager.IsValid())
        {
          TimeManager.I.StopMeasurement(TimeMeasurementLogModel.TypeId.EventQuest);
        }

        if (ret == AreaModel.Param.NextType.Difficulty)
        {
          // The meaning of view depends on ret. For Difficulty it is cast to a difficulty and
          // applied to the bundle widget if there is one, otherwise to the default widget. For
          // Warp it is stored as the last warp id before the Area scene is reloaded.
          AreaModel.Param.Difficulty diff = (AreaModel.Param.Difficulty)view;
          if (HasEventDifficultBundle)
          {
            m_BundleEventDifficult.ChangeDifficulty(UI_AreaEventDifficult.ConvertDifficulty(diff));
          }
          else
          {
            m_LocationInfo.m_EventDifficult.ChangeDifficulty(UI_AreaEventDifficult.ConvertDifficulty(diff));
          }
        }
        else if (ret == AreaModel.Param.NextType.Warp)
        {
          Singleton<GlobalDataManager>.I.m_CommonSaveData.lastWarpId = view;
          SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
        }

        // After the level-up display, the location's help page opens only if its notification URL
        // has not been read. It is marked read in the open callback, so it is shown once.
        ShowShiratamaLevelUp(()=>{
          if (!string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentLocation.helpUrl))
          {
            string helpUrl = GlobalDataManager.GetNotificationUrl(Singleton<GlobalDataManager>.I.m_CurrentLocation.helpUrl);
            if(!Singleton<GlobalDataManager>.I.m_CommonSaveData.IsReadedUrl(helpUrl)){
              Singleton<NotificationManager>.I.Open(helpUrl, _ =>
                {
                  Singleton<GlobalDataManager>.I.m_CommonSaveData.AddReadedUrl(helpUrl);
                },
                true);
            }
          }
        });
      });
    });

    return;
  }

  /// <summary>
  /// Sets the helper-list title, using the quest's atlas when it has a title image, and destroys
  /// the previous list items and finger object. A monster-helper quest with an atlas path loads
  /// that atlas asynchronously and then lists monsters. Every other case lists character NPCs.
  /// </summary>
  private void OnStartToFriend()
  {
    SetOverAll(true);

    m_PlaceLocation.SetActive(false);
    m_PlaceFriend.SetActive(true);
    m_PlaceDeck.SetActive(false);
    m_PlaceCoop.SetActive(false);
    m_PlaceSearchNum.SetActive(false);
    // クエストタイトルのイメージ位置指定

    string path = Singleton<GlobalDataManager>.I.m_CurrentQuest.GetImageAtlasPath();
    if (!string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentQuest.GetImgHelperListTitle()))
    {
      // This synchronous load reads the same atlas path that the monster list below loads
      // asynchronously.
      UnityEngine.GameObject atlasObject = Singleton<ResourceManager>.I.Load(path) as UnityEngine.GameObject;
      UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();
      m_FriendInfo.SetupTitle(Singleton<GlobalDataManager>.I.m_CurrentQuest.npcListTitle, atlas);
    }
    else
    {
      m_FriendInfo.SetupTitle(Singleton<GlobalDataManager>.I.m_CurrentQuest.npcListTitle);
    }

    for (int index = 0; index < m_FriendInfo.m_FriendListItems.Count; ++index)
    {
      IFriendListItem item = m_FriendInfo.m_FriendListItems[index];
      GameObject.Destroy(item.GetGameObject());
    }
    m_FriendInfo.m_FriendListItems.Clear();
    Util.ClearPanelScroll(m_FriendInfo.m_FriendList, Vector3.zero);

    if (m_FingerObjFriend != null)
    {
      GameObject.Destroy(m_FingerObjFriend);
      m_FingerObjFriend = null;
    }

    if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsMonsterHelperQuest && !string.IsNullOrEmpty(path))
    {
      Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, (AssetModel ret) =>
          {
            // The this != null check uses Unity's object equality, so a callback that arrives
            // after the component was destroyed does nothing.
            if (this != null && ret.asset != null)
            {
              UIAtlas atlas = ((GameObject)ret.asset).GetComponent<UIAtlas>();
              SetupMonsterNpcList(atlas);
            }
          });
    }
    else
    {
      SetupCharacterNpcList();
    }
  }

  /// <summary>
  /// Creates one list item per support monster in m_FriendList. Choosing an item resets the helper
  /// info, stores that item's monster info and moves to the Deck place. Items are added to
  /// m_FriendListItems so the next OnStartToFriend destroys them.
  /// </summary>
  private void SetupMonsterNpcList(UIAtlas atlas)
  {
    List<HelperMonsterInfo> monsterInfoList = Singleton<GlobalDataManager>.I.m_CurrentQuest.supportMonsters;

    for (int i = 0; i < monsterInfoList.Count; i++)
    {
      UI_HelperMonsterListItem item = UI_HelperMonsterListItem.Create(m_FriendInfo.m_FriendList.transform);
      // Items sit 160 units apart going down from y = 255, so index 0 is at 255, index 1 at 95 and
      // index 2 at -65.
      item.transform.localPosition = (Vector3.up * 255.0f) + (Vector3.down * 160.0f * (float)i);
      HelperMonsterItemSetupInfo setupInfo = new HelperMonsterItemSetupInfo(monsterInfoList[i], atlas);
      item.Setup(setupInfo, () =>
          {
            Singleton<GlobalDataManager>.I.ResetHelperInfo();
            Singleton<GlobalDataManager>.I.m_HelperMonsterInfo = item.HelperMonsterInfo;
            ChangePlace(Place.Deck, null);
          });

      m_FriendInfo.m_FriendListItems.Add(item);
    }
  }
}
