using System;

/// <summary>
/// A talk (story) entry in the co-op quest list; a click hands back the item and the talk's name.
/// </summary>
public class UI_QuestListTalkItem : UI_QuestListItem
{
	public void Open(CoopQuestModel.Quest quest, Action<UI_QuestListTalkItem, string> onClick)
	{
		Open(quest, item => onClick(this, quest.talkEventName), false);
	}
}
