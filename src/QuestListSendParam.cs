/// <summary>Request body of the quest list asked for before a quest: the quest, its kind and the deck.</summary>
public class QuestListSendParam
{
	public string questCode = string.Empty;
	public int questType;
	public int deckNumber;
	/// <summary>1: list the quest codes in descending order.</summary>
	public int questCodeDesc;
}
