using System;

/// <summary>
/// The boosts a quest gives the player's units: one rate per kind, limited to weapon types
/// (cardType bit mask, 0 for all) and, for the element boost, elements (elementType bit mask).
/// </summary>
[Serializable]
public class QuestBoostStatusKr
{
	public int cardType;
	public int elementType;
	public QuestBoostStatusDetailKr attack = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr damage = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr action = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr spCut = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr attackSpeed = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr speed = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr hp = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr sp = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr spr = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr critical = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr element = new QuestBoostStatusDetailKr();
	public QuestBoostStatusDetailKr buffTime = new QuestBoostStatusDetailKr();
}
