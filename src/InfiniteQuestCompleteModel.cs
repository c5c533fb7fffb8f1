/// <summary>
/// Reuses QuestCompleteModel unchanged under its own type name.
/// </summary>
public class InfiniteQuestCompleteModel : QuestCompleteModel
{
}
