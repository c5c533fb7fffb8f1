using System.Collections.Generic;

/// <summary>The monsters of the current quest by monster id: name, data and advice.</summary>
public class MonsterTable
{
	public class Data
	{
		public int monsterId;
		public string monsterName = string.Empty;
		public QuestGenerateModel.Monster param;
		public List<QuestGenerateModel.MonsterAdviceParam> adviceInfo = new List<QuestGenerateModel.MonsterAdviceParam>();

		public Data(QuestGenerateModel.Monster monster)
		{
			monsterId = monster.id;
			monsterName = monster.name ?? string.Empty;
			param = monster;
			if (monster.adviceInfo != null)
			{
				adviceInfo = monster.adviceInfo;
			}
		}
	}

	public static Dictionary<int, Data> Datas = new Dictionary<int, Data>();

	/// <summary>Monsters every quest knows, in the quest's monster form.</summary>
	public const string DATA_PATH = "Data/monster";

	/// <summary>
	/// Builds the table: the monsters of the data file first, then those of the generated quest,
	/// which replace data file monsters of the same id.
	/// </summary>
	public static void Setup(QuestGenerateModel.Param quest)
	{
		Datas.Clear();
		foreach (QuestGenerateModel.Monster monster in LoadBase())
		{
			Datas[monster.id] = new Data(monster);
		}
		if (quest == null || quest.monsters == null)
		{
			return;
		}
		foreach (QuestGenerateModel.Monster monster in quest.monsters)
		{
			Datas[monster.id] = new Data(monster);
		}
	}

	public static List<QuestGenerateModel.Monster> LoadBase()
	{
		UnityEngine.TextAsset text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(DATA_PATH);
		List<QuestGenerateModel.Monster> list = null;
		if (text != null && !string.IsNullOrEmpty(text.text))
		{
			list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QuestGenerateModel.Monster>>(text.text);
		}
		return list ?? new List<QuestGenerateModel.Monster>();
	}

	public static Data Get(int monsterId)
	{
		Data data;
		return Datas.TryGetValue(monsterId, out data) ? data : null;
	}
}
