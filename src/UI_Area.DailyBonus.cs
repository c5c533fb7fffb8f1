/*
 * Runs the area screen's login-time popups and a few related dialogs: the daily-bonus request, the
 * login stamp, campaign, countdown, login-event and limit-item popups, the news notification and a
 * compensation message. It also opens location dialogs and handles mutual follow from a friend
 * link. Most steps take an onComplete callback and call it when their popup closes, or at once
 * when there is nothing to show, so callers chain them or wait on them. m_DailyBonus feeds most
 * steps, and the stamp, countdown and login-event UI fields are rebuilt by StartDailyBonus and
 * destroyed and nulled by the step that shows them. A failed network request offers a retry on Yes
 * and switches to the Fatal out-game scene on No.
 */
using App;
using App.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Area : UIController
{
	/// <summary>
	/// Returns with nothing done when the location has no TouchOpenAssetName. Otherwise SetOverAll
	/// is true while the asset loads and false once it arrives, and the loaded object is only set
	/// up when instantiation gives a GameObject.
	/// </summary>
	private void CreateLocationDialog(LocationModel.Param item)
	{
		string touchOpenAssetName = item.locationDialogParam.baseInfo.TouchOpenAssetName;
		if (string.IsNullOrEmpty(touchOpenAssetName))
		{
			return;
		}
		SetOverAll(true);
		base.StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(touchOpenAssetName, this, delegate(AssetModel menu_asset)
		{
			SetOverAll(false);
			GameObject touchOpenObject = UnityEngine.Object.Instantiate(menu_asset.asset) as GameObject;
			if (touchOpenObject == null)
			{
				return;
			}
			// The object is parented under the system GUI root and its local transform is reset,
			// so it sits at the parent's origin at unit scale whatever the prefab stored.
			touchOpenObject.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
			touchOpenObject.transform.localPosition = Vector3.zero;
			touchOpenObject.transform.localScale = Vector3.one;
			touchOpenObject.transform.localRotation = Quaternion.identity;
			UI_EventLocationObject eventLocation = touchOpenObject.GetComponent<UI_EventLocationObject>();
			if (eventLocation != null)
			{
				// A chosen target location and its effect list are passed on to
				// AreaLocationEffectStart; the close callback does nothing.
				eventLocation.Open(item, m_AreaLocations, delegate(int targetLocationId, List<SpecialLocationActionParam> effects)
				{
					this.AreaLocationEffectStart(targetLocationId, effects);
				}, delegate
				{
				});
			}
		}, true, false, true, false));
	}

	/// <summary>
	/// The acts are added to the current area's quest list before any asset loads. Each act then
	/// adds two paths, its prefab and its sound, so three acts give a batch of six paths, and
	/// OnSpecialLocationAssetsLoaded gets the loaded batch with the same id and acts.
	/// </summary>
	private void AreaLocationEffectStart(int targetLocationId, List<SpecialLocationActionParam> specialLocationActs)
	{
		Singleton<GlobalDataManager>.I.m_CurrentArea.questList.specialLocationActs.AddRange(specialLocationActs);
		List<string> assetPaths = new List<string>();
		using (List<SpecialLocationActionParam>.Enumerator enumerator = specialLocationActs.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SpecialLocationActionParam current = enumerator.Current;
				assetPaths.Add(current.GetActPrefabPath());
				assetPaths.Add(current.GetSePath());
			}
		}
		SetOverAll(true);
		base.StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(assetPaths, this, delegate(AssetsModel assetsModel)
		{
			this.OnSpecialLocationAssetsLoaded(targetLocationId, specialLocationActs, assetsModel);
		}, true, false, true, false));
	}

	/// <summary>
	/// FrontalCollider is turned on for the request and turned off only on success. On an error,
	/// Yes sends the same request again for the same item.
	/// </summary>
	private void RequestLocationDialog(LocationModel.Param item)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		LocationDialogSendParam param = new LocationDialogSendParam();
		param.locationId = item.locationId;
		// In event mode the difficulty comes from the current quest; otherwise it is the last
		// difficulty kept in the common save data.
		param.hard = ((!m_IsEventMode) ? Singleton<GlobalDataManager>.I.m_CommonSaveData.lastQuestDifficultyValue : Singleton<GlobalDataManager>.I.m_CurrentQuest.hard);
		Singleton<NetworkManager>.I.Request<LocationDialogSendParam, LocationDialogParam>(LocationDialogParam.URL, param, delegate(LocationDialogParam ret)
		{
			App.Network.Error error = ret.Error;
			if (error != App.Network.Error.NONE)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
				{
					if (sel == Dialog.Result.Yes)
					{
						this.RequestLocationDialog(item);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
			}
			else
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				// The dialog prefab is loaded synchronously by location id and opened with the
				// server's locationDialog data; its close callback destroys the instance.
				GameObject dialogObj = UnityEngine.Object.Instantiate(Singleton<ResourceManager>.I.Load(LocationDialogParam.GetAssetPath(item.locationId))) as GameObject;
				if (dialogObj != null)
				{
					dialogObj.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
					dialogObj.transform.localPosition = Vector3.zero;
					dialogObj.transform.localScale = Vector3.one;
					dialogObj.transform.localRotation = Quaternion.identity;
					UI_LocationDialog locationDialog = dialogObj.GetComponent<UI_LocationDialog>();
					if (locationDialog != null)
					{
						locationDialog.Open(ret.result.locationDialog, delegate
						{
							UnityEngine.Object.Destroy(dialogObj);
						});
					}
				}
			}
		}, string.Empty);
	}

	/// <summary>
	/// In a tutorial, or when the login-bonus clock says no check is due, onComplete gets at once a
	/// fresh Param with a null rouletteReward and loginStamp and no request is made.
	/// </summary>
	private IEnumerator RequestDailyBonus(Action<DailyBonusModel.Param> onComplete)
	{
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() || !Singleton<GlobalDataManager>.I.m_CommonSaveData.IsCheckLoginBonusClock())
		{
			DailyBonusModel.Param noBonus = new DailyBonusModel.Param();
			noBonus.rouletteReward = null;
			noBonus.loginStamp = null;
			onComplete(noBonus);
		}
		else
		{
			// The clock is advanced before the request is sent, so an abandoned request still
			// counts as this period's check; a retry after an error clears it first.
			Singleton<GlobalDataManager>.I.m_CommonSaveData.UpdateCheckLoginBonusClock();
			// ret is filled by the request callback and read only after the yielded request
			// coroutine has finished.
			DailyBonusModel ret = null;
			yield return base.StartCoroutine(Singleton<NetworkManager>.I.RequestCoroutine<DailyBonusModel>(DailyBonusModel.URL, delegate(DailyBonusModel r)
			{
				ret = r;
			}, string.Empty));
			App.Network.Error error = ret.Error;
			if (error != App.Network.Error.NONE)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
				{
					if (sel == Dialog.Result.Yes)
					{
						// A retry starts a new coroutine of this method rather than looping, so
						// every attempt passes the tutorial and clock checks again.
						Singleton<GlobalDataManager>.I.m_CommonSaveData.ResetLoginBonusClock();
						base.StartCoroutine(this.RequestDailyBonus(onComplete));
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
			}
			else
			{
				// On success the event level-up bonus info is stored. When footer data comes back
				// it replaces the global copy and the bottom menu is reopened to show it, and then
				// the result goes to onComplete.
				Singleton<GlobalDataManager>.I.SetEventLevelUpBonusInfo(ret.result.eventLevelUpBonusInfo);
				if (ret.result.footerData != null)
				{
					Singleton<GlobalDataManager>.I.m_FooterData = ret.result.footerData;
					Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
				}
				if (onComplete != null)
				{
					onComplete(ret.result);
				}
			}
			yield break;
		}
		yield break;
	}

	/// <summary>
	/// Any stamp, countdown or login-event UI left from an earlier call is destroyed first, so
	/// repeated calls never stack objects. The stamp UI is built under this transform only when the
	/// stamp's bonus name is non-empty. The countdown UI is built under OutGameManager only when
	/// countdownBonus is set, and only inside the loginStamp check, so a countdown with no stamp
	/// data gets no controller. onComplete runs in every case.
	/// </summary>
	private void StartDailyBonus(Action onComplete)
	{
		if (null != m_LoginStampUI)
		{
			UnityEngine.Object.Destroy(m_LoginStampUI.gameObject);
			m_LoginStampUI = null;
		}
		if (null != m_CountdownController)
		{
			UnityEngine.Object.Destroy(m_CountdownController.gameObject);
			m_CountdownController = null;
		}
		if (m_LoginEventUI != null)
		{
			UnityEngine.Object.Destroy(m_LoginEventUI.gameObject);
			m_LoginEventUI = null;
		}
		if (m_DailyBonus != null)
		{
			if (m_DailyBonus.loginStamp != null)
			{
				if (!string.IsNullOrEmpty(m_DailyBonus.loginStamp.getLoginBonus.name))
				{
					GameObject loginStampObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_LoginStamp")) as GameObject;
					loginStampObject.transform.parent = base.transform;
					loginStampObject.transform.SetLocalPositionZero();
					loginStampObject.transform.SetLocalScaleOne();
					loginStampObject.transform.localRotation = Quaternion.identity;
					m_LoginStampUI = loginStampObject.GetComponent<UI_LoginStamp>();
				}
				if (m_DailyBonus.countdownBonus != null)
				{
					GameObject countdownObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_Countdown")) as GameObject;
					countdownObject.transform.parent = Singleton<OutGameManager>.I.transform;
					countdownObject.transform.SetLocalPositionZero();
					countdownObject.transform.SetLocalScaleOne();
					countdownObject.transform.localRotation = Quaternion.identity;
					m_CountdownController = countdownObject.GetComponent<UI_CountdownController>();
				}
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}
		else if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// With a login-event UI present it is shown and, on close, destroyed and nulled before the
	/// caller continues; without one the caller continues at once.
	/// </summary>
	private void ShowLoginEvent(Action onCompleteLoginEvent)
	{
		if (m_LoginEventUI != null)
		{
			m_LoginEventUI.gameObject.SetActive(true);
			m_LoginEventUI.Open(m_DailyBonus, delegate
			{
				UnityEngine.Object.Destroy(m_LoginEventUI.gameObject);
				m_LoginEventUI = null;
				if (onCompleteLoginEvent != null)
				{
					onCompleteLoginEvent();
				}
			});
		}
		else if (onCompleteLoginEvent != null)
		{
			onCompleteLoginEvent();
		}
	}

	/// <summary>
	/// m_DailyBonus must be non-null here. When Util.Empty reports the campaign list empty the
	/// callback runs at once; otherwise the controller is built under the UI root with
	/// SetParent(..., false), which keeps the prefab's local transform values, and is destroyed on
	/// close.
	/// </summary>
	private void ShowCampaignLoginBonus(Action onComplete)
	{
		List<DailyBonusModel.CampaignLoginBonus> campaignBonusList = m_DailyBonus.campaignBonusList;
		if (Util.Empty(campaignBonusList))
		{
			Util.SafeInvoke(onComplete);
			return;
		}
		GameObject controllerObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/CampaignLoginBonus/UI_CampaignLoginBonusController")) as GameObject;
		controllerObject.transform.SetParent(Singleton<UIManager>.I.UIParent.transform, false);
		UI_CampaignLoginBonusController controller = controllerObject.GetComponent<UI_CampaignLoginBonusController>();
		controller.Open(campaignBonusList, delegate
		{
			UnityEngine.Object.Destroy(controller.gameObject);
			Util.SafeInvoke(onComplete);
		});
	}

	/// <summary>
	/// Uses the same show, destroy, null and continue pattern as ShowLoginEvent, fed with the daily
	/// bonus's countdownBonus.
	/// </summary>
	private void ShowCountdownBonus(Action onCompleteCountdown)
	{
		if (m_CountdownController != null)
		{
			m_CountdownController.gameObject.SetActive(true);
			m_CountdownController.Open(m_DailyBonus.countdownBonus, delegate
			{
				UnityEngine.Object.Destroy(m_CountdownController.gameObject);
				m_CountdownController = null;
				if (onCompleteCountdown != null)
				{
					onCompleteCountdown();
				}
			});
		}
		else if (onCompleteCountdown != null)
		{
			onCompleteCountdown();
		}
	}

	/// <summary>
	/// Continues straight to onComplete when there is no bonus, no stamp data, no stamp UI, or the
	/// bonus was already received. Otherwise it runs stamp, then countdown, then notifications.
	/// IsLoginBonusReceived is set before the notifications, so a later call skips the stamp path.
	/// </summary>
	private void ShowDailyBobus(Action onComplete)
	{
		StartDailyBonus(delegate
		{
			if (m_DailyBonus == null || m_DailyBonus.loginStamp == null || null == m_LoginStampUI || IsLoginBonusReceived)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}
			else
			{
				CloseDailyBonusObstacle();
				ShowLoginStamp(delegate
				{
					ShowCountdownBonus(delegate
					{
						IsLoginBonusReceived = true;
						ShowNotificationAfterDailyBonus(onComplete);
					});
				});
			}
		});
	}

	/// <summary>
	/// limitItemGroups must be non-null. The close callback clears the local reference after its
	/// first run, so onComplete runs once even if the alert calls back again.
	/// </summary>
	private void ShowLimitItemList(Action onComplete)
	{
		if (m_DailyBonus.limitItemGroups.Count > 0)
		{
			GameObject limitItemListDialog = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_LimitItemAlert")) as GameObject;
			limitItemListDialog.GetComponent<UI_LimitItemAlert>().Open(m_DailyBonus.limitItemGroups, delegate
			{
				if (limitItemListDialog != null)
				{
					onComplete();
					UnityEngine.Object.Destroy(limitItemListDialog.gameObject);
					limitItemListDialog = null;
				}
			});
		}
		else if (onComplete != null)
		{
			onComplete();
		}
	}

	private void ShowCompensationInfo(Action onComplete)
	{
		base.StartCoroutine(ShowCompensationInfoCoroutine(onComplete));
	}

	/// <summary>
	/// Shown at most once per instance and only when the quest list carries a non-empty
	/// compensation text. The present count is copied from the quest list first so the refreshed
	/// top menu already shows it.
	/// </summary>
	private IEnumerator ShowCompensationInfoCoroutine(Action onComplete)
	{
		if (!m_IsShowedCompensationInfo && !string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentArea.questList.compensationInfo))
		{
			Singleton<GlobalDataManager>.I.m_Player.status.presentNum = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.presentNum;
			Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
			bool isEnd = false;
			Action<Dialog.Result> onEnd = delegate(Dialog.Result _)
			{
				isEnd = true;
			};
			// Two-character backslash-n sequences in the text are replaced with real line breaks.
			string compensationMessage = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.compensationInfo.Replace("\\n", Environment.NewLine);
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, compensationMessage, onEnd, false);
			// Polls once a frame until the OK dialog's callback sets isEnd; the shown flag is set
			// only after the dialog closes.
			while (!isEnd)
			{
				yield return null;
			}
			m_IsShowedCompensationInfo = true;
		}
		Util.SafeInvoke(onComplete);
		yield break;
	}

	private void ExecDailyBonusSequence(Action onComplete)
	{
		// The advanced job item info is stored on the player before any popup of the sequence
		// runs.
		Singleton<GlobalDataManager>.I.m_Player.SetAdvancedJobItem(m_DailyBonus.advancedJobItemInfo);
		base.StartCoroutine(ExecDailyBonusSequenceImpl(onComplete));
	}

	private IEnumerator ExecDailyBonusSequenceImpl(Action onComplete)
	{
		// One waitForEnd delegate is shared by all steps, with isEnd reset before each. The order
		// is campaign bonus, countdown, login event, notifications, then limited items. A step
		// that calls back at once skips its wait loop, and a step that never calls back leaves the
		// sequence waiting for good.
		bool isEnd = false;
		Action waitForEnd = delegate
		{
			isEnd = true;
		};
		ShowCampaignLoginBonus(waitForEnd);
		while (!isEnd)
		{
			yield return null;
		}
		isEnd = false;
		ShowCountdownBonus(waitForEnd);
		while (!isEnd)
		{
			yield return null;
		}
		isEnd = false;
		ShowLoginEvent(waitForEnd);
		while (!isEnd)
		{
			yield return null;
		}
		isEnd = false;
		ShowNotificationAfterDailyBonus(waitForEnd);
		while (!isEnd)
		{
			yield return null;
		}
		isEnd = false;
		ShowLimitItemList(waitForEnd);
		while (!isEnd)
		{
			yield return null;
		}
		isEnd = false;
		Util.SafeInvoke(onComplete);
		yield break;
	}

	/// <summary>
	/// The top and bottom menus slide out with zero duration only while an OutGameManager exists.
	/// The map widgets are hidden only on the Map place, each one checked for null.
	/// </summary>
	public void CloseDailyBonusObstacle()
	{
		if (Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.Menu.ScreenOutTopMenu(0f);
			Singleton<OutGameManager>.I.Menu.ScreenOutBottomMenu(0f);
		}
		if (CurrentPlace == UI_Area.Place.Map)
		{
			if (null != m_MapInfo.m_EventBanner)
			{
				m_MapInfo.m_EventBanner.SetEnable(false);
			}
			if (null != m_MapInfo.m_AreaMenu)
			{
				m_MapInfo.m_AreaMenu.Hide(0f, null);
			}
			if (difficultButton != null)
			{
				difficultButton.gameObject.SetActive(false);
			}
			if (difficultBundleButton != null)
			{
				difficultBundleButton.gameObject.SetActive(false);
			}
			if (areaChangeButton != null)
			{
				areaChangeButton.gameObject.SetActive(false);
			}
			if (warpChangeButton != null)
			{
				warpChangeButton.gameObject.SetActive(false);
			}
			if (handicapMapButtonUIInst != null)
			{
				handicapMapButtonUIInst.SetActive(false);
			}
		}
	}

	/// <summary>
	/// With no mode, area or warp switch button shown (isSwitchButtonShown false), the handicap button is moved up
	/// by HandicapMapButtonMoveUpOffset from its base position to fill the gap.
	/// </summary>
	public void OpenDailyBonusObstacle()
	{
		// The menus slide in over 1 only when the top menu is not already in.
		if (!Singleton<OutGameManager>.I.Menu.isInScreenTopMenu)
		{
			Singleton<OutGameManager>.I.Menu.ScreenInTopMenu(1f);
			Singleton<OutGameManager>.I.Menu.ScreenInBottomMenu(1f);
		}
		if (CurrentPlace == UI_Area.Place.Map)
		{
			if (null != m_MapInfo.m_EventBanner)
			{
				m_MapInfo.m_EventBanner.SetEnable(true);
			}
			if (null != m_MapInfo.m_AreaMenu)
			{
				m_MapInfo.m_AreaMenu.Show(1f, 0f, null);
			}
			// Only one switch button is chosen, in this priority order. A multi-area event whose
			// first area is cleared gets the area button. Otherwise the switch flag gets the
			// bundle button, or no button when the area is not cleared. Otherwise a multi-warp
			// event gets the warp button. Otherwise the difficulty button shows when the area is
			// cleared and has a mode change.
			bool isSwitchButtonShown = false;
			if (Singleton<GlobalDataManager>.I.m_CurrentArea.IsMultiAreaEvent && Singleton<GlobalDataManager>.I.m_CurrentArea.GetFirstArea().hasAreaCleard)
			{
				if (areaChangeButton != null)
				{
					areaChangeButton.gameObject.SetActive(true);
					isSwitchButtonShown = true;
				}
			}
			else if (Singleton<GlobalDataManager>.I.IsSwitchBtnFlag)
			{
				if (difficultBundleButton != null && Singleton<GlobalDataManager>.I.m_CurrentArea.hasAreaCleard)
				{
					difficultBundleButton.gameObject.SetActive(true);
					// For the bundle button, whether it counts as shown comes from its own
					// IsShowUI, not just from its being activated.
					isSwitchButtonShown = difficultBundleButton.IsShowUI();
				}
			}
			else if (Singleton<GlobalDataManager>.I.m_CurrentArea.IsMultiWarpAreaEvent)
			{
				if (warpChangeButton != null)
				{
					warpChangeButton.gameObject.SetActive(true);
					isSwitchButtonShown = true;
				}
			}
			else if (difficultButton != null)
			{
				bool canChangeMode = Singleton<GlobalDataManager>.I.m_CurrentArea.hasAreaCleard && Singleton<GlobalDataManager>.I.m_CurrentArea.IsHaveModeChange;
				difficultButton.gameObject.SetActive(canChangeMode);
				isSwitchButtonShown = canChangeMode;
			}
			if (handicapMapButtonUIInst != null)
			{
				// When a switch button is shown, the handicap button's position is left as it is.
				if (!isSwitchButtonShown)
				{
					handicapMapButtonUIInst.transform.localPosition = handicapMapButtonUIBasePos + Vector3.up * HandicapMapButtonMoveUpOffset;
				}
				handicapMapButtonUIInst.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Continues without any request unless the player's name is modified, the app arguments hold
	/// the friend-link key, and PlayerPrefs holds a non-empty code under the key that argument
	/// names.
	/// </summary>
	private void MutualFollow(Action onComplete)
	{
		if (!Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		if (!Singleton<GlobalDataManager>.I.m_AppArgKeys.ContainsKey(GlobalDataManager.APPARGKEY_FRIENDLINK))
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		string followCodeKey = Singleton<GlobalDataManager>.I.m_AppArgKeys[GlobalDataManager.APPARGKEY_FRIENDLINK];
		string followCode = PlayerPrefs.GetString(followCodeKey);
		if (string.IsNullOrEmpty(followCode))
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		// The stored code is deleted before the requests go out, so it is used only once, whatever
		// the requests return.
		PlayerPrefs.DeleteKey(followCodeKey);
		if (Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.Menu.RefreshBottomMenu();
		}
		// A dry-run request asks for confirmation first, and the real follow is sent only when the
		// player agrees.
		RequestInfoMutualFollow(followCode, delegate(bool isRequest)
		{
			if (!isRequest)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}
			else
			{
				this.RequestMutualFollow(followCode, delegate
				{
					if (onComplete != null)
					{
						onComplete();
					}
				});
			}
		});
	}

	/// <summary>
	/// dryRun is 1, so the server only checks the follow. The listed friend errors break out of the
	/// switch to the OK dialog below and report false. Other errors offer a retry, and success
	/// shows a confirmation naming the target user and reports whether Yes was chosen.
	/// </summary>
	private void RequestInfoMutualFollow(string followCode, Action<bool> onComplete)
	{
		MutualFollowModel.Request request = new MutualFollowModel.Request();
		request.targetCode = followCode;
		request.dryRun = 1;
		Singleton<NetworkManager>.I.Request<MutualFollowModel.Request, MutualFollowModel>(MutualFollowModel.Request.path, request, delegate(MutualFollowModel ret)
		{
			App.Network.Error error = ret.Error;
			switch (error)
			{
			case App.Network.Error.ERR_FRIEND_FOLLOW_ME:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOW_MAX:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOWER_MAX:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOW_MAX_FOR_TARGET:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOWER_MAX_FOR_TARGET:
			case App.Network.Error.ERR_FRIEND_FOLLOW_ALREADY:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOW_LOCK:
				break;
			default:
				if (error != App.Network.Error.NONE)
				{
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
					{
						if (sel == Dialog.Result.Yes)
						{
							this.RequestInfoMutualFollow(followCode, onComplete);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
				}
				else
				{
					string message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.MUTUALFOLLOW_CONFIRM), ret.result.targetUserName);
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, delegate(Dialog.Result sel)
					{
						if (onComplete != null)
						{
							onComplete(Dialog.Result.Yes == sel);
						}
					}, false);
				}
				return;
			}
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, delegate(Dialog.Result sel)
			{
				if (onComplete != null)
				{
					onComplete(false);
				}
			});
		}, string.Empty);
	}

	private void RequestMutualFollow(string followCode, Action onComplete)
	{
		MutualFollowModel.Request request = new MutualFollowModel.Request();
		request.targetCode = followCode;
		// dryRun is 0, so this request performs the follow.
		request.dryRun = 0;
		Singleton<NetworkManager>.I.Request<MutualFollowModel.Request, MutualFollowModel>(MutualFollowModel.Request.path, request, delegate(MutualFollowModel ret)
		{
			App.Network.Error error = ret.Error;
			switch (error)
			{
			// ERR_FRIEND_FOLLOW_ME continues with no dialog. ERR_FRIEND_MUTUAL_FOLLOW_LOCK is not
			// among these cases here, so it reaches the default branch's retry dialog.
			case App.Network.Error.ERR_FRIEND_FOLLOW_ME:
				if (onComplete != null)
				{
					onComplete();
				}
				break;
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOW_MAX:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOWER_MAX:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOW_MAX_FOR_TARGET:
			case App.Network.Error.ERR_FRIEND_MUTUAL_FOLLOWER_MAX_FOR_TARGET:
			case App.Network.Error.ERR_FRIEND_FOLLOW_ALREADY:
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, delegate(Dialog.Result sel)
				{
					if (onComplete != null)
					{
						onComplete();
					}
				});
				break;
			default:
				if (error != App.Network.Error.NONE)
				{
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
					{
						if (sel == Dialog.Result.Yes)
						{
							this.RequestMutualFollow(followCode, onComplete);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
				}
				else
				{
					string message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.MUTUALFOLLOW_COMPLETE), ret.result.targetUserName);
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message, delegate(Dialog.Result sel)
					{
						if (onComplete != null)
						{
							onComplete();
						}
					}, false);
				}
				break;
			}
		}, string.Empty);
	}

	/// <summary>
	/// Menus and the event banner are hidden and the difficulty button deactivated before the stamp
	/// opens.
	/// </summary>
	private void ShowLoginStamp(Action onComplete)
	{
		Singleton<OutGameManager>.I.Menu.ScreenOutTopMenu(0f);
		Singleton<OutGameManager>.I.Menu.ScreenOutBottomMenu(0f);
		if (null != m_MapInfo.m_EventBanner)
		{
			m_MapInfo.m_EventBanner.SetEnable(false);
		}
		difficultButton.gameObject.SetActive(false);
		m_LoginStampUI.gameObject.SetActive(true);
		m_LoginStampUI.Open(m_DailyBonus.loginStamp, UI_LoginStamp.Type.Login, delegate
		{
			if (m_DailyBonus.campaignBonus != null)
			{
				// The message is the campaign comment, a blank line, then one bonus name per line,
				// so comment "C" with bonuses A and B gives "C\n\nA\nB\n". The jingle plays after
				// the OK before the stamp closes.
				string msgBonus = string.Empty;
				m_DailyBonus.campaignBonus.getCampaignBonus.ForEach(delegate(PresentModel.Param bonus)
				{
					msgBonus += string.Format("{0}\n", bonus.name);
				});
				string message = string.Format("{0}\n\n{1}", m_DailyBonus.campaignBonus.campaignComment, msgBonus);
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message, delegate(Dialog.Result r)
				{
					Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Result_itemget, false);
					CloseLoginStamp(onComplete);
				}, false);
			}
			else
			{
				CloseLoginStamp(onComplete);
			}
		});
	}

	/// <summary>
	/// Once the notification step calls back, the stamp UI is destroyed and nulled and the present
	/// count is taken from the daily bonus. The top menu is then refreshed before the caller
	/// continues.
	/// </summary>
	private void CloseLoginStamp(Action onComplete)
	{
		ShowNotificationAfterLoginStamp(delegate
		{
			UnityEngine.Object.Destroy(m_LoginStampUI.gameObject);
			m_LoginStampUI = null;
			Singleton<GlobalDataManager>.I.m_Player.status.presentNum = m_DailyBonus.presentNum;
			Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	/// <summary>
	/// True only outside a tutorial, for a non-zero news id that differs from the last read one,
	/// when the daily bonus is absent or lacks noNewsFlag. With a last read id of 5, id 7 is shown
	/// and id 5 is skipped.
	/// </summary>
	private bool IsShowNotification()
	{
		return !Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() && Singleton<GlobalDataManager>.I.m_CommonSaveData.read.lastNewsId != m_NewsId && m_NewsId != 0 && (m_DailyBonus == null || !m_DailyBonus.noNewsFlag);
	}

	/// <summary>
	/// Either way the flow goes on to ShowNotificationExtend, starting from 0. When the news is
	/// shown, its id is recorded as read on close, so the same news does not open again.
	/// </summary>
	private void ShowNotification(Action onComplete)
	{
		Action nextProc = delegate
		{
			base.StartCoroutine(this.ShowNotificationExtend(onComplete, 0));
		};
		if (!IsShowNotification())
		{
			nextProc();
		}
		else
		{
			Singleton<GlobalDataManager>.I.ShowWebviewShopItemKr = true;
			Singleton<NotificationManager>.I.SetupNotification(m_NewsId);
			Singleton<NotificationManager>.I.Open(GlobalDataManager.NotificationUrl_News, delegate(string msg)
			{
				Singleton<GlobalDataManager>.I.m_CommonSaveData.read.lastNewsId = m_NewsId;
				nextProc();
			}, true);
		}
	}

	/// <summary>
	/// After the notifications the hidden menus and map buttons are restored and the present count
	/// is taken from the daily bonus, which must be non-null here.
	/// </summary>
	private void ShowNotificationAfterDailyBonus(Action onComplete)
	{
		ShowNotification(delegate
		{
			OpenDailyBonusObstacle();
			Singleton<GlobalDataManager>.I.m_Player.status.presentNum = m_DailyBonus.presentNum;
			Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	/// <summary>
	/// Passes straight through to onComplete, so CloseLoginStamp's cleanup runs in the same call.
	/// </summary>
	private void ShowNotificationAfterLoginStamp(Action onComplete)
	{
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
