/// <summary>
/// Reuses QuestGenerateModel and adds the dungeon generate path in Addres.
/// </summary>
public class InfiniteQuestGenerateModel : QuestGenerateModel
{
	public static string Addres = "ajax/dungeon/generate";
}
