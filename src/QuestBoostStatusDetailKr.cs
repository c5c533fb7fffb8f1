/// <summary>One boost of a quest: its rate in percent and whether it lowers instead.</summary>
public class QuestBoostStatusDetailKr
{
	public int rate;
	public bool isDown;
}
