/*
 * Drives the area map screen. It runs the steps after a place change completes and picks which
 * area button to show. It builds the event location list and filters it by category tab, then
 * sorts it. It places location buttons on the 3D map and sends each tap, through an optional warp
 * effect, to OnLocation. OnLocation dispatches on the kind of location: warp, area change, mode
 * change, scene change, lock, not touchable, dialog, event list or plain quest list. Most state is
 * shared through Singleton<GlobalDataManager>.I and the item lists in m_EventSelectInfo. The list
 * reads m_CurrentLocationCategory, which tab setup and tab selection write before calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public partial class UI_Area : UIController
{
    /// <summary>
    /// 変更が完了した場所の処理です.
    /// </summary>
    void OnCompleteChangePlacePreprocess()
    {
        // Turns off the same overlay that StartLocationEnterEffect turns on. It then re-enables
        // the area menu buttons, and both happen before the login-event early return below.
        SetOverAll(false);
        m_MapInfo.m_AreaMenu.SetButtonEnable(true);

        // 期間限定ログインイベントが有効である場合は、別シーンへの遷移を処理する
        if (Singleton<GlobalDataManager>.I.IsNeedLoginEventInOtherScene) {
            // Returning here skips every step below, including the button setup, the tutorial
            // events and the pinch subscription, because the scene is being left.
            ChangeSceneForLoginEvent( Singleton<GlobalDataManager>.I.LoginEventInOtherSceneData.sceneType );
            return;
        }

        // 一括攻略ボタンを表示するのに、一括攻略ボタンを表示したかを判別する必要が出たので、
        // ボタンを表示したフラグをこちらで管理します.
        bool isShowBtn = false;
        // 今追加された一括攻略エリアイベント(便宜的に一括攻略と命名).
        if ( Singleton<GlobalDataManager>.I.m_CurrentArea.IsMultiAreaEvent ) {
            if ( areaChangeButton != null ) {

                // In a multi-area event, the change button appears only once the group's first
                // area is cleared, and isShowBtn follows the same flag.
                AreaModel.Param areaFirst = Singleton<GlobalDataManager>.I.m_CurrentArea.GetFirstArea();
                areaChangeButton.gameObject.SetActive (areaFirst.hasAreaCleard);
                isShowBtn = areaFirst.hasAreaCleard;
            }
        } else if (Singleton<GlobalDataManager>.I.IsSwitchBtnFlag) {
            if (difficultBundleButton != null) {
                // IsSwitchBtnFlag is already true in this branch, so visibility comes down to
                // hasAreaCleard. isShowBtn takes the button's own IsShowUI() instead of the value
                // passed in.
                difficultBundleButton.gameObject.SetActive(
                    Singleton<GlobalDataManager>.I.m_CurrentArea.hasAreaCleard &&
                    Singleton<GlobalDataManager>.I.IsSwitchBtnFlag);
                isShowBtn = difficultBundleButton.IsShowUI();
            }
        } else if (Singleton<GlobalDataManager>.I.m_CurrentArea.IsMultiWarpAreaEvent) {
            // 今追加されたワープエリアイベント(便宜的にワープ一括攻略と命名).
            if (warpChangeButton != null) {
                // The warp button is shown unconditionally whenever it exists.
                warpChangeButton.gameObject.SetActive(true);
                isShowBtn = true;
            }
        } else {
            // エリアの難易度変更ボタン.
            if (difficultButton != null) {
                // The difficulty button needs a cleared area and more than one mode. For example,
                // modeDataArray.Count == 1 hides it even when the area is cleared.
                bool isEnable = Singleton<GlobalDataManager>.I.m_CurrentArea.hasAreaCleard &&
                    Singleton<GlobalDataManager>.I.m_CurrentArea.modeDataArray.Count > 1;
                difficultButton.gameObject.SetActive(isEnable);
                isShowBtn = isEnable;
            }
        }
        // 「ハンデキャップマップ」ボタン表示.
        if (handicapMapButtonUIInst != null) {
            // If no button was shown above, including when that branch's button is null, the
            // handicap button is moved up by HandicapMapButtonMoveUpOffset from its base position.
            // Otherwise its position is left as is.
            if (isShowBtn == false) {
                handicapMapButtonUIInst.transform.localPosition = handicapMapButtonUIBasePos +
                    (Vector3.up * HandicapMapButtonMoveUpOffset);
            }
            handicapMapButtonUIInst.SetActive(true);
        }

        // 「受付のレスポンスを見てクエスト決定ウィンドウを開く処理.
        if (this.m_MapInfo != null && this.m_MapInfo.m_Reception != null) {
            // Passes the place that just opened to the reception, which uses it to decide whether
            // to open the quest decision window.
            this.m_MapInfo.m_Reception.OnCompleteOpenArea(m_CurrentPlace);
        }
        // チュートリアル時のみの会話イベント起動処理.
        this.TutorialMapTalkEvent();
        // チュートリアル時の指アニメーション表示処理.
        this.TutorialMapFinger();

        // エリアマップのバナー非表示対応.
        if(m_MapInfo.m_EventBanner != null)
            m_MapInfo.m_EventBanner.SetEnable(true);

        // マップが表示されたタイミングでピンチの監視を開始する.
        Gesture.onPinchE += OnPinch;
    }

    // 期間限定イベントで別シーンへの遷移処理を開始する
    private void ChangeSceneForLoginEvent( int sceneType )
    {
        // The int from global data is cast to the login event scene type. Only RuneDriver triggers
        // a scene change, and any other value does nothing.
        var type = ( DailyBonusModel.LoginEvent.SceneType ) sceneType;

        if ( type == DailyBonusModel.LoginEvent.SceneType.RuneDriver ) {
            Singleton<OutGameManager>.I.ChangeScene( OutGameManager.Scene.RuneDriver, true );         // ドライバーメニューへ
        }
    }

    #region RuneMemory.
    /// <summary>
    /// ツタンのメモリー
    /// </summary>
    void SetupRuneMemoryButton()
    {
        // Any badge from a previous call is destroyed first, so calling this again never stacks
        // two badges on the button.
        if (m_RuneMemoryBadge != null) {
            UnityEngine.Object.Destroy(m_RuneMemoryBadge.gameObject);
            m_RuneMemoryBadge = null;
        }

        // An empty or null asset name leaves the button with no badge.
        string assetName = (Singleton<GlobalDataManager>.I.m_CurrentEvent.jetTravelStampAsset);
        if (string.IsNullOrEmpty(assetName) == false) {
            // 判子のプレハブ
            m_RuneMemoryBadge = Instantiate(Singleton<ResourceManager>.I.Load(AssetModel.JetTravel.GetButtonCampaignIconPath(assetName))) as GameObject;
            // Assigning transform.parent keeps the world transform, so local position and scale
            // are reset afterwards to sit the badge at the button's origin at unit size.
            m_RuneMemoryBadge.transform.parent = m_EventSelectInfo.m_runeMemoryButton.transform;
            m_RuneMemoryBadge.transform.localPosition = Vector3.zero;
            m_RuneMemoryBadge.transform.localScale = Vector3.one;
        }

        // The button is hidden when the short location event list is in use.
        m_EventSelectInfo.m_runeMemoryButton.gameObject.SetActive(!m_IsLocationEventList);
    }
    #endregion

    /// <summary>
    /// イベントロケーションリストを設定する
    /// </summary>
    void SetupEventLocationList()
    {
        // Items are created only while the list is empty. ClearEventLocationList empties it to
        // force a rebuild, and category filtering below works on these persistent items.
        if (m_EventSelectInfo.m_EventLocationListItems.Count <= 0) {
            List<LocationEventModel.Param> eventList =
                                Singleton<GlobalDataManager>.I.m_CurrentEvent.GetLocationListCategorized(m_CurrentLocationCategory);
            if (Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Count > 0) {
                CreateEventLocationList(Singleton<GlobalDataManager>.I.m_CurrentEvent.events);
            }

            // バナーリストの初期化
            m_EventSelectInfo.m_AdvertiseList.Init();

            // リストの短い版の場合のみ、バナーリストを設定.
            if (m_IsLocationEventList && !this.m_MapInfo.IsHideLocationEventListBg) {
                // The banner list is filled only for the short list with its background visible.
                // Otherwise it is just initialised and stays empty.
                var isSetLinkButton = Singleton<GlobalDataManager>.I.m_CurrentEvent.IsEventBannerLinkButtonEnable();
                UI_AreaBannerList.Data[] bannerList = UI_AreaBannerList.GenerateBunnerDataList(Singleton<GlobalDataManager>.I.m_CurrentEvent);
                m_EventSelectInfo.m_AdvertiseList.Setup(bannerList, OnSelectEventLocationWithBunner, isSetLinkButton);
            }
        }

        // 一旦全部リストを非表示にして、
        for (int i = 0; i < m_EventSelectInfo.m_EventLocationListShowItems.Count; i++) {
            // Every previously shown item is hidden before the shown list is rebuilt, so items
            // from another category do not linger.
            m_EventSelectInfo.m_EventLocationListShowItems[i].gameObject.SetActive(false);
        }

        // 表示カテゴリーに属するイベントのリストを表示
        m_EventSelectInfo.m_EventLocationListShowItems.Clear();
        // Category 0 (or any value below 1) means show everything; otherwise only items whose
        // event category equals the current one are shown.
        if (m_CurrentLocationCategory < 1) {
            for (int i = 0; i < m_EventSelectInfo.m_EventLocationListItems.Count; i++) {
                UI_EventLocationListItem item = m_EventSelectInfo.m_EventLocationListItems[i];
                m_EventSelectInfo.m_EventLocationListShowItems.Add(item);
                item.gameObject.SetActive(true);
            }
        }
        else {
            for (int i = 0; i < m_EventSelectInfo.m_EventLocationListItems.Count; i++) {
                UI_EventLocationListItem item = m_EventSelectInfo.m_EventLocationListItems[i];
                if (item.EventLocation.category == m_CurrentLocationCategory) {
                    m_EventSelectInfo.m_EventLocationListShowItems.Add(item);
                    item.gameObject.SetActive(true);
                }
            }
        }

        int listShowItemCount = m_EventSelectInfo.m_EventLocationListShowItems.Count;
        for (int i = 0; i < listShowItemCount; i++) {
            UI_EventLocationListItem item = m_EventSelectInfo.m_EventLocationListShowItems[i];

            QuestModel.Param.Status status = QuestModel.Param.Status.Normal;
            bool isCompletedAndSubMissionComplete = false;
            int areaId = item.EventLocation.areaId;
            // Area-linked locations (areaId > 0) take their status from the area. Other locations
            // compute it from quests of every difficulty. The sub-mission flag is true only when
            // every quest has its sub mission complete, which also holds for an empty quest list
            // (0 == 0).
            if (areaId > 0) {
                status = item.EventLocation.GetAreaLocationStatus();
            }
            else {
                List<QuestModel.Param> questList = Singleton<GlobalDataManager>.I.m_CurrentEvent.GetAllDifficultyQuestList(item.EventLocation.locationId);
                status = item.EventLocation.GetStatus(questList);
                isCompletedAndSubMissionComplete = questList.FindAll( q => q.IsSubMissionComplete ).Count == questList.Count;
            }
            item.SetQuestStatus(status, isCompletedAndSubMissionComplete);

            // LastPlayed is the location's index in the saved play record. A location with no
            // record (negative index) gets the shown count; for example, with 5 shown items it
            // gets 5.
            int lastPlayedIndex = Singleton<GlobalDataManager>.I.m_CommonSaveData.IndexOfEventLocationIdRecord(item.EventLocation.locationId);
            if ( 0 > lastPlayedIndex) {
                item.LastPlayed = listShowItemCount;
            }
            else {
                item.LastPlayed = lastPlayedIndex;
            }
        }

        // The not-found label shows only when the filtered list is empty.
        m_EventSelectInfo.m_LabelNotFound.SetActive(m_EventSelectInfo.m_EventLocationListShowItems.Count <= 0);
        
        // The sort type is reset to 0 on every setup before SortEvents is applied, so a previously
        // chosen sort is not kept.
        SwitchEventsSortType(0);
        // ソートの適用
        SortEvents();

        // リソースの読み込みを開始する.
        int itemCount = m_EventSelectInfo.m_EventLocationListShowItems.Count;
        for (int i = 0; i < itemCount; i++) {
            var item = m_EventSelectInfo.m_EventLocationListShowItems[i];

            // Items that have never loaded start their first load, and items already loaded are
            // told to restart loading.
            if (item.IsNeedLoadResourceBegin) {
                item.BeginLoadResoureces();
            }
            else {
                item.RestartLoading();
            }
        }

        // ロケーションリストの位置補正
        m_EventSelectInfo.m_scrollView.ResetPosition();
    }

    /// <summary>
    /// イベントロケーションリストを作る
    /// </summary>
    void CreateEventLocationList(List<LocationEventModel.Param> eventList)
    {
        // The short list is used only in location event list mode with its background visible.
        // Exactly one of the two list roots is left active, and new items are parented under it.
        Transform baseTransform;
        if (m_IsLocationEventList && !this.m_MapInfo.IsHideLocationEventListBg) {
            baseTransform = m_EventSelectInfo.m_EventLocationListShort.transform;
            m_EventSelectInfo.m_EventLocationList.gameObject.SetActive(false);
            m_EventSelectInfo.m_EventLocationListShort.gameObject.SetActive(true);
        }
        else {
            baseTransform = m_EventSelectInfo.m_EventLocationList.transform;
            m_EventSelectInfo.m_EventLocationList.gameObject.SetActive(true);
            m_EventSelectInfo.m_EventLocationListShort.gameObject.SetActive(false);
        }

        for (int i = 0; i < eventList.Count; i++) {
            LocationEventModel.Param item = eventList[i];

            // Each item keeps its index in the source list as RecommendOrder and starts hidden;
            // SetupEventLocationList decides which ones become visible.
            GameObject listItemObject = UI_EventLocationListItem.CreatePrefab(baseTransform);
            UI_EventLocationListItem comp = listItemObject.GetComponent<UI_EventLocationListItem>();
            comp.RecommendOrder = i;
            comp.Open(item, OnSelectEventLocation);
            comp.gameObject.SetActive(false);

            m_EventSelectInfo.m_EventLocationListItems.Add(comp);
        }
    }

    /// <summary>
    /// イベントロケーションリストをクリヤーする
    /// </summary>
    void ClearEventLocationList()
    {
        // Destroys every created item and empties both lists, so the next SetupEventLocationList
        // builds them again from the current event.
        foreach (UI_EventLocationListItem item in m_EventSelectInfo.m_EventLocationListItems) {
            Destroy(item.gameObject);
        }
        m_EventSelectInfo.m_EventLocationListItems.Clear();
        m_EventSelectInfo.m_EventLocationListShowItems.Clear();
    }

    /// <summary>
    /// イベントタブを設定する
    /// </summary>
    void SetupEventLocationTabs(List<LocationCategoryData> categoryDataList)
    {
        // In location event list mode the tabs are hidden and the category is forced to 0, so the
        // list shows all events.
        if (m_IsLocationEventList) {
            m_CurrentLocationCategory = 0;
            m_EventSelectInfo.m_m_LocationCategoryTabRoot.SetActive(false);
            return;
        }

        m_EventSelectInfo.m_m_LocationCategoryTabRoot.SetActive(true);

        // A category stored in global data is used once and then reset to 0, so it does not apply
        // again on the next setup.
        if (Singleton<GlobalDataManager>.I.LocationListCategory > 0)
        {
            m_CurrentLocationCategory = Singleton<GlobalDataManager>.I.LocationListCategory;
            Singleton<GlobalDataManager>.I.LocationListCategory = 0;
        }

        // A category past the last tab (categories count from 1) falls back to 1.
        if ( m_CurrentLocationCategory > m_EventSelectInfo.m_LocationCategoryTabs.Length ) {
            // For example, with 3 tabs a category of 4 becomes 1. A category of 0 is left
            // unchanged by this check.
            m_CurrentLocationCategory = 1;
        }

        bool isVaild = false;
        LocationCategoryData categoryData = null;

        // One counter per tab counts the current event's locations in that tab's category that
        // have new status; this count is passed to the tab for its new mark.
        int[] newMarkCount = new int[m_EventSelectInfo.m_LocationCategoryTabs.Length];

        for (int i = 0; i < m_EventSelectInfo.m_LocationCategoryTabs.Length; i++) {
            newMarkCount[i] = 0;
            int category = m_EventSelectInfo.m_LocationCategoryTabs[i].Category;

            for (int n = 0; n < Singleton<GlobalDataManager>.I.m_CurrentEvent.events.Count; n++)
            {
                LocationEventModel.Param item = Singleton<GlobalDataManager>.I.m_CurrentEvent.events[n];
                if (item.category == category && item.IsStatusNew())
                {
                    newMarkCount[i]++;
                }
            }
        }

        for (int i = 0; i < m_EventSelectInfo.m_LocationCategoryTabs.Length; i++)
        {
            LocationCategoryTab tab = m_EventSelectInfo.m_LocationCategoryTabs[i];

            for (int n = 0; n < categoryDataList.Count; n++)
            {
                // When several entries match, the last one wins. categoryData is declared outside
                // the loop, so a tab with no matching entry receives the value left from an
                // earlier tab, or null if none matched yet.
                if (categoryDataList[n].category == tab.Category)
                {
                    categoryData = categoryDataList[n];
                }
            }

            // Only the tab whose category equals the current one is set up as selected.
            isVaild = (tab.Category == m_CurrentLocationCategory);

            tab.Setup(categoryData, newMarkCount[i], isVaild, OnSelectCategoryTab);
        }
    }

    /// <summary>
    /// カテゴリータブを選択した時
    /// </summary>
    void OnSelectCategoryTab(int category)
    {
        // Selecting the tab that is already current does nothing, so the list is not rebuilt.
        if (m_CurrentLocationCategory != category) {
            m_CurrentLocationCategory = category;

            this.SetupEventLocationList();		// リスト項目のセットアップ.

            for (int i = 0; i < m_EventSelectInfo.m_LocationCategoryTabs.Length; i++) {
                LocationCategoryTab tab = m_EventSelectInfo.m_LocationCategoryTabs[i];
                // Exactly the tabs whose category equals the chosen one are marked valid; all
                // others are cleared.
                tab.SetValid(tab.Category == category);
            }
        }
    }

    /// <summary>
    /// クエストグループボタンを設定する
    /// </summary>
    void SetupEventLocationGroupTab(LocationEventModel.Param location)
    {
        // openCount is the number of groups opened according to the location's quests across all
        // difficulties.
        List<QuestModel.Param> questList = Singleton<GlobalDataManager>.I.m_CurrentEvent.GetAllDifficultyQuestList(location.locationId);
        int openCount = location.CountOpenEventLocationGroup(questList);

        int selectedGroupId = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetLastSelectEventGroupId(location.locationId);
        // 開放されているグループが2つ未満の場合は表示しない
        if ( false == location.isBeginningOpenGroup ) {
            // Without isBeginningOpenGroup, fewer than 2 open groups means no group tab is shown.
            // With isBeginningOpenGroup set, the tab is built even for 0 or 1 open groups.
            if (openCount < 2) {
                return;
            }
        }

        // 新規クエスト存在チェック curr/old -> 新規クエスト!
        bool isExistNewQuest = false;
        int CommonEventGroupCount = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetEventGroupCount(location.locationId);
        // A rise in the open group count marks new quests and saves the new count, so the mark
        // appears once. For example, saved 2 with openCount 3 marks new quests and stores 3.
        if (CommonEventGroupCount < openCount) {
            isExistNewQuest = true;

            // update!
            Singleton<GlobalDataManager>.I.m_CommonSaveData.UpdateEventGroupCount(
                location.locationId, selectedGroupId, openCount);
        }

        GameObject prefab = Instantiate(
            Singleton<ResourceManager>.I.Load(location.GetEventGroupAssetPath)) as GameObject;

        // Passing false keeps the prefab's local transform under the event UI root instead of
        // preserving its world position.
        prefab.transform.SetParent(m_LocationInfo.m_EventUIRoot, false);

        // An existing group UI is destroyed before the new one is stored, so only one group tab
        // exists at a time.
        if (this.m_UIAreaEventGroup != null) {
            Destroy(m_UIAreaEventGroup.gameObject);
            this.m_UIAreaEventGroup = null;
        }
        this.m_UIAreaEventGroup = prefab.GetComponent<UI_AreaEventGroup>();
        // Picking a group in the tab switches the location to that group index.
        this.m_UIAreaEventGroup.Open(openCount, location.GetGroupIndex(selectedGroupId), isExistNewQuest,
            (int selectedGroupInfoIndex) =>
            {
                ChangeEventLocationGroup(location, selectedGroupInfoIndex);
            });

        // The location name label is hidden while the group tab is shown.
        this.m_LocationInfo.m_LocationName.SetActive(false);
    }

    /// <summary>
    /// フレンド選択画面を作る
    /// </summary>
    void CreateFriendListItem(int idx, int skipCount, out UI_FriendListItem ui_friendListItem)
    {
        // The prefab is loaded on every call. Items are stacked downward 160 units apart starting
        // at y = 255; for example, idx 3 with skipCount 1 gives 255 - 320 = -65.
        GameObject prefab = Resources.Load("UI/Prefabs/UI_FriendListItemQuest") as GameObject;
        GameObject friendItemObject = Instantiate(prefab) as GameObject;
        friendItemObject.transform.parent = m_FriendInfo.m_FriendList.transform;
        friendItemObject.transform.localScale = Vector3.one;
        friendItemObject.transform.localPosition = Vector3.up * 255 + Vector3.down * 160 * (idx - skipCount);
        ui_friendListItem = friendItemObject.GetComponent<UI_FriendListItem>();
    }

    #region 方法

    /// <summary>
    /// --全体UI（転送中の処理など）
    /// </summary>
    void SetOverAll(bool bEnable)
    {
        // Shows or hides the full-screen overlay used while transfers and effects run.
        m_OverAll.SetActive(bEnable);
    }

    /// <summary>
    /// エリアロケーションボタンを作る
    /// </summary>
    UI_AreaLocation CreateAreaLocation(Vector2 pos, int locationNo, LocationModel.Param location, QuestModel.Param.Status status,
		bool isCompletedAndSubMissionComplete, bool isSecret, Texture2D tex, float iconScale = 1.0f, bool isEventIcon = false)
    {
        // The prefab is chosen in this order: the event icon, then in the 2D view a reception
        // setting whose name matches the icon name and that has an asset path, with the standard
        // button as fallback. Next comes a dialog location's own asset, and otherwise the default
        // location prefab.
        GameObject prefab = null;
        Vector2 offset = Vector2.zero;
        if (isEventIcon) {
            prefab = Instantiate(Resources.Load("UI/Prefabs/UI_AreaLocationEvent")) as GameObject;
            // The event icon instance is also recorded on the chapter title info.
            m_ChapterTitleInfo.m_EventIcon = prefab;
        }
        else if (null != m_MapInfo &&  m_MapInfo.IsLocationView2d)
        {
            if (null != m_MapInfo.ReceptionOption && null != m_MapInfo.ReceptionOption.locationSettings)
            {
                AreaExtendData.BasicParam.Reception.LocationSettings foundSettings =
                    System.Array.Find<AreaExtendData.BasicParam.Reception.LocationSettings>(
                        m_MapInfo.ReceptionOption.locationSettings, a => a.name == location.iconName);
                if (null != foundSettings && !string.IsNullOrEmpty(foundSettings.assetPath))
                    prefab = Instantiate(Singleton<ResourceManager>.I.Load(AreaModel.GetAreaLocationAssetPath(foundSettings.assetPath))) as GameObject;
            }
            if (null == prefab)
            {
                prefab = Instantiate(Resources.Load("UI/Prefabs/UI_AreaLocationButton")) as GameObject;
            }

            if (null != m_MapInfo.ReceptionOption)
            {
                // Reception scale multiplies the caller's iconScale. When more than one web link
                // button exists, a left margin and a second scale factor are also applied.
                iconScale *= m_MapInfo.ReceptionOption.scale;

                if (null != m_MapInfo.m_LinkToWebList &&
                     1 < m_MapInfo.m_LinkToWebList.count)
                {
                    offset.x = m_MapInfo.ReceptionOption.marginLeftHasLinkWebBtn;
                    iconScale *= m_MapInfo.ReceptionOption.scaleHasLinkWebBtn;
                }
            }
            // Position, offset and scale are all multiplied by the active height ratio; for
            // example, ratio 0.5 with iconScale 1.2 gives 0.6.
            float rateWH = Singleton<UIManager>.I.DefaultPerActiveHeightRatio;
            pos *= rateWH;
            offset *= rateWH;
            iconScale *= rateWH;

            AreaExtendData.BasicParam.Reception.LocationSettings[] locationSettings =
                null != m_MapInfo.ReceptionOption ? m_MapInfo.ReceptionOption.locationSettings : null;
            if (null != locationSettings)
            {
                // An anchor is always added when settings exist. Only the first setting whose name
                // matches the texture name (not the icon name) sets the anchor side and moves the
                // child named "Texture".
                UIAnchor anchor = prefab.AddComponent<UIAnchor>();
                for (int i = 0; i < locationSettings.Length; ++i)
                {
                    AreaExtendData.BasicParam.Reception.LocationSettings setting = locationSettings[i];
                    if (setting.name != tex.name) continue;
                    anchor.side = (UIAnchor.Side)setting.side;
                    Transform transTexture = prefab.transform.FindChild("Texture");
                    transTexture.localPosition = new Vector3(setting.offsetX, setting.offsetY, 0.0f);
                    break;
                }
            }
        }
        else if (location.IsLocationDialog() && location.locationDialogParam != null && location.locationDialogParam.IsValid())
        {
            if (string.IsNullOrEmpty(location.locationDialogParam.baseInfo.AssetName))
            {
                prefab = Instantiate(Resources.Load("UI/Prefabs/UI_AreaLocation")) as GameObject;
            }
            else
            {
                prefab = Instantiate(Singleton<ResourceManager>.I.Load(location.locationDialogParam.baseInfo.AssetName)) as GameObject;
            }
        }
        else {
            prefab = Instantiate(Resources.Load("UI/Prefabs/UI_AreaLocation")) as GameObject;
        }
        // pos + offset is a Vector2, so the local position gets z = 0. locationNo is appended to
        // the name to tell instances apart.
        prefab.transform.parent = m_MapInfo.m_3DRoot.transform;
        prefab.transform.localPosition = pos + offset;
        prefab.transform.localScale = Vector3.one * iconScale;
        prefab.name = prefab.name + locationNo;

        UI_AreaLocation comp = prefab.GetComponent<UI_AreaLocation>();
        // Event icons get no texture. A tap on an event location requests the event quest list;
        // otherwise the location optionally plays its enter effect first and then goes to
        // OnLocation.
        comp.Open(location, status, isCompletedAndSubMissionComplete, isSecret, isEventIcon ? null : tex, m_MapInfo.m_3DCamera, iconScale, (UI_AreaLocation loc) =>
        {


            if (loc.IsEventLocation)
            {
                Singleton<OutGameManager>.I.userActionLog.eventList.SetReferer(EventListActionLogModel.eRefererType.Normal, Singleton<GlobalDataManager>.I.m_CurrentArea.areaId);
                this.RequestEventQuestList(TryResumeEventQuestList);
            }
            else
            {
                if (loc.LocationParam.HasEffectBeforeOnLocation)
                {
                    StartLocationEnterEffect(loc.transform.localPosition, loc.LocationParam, l =>
                    {
                        OnLocation(l);
                    });
                }
                else
                {
                    OnLocation(loc.LocationParam);
                }
            }
        }
            , this.m_MapInfo
        );

        // Buttons are enabled only when the tutorial allows quest generation. A not-touchable
        // location with no message also loses its tap reaction, since OnLocation would have
        // nothing to show.
        comp.SetButtonEnable(Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableQuestGenerate());
        if (comp.IsNotTouchable() && !comp.HasNotTouchableMsg())
        {
            comp.SetButtonReactionEnable(false);
        }
        return comp;
    }

    /// <summary>
    /// 場所に入るロケーションエフェクト開始
    /// </summary>
    void StartLocationEnterEffect(Vector3 locationPos, LocationModel.Param location, Action<LocationModel.Param> onComplete)
    {
        // Only WarpEffect is handled. For any other effect type nothing happens and onComplete is
        // never invoked, so OnLocation is not reached.
        LocationModel.Param.LocationEffectType effectType = (LocationModel.Param.LocationEffectType)location.locationEffectType;
        switch (effectType)
        {
            case LocationModel.Param.LocationEffectType.WarpEffect:
                // This flag stays set until the reverse effect in StartLocationReturnEffect
                // finishes.
                Singleton<GlobalDataManager>.I.IsDuringLocationWarpEffect = true;

                // 入力不可にする
                ChangeUIEnable(false);
                SetOverAll(true);
                // The camera moves to the location first. The warp effect then plays: its first
                // callback turns the area cameras off and its second one enters the location.
                StartCoroutine(MoveCameraToPosition(locationPos, delegate
                {
                    warpPostEffect = WarpPostEffect.Create();
                    warpPostEffect.Play(m_MapInfo.m_3DCameraRenderTexture, () =>
                    {
                        ChangeAreaCameraEnable(false);
                    }, () =>
                    {
                        onComplete.Invoke(location);
                    });
                }));
                break;
        }
    }

    /// <summary>
    /// 場所から戻ってくるロケーションエフェクト開始
    /// </summary>
    void StartLocationReturnEffect(System.Action onComplete = null)
    {
        // Menus are hidden instantly (duration 0) during the reverse warp and shown again only
        // after it completes, if the OutGameManager singleton still exists.
        if (Singleton<OutGameManager>.IsValid())
        {
            Singleton<OutGameManager>.I.Menu.ScreenOutTopMenu(0.0f);
            Singleton<OutGameManager>.I.Menu.ScreenOutBottomMenu(0.0f);
        }

        warpPostEffect = WarpPostEffect.Create();
        warpPostEffect.PlayReverse(m_MapInfo.m_3DCameraRenderTexture, () =>
        {
            ChangeAreaCameraEnable(false);
        }, () =>
        {
            // Clears the warp flag, destroys the effect object and restores the area cameras
            // before running onComplete.
            Singleton<GlobalDataManager>.I.IsDuringLocationWarpEffect = false;
            Destroy(warpPostEffect.gameObject);
            warpPostEffect = null;
            ChangeAreaCameraEnable(true);

            if (Singleton<OutGameManager>.IsValid())
            {
                Singleton<OutGameManager>.I.Menu.ScreenInTopMenu(0.0f);
                Singleton<OutGameManager>.I.Menu.ScreenInBottomMenu(0.0f);
            }

            if (onComplete != null) onComplete();
        });
    }

    /// <summary> エリア表示用カメラの有効・無効を切り替える </summary>
    void ChangeAreaCameraEnable(bool enable)
    {
        // The out-game camera is switched only if the CameraManager singleton exists. The map
        // cameras and the system GUI camera are switched unconditionally.
        if (Singleton<CameraManager>.IsValid())
        {
            Singleton<CameraManager>.I.ChangeOutGameCameraEnable(enable);
        }
        this.m_MapInfo.m_3DCamera.enabled = enable;
        this.m_MapInfo.m_3DCameraRenderTexture.enabled = enable;
        this.m_MapInfo.m_3DCameraPlayer.enabled = enable;
        this.m_MapInfo.m_2DCamera.enabled = enable;
        Singleton<UIManager>.I.SystemGUICamera.camera.enabled = enable;
    }

    void OpenLocationGroup(QuestListModel.LocationGroupInfo locationGroup)
    {
        string path = locationGroup.GetAssetPath();
        // Internal groups load with Resources.Load, while external ones go through ResourceManager
        // using the same path.
        UnityEngine.Object prefab = !locationGroup.IsExternalAsset ? Resources.Load(path) : Singleton<ResourceManager>.I.Load(path);
        UI_LocationSelectDialog ui = Singleton<OutGameManager>.I.Menu.OpenUI<UI_LocationSelectDialog>(prefab);
        ui.Setup(this, locationGroup, (int locationId) =>
        {
            // Choosing a location resolves it by id in the current area's quest list and enters it
            // before closing the dialog; cancel only closes the dialog.
            OnLocation(currentArea.questList.FindLocationById(locationId));
            Singleton<OutGameManager>.I.Menu.CloseUI();
        }, () =>
        {
            Singleton<OutGameManager>.I.Menu.CloseUI();
        });
    }
    #endregion

    /// <summary>
    /// ロケーション選択処理
    /// </summary>
    void OnLocation(LocationModel.Param item)
    {
        // ワープ機能.
        if (item.warpId > 0)
        {
            // Branches are checked in this order, so a location with warpId > 0 warps even if it
            // is also locked or marked as an area change. The warp id is saved for the reloaded
            // area scene.
            Singleton<GlobalDataManager>.I.m_CommonSaveData.lastWarpId = item.warpId;
            SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
        }
        else if (item.IsAreaChange) {
            // エリアを変更。エリアID指定。シーンは変更しない。
            Singleton<GlobalDataManager>.I.m_ChangeAreaId = item.areaId;
            SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
        }
        else if (item.IsModeChange) {
            // ロケーションのMode値を変更、clearedAreaListを再取得する
            Singleton<GlobalDataManager>.I.m_NeedReloadAreaList = true;
            // warpMode is cast directly to a difficulty and saved as the last quest difficulty
            // before the area reloads.
            Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty = (AreaModel.Param.Difficulty)item.warpMode;
            SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
        }
        else if (item.IsChangeScene)
        {
            OutGameManager.Scene nextScene = (OutGameManager.Scene)item.moveInfo.sceneId;
            // moveInfo.type is read only when the target is Portal; type 1 sets a quest, type 2
            // sets a location, and any other value sets neither.
            if ( OutGameManager.Scene.Portal == nextScene )
            {
                switch (item.moveInfo.type )
                {
                case 1:     // クエスト指定
                    Singleton<GlobalDataManager>.I.CoopStartQuestId = item.moveInfo.id;
                    break;
                case 2:     // ロケーション指定
                    Singleton<GlobalDataManager>.I.CoopLocationId = item.moveInfo.id;
                    break;
                default:
                    break;
                }
            }

            Singleton<OutGameManager>.I.ChangeScene( nextScene, true );
        }
        else if (item.isLock) {
            // The lock message is formatted with lockBpName; answering Yes moves to the Portal
            // scene, and No stays on the map.
            string message = string.Format(
                    Singleton<MessageManager>.I.GetMessage(Message.Common_msg.AREA_LOCATION_LOCK),
                    item.lockBpName);
            Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, delegate ( Dialog.Result r )
            {
                if ( r == Dialog.Result.Yes )
                {
                    Singleton<OutGameManager>.I.ChangeScene( OutGameManager.Scene.Portal, true );
                }
            }, false);
        }
        else if (item.IsNotTouchable()) {
            // The location's own message is preferred, then the area-wide message. If both are
            // empty, no dialog opens.
            if (!string.IsNullOrEmpty(item.notTouchableMsg))
            {
                Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, item.notTouchableMsg);
            }
            else if (!string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentArea.questList.notTouchableLocationMsg))
            {
                Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<GlobalDataManager>.I.m_CurrentArea.questList.notTouchableLocationMsg);
            }
        }
        else if (item.IsLocationDialog()) {
            // With no dialogInfo, a valid local dialog param builds the dialog directly and
            // anything else requests it. With dialogInfo set, the prefab is loaded by location id.
            if (null == item.dialogInfo)
            {
                if (null != item.locationDialogParam && item.locationDialogParam.IsValid())
                {
                    this.CreateLocationDialog(item);
                }
                else
                {
                    this.RequestLocationDialog(item);
                }
            }
            else
            {
                GameObject dialogObj = Instantiate(Singleton<ResourceManager>.I.Load(LocationDialogParam.GetAssetPath(item.locationId))) as GameObject;
                // The dialog is attached under the system GUI and destroys its own object when
                // closed.
                if (null != dialogObj)
                {
                    TransformExtension.SetParentAndReset(dialogObj.transform, Singleton<UIManager>.I.SystemGUIParent.transform);
                    UI_LocationDialogController ctrl = dialogObj.GetComponent<UI_LocationDialogController>();
                    if (null != ctrl)
                    {
                        ctrl.Open(item, () =>
                        {
                            Destroy(dialogObj);
                        });
                    }
                }
            }
        }
        else if (item.eventListId > 0) {
            // The current and last location are saved before the event list request, so they are
            // set whatever the response is.
            Singleton<GlobalDataManager>.I.m_CurrentLocation = item;
            // 最後に開いたエリア
            Singleton<GlobalDataManager>.I.m_CommonSaveData.lastLocationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;

            RequestLocationEventQuestList( item.eventListId, TryResumeEventQuestList );
        }
        else {

            Singleton<GlobalDataManager>.I.m_CurrentLocation = item;

            // ガチャチュートリアルで無い時、またはメッセージを見たことがある場合だけ.
            if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaCharaExecTutorial() == false ||
                Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_gacha_chara") == true )
            {
                // Leaves event mode and takes the quests from the current area before switching to
                // the location place.
                m_IsEventMode = false;
                m_LocationInfo.m_Quests = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.quests;

                ChangePlace(Place.Location);
            }

            // Looks up the tapped location's index among the map buttons. If it is found, the
            // character walks from the current index and the idle animation moves to the new
            // button; if not, nothing moves.
            var ret = m_AreaLocations.Select((a, i) => new {location=a, index=i}).FirstOrDefault(lv => lv.location.LocationParam.locationId == item.locationId);
            if (null != ret)
            {
                int locationNoNew = ret.index;
                this.WalkCharacter(m_CurrentLocationNo, locationNoNew);
                m_AreaLocations[m_CurrentLocationNo].StopAnimation();
                m_CurrentLocationNo = locationNoNew;
                m_AreaLocations[m_CurrentLocationNo].PlayAnimation();
            }

            // 予約システムで、モデルが破壊されているので、受付の処理をここに追加
            if (null != this.m_MapInfo && null != this.m_MapInfo.m_Reception)
            {
                // The reception is told about the chosen location even when the tutorial gate
                // above kept the place from changing.
                this.m_MapInfo.m_Reception.OnSelectLocation(item);
            }
        }
    }
}
