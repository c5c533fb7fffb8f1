using System.Collections.Generic;

/// <summary>
/// Decides when the talk events of a stage-talk quest start. A talk event of trigger type
/// StageTrigger starts when its stage is entered, one of TimeTrigger when the quest has been
/// played for val1 seconds; each talk event starts once.
/// </summary>
public class StageTalkEventListener
{
	public const int StageTrigger = 1;
	public const int TimeTrigger = 2;

	private readonly List<int> m_StartedEventIds = new List<int>();

	/// <summary>
	/// The next talk event due now, or null.
	/// </summary>
	public QuestGenerateModel.StageTalkEvent GetStartEvent()
	{
		if (!Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.generate == null)
		{
			return null;
		}
		InGameManager igm = Singleton<InGameManager>.I;
		foreach (QuestGenerateModel.StageTalkEvent ev in igm.generate.stageTalkEvent)
		{
			if (m_StartedEventIds.Contains(ev.eventId))
			{
				continue;
			}
			bool isDue = false;
			switch (ev.triggerType)
			{
				case StageTrigger:
					isDue = igm.currentStageId == ev.stageId;
					break;
				case TimeTrigger:
					isDue = igm.currentStageId == ev.stageId && igm.playingTimer >= ev.val1;
					break;
			}
			if (isDue)
			{
				m_StartedEventIds.Add(ev.eventId);
				return ev;
			}
		}
		return null;
	}
}
