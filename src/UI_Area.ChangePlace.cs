/*
 * Runs the area screen's moves between its places. ChangePlace takes the target place and compares
 * it with m_CurrentPlace, which still holds the place being left. Each (target, previous) pair
 * gets its own branch. A branch switches the place root objects on or off, plays the matching
 * slide, blur or fade animations, and calls the OnStartTo… and OnCompleteTo… hooks for the target.
 * Many branches chain nested callbacks, coroutines and async asset loads, so the completion hook
 * fires only after the animation, texture or server data it depends on is ready. m_CurrentPlace is
 * written only once the switch has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class UI_Area : UIController
{
    /// <summary>
    /// These are the screens this controller switches between. ChangePlace reads the one being left
    /// from m_CurrentPlace.
    /// Places the area screen can switch to; the enum's integer values follow declaration order, so
    /// insert new entries only at the end.
    /// </summary>
    public enum Place
    {
        /// <summary>
        /// Root map view. Leaving Location, EventSelect, SearchNum or Coop for it plays a matching
        /// exit animation before the map blur-in. Coming from any other place, only the blur-in
        /// runs.
        /// </summary>
        Map,
        /// <summary>
        /// Event list. From Map it waits for the area menu to hide. From Location it slides in from
        /// the front. From any other place it completes at once.
        /// </summary>
        EventSelect,
        /// <summary>
        /// Quest list of the current location. It has the most entry paths, including the async
        /// server and asset loads from Map and EventSelect.
        /// </summary>
        Location,
        /// <summary>
        /// Friend list. Animated only when reached from Location; Deck and Coop snap its layout
        /// back into place.
        /// </summary>
        Friend,
        /// <summary>
        /// Deck screen. Its entry animation is told whether a special-deck battle needs its
        /// tutorial.
        /// </summary>
        Deck,
        /// <summary>
        /// Co-op screen. Its quest mode and difficulty are filled in before OnStartToCoop, with the
        /// source depending on the place being left.
        /// </summary>
        Coop,
        /// <summary>
        /// Reached the same way from every place: map blur-out, then slide-in.
        /// </summary>
        SearchNum,
        /// <summary>
        /// Animated only when reached from Location; every other source completes at once.
        /// </summary>
        FourStar
    }

    #region シーケンス管理



    /// <summary>
    /// Switches the area screen to place. The previous place is read from m_CurrentPlace.
    /// currentFriendListItem is stored for the new place, and isRefreshQuestList is forwarded to
    /// OnStartToLocation. For Location it also picks the refresh path over a plain re-entry.
    /// Completion is often asynchronous, so this method returns before the transition has visibly
    /// finished. OnCompleteTo… hooks run from callbacks.
    /// </summary>
    private void ChangePlace(Place place, UI_FriendListItem currentFriendListItem = null, bool isRefreshQuestList = false)
    {
        // The BGM check runs against the target place before any UI is touched. When the target
        // fails IsValidLocationChangeBGM, CheckRevertQuestListBGM is called.
        if (!IsValidLocationChangeBGM(place))
        {
            CheckRevertQuestListBGM();
        }
        // Overwritten on every call. A call that omits the argument therefore clears any
        // previously stored list item to null.
        m_currentFriendListItem = currentFriendListItem;

        HidePlaceMapUI();

        // The "new" badges are updated for the target place before any branch runs.
        UpdateDispNewStatus(place);

        // Only the EventSelect-to-Location path assigns this. Its load callback writes the
        // captured local, and OnStartToLocation reads it only after that callback has cleared
        // pathList. On every other path, OnStartToLocation receives null.
        Texture preloadedEventBg = null;

        switch (place)
        {
            case Place.Map:
                {
					// With ClearLastLocation set, returning to the map resets the saved last
					// location id to 0.
					if (m_MapInfo.ClearLastLocation)
					{
						Singleton<GlobalDataManager>.I.m_CommonSaveData.lastLocationId = 0;
					}
                    OnStartToMap();

                    // The exit animation depends on where the player came from. Only the explicit
                    // branches below re-enable the location tutorial fingers; the final else just
                    // blurs the map back in.
                    if (m_CurrentPlace == Place.Location)
                    {
                        // Leaving Location there is no slide-out. The location and common
                        // background roots are hidden at once, then the map blur-in starts.
                        m_PlaceLocation.SetActive(false);
                        m_CommonBG.SetActive(false);
                        m_MapInfo.AnimateBlurIn(() =>
                        {
                            m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(true));
                            OnCompleteToMapSequence();
                        });
                    }
                    else if (m_CurrentPlace == Place.EventSelect)
                    {
                        // An event-list detail action log request is sent when backing out of
                        // EventSelect to the map.
                        Singleton<OutGameManager>.I.RequestEventListDetailActionLog();

                        m_CommonBG.SetActive(true);

                        // The shared background is re-initialised in mode false before the event
                        // list slides out backward.
                        UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Init();
                        commonBG.SetCommonBGMode(false);


                        // The event select root must be active for its backward animation to be
                        // visible. It is hidden again, together with the common background, in the
                        // animation's callback, before the map blurs in.
                        m_PlaceEventSelect.SetActive(true);
                        m_EventSelectInfo.AnimateToBackward(() =>
                        {
                            m_PlaceEventSelect.SetActive(false);
                            m_CommonBG.SetActive(false);

                            m_MapInfo.AnimateBlurIn(() =>
                            {
                                m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(true));

                                OnCompleteToMapSequence();
                            });
                        });

                        // onChangeScene is cleared only on this EventSelect-to-Map path.
                        onChangeScene = null;
                    }
                    else if (m_CurrentPlace == Place.SearchNum)
                    {
                        // The search panel is shown for its forward (outgoing) animation. It is
                        // hidden once that finishes, and only then does the map blur in.
                        m_PlaceSearchNum.SetActive(true);
                        m_SearchNumInfo.AnimateToForward(() =>
                        {
                            m_PlaceSearchNum.SetActive(false);

                            m_MapInfo.AnimateBlurIn(() =>
                            {
                                m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(true));
                                OnCompleteToMapSequence();
                            });
                        });
                    }
                    else if (m_CurrentPlace == Place.Coop)
                    {
                        // The co-op panel is closed and hidden immediately, without an exit
                        // animation.
                        m_CoopInfo.Close();
                        m_PlaceCoop.SetActive(false);
                        m_CommonBG.SetActive(false);

                        m_MapInfo.AnimateBlurIn(() =>
                        {
                            m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(true));
                            OnCompleteToMapSequence();
                        });
                    }
                    else
                    {
						// For any other previous place, OnCompleteToMapSequence is passed straight
						// to the blur-in.
						m_MapInfo.AnimateBlurIn(OnCompleteToMapSequence);
                    }

                    break;
                }

            case Place.EventSelect:
                {
                    // Map to EventSelect: the event banner is disabled and input is blocked with
                    // SetOverAll(true) and the frontal collider. Both are released only after the
                    // map has blurred out and the area menu reports Hide.
                    if (m_CurrentPlace == Place.Map)
                    {
						if (m_MapInfo.m_EventBanner != null)
						{
							m_MapInfo.m_EventBanner.SetEnable(false);
						}

                        SetOverAll(true);

                        m_PlaceEventSelect.SetActive(false);
                        m_CommonBG.SetActive(false);

						m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(false));

                        // Checked by WaitForEnabled as the gate for the rest of the transition.
                        // The event list appears only once the area menu's view state is Hide.
                        Func<bool> isAreaMenuHidden = () =>
                        {
                            return m_MapInfo.m_AreaMenu.GetViewState == UI_AreaMenu.ViewState.Hide;
                        };

                        Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

                        m_MapInfo.AnimateBlurOut(() =>
                        {
                            StartCoroutine(WaitForEnabled(isAreaMenuHidden, () =>
                            {
                                Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

                                // The common background is re-enabled here in mode true. The
                                // Map-to-EventSelect exit uses mode false.
                                m_CommonBG.SetActive(true);

                                UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                                commonBG.Init();
                                commonBG.SetCommonBGMode(true);

                                OnStartToEventSelect();
                                // The animation callback is empty, so OnCompleteToEventSelect and
                                // SetOverAll(false) run right after the slide-in starts, not when
                                // it ends.
                                m_EventSelectInfo.AnimateFromBackWard(() =>
                                {
                                });
                                OnCompleteToEventSelect();

                                SetOverAll(false);
                            }));
                        });
                    }
                    else if (m_CurrentPlace == Place.Location)
                    {
                        // Location to EventSelect: the start hook runs first. The background setup
                        // and slide-in wait one frame, and completion waits for the animation. It
                        // also snaps the list to its inside position.
                        OnStartToEventSelect();

                        StartCoroutine(WaitOneFrame(() =>
                        {
                            UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                            commonBG.Init();
                            commonBG.SetCommonBGMode(true);

                            m_EventSelectInfo.AnimateFromForward(() =>
                            {
                                m_EventSelectInfo.MovePositionToInsideImmediate();
                                OnCompleteToEventSelect();
                            });
                        }));
                    }
                    else
                    {
                        // From any other place the event list starts and completes in the same
                        // call, with no animation.
                        OnStartToEventSelect();
                        OnCompleteToEventSelect();
                    }

                    // Removing OnPinch is harmless when it was never subscribed. Every target
                    // except Map does this.
                    Gesture.onPinchE -= OnPinch;
                    break;
                }

            case Place.Location:
                {
                    // When the location background is shown, the map blurs out. With
                    // HideLocationBg the map is blurred in instead.
                    if (!HideLocationBg)
                    {
						m_MapInfo.AnimateBlurOut(() => {});
                    }
                    else
                    {
                        m_MapInfo.AnimateBlurIn(() => { });
                    }

                    // The action log gets the current location id on every entry to Location
                    // except the return from Friend.
                    if (m_CurrentPlace != Place.Friend)
                    {
                        Singleton<OutGameManager>.I.userActionLog.eventList.detail.SetLocationId(Singleton<GlobalDataManager>.instance.m_CurrentLocation.locationId);
                    }

                    // Map to Location has three stages. It loads the talk item atlas (if any),
                    // then runs RequestServerDataCoroutine, then EventTowerModel.RequestQuestList.
                    // Only after the map's blur-out time has elapsed and the location texture is
                    // loaded is the location UI built and animated in.
                    if (m_CurrentPlace == Place.Map)
                    {
						SetOverAll(true);

                        // Holds the whole post-load sequence, so it can run either from the async
                        // load callback or directly when there is nothing to load.
                        Action MapToLocation = delegate ()
                        {
                            Util.InvokeAfterCoroutine(this, StartCoroutine(RequestServerDataCoroutine()),
                                                          () =>
                            {
                                EventTowerModel.RequestQuestList(this, Singleton<GlobalDataManager>.instance.m_CurrentLocation, delegate()
                                {
                                    if (m_MapInfo.m_EventBanner != null)
                                    {
                                        m_MapInfo.m_EventBanner.SetEnable(false);
                                    }

                                    // The location root, common background and window image stay
                                    // hidden while data is requested. They are re-activated once
                                    // the texture has loaded.
                                    m_PlaceLocation.SetActive(false);
                                    m_CommonBG.SetActive(false);
                                    m_LocationInfo.m_WindowImage.SetActive(false);

                                    m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(false));

                                    // Any location tutorial finger object is destroyed and its
                                    // reference cleared, so a later transition won't destroy it a
                                    // second time.
                                    if (null != m_FingerObjLocation)
                                    {
                                        UnityEngine.Object.Destroy(m_FingerObjLocation);
                                        m_FingerObjLocation = null;
                                    }

                                    // Waits m_EaseTimeBlurOut seconds before building the
                                    // location, matching the blur-out that started at the top of
                                    // this case.
                                    Util.InvokeAfterSeconds(this, m_MapInfo.m_EaseTimeBlurOut,
                                                            () =>
                                                            {
                                                                // The extra event button is destroyed before
                                                                // OnStartToLocation and rebuilt by
                                                                // SetupAdditionalEventButton after the texture load,
                                                                // so at most one of these calls' buttons exists at a
                                                                // time.
                                                                DestroyAdditionalEventButton();

                                                                OnStartToLocation(isRefreshQuestList, preloadedEventBg);

                                                                // The location root stays inactive until
                                                                // WaitLocationTextureLoad calls back, so the list
                                                                // never shows without its image.
                                                                m_PlaceLocation.SetActive(false);
                                                                StartCoroutine(WaitLocationTextureLoad(() =>
                                                                {
                                                                    m_PlaceLocation.SetActive(true);
                                                                    m_LocationInfo.m_WindowImage.SetActive(true);

                                                                    // The event-specific widgets are set up after the
                                                                    // root is active and before the slide-in. This path
                                                                    // also builds the additional event button here.
                                                                    SetupEventBoardQuestObjects();
                                                                    SetupEventMessage();
                                                                    SetupTradeShopButton();
                                                                    SetupAdditionalEventButton();
																	SetupEventRecordStatusUI();
                                                                    SetupHandicapUI();
                                                                    SetupEventTowerUI();

                                                                    UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                                                                    commonBG.Init();
                                                                    // The common background height starts at 0 here. The
                                                                    // slide-in from backward is called with true on this
                                                                    // path, while the EventSelect path passes false.
                                                                    commonBG.Height = 0.0f;

                                                                    if (!HideLocationBg)
                                                                    {
                                                                        m_LocationInfo.AnimateLocationImageFadeIn(() => { });
                                                                    }

                                                                    m_LocationInfo.AnimateFromBackWard(() =>
                                                                    {
                                                                        OnCompleteToLocation();
                                                                    }, true);
                                                                }));
                                                            });
                                });
                            });
                        };

                        // On this path the list can only hold the talk item atlas path. If
                        // GetTalkItemImageAtlasPath is null or empty, the list stays empty and
                        // MapToLocation runs synchronously.
                        List<string> pathList = new List<string>();

                        string locationAtlasPath = Singleton<GlobalDataManager>.instance.m_CurrentLocation.GetTalkItemImageAtlasPath();
                        if (!string.IsNullOrEmpty(locationAtlasPath) && !pathList.Contains(locationAtlasPath))
                        {
                            pathList.Add(locationAtlasPath);
                        }

                        if (0 < pathList.Count)
                        {
                            Singleton<ResourceManager>.I.LoadAsyncRequest(pathList, this, (AssetsModel asset) =>
                             {
                                 MapToLocation();
                             }, true);
                        }
                        else
                        {
                            MapToLocation();
                        }
                    }
                    else if (m_CurrentPlace == Place.EventSelect)
                    {
						// EventSelect to Location: input is blocked, then the event background
						// image (when the location uses one) and the talk item atlas are loaded.
						// Meanwhile, the event list slides forward.
						SetOverAll(true);

                        // pathList is the load list and also the readiness flag. The load callback
                        // clears it, and isRequestReady treats Count == 0 as done. If nothing
                        // needs loading, the list is empty from the start and the wait passes at
                        // once.
                        List<string> pathList = new List<string>();

                        if (Singleton<GlobalDataManager>.instance.m_CurrentLocation.IsEventBgImage())
                        {
                            pathList.Add(Singleton<GlobalDataManager>.instance.m_CurrentLocation.GetImageAssetPath());
                        }

                        string locationAtlasPath = Singleton<GlobalDataManager>.instance.m_CurrentLocation.GetTalkItemImageAtlasPath();
                        if (!string.IsNullOrEmpty(locationAtlasPath) && !pathList.Contains(locationAtlasPath))
                        {
                            pathList.Add(locationAtlasPath);
                        }

                        if (0 < pathList.Count)
                        {
                            // The loading state of every event location list item is stopped
                            // before the async request starts.
                            for (int i = 0, count = m_EventSelectInfo.m_EventLocationListItems.Count; i < count; ++i)
                            {
                                m_EventSelectInfo.m_EventLocationListItems[i].StopLoading();
                            }

                            Singleton<ResourceManager>.I.LoadAsyncRequest(pathList, this, (AssetsModel asset) =>
                                                                          {
                                                                              if (Singleton<GlobalDataManager>.instance.m_CurrentLocation.IsEventBgImage())
                                                                              {
                                                                                  // The texture is read from the load result under the
                                                                                  // same key that was requested. It ends up in the
                                                                                  // captured preloadedEventBg that OnStartToLocation
                                                                                  // uses.
                                                                                  preloadedEventBg = asset.results[Singleton<GlobalDataManager>.instance.m_CurrentLocation.GetImageAssetPath()].asset as Texture;
                                                                              }
                                                                              pathList.Clear();
                                                                          }, true);
                        }

                        
                        // The location root stays hidden until its texture load completes further
                        // down.
                        m_PlaceLocation.SetActive(false);

                        m_AreaLocations.ForEach(x => x.SetTutorialFingerEnable(false));

                        m_EventSelectInfo.AnimateToForward(delegate ()
                                                           {
                                                               Func<bool> isRequestReady = () =>
                                                               {
                                                                   return 0 == pathList.Count;
                                                               };

                                                               // Once the event list has slid out, the extra event
                                                               // button is destroyed. The remaining setup then
                                                               // waits for the load to finish and for one more
                                                               // frame.
                                                               DestroyAdditionalEventButton();

                                                               StartCoroutine(WaitForEnabled(isRequestReady, () =>
                                                                                             {
                                                                                                 StartCoroutine(WaitOneFrame(() =>
                                                                                                                             {
                                                                                                                                 SetupEventBoardQuestObjects();
                                                                                                                                 SetupEventMessage();
                                                                                                                                 SetupTradeShopButton();
																                                                                 SetupEventRecordStatusUI();
                                                                                                                                 SetupHandicapUI();

                                                                                                                                 // On this path the common background is set to mode
                                                                                                                                 // false. The setup calls come before
                                                                                                                                 // OnStartToLocation, but SetupEventTowerUI comes
                                                                                                                                 // after it.
                                                                                                                                 UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                                                                                                                                 commonBG.Init();
                                                                                                                                 commonBG.SetCommonBGMode(false);

                                                                                                                                 OnStartToLocation(isRefreshQuestList, preloadedEventBg);

                                                                                                                                 SetupEventTowerUI();
                                                                                                                                 StartCoroutine(WaitLocationTextureLoad(() =>
                                                                                                                                 {
                                                                                                                                     // The location root, common background and window
                                                                                                                                     // image are shown together once the location texture
                                                                                                                                     // is ready.
                                                                                                                                     m_PlaceLocation.SetActive(true);
                                                                                                                                     m_CommonBG.SetActive(true);
                                                                                                                                     m_LocationInfo.m_WindowImage.SetActive(true);

                                                                                                                                     m_LocationInfo.AnimateLocationImageFadeIn(() => { });

                                                                                                                                     m_LocationInfo.AnimateFromBackWard(() =>
                                                                                                                                     {
                                                                                                                                         OnCompleteToLocation();
                                                                                                                                     }, false);
                                                                                                                                     // Here the additional event button is created after
                                                                                                                                     // the slide-in has started; the Map path creates it
                                                                                                                                     // before.
                                                                                                                                     SetupAdditionalEventButton();
                                                                                                                                 }));
                                                                                                 }));
                                                                                             }));
                                                           });
                    }
                    else if (m_CurrentPlace == Place.Friend)
                    {
                        // Friend to Location has no animation. Tweens on the back, detail and (if
                        // present) update buttons are stopped and the buttons reset to their
                        // stored positions. The location name and each quest item are snapped to x
                        // = 0, and background heights are restored so the list appears fully in
                        // place.
                        OnStartToLocation(isRefreshQuestList, preloadedEventBg);

                        m_PlaceFriend.SetActive(false);
                        m_PlaceLocation.SetActive(true);

                        // The tweens are stopped before the positions are written, so a running
                        // tween can't overwrite the reset values.
                        iTween.Stop(m_LocationInfo.m_BtnBack);
                        iTween.Stop(m_LocationInfo.m_BtnDetail);
                        m_LocationInfo.m_BtnBack.transform.localPosition = m_LocationInfo.m_BtnBackPos;
                        m_LocationInfo.m_BtnDetail.transform.localPosition = m_LocationInfo.m_BtnDetailPos;

                        if (m_LocationInfo.m_BtnUpdate != null)
                        {
                            iTween.Stop(m_LocationInfo.m_BtnUpdate);
                            m_LocationInfo.m_BtnUpdate.transform.localPosition = m_LocationInfo.m_BtnUpdatePos;
                        }

                        // Only x is reset. The y and z of the location name are kept.
                        var p = m_LocationInfo.m_LocationName.transform.localPosition;
                        p.x = 0.0f;
                        m_LocationInfo.m_LocationName.transform.localPosition = p;

                        // Every quest list item returns to x = 0, undoing any horizontal offset
                        // left by an earlier slide.
                        for (int i = 0; i < m_LocationInfo.m_QuestListItems.Count; ++i)
                        {
                            var item = m_LocationInfo.m_QuestListItems[i];
                            var q = item.transform.localPosition;
                            q.x = 0.0f;
                            item.transform.localPosition = q;
                        }

                        UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                        // Both background heights are restored to the stored CommonBGHeight.
                        commonBG.Height = m_LocationInfo.CommonBGHeight;
                        commonBG.HeightLocationImg = m_LocationInfo.CommonBGHeight;

                        string questListBgImagePath = Singleton<GlobalDataManager>.instance.m_CurrentLocation.GetQuestListBgImagePath();
                        // A black background is created only when the current location has no
                        // quest list background image path (null or empty).
                        if (string.IsNullOrEmpty(questListBgImagePath))
                        {
                            CreateLocationBlackBg(Singleton<GlobalDataManager>.instance.m_CurrentLocation.locationId);
                        }

                        OnCompleteToLocation();
                    }
                    else if (m_CurrentPlace == Place.FourStar)
                    {
                        // FourStar to Location uses the same snap-back as Friend. It also
                        // re-enables the common background's BoxCollider when one exists, and it
                        // does not create the black background.
                        OnStartToLocation(isRefreshQuestList, preloadedEventBg);

                        m_PlaceFourStar.SetActive(false);
                        m_PlaceLocation.SetActive(true);

                        iTween.Stop(m_LocationInfo.m_BtnBack);
                        iTween.Stop(m_LocationInfo.m_BtnDetail);
                        m_LocationInfo.m_BtnBack.transform.localPosition = m_LocationInfo.m_BtnBackPos;
                        m_LocationInfo.m_BtnDetail.transform.localPosition = m_LocationInfo.m_BtnDetailPos;

                        if (m_LocationInfo.m_BtnUpdate != null)
                        {
                            iTween.Stop(m_LocationInfo.m_BtnUpdate);
                            m_LocationInfo.m_BtnUpdate.transform.localPosition = m_LocationInfo.m_BtnUpdatePos;
                        }

                        var p = m_LocationInfo.m_LocationName.transform.localPosition;
                        p.x = 0.0f;
                        m_LocationInfo.m_LocationName.transform.localPosition = p;

                        for (int i = 0; i < m_LocationInfo.m_QuestListItems.Count; ++i)
                        {
                            var item = m_LocationInfo.m_QuestListItems[i];
                            var q = item.transform.localPosition;
                            q.x = 0.0f;
                            item.transform.localPosition = q;
                        }

                        UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Height = m_LocationInfo.CommonBGHeight;
                        commonBG.HeightLocationImg = m_LocationInfo.CommonBGHeight;

                        var collider = m_CommonBG.GetComponent<BoxCollider>();
                        if(collider != null)
                        {
                            collider.enabled = true;
                        }

                        OnCompleteToLocation();
                    }
                    else if (isRefreshQuestList == true)
                    {
                        UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Init();

                        OnStartToLocation(isRefreshQuestList, preloadedEventBg);
                        // Completion waits for PostRefreshQuestList. Only then is the additional
                        // event button rebuilt and OnCompleteToLocation called.
                        PostRefreshQuestList(() =>
                        {
                            SetupAdditionalEventButton();
                            OnCompleteToLocation();
                        });
                    }
                    else if (m_CurrentPlace == Place.Deck)
                    {
                        // Deck to Location: on top of the shared snap-back, the deck's monster
                        // model and deck background are hidden, and the event tower UI is set up
                        // right after the start hook.
                        OnStartToLocation(isRefreshQuestList, preloadedEventBg);
                     
                        SetupEventTowerUI();

                        m_PlaceDeck.SetActive(false);
                        m_PlaceLocation.SetActive(true);
                        m_DeckInfo.HideMonsterModel();
                        m_DeckInfo.HideDeckBG();

                        iTween.Stop(m_LocationInfo.m_BtnBack);
                        iTween.Stop(m_LocationInfo.m_BtnDetail);
                        m_LocationInfo.m_BtnBack.transform.localPosition = m_LocationInfo.m_BtnBackPos;
                        m_LocationInfo.m_BtnDetail.transform.localPosition = m_LocationInfo.m_BtnDetailPos;

                        if (m_LocationInfo.m_BtnUpdate != null)
                        {
                            iTween.Stop(m_LocationInfo.m_BtnUpdate);
                            m_LocationInfo.m_BtnUpdate.transform.localPosition = m_LocationInfo.m_BtnUpdatePos;
                        }

                        var p = m_LocationInfo.m_LocationName.transform.localPosition;
                        p.x = 0.0f;
                        m_LocationInfo.m_LocationName.transform.localPosition = p;

                        for (int i = 0; i < m_LocationInfo.m_QuestListItems.Count; ++i)
                        {
                            var item = m_LocationInfo.m_QuestListItems[i];
                            var q = item.transform.localPosition;
                            q.x = 0.0f;
                            item.transform.localPosition = q;
                        }

                        UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Height = m_LocationInfo.CommonBGHeight;
                        commonBG.HeightLocationImg = m_LocationInfo.CommonBGHeight;

                        string questListBgImagePath = Singleton<GlobalDataManager>.instance.m_CurrentLocation.GetQuestListBgImagePath();
                        if (string.IsNullOrEmpty(questListBgImagePath))
                        {
                            CreateLocationBlackBg(Singleton<GlobalDataManager>.instance.m_CurrentLocation.locationId);
                        }

                        OnCompleteToLocation();
                    }
                    else
                    {
                        // Remaining sources (SearchNum, Coop, Location, and Deck with no refresh)
                        // re-initialise the background and complete immediately. Only SearchNum
                        // also sets up the event tower UI.
                        UI_CommonBG commonBG = m_LocationInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Init();

                        OnStartToLocation(isRefreshQuestList, preloadedEventBg);

                        if(m_CurrentPlace == Place.SearchNum)
                        {
                            SetupEventTowerUI();
                        }

                        OnCompleteToLocation();
                    }

                    Gesture.onPinchE -= OnPinch;
                    break;
                }

            case Place.Friend:
                {
                    // OnStartToFriend runs and the map blurs out on every path into Friend,
                    // whatever the previous place.
                    OnStartToFriend();

                    m_MapInfo.AnimateBlurOut(() => {});

                    if (m_CurrentPlace == Place.Location)
                    {
                        // Location to Friend: both roots are active so the location list can slide
                        // forward. Once it is out, they are swapped and the friend list slides in
                        // from backward.
                        m_PlaceLocation.SetActive(true);
                        m_PlaceFriend.SetActive(false);

                        // The friend tutorial finger object is destroyed and its reference
                        // cleared.
                        if (null != m_FingerObjFriend)
                        {
                            UnityEngine.Object.Destroy(m_FingerObjFriend);
                            m_FingerObjFriend = null;
                        }

                        if (!HideLocationBg)
                        {
                            m_LocationInfo.AnimateLocationMoveOut(() => { });
                        }

                        m_LocationInfo.AnimateToForward(() =>
                        {
                            m_PlaceFriend.SetActive(true);
                            m_PlaceLocation.SetActive(false);

                            m_FriendInfo.AnimateFromBackWard(() =>
                            {
                                OnCompleteToFriend();
                            });
                        });
                    }
                    else if (m_CurrentPlace == Place.Deck)
                    {
                        // Deck to Friend: the deck ends hidden and the friend list visible. The
                        // deck model and background are hidden.
                        m_PlaceDeck.SetActive(true);
                        m_PlaceFriend.SetActive(false);

                        m_PlaceDeck.SetActive(false);
                        m_PlaceFriend.SetActive(true);
                        m_DeckInfo.HideMonsterModel();
                        m_DeckInfo.HideDeckBG();

                        // The friend list layout is snapped back the same way as the Location
                        // snap-back: back button, location name x, each item's x, and the
                        // background heights.
                        iTween.Stop(m_FriendInfo.m_BtnBack);
                        m_FriendInfo.m_BtnBack.transform.localPosition = m_FriendInfo.m_BtnBackPos;

                        var p = m_FriendInfo.m_LocationName.transform.localPosition;
                        p.x = 0.0f;
                        m_FriendInfo.m_LocationName.transform.localPosition = p;

                        for (int i = 0; i < m_FriendInfo.m_FriendListItems.Count; ++i)
                        {
                            var item = m_FriendInfo.m_FriendListItems[i];
                            var q = item.GetGameObject().transform.localPosition;
                            q.x = 0.0f;
                            item.GetGameObject().transform.localPosition = q;
                        }

                        UI_CommonBG commonBG = m_FriendInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Height = m_FriendInfo.CommonBGHeight;
                        commonBG.HeightLocationImg = m_FriendInfo.CommonBGHeight;

                        OnCompleteToFriend();
                    }
                    else if (m_CurrentPlace == Place.Coop)
                    {
                        // Coop to Friend: the co-op panel is closed. The layout is reset like the
                        // Deck path, except no tween is stopped on the back button before its
                        // position is written.
                        m_CoopInfo.Close();
                        m_PlaceCoop.SetActive(false);
                        m_PlaceFriend.SetActive(true);

                        m_FriendInfo.m_BtnBack.transform.localPosition = m_FriendInfo.m_BtnBackPos;

                        var p = m_FriendInfo.m_LocationName.transform.localPosition;
                        p.x = 0.0f;
                        m_FriendInfo.m_LocationName.transform.localPosition = p;

                        for (int i = 0; i < m_FriendInfo.m_FriendListItems.Count; ++i)
                        {
                            var item = m_FriendInfo.m_FriendListItems[i];
                            var q = item.GetGameObject().transform.localPosition;
                            q.x = 0.0f;
                            item.GetGameObject().transform.localPosition = q;
                        }

                        UI_CommonBG commonBG = m_FriendInfo.CommonBG.GetComponent<UI_CommonBG>();
                        commonBG.Height = m_FriendInfo.CommonBGHeight;
                        commonBG.HeightLocationImg = m_FriendInfo.CommonBGHeight;

                        OnCompleteToFriend();
                    }
                    else
                    {
                        // Any other previous place completes without animation.
                        OnCompleteToFriend();
                    }

                    Gesture.onPinchE -= OnPinch;
                    break;
                }

            case Place.Deck:
                {
                    OnStartToDeck();

                    // Same background choice as Location. With HideLocationBg the map blurs in,
                    // passing true as a second argument.
                    if (!HideLocationBg)
                    {
                        m_MapInfo.AnimateBlurOut(() => { });
                    }
                    else
                    {
                        m_MapInfo.AnimateBlurIn(() => { }, true);
                    }

                    // Friend to Deck: the friend list slides forward, then the deck root replaces
                    // it. The deck slides in with the special-deck tutorial flag, and
                    // OnCompleteToDeck is its completion callback.
                    if (m_CurrentPlace == Place.Friend)
                    {
                        m_PlaceFriend.SetActive(true);
                        m_PlaceDeck.SetActive(false);

                        if (!HideLocationBg)
                        {
                            m_FriendInfo.AnimateLocationImageMoveOut(() => { });
                        }

                        m_FriendInfo.AnimateToForward(() =>
                        {
                            m_PlaceFriend.SetActive(false);
                            m_PlaceDeck.SetActive(true);

                            bool isSpecialDeckNeedTutorial = Singleton<GlobalDataManager>.I.IsSpecialDeckBattle();
                            m_DeckInfo.AnimateFromBackWard(OnCompleteToDeck, isSpecialDeckNeedTutorial);
                        });
                    }
                    else if (m_CurrentPlace == Place.Location)
                    {
                        m_PlaceLocation.SetActive(true);
                        m_PlaceDeck.SetActive(false);
                        
                        // When the deck has co-op buttons, the common background is hidden and the
                        // image move-out is skipped. Otherwise the image moves out unless
                        // HideLocationBg is set; that move-out goes through m_FriendInfo.
                        if (m_DeckInfo.IsCreateCoopButtons())
                        {
                            m_CommonBG.SetActive(false);
                        }
                        else if (!HideLocationBg)
                        {
                            m_FriendInfo.AnimateLocationImageMoveOut(() => { });
                        }
                            
                        m_LocationInfo.AnimateToForward(() =>
                        {
                            m_PlaceDeck.SetActive(true);
                            m_PlaceLocation.SetActive(false);

                            bool isSpecialDeckNeedTutorial = Singleton<GlobalDataManager>.I.IsSpecialDeckBattle();
                            m_DeckInfo.AnimateFromBackWard(OnCompleteToDeck, isSpecialDeckNeedTutorial);
                        });
                    }
                    else if (m_CurrentPlace == Place.SearchNum)
                    {
                        // SearchNum or Coop to Deck: no outgoing animation. The previous root is
                        // hidden (Coop is also closed) and the deck slides in directly.
                        m_PlaceSearchNum.SetActive(false);
                        m_PlaceDeck.SetActive(true);

                        bool isSpecialDeckNeedTutorial = Singleton<GlobalDataManager>.I.IsSpecialDeckBattle();
                        m_DeckInfo.AnimateFromBackWard(OnCompleteToDeck, isSpecialDeckNeedTutorial);
                    }
                    else if (m_CurrentPlace == Place.Coop)
                    {
                        m_CoopInfo.Close();
                        m_PlaceCoop.SetActive(false);
                        m_PlaceDeck.SetActive(true);

                        bool isSpecialDeckNeedTutorial = Singleton<GlobalDataManager>.I.IsSpecialDeckBattle();
                        m_DeckInfo.AnimateFromBackWard(OnCompleteToDeck, isSpecialDeckNeedTutorial);
                    }
                    else
                    {
                        // Any other previous place completes without the deck animation.
                        OnCompleteToDeck();
                    }

                    Gesture.onPinchE -= OnPinch;
                    break;
                }

            case Place.Coop:
                {
                    // The co-op panel's quest mode and difficulty must be set before
                    // OnStartToCoop. From Friend, the mode comes from m_IsEventMode and the
                    // difficulty from the last saved value. In event mode with a current quest,
                    // the difficulty is replaced by that quest's hard value.
                    if (m_CurrentPlace == Place.Friend)
                    {
                        m_CoopInfo.isEventQuests = m_IsEventMode;
						m_CoopInfo.questDifficultyValue = Singleton<GlobalDataManager>.instance.m_CommonSaveData.lastQuestDifficultyValue;
						if (m_IsEventMode && Singleton<GlobalDataManager>.IsValid() && Singleton<GlobalDataManager>.instance.m_CurrentQuest != null)
						{
							m_CoopInfo.questDifficultyValue = Singleton<GlobalDataManager>.instance.m_CurrentQuest.hard;
						}
                    }
                    else if (
                        m_CurrentPlace == Place.SearchNum ||
                        m_CurrentPlace == Place.Location ||
                        m_CurrentPlace == Place.Deck
                    )
                    {
                        m_CoopInfo.isEventQuests = Singleton<CoopManager>.I.RoomInfo.userLobby.isEvent;
                        m_CoopInfo.questDifficultyValue = Singleton<CoopManager>.I.RoomInfo.userLobby.hard;
                    }

                    OnStartToCoop();

                    // Only the move from Friend is animated: the friend list slides forward and
                    // the co-op panel slides in from backward. Any other source completes at once.
                    if (m_CurrentPlace == Place.Friend)
                    {
                        m_PlaceFriend.SetActive(true);
                        m_PlaceCoop.SetActive(false);

                        if (!HideLocationBg)
                        {
                            m_FriendInfo.AnimateLocationImageMoveOut(() => { });
                        }

                        m_FriendInfo.AnimateToForward(() =>
                        {
                            m_PlaceFriend.SetActive(false);
                            m_PlaceCoop.SetActive(true);

                            m_CoopInfo.AnimateFromBackWard(() =>
                            {
                                OnCompleteToCoop();
                            });
                        });
                    }
                    else
                    {
                        OnCompleteToCoop();
                    }

                    Gesture.onPinchE -= OnPinch;
                    break;
                }

            case Place.SearchNum:
                {
                    // SearchNum ignores the previous place. The map always blurs out first, then
                    // the slide-in hook runs and the search panel animates in.
                    OnStartToSearchNum();

                    m_MapInfo.AnimateBlurOut(() =>
                    {
                        OnStartToSearchNumSlideIn();

                        m_SearchNumInfo.AnimateToBackWard(() =>
                        {
                            OnCompleteToSearchNum();
                        });
                    });

                    Gesture.onPinchE -= OnPinch;
                    break;
                }

            case Place.FourStar:
                {
                    OnStartToFourStar();

                    // Location to FourStar: the location list slides forward and is then replaced
                    // by the FourStar root. The friend tutorial finger object is destroyed first.
                    if (m_CurrentPlace == Place.Location)
                    {
                        m_PlaceLocation.SetActive(true);
                        m_PlaceFourStar.SetActive(false);

                        if (null != m_FingerObjFriend)
                        {
                            UnityEngine.Object.Destroy(m_FingerObjFriend);
                            m_FingerObjFriend = null;
                        }

                        // The location image moves out only when the background is shown, the
                        // current quest has more than 5 NPCs, and its trial NPC icon type is not
                        // WEAPON_TYPE. For example, 6 NPCs with another icon type moves it out,
                        // while 5 NPCs leaves it in place.
                        if(!HideLocationBg && Singleton<GlobalDataManager>.I.m_CurrentQuest.Npc.Count > 5 && Singleton<GlobalDataManager>.I.m_CurrentQuest.QuestTrialNpcIconType != QuestModel.Param.TrialNpcIconType.WEAPON_TYPE)
                        {
                            m_LocationInfo.AnimateLocationMoveOut(() => { });
                        }

                        m_LocationInfo.AnimateToForward(() =>
                        {
                            m_PlaceFourStar.SetActive(true);
                            m_PlaceLocation.SetActive(false);

                            OnCompleteToFourStar();
                        });
                    }
                    else
                    {
                        // From any other place FourStar completes without animation.
                        OnCompleteToFourStar();
                    }

                    Gesture.onPinchE -= OnPinch;
                    break;
                }
        }

        // Must stay after the switch, since every branch above reads m_CurrentPlace as the place
        // being left. Callbacks that run later see the new value.
        m_CurrentPlace = place;
    }

    #endregion
}
