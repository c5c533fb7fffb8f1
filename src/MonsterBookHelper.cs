using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Per-monster data of the monster book (race, abnormal states it resists, weak weapons and
/// elements), read from Data/monster_book.
/// </summary>
public static class MonsterBookHelper
{
	public class MonsterData
	{
		public int id;
		public int race;
		public List<int> statusBlocks = new List<int>();
		public List<int> weakWeapons = new List<int>();
		public List<int> weakElements = new List<int>();

		private class Table
		{
			public List<string> races = new List<string>();
			public List<string> abnormalStates = new List<string>();
			public List<MonsterData> monsters = new List<MonsterData>();
		}

		private static Table s_Table;
		private static Dictionary<int, MonsterData> s_Monsters;

		private static Table Data
		{
			get
			{
				if (s_Table == null)
				{
					var bookAsset = Resources.Load<TextAsset>("Data/monster_book");
					s_Table = bookAsset != null ? JsonConvert.DeserializeObject<Table>(bookAsset.text) : new Table();
					s_Monsters = new Dictionary<int, MonsterData>();
					foreach (var m in s_Table.monsters)
					{
						s_Monsters[m.id] = m;
					}
				}
				return s_Table;
			}
		}

		/// <summary>
		/// The data of a monster, or an empty entry when the book has none for it.
		/// </summary>
		public static MonsterData Get(int monsterId)
		{
			MonsterData data;
			if (Data != null && s_Monsters.TryGetValue(monsterId, out data))
			{
				return data;
			}
			return new MonsterData { id = monsterId };
		}

		public static class RaceData
		{
			public static string GetMonsterRaceTypeText(QuestModel.Param.MonsterInfo monsterInfo)
			{
				int race = Get(monsterInfo.id).race;
				var races = Data.races;
				return race > 0 && race < races.Count ? races[race] : string.Empty;
			}
		}

		public static class StatusBlockData
		{
			/// <summary>
			/// The abnormal states the monster resists, one per line.
			/// </summary>
			public static string GetAbnormalStateText(QuestModel.Param.MonsterInfo monsterInfo)
			{
				var names = new List<string>();
				var states = Data.abnormalStates;
				foreach (int state in Get(monsterInfo.id).statusBlocks)
				{
					if (state > 0 && state < states.Count)
					{
						names.Add(states[state]);
					}
				}
				return string.Join(System.Environment.NewLine, names.ToArray());
			}
		}
	}
}
