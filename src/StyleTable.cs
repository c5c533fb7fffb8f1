using System.Collections.Generic;

/// <summary>
/// Battle styles of the current quest, keyed by style id, taken from the generated quest.
/// </summary>
public static class StyleTable
{
	public static Dictionary<int, QuestGenerateModel.StyleData> Datas = new Dictionary<int, QuestGenerateModel.StyleData>();

	public static void Setup(QuestGenerateModel.Param quest)
	{
		// Replaces the styles of any earlier quest. A later entry with the same id wins.
		Datas.Clear();
		for (int i = 0; i < quest.styles.Count; ++i)
		{
			QuestGenerateModel.StyleData style = quest.styles[i];
			Datas[style.styleId] = style;
		}
	}
}
