using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class InGameManager : Singleton<InGameManager>
{
	// The quest list of the location the next quest was found in (set by the go-next screen).
	public QuestListModel questListModel;

	/// <summary>
	/// Starts the battle: makes the in-game managers, loads the tables and the stage maps of the
	/// generated quest, builds the HUD, enters the first stage, pops the party and lets the stage
	/// run (after the stage's opening talk, when it has one).
	/// </summary>
	private IEnumerator Start()
	{
		CreateFieldObjects();
		CreateManagers();
		SetupTeamInfo();

		yield return StartCoroutine(SetupGlobalData());
		if (!SetupTables())
		{
			Debug.LogError("InGameManager: the generated quest has no tables");
			SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
			yield break;
		}

		yield return StartCoroutine(SetupStages());
		CheckGimmickMotion();
		yield return StartCoroutine(LoadAsyncActionImages(generate));
		PreCacheStageObject();
		PreCacheCommonEffect();

		SetupAutoModeFromQuestModel(Singleton<GlobalDataManager>.I.m_CurrentQuest);
		CreateInGameUI();
		questTypeEventController = CreateQuestTypeEventListener((Refer.QuestGameType)generate.questGameType);
		QuestPlayingDataCtrl = new QuestPlayingDataController();
		players = new Player[MaxPlayerNum];

		List<LeaderSkill> leaderSkills = new List<LeaderSkill>();
		SetupLeaderSkill(leaderSkills);
		SetupPartySkill(leaderSkills);
		CreateObserver();

		// Entering the first stage lays out its map and its enemies; the party starts at its start
		// point.
		StageManager stageManager = Singleton<StageManager>.I;
		stageManager.ChangeStage(currentStageId, -1, Vector3.forward);
		bool isSelectorAdjustment = false;
		Transform startTransform = stageManager.GetStartTransform(out isSelectorAdjustment);
		yield return StartCoroutine(PopAsyncPlayers(startTransform, false));
		SetupPlayersUI();
		CreateAllPlayableMode();
		if (InGameUI.stageTalkEventListener == null && generate.IsStageTalkEventQuest)
		{
			InGameUI.stageTalkEventListener = new StageTalkEventListener();
		}

		Singleton<TransitionManager>.I.FadeIn(0f, 0.5f, null, null);
		isUpdate = true;

		Stage firstStage = GetCurrentStageData();
		if (firstStage != null && !string.IsNullOrEmpty(firstStage.data.sTalk))
		{
			stageManager.StateContext.SetState(new StageManagerStateTalkWaiting(stageManager), true);
		}
		else
		{
			stageManager.StateContext.SetState(new StageManagerStatePlaying(stageManager), true);
		}
	}

	/// <summary>
	/// The roots of the field and the field camera; a scene made in code has none of its own.
	/// </summary>
	private void CreateFieldObjects()
	{
		if (fieldRoot == null)
		{
			fieldRoot = new GameObject("FieldRoot");
			fieldRoot.transform.parent = transform;
		}
		if (objectRoot == null)
		{
			objectRoot = new GameObject("ObjectRoot");
			objectRoot.transform.parent = fieldRoot.transform;
		}
		if (fieldCamera == null)
		{
			GameObject cameraObject = new GameObject("FieldCamera");
			cameraObject.transform.parent = transform;
			fieldCamera = cameraObject.AddComponent<FieldCamera>();
		}
	}

	/// <summary>
	/// Loads the map of every stage of the quest (each map once, however many stages share it)
	/// and builds the stages from the generated data. A map that cannot be loaded is an empty map.
	/// </summary>
	private IEnumerator SetupStages()
	{
		stages.Clear();
		foreach (QuestGenerateModel.Stage stageData in generate.stageDatas)
		{
			if (!stageMaps.ContainsKey(stageData.mapId))
			{
				yield return StartCoroutine(LoadAsyncStageMapData(stageData.mapId));
				if (stageMaps[stageData.mapId] == null)
				{
					stageMaps[stageData.mapId] = ScriptableObject.CreateInstance<StageData>();
				}
			}
			stages[stageData.stageId] = new Stage(stageData, stageMaps[stageData.mapId]);
		}
	}

	/// <summary>
	/// Lists the quests and talks of an event location for the search of the next quest.
	/// </summary>
	private IEnumerator BuildEventMissionList(QuestEventListModel.Param curEvent, int locationId)
	{
		BuildMissionList(curEvent.quests, locationId);
		yield break;
	}

	/// <summary>
	/// Lists the quests and talks of a location of the area for the search of the next quest.
	/// </summary>
	private IEnumerator BuildWorldMissionList(AreaModel.Param curArea, int locationId)
	{
		BuildMissionList(curArea.questList.quests, locationId);
		yield break;
	}

	/// <summary>
	/// The quest lists run from the newest quest to the first, so each quest adds its after-talk,
	/// itself and its before-talk in that order: the item played after an item is the one before
	/// it in the list.
	/// </summary>
	private void BuildMissionList(List<QuestModel.Param> quests, int locationId)
	{
		itemList = new List<QuestModel.Param>();
		itemNameList = new List<string>();
		itemTypeList = new List<UI_QuestListItem.ItemType>();
		foreach (QuestModel.Param quest in quests)
		{
			if (quest.locationId != locationId)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(quest.afterTalkEventName))
			{
				AddMissionItem(quest, quest.afterTalkEventName, UI_QuestListItem.ItemType.AfterTalk);
			}
			AddMissionItem(quest, quest.name, UI_QuestListItem.ItemType.Quest);
			if (!string.IsNullOrEmpty(quest.beforeTalkEventName))
			{
				AddMissionItem(quest, quest.beforeTalkEventName, UI_QuestListItem.ItemType.BeforeTalk);
			}
		}
	}

	private void AddMissionItem(QuestModel.Param quest, string name, UI_QuestListItem.ItemType type)
	{
		itemList.Add(quest);
		itemNameList.Add(name);
		itemTypeList.Add(type);
	}
}
