using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the quick time events of a quest (the quest's quickTimeEvents and commandResources). A
/// monster's QTE behaviour picks an event, starts it and starts the judging; the commands are then
/// judged one after another, each result reported through InputJudge, and the whole outcome (all
/// met or not) through InputComplete. In manual mode the next command waits for
/// SetNextIconManually.
/// </summary>
public class QuickTimeEventManager : MonoBehaviour
{
	const string START_ASSET_PATH = "Logo/Prefabs/QuickTimerEvent/PlayerStart_";

	public Action<QuickTimeEventBase> InputJudge;
	public Action<bool> InputComplete;

	/// <summary>
	/// In manual mode the next command starts only on SetNextIconManually.
	/// </summary>
	public bool IsManual { get; set; }

	public bool IsEventTime { get; private set; }

	public bool IsEventJudge { get; private set; }

	public int CurrentIndex { get; private set; }

	QuestGenerateModel.QuickTimeEventInfo eventInfo;
	readonly List<QuickTimeEventBase> commands = new List<QuickTimeEventBase>();
	bool allSuccess;
	bool waitNext;
	GameObject startObject;

	/// <summary>
	/// Prepares the commands of event id in their order.
	/// </summary>
	public void SetQuickTimeEvent(int id)
	{
		ClearCommands();
		eventInfo = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.GetQuickTimeEventInfo(id);
		if (eventInfo == null || eventInfo.commands == null)
		{
			return;
		}
		List<QuestGenerateModel.QuickTimeEventInfo.CommandInfo> infos = new List<QuestGenerateModel.QuickTimeEventInfo.CommandInfo>(eventInfo.commands);
		infos.Sort((a, b) => a.order.CompareTo(b.order));
		int count = eventInfo.commandCount > 0 ? Mathf.Min(eventInfo.commandCount, infos.Count) : infos.Count;
		for (int i = 0; i < count; i++)
		{
			QuickTimeEventBase command = CreateCommand(infos[i].commandId, i);
			if (command != null)
			{
				commands.Add(command);
			}
		}
	}

	QuickTimeEventBase CreateCommand(int commandId, int index)
	{
		QuestGenerateModel.CommandEventResourceInfo resource = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.commandResources.Find(o => o.id == commandId);
		if (resource == null)
		{
			return null;
		}
		GameObject go = new GameObject("QuickTimeEvent" + index);
		go.transform.parent = transform;
		QuickTimeEventBase command;
		if ((QuickTimeEventType)resource.type == QuickTimeEventType.SelectionQuiz)
		{
			command = go.AddComponent<QuickTimeEventSelectionQuiz>();
		}
		else
		{
			command = go.AddComponent<QuickTimeEventBase>();
		}
		command.Setup(resource, eventInfo.CommandTimeConf, OnCommandJudged);
		return command;
	}

	/// <summary>
	/// A random event (lotType 1) draws its commands in a new order.
	/// </summary>
	public void ShuffleCommands()
	{
		if (eventInfo == null || eventInfo.lotType != 1)
		{
			return;
		}
		for (int i = commands.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			QuickTimeEventBase tmp = commands[i];
			commands[i] = commands[j];
			commands[j] = tmp;
		}
	}

	public void StartEvent()
	{
		IsEventTime = true;
		IsEventJudge = false;
		CurrentIndex = 0;
		allSuccess = true;
		waitNext = false;
		Singleton<SoundManager>.I.PlaySplitSE(QuestGenerateModel.QuickTimeEventInfo.START_SE);
	}

	/// <summary>
	/// The player character of the event (val) steps in before the judging.
	/// </summary>
	public void PlayerStartAction()
	{
		if (!IsEventTime || eventInfo == null || string.IsNullOrEmpty(eventInfo.val))
		{
			return;
		}
		GameObject prefab = Resources.Load(START_ASSET_PATH + eventInfo.val) as GameObject;
		if (prefab != null && startObject == null)
		{
			startObject = GameObject.Instantiate(prefab) as GameObject;
			startObject.transform.parent = transform;
		}
	}

	/// <summary>
	/// Starts judging the commands, the first at once.
	/// </summary>
	public void StartJudge(Monster owner)
	{
		if (!IsEventTime)
		{
			return;
		}
		IsEventJudge = true;
		CurrentIndex = 0;
		allSuccess = true;
		StartCurrent();
	}

	void StartCurrent()
	{
		waitNext = false;
		if (CurrentIndex >= commands.Count)
		{
			Complete();
			return;
		}
		commands[CurrentIndex].StartJudge();
	}

	void OnCommandJudged(QuickTimeEventBase command)
	{
		if (!command.IsSuccess())
		{
			allSuccess = false;
		}
		if (InputJudge != null)
		{
			InputJudge(command);
		}
		CurrentIndex++;
		if (IsManual && CurrentIndex < commands.Count)
		{
			waitNext = true;
			return;
		}
		StartCurrent();
	}

	/// <summary>
	/// In manual mode, starts the next command.
	/// </summary>
	public void SetNextIconManually()
	{
		if (IsEventJudge && waitNext)
		{
			StartCurrent();
		}
	}

	void Complete()
	{
		IsEventJudge = false;
		if (InputComplete != null)
		{
			InputComplete(allSuccess);
		}
	}

	public void EventEnd()
	{
		IsEventTime = false;
		IsEventJudge = false;
		waitNext = false;
		ClearCommands();
		if (startObject != null)
		{
			Destroy(startObject);
			startObject = null;
		}
	}

	public void Reset()
	{
		EventEnd();
		eventInfo = null;
		CurrentIndex = 0;
		InputJudge = null;
		InputComplete = null;
		IsManual = false;
	}

	void ClearCommands()
	{
		foreach (QuickTimeEventBase command in commands)
		{
			if (command != null)
			{
				Destroy(command.gameObject);
			}
		}
		commands.Clear();
	}

	/// <summary>
	/// The assets of the start screen of event id with the player character val.
	/// </summary>
	public List<string> GetPlayerStartAssetPath(int id, string val)
	{
		List<string> paths = new List<string>();
		if (!string.IsNullOrEmpty(val))
		{
			paths.Add(START_ASSET_PATH + val + ".prefab");
		}
		return paths;
	}
}
