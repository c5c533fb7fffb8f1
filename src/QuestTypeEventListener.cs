using UnityEngine;

/// <summary>
/// A part of a quest that reacts to the quest's events (an item gauge, a counter ...). The quest
/// type event controller sets it up and passes the events on to it; each listener overrides the
/// events it cares about.
/// </summary>
public class QuestTypeEventListener : MonoBehaviour
{
	public virtual void Setup(QuestGenerateModel.Param generate)
	{
	}

	public virtual void OnHandnessTypeChanged(InGameEventChangeHandednessType ev)
	{
	}

	public virtual void OnCatchItem(Item item)
	{
	}

	public virtual void OnAddStatus(Character chara, CharacterStatus status)
	{
	}

	public virtual void OnRemoveStatus(Character chara, Refer.Status statusId)
	{
	}

	public virtual void OnQuestFailed()
	{
	}
}
