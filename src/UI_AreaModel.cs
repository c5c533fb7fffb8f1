/// <summary>
/// A model put on the area map by another screen (the share house's renovation preview), not by
/// the area's quest list.
/// </summary>
public class UI_AreaModel : UI_AreaObject
{
	public static UI_AreaObject CreateModel(QuestListModel.ModelPosition mp, UI_Area.MapInfo mapInfo)
	{
		return CreateObject(mp, mapInfo, null);
	}
}
