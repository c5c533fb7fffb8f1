/*
 * Runs the go-next state, which moves the player to the next quest item without leaving the
 * in-game scene. On entry it hides the 3D camera root, stops the BGM, and requests the next item
 * either at once or after InGameManager's item search coroutine finishes. Talk items fade in and
 * play the talk. New talks are reported to the server, which may show a reward first, and the
 * state then calls StageManager.GoNextMission. Other items show the UI_AreaGoNext panel, whose
 * callback fades out and asks the server to generate the next quest. Generation errors lead to
 * dialogs that retry, return to play, or go to the Inn or fatal scene. Success reloads the InGame
 * scene through FailedQuest.
 */
using UnityEngine;
using System;
using App;
using App.Network;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StageManagerStateStageGoNext : StageManagerStateBase
{
	/// <summary>
	/// Set from the constructor. In the lost-boost case it chooses the OK-only dialog over Yes/No,
	/// and in FailedQuest it chooses an immediate reload over a faded one.
	/// </summary>
	bool isResult = false;
	/// <summary>
	/// Created on demand by either RequestGoNext or SendTalkReadModel and reused if it already
	/// exists. OnExit destroys it.
	/// </summary>
	GameObject m_goNextGO;
	/// <summary>
	/// Created on demand for the talk reward panel. It is destroyed after a talk completes or in
	/// OnExit.
	/// </summary>
	private GameObject m_rewardGO;

	public GameObject GoNextGO
	{
		get { return m_goNextGO; }
		set { m_goNextGO = value; }
	}

	public StageManagerStateStageGoNext(StageManager sm, bool result, UI_QuestListItem.ItemType itemType, string itemCode) : base(sm)
	{
		// Runs at construction, before OnEnter. GoNext later reads the OpenningItemType and
		// OpenningItemCode that this call sets up.
		Singleton<InGameManager>.I.SetupOpenningItemInfo(Singleton<GlobalDataManager>.I.m_CurrentLocation, itemType, itemCode);
		isResult = result;
	}
	public override int GetID() { return 12; }

	public override void OnEnter(IState prev)
	{
		CameraManager.I.root3D.gameObject.SetActive(false);

		Singleton<InGameManager>.I.ClearMessageDialog();

		GoNext();

		foreach (DropItem item in owner.dropItems)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		owner.dropItems.Clear();
	}

	/// <summary>
	/// 個別に探索 → 任務進行
	/// </summary>
	void GoNext()
	{
		Singleton<SoundManager>.I.StopBGM(0f);

		// The request goes out directly only when the type is None and the code is null together;
		// any other combination goes through the search coroutine first.
		if (Singleton<InGameManager>.I.OpenningItemType == UI_QuestListItem.ItemType.None &&
		    Singleton<InGameManager>.I.OpenningItemCode == null)
		{
			RequestGoNext();
		}
		else
		{
			Singleton<InGameManager>.I.StartCoroutine(RequestGoNextCor());
		}
	}

	IEnumerator RequestGoNextCor()
	{
		// FindNextItem is started without being awaited. Only WaitFindingNextItem is awaited, and
		// its callback sends the request.
		Singleton<InGameManager>.I.StartCoroutine(Singleton<InGameManager>.I.FindNextItem());

		yield return Singleton<InGameManager>.I.StartCoroutine(Singleton<InGameManager>.I.WaitFindingNextItem(() =>
		{
			RequestGoNext();
		}));
	}

	public override IState Update() { return this; }
	public override void OnExit(IState next)
	{
		//UI上のオブジェクトを削除
		if (m_rewardGO != null)
		{
		  UnityEngine.Object.Destroy(m_rewardGO);
		}
		
		//UI上のオブジェクトを削除
		if (m_goNextGO != null)
		{
			UnityEngine.Object.Destroy(m_goNextGO);
		}
		
		Singleton<InGameManager>.I.ClearMissionList();

		SaveData.Save();
	}

	void RequestGoNext()
	{
		QuestModel.Param nextItem = Singleton<InGameManager>.I.NextItem;
		UI_QuestListItem.ItemType nextItemType = Singleton<InGameManager>.I.NextItemType;
		string nextItemName = Singleton<InGameManager>.I.NextItemName;

		if (nextItemType == UI_QuestListItem.ItemType.BeforeTalk ||
			nextItemType == UI_QuestListItem.ItemType.AfterTalk)
		{
			// A talk item with no quest returns before any fade. Update keeps returning this
			// state, so the state does not advance on its own.
			if (nextItem == null)
			{
			  return;
			}
			Singleton<TransitionManager>.I.FadeIn(0f,1f,null, () =>
			{
				ShowTalkItem(nextItem, nextItemType);
				UpdateCurrentLocation();
			});
		}
		else
		{
			Singleton<TransitionManager>.I.FadeIn(0f,1f,null, () =>
			{
				if (m_goNextGO == null)
				{
					// Setting transform.parent in Unity keeps the world transform, so the local
					// scale is reset to one afterwards.
					m_goNextGO = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_AreaGoNext"));
					m_goNextGO.transform.parent = Singleton<UIManager>.I.UIParent.transform;
					m_goNextGO.transform.localScale = Vector3.one;
					m_goNextGO.name = "UI_AreaGoNext";
				}

				// This is set before generation because GoNextQuest reads m_CurrentQuest.hard when
				// the last quest was an event.
				Singleton<GlobalDataManager>.I.m_CurrentQuest = nextItem;
				UpdateCurrentLocation();

				UI_AreaGoNext uiAreaGoNext = m_goNextGO.GetComponent<UI_AreaGoNext>();

				Singleton<InGameManager>.I.InGameUI.areaGoNext = uiAreaGoNext;

				// In event mode the panel gets an empty item name instead of the next item's name.
				if (Singleton<InGameManager>.I.IsEventMode())
				{
					nextItemName = string.Empty;
				}

				uiAreaGoNext.Setup(nextItemName, () =>
				{
					Singleton<TransitionManager>.I.FadeOut(0f,1f, null, () =>
					{
						// The panel is hidden, not destroyed. OnExit destroys it later.
						m_goNextGO.SetActive(false);

						GoNextQuest(nextItem);
					});
				});
			});
		}
	}

	void UpdateCurrentLocation()
	{
		// Finds the first location in the current area whose ID matches the next item's. If there
		// is no match, both the current location and the saved last location ID stay unchanged.
		int locationId = Singleton<InGameManager>.I.NextItem.locationId;
		IEnumerable<LocationModel.Param> findResult =
		  from location in Singleton<GlobalDataManager>.I.m_CurrentArea.questList.locations
		  where location.locationId == locationId
		  select location;
		
		List<LocationModel.Param> locationList = findResult.ToList();
		if (locationList.Count > 0)
		{
			Singleton<GlobalDataManager>.I.m_CurrentLocation = locationList[0];
			Singleton<GlobalDataManager>.I.m_CommonSaveData.lastLocationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;
	  	}
	}

	void ShowTalkItem(QuestModel.Param quest, UI_QuestListItem.ItemType type)
	{
		string talkName = string.Empty;
		bool isNew = false;

		if (type == UI_QuestListItem.ItemType.BeforeTalk)
		{
			talkName = quest.beforeTalkEventName;
			// A read flag of 0 marks the talk as new, and only new talks are reported to the
			// server.
			isNew = (quest.beforeRead == 0);
		}
		else if (type == UI_QuestListItem.ItemType.AfterTalk)
		{
			talkName = quest.afterTalkEventName;
			isNew = (quest.afterRead == 0);
		}

		Singleton<UIManager>.I.CommonUI.OpenTalk(talkName, null, (bool hasSkiped) =>
		{
			Action onComplete = () =>
			{
				// The talk is marked in the local save, and then the matching quest in the current
				// area list gets its before or after read flag set to 1, so a later ShowTalkItem
				// treats it as already read.
				Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetLocationTalk(talkName);

				Action<QuestModel.Param> updateRead = (QuestModel.Param questTalk) =>
				{
					if (questTalk.questId == quest.questId)
					{
						if (type == UI_QuestListItem.ItemType.AfterTalk)
						{
							questTalk.afterRead = 1;
						}
						else if (type == UI_QuestListItem.ItemType.BeforeTalk)
						{
							questTalk.beforeRead = 1;
						}
					}
				};
				Singleton<GlobalDataManager>.I.m_CurrentArea.questList.quests.ForEach((QuestModel.Param questTalk) =>
				{
					updateRead(questTalk);
				});

				if (m_rewardGO != null)
				{
					UnityEngine.Object.Destroy(m_rewardGO.gameObject);
				}

				Singleton<GlobalDataManager>.I.m_CurrentQuest = quest;
				// The current quest is set to the talk's quest before handing control to
				// StageManager with the item type and talk name.
				Singleton<StageManager>.I.GoNextMission(true, type, talkName);
			};

			if (!isNew)
			{
				onComplete();
			}
			else
			{
				SendTalkReadModel(quest, talkName, hasSkiped, onComplete);
			}
		});
	}

	void SendTalkReadModel(QuestModel.Param quest, string talkName, bool hasSkiped, Action onComplete)
	{
		TalkReadModel.RequestSendForm request = new TalkReadModel.RequestSendForm();
		request.qid = quest.questId;
		// baType is 1 when the talk name equals the after-talk name, otherwise 0. If a quest uses
		// the same name for both talks, a before-talk is reported as 1.
		request.baType = (quest.afterTalkEventName == talkName) ? 1 : 0;
		// Difficulty comes from the saved last value but is replaced by the current quest's hard
		// value when the last quest was an event. GoNextQuest uses the same rule.
		request.hard = Singleton<GlobalDataManager>.I.m_CommonSaveData.lastQuestDifficultyValue;

		if (Singleton<GlobalDataManager>.I.m_CommonSaveData.isLastQuestEvent)
		  request.hard = Singleton<GlobalDataManager>.I.m_CurrentQuest.hard;

		Singleton<NetworkManager>.I.Request<TalkReadModel.RequestSendForm, TalkReadModel>(TalkReadModel.addres, request, (TalkReadModel talkRead) =>
		{
			switch(talkRead.Error)
			{
			case Error.None:
				// With a reward available, the reward panel's callback runs onComplete. Without
				// one, onComplete runs at once.
				if (talkRead.result.reward.rewardType != TalkRewardType.unavailable)
				{
					Singleton<TransitionManager>.I.FadeIn(0f,1f, null, () =>
					{
						if (m_goNextGO == null)
						{
							m_goNextGO = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_AreaGoNext"));
							m_goNextGO.transform.parent = Singleton<UIManager>.I.UIParent.transform;
							m_goNextGO.transform.localScale = Vector3.one;
							m_goNextGO.name = "UI_AreaGoNext";
						}
						
						UI_AreaGoNext uiAreaGoNext = m_goNextGO.GetComponent<UI_AreaGoNext>();

						Singleton<InGameManager>.I.InGameUI.areaGoNext = uiAreaGoNext;
						
						uiAreaGoNext.BuildBackGround();

						if (m_rewardGO == null)
						{
							m_rewardGO = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_AreaTalkReadReward"));
						}
						// The reward panel is parented to the parent of the in-game UI, not to the
						// go-next panel.
						m_rewardGO.transform.parent = Singleton<InGameManager>.I.InGameUI.transform.parent.transform;
						m_rewardGO.transform.localScale = Vector3.one;
						
						UI_AreaTalkReadReward rewardUI = m_rewardGO.GetComponent<UI_AreaTalkReadReward>();
						rewardUI.SetupReward(talkRead.result, () =>
						{
							onComplete();
						});
					});
				}
				else
				{
					onComplete();
				}
				break;

			// Already-read is treated like success without a reward.
			case Error.ERR_QUEST_READED:
				onComplete();
				break;

			default:
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, talkRead.Error, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						// Yes retries with the same quest, name and callback. No goes to the fatal
						// out-game scene.
						SendTalkReadModel(quest, talkName, hasSkiped, onComplete);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				break;
			}
		}, string.Empty);
	}

	void GoNextQuest(QuestModel.Param questParam)
	{
		QuestGenerateModel.RequestSendForm request = new QuestGenerateModel.RequestSendForm();
		// A new quest token is made for each GoNextQuest call. Retries in RequestQuestGenerate
		// reuse this request with its token unchanged.
		request.qt = QuestGenerateModel.CreateQuestToken();
		request.qid = questParam.questId;
		request.did = Singleton<GlobalDataManager>.I.m_Player.status.deckNo;
		request.hard = Singleton<GlobalDataManager>.I.m_CommonSaveData.lastQuestDifficultyValue;

		if (Singleton<GlobalDataManager>.I.m_CommonSaveData.isLastQuestEvent)
		  request.hard = Singleton<GlobalDataManager>.I.m_CurrentQuest.hard;

		if (Singleton<GlobalDataManager>.I.m_HelperInfo != null)
		{
			// With a helper, its user, card and weapon IDs are sent. Without one, all three are 0.
			request.fid = Singleton<GlobalDataManager>.I.m_HelperInfo.userInfo.id;
			request.fcid = Singleton<GlobalDataManager>.I.m_HelperInfo.Unit.Card.cId;
			request.fwid = Singleton<GlobalDataManager>.I.m_HelperInfo.Unit.Weapon.wId;
		}
		else
		{
			request.fid = 0;
			request.fcid = 0;
			request.fwid = 0;
		}

		request.bBoostType = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.boostType;
		// Starts at 0 and is set to 1 only after the player accepts the lost-boost warning.
		request.acceptLostBoost = 0;

		RequestQuestGenerate(request);
	}

    void RequestQuestGenerate(QuestGenerateModel.RequestSendForm sendParam)
    {
        // Shared by the error cases below to hold the dialog text they look up.
        string msg = string.Empty;

        Singleton<NetworkManager>.I.Request<QuestGenerateModel.RequestSendForm, QuestGenerateModel>(QuestGenerateModel.addres, sendParam, (ret) =>
        {
            switch (ret.Error)
            {
                // The quest is no longer open. After OK, the virtual stick is re-enabled if
                // present and play resumes in the playing state.
                case Error.ERR_QUEST_NOT_OPEN:
                    msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERROR_QUEST_RETRY_QUEST_END);
                    Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (sel) =>
                    {
                        if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.virtualStick != null)
                        {
                            Singleton<InGameManager>.I.virtualStick.gameObject.SetActive(true);
                        }

                        owner.StateContext.SetState(new StageManagerStatePlaying(owner), true);
                    }, false);
                    break;

                case Error.ERR_QUEST_COST_OVER:
                    msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_QUEST_COST_OVER);
                    Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (sel) =>
                    {
                        SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                    }, false);
                    break;

                case Error.ERR_QUEST_WEAPON_OVER:
                    msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_QUEST_WEAPON_OVER);
                    Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (sel) =>
                    {
                        SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                    }, false);
                    break;

                case Error.ERR_QUEST_ACCESSORY_OVER:
                    msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_QUEST_ACCESSORY_OVER);
                    Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (sel) =>
                    {
                        SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                    }, false);
                    break;

                // The restriction text is inserted into the formatted message only when a
                // restriction exists with non-empty text. Otherwise the generic message is used.
                case Error.ERR_QUEST_RESTRICT_VIOLATE:
                    {
                        QuestModel.Param quest = Singleton<GlobalDataManager>.I.m_CurrentQuest;
                        if (quest.restrict != null && !string.IsNullOrEmpty(quest.restrict.text))
                        {
                            msg = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_QUEST_RESTRICT_VIOLATE_TEXT), quest.restrict.text);
                        }
                        else
                        {
                            msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_QUEST_RESTRICT_VIOLATE);
                        }
                        Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (sel) =>
                        {
                            SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                        }, false);
                    }
                    break;

                case Error.ERR_QUEST_RETRY_EXIST_LOST_BOOST_TYPE:
                    {
                        // After a result the dialog is OK-only, and its OK closes with Yes, so the
                        // request is sent again; the YesNo path goes back to play on No.
                        if (isResult)
                        {
                            msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WARN_QUEST_RETRY_LOST_BOOST_CONFIRM);
                            Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (result) =>
                            {
                                if (result == Dialog.Result.Yes)
                                {
                                    sendParam.acceptLostBoost = 1;
                                    RequestQuestGenerate(sendParam);
                                }
                            }, false);
                        }
                        else
                        {
                            msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WARN_QUEST_RETRY_LOST_BOOST_MSG);
                            Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, msg, (result) =>
                            {
                                if (result == Dialog.Result.Yes)
                                {
                                    sendParam.acceptLostBoost = 1;
                                    RequestQuestGenerate(sendParam);
                                }
                                else
                                {
                                    if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.virtualStick != null)
                                    {
                                        Singleton<InGameManager>.I.virtualStick.gameObject.SetActive(true);
                                    }
                                    owner.StateContext.SetState(new StageManagerStatePlaying(owner), true);
                                }
                            }, false);
                        }
                    }
                    break;

                case Error.None:
                    // The generated quest is stored before FailedQuest, which saves and clears the
                    // in-game key and reloads the scene.
                    Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest = ret.result;
                    FailedQuest();
                    break;

                case Error.ERR_QUEST_UPDATE_USER_BP:
                case Error.ERR_QUEST_NOT_FOUND_TALK:
                case Error.ERR_QUEST_NOT_OPEN_TALK:
                case Error.ERR_QUEST_READED:
                // These named errors take the default path: Yes resends the same request, keeping
                // any acceptLostBoost already set to 1, and No goes to the fatal scene.
                default:
                    Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (sel) =>
                    {
                        if (sel == Dialog.Result.Yes)
                        {
                            RequestQuestGenerate(sendParam);
                        }
                        else
                        {
                            SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
                        }
                    });
                    break;
            }
        }, string.Empty);
    }

    /// <summary>
    /// Saves and clears the in-game key and hides the in-game and boss HP UI. It then cleans up the
    /// stage and characters, unloads the manager's resources and reloads the InGame scene. With
    /// isResult this happens at once; otherwise it happens after the fade-out completes.
    /// </summary>
    protected void FailedQuest()
    {
        // The manager is captured once so the delayed fade callback unloads the same instance.
        var inGameManager = Singleton<InGameManager>.I;

        Singleton<GlobalDataManager>.I.SaveAndClearInGameKey();
        inGameManager.InGameUI.gameObject.SetActive(false);
		Singleton<UIManager>.I.UIBossHpRoot.gameObject.SetActive(false);

		if (isResult)
        {
            Singleton<StageManager>.I.Cleanup(true);
            Singleton<CharacterManager>.I.CleanupAllCharacter();
            Singleton<ResourceManager>.I.Unload(inGameManager);
            SceneManager.ChangeScene(SceneManager.Scene.InGame);
        }
        else
        {
            Singleton<TransitionManager>.I.FadeOut(0f, 3f, null, () =>
            {
                Singleton<StageManager>.I.Cleanup(true);
                Singleton<CharacterManager>.I.CleanupAllCharacter();
                Singleton<ResourceManager>.I.Unload(inGameManager);
                SceneManager.ChangeScene(SceneManager.Scene.InGame);
            });
        }
    }
}
