using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes the events of a quest (items caught, statuses added and removed, the quest failing) on
/// to the quest's listeners. Listeners join through SetupExtend.
/// </summary>
public class QuestTypeEventController : MonoBehaviour
{
	protected readonly List<QuestTypeEventListener> m_Listeners = new List<QuestTypeEventListener>();

	/// <summary>
	/// The controller class of a quest game type; every type uses this controller.
	/// </summary>
	public static Type GetQuestControllerType(Refer.QuestGameType type)
	{
		return typeof(QuestTypeEventController);
	}

	/// <summary>
	/// Sets up the listeners on extend and lets them hear the quest's events. A null generate
	/// means the quest being played.
	/// </summary>
	public void SetupExtend(QuestGenerateModel.Param generate, GameObject extend)
	{
		if (extend == null)
		{
			return;
		}
		if (generate == null && Singleton<GlobalDataManager>.IsValid())
		{
			generate = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest;
		}
		foreach (QuestTypeEventListener listener in extend.GetComponents<QuestTypeEventListener>())
		{
			if (m_Listeners.Contains(listener))
			{
				continue;
			}
			m_Listeners.Add(listener);
			listener.Setup(generate);
		}
	}

	private void ForEachListener(Action<QuestTypeEventListener> action)
	{
		// Listeners destroyed since they joined drop out.
		m_Listeners.RemoveAll(l => l == null);
		for (int i = 0; i < m_Listeners.Count; i++)
		{
			action(m_Listeners[i]);
		}
	}

	public void OnCatchItem(Item item)
	{
		ForEachListener(l => l.OnCatchItem(item));
	}

	public void OnAddStatus(Character chara, CharacterStatus status)
	{
		ForEachListener(l => l.OnAddStatus(chara, status));
	}

	public void OnRemoveStatus(Character chara, Refer.Status statusId)
	{
		ForEachListener(l => l.OnRemoveStatus(chara, statusId));
	}

	public void OnQuestFailed()
	{
		ForEachListener(l => l.OnQuestFailed());
	}
}
