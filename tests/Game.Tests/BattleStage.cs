using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// A battle stage set up the way InGameManager.Start sets it up, less the HUD: the player's deck
	/// and the generated quest as the server's replies give them, the in-game manager with its field,
	/// managers, tables and stages, the first stage entered (its enemies popped) and the party popped
	/// through CharacterManager, then the stage playing.
	/// </summary>
	public class BattleStage
	{
		/// <summary>One swordsman (card 1 with a sword) in the deck; the player's settings of the cooking buff.</summary>
		public const string Deck = @"{
			""info"": {""cookingBuffMax"": 3, ""cookingBuffDisableTime"": 0.5, ""cookingBuffChangeIgnoreTime"": 1},
			""stockCards"": [{""ucId"": ""101"", ""cId"": 1, ""cardId"": 1, ""name"": ""Swordsman"", ""level"": 10, ""weaponType"": 1, ""elementType"": 1, ""hp"": 1200, ""sp"": 100, ""atk"": 300, ""def"": 150, ""hit"": 0, ""agi"": 100}],
			""stockWeapons"": [{""uwId"": ""201"", ""weaponId"": 10001, ""wId"": 10001, ""name"": ""Bronze Sword"", ""level"": 5, ""atk"": 120, ""def"": 10, ""hit"": 0, ""agi"": 5}],
			""decks"": [{""deckNo"": 0, ""units"": [{""ueId"": ""1"", ""ucId"": ""101"", ""uwId"": ""201""}]}]}";

		/// <summary>A friend's swordsman brought along as helper.</summary>
		public const string Friend = @"{""Card"": {""ucId"": ""901"", ""cId"": 1, ""cardId"": 1, ""name"": ""Friend"", ""level"": 10, ""weaponType"": 1, ""hp"": 1000, ""sp"": 100, ""atk"": 200, ""def"": 100},
			""Weapon"": {""uwId"": ""902"", ""weaponId"": 10001, ""wId"": 10001, ""name"": ""Bronze Sword"", ""atk"": 100}}";

		/// <summary>The quest picked on the area map.</summary>
		public const string AreaQuest = @"{""questId"": 1, ""name"": ""Slime hunt"", ""clearRequirement"": ""Defeat every enemy""}";

		/// <summary>One stage with one slime (monster 1); the sword's normal attack.</summary>
		public const string Quest = @"{""result"": {
			""actionSkills"": [
				{""skillId"": 1000100, ""name"": ""Sword attack 1"", ""atkId1"": 1000100},
				{""skillId"": 3000001, ""name"": ""Flame slash"", ""atkId1"": 3000001},
				{""skillId"": 3000003, ""name"": ""Draining cut"", ""atkId1"": 3000003},
				{""skillId"": 3000004, ""name"": ""Life steal"", ""atkId1"": 3000004},
				{""skillId"": 3000005, ""name"": ""Party drain"", ""atkId1"": 3000005},
				{""skillId"": 3000006, ""name"": ""Dry steal"", ""atkId1"": 3000006},
				{""skillId"": 3000007, ""name"": ""Frost cut"", ""atkId1"": 3000007},
				{""skillId"": 3000008, ""name"": ""Iron skin"", ""atkId1"": 3000008},
				{""skillId"": 3000009, ""name"": ""Undying"", ""atkId1"": 3000009},
				{""skillId"": 3000010, ""name"": ""Vanish"", ""atkId1"": 3000010},
				{""skillId"": 3000011, ""name"": ""Homing shot"", ""atkId1"": 3000011},
				{""skillId"": 3000012, ""name"": ""Hook"", ""atkId1"": 3000012},
				{""skillId"": 3000013, ""name"": ""Cooking"", ""atkId1"": 3000013},
				{""skillId"": 3000014, ""name"": ""Shadow clone"", ""atkId1"": 3000014},
				{""skillId"": 3000015, ""name"": ""Line slash"", ""atkId1"": 3000015},
				{""skillId"": 3000016, ""name"": ""Penetrating shot"", ""atkId1"": 3000016},
				{""skillId"": 5000001, ""name"": ""Bite"", ""atkId1"": 5000001},
				{""skillId"": 5000003, ""name"": ""Mind leech"", ""atkId1"": 5000003},
				{""skillId"": 5000004, ""name"": ""Escape"", ""atkId1"": 5000004}],
			""stageDatas"": [{""stageId"": 1, ""mapId"": 1,
				""stageEnemies"": [{""id"": 1, ""spawnId"": 1, ""smonId"": 1}],
				""stageEnemyParams"": [{""smonId"": 1, ""monsterId"": 1, ""hp"": 3000, ""atk"": 100, ""def"": 50, ""hit"": 100, ""agi"": 100, ""level"": 1}]}]}}";

		public InGameManager Manager;
		public Player Player;
		public Monster Monster;
		public Player Helper;

		public static BattleStage Open(string quest = Quest, string deck = Deck, string helper = null)
		{
			var data = Singleton<GlobalDataManager>.I;
			data.m_Helper = helper == null ? null : JsonConvert.DeserializeObject<UnitModel.Param>(helper);
			data.m_Player = JsonConvert.DeserializeObject<PlayerModel.Param>(deck);
			data.m_Player.RefreshDecks();
			data.m_CurrentQuest = JsonConvert.DeserializeObject<QuestModel.Param>(AreaQuest);
			data.m_CurrentGeneratedQuest = JsonConvert.DeserializeObject<QuestGenerateModel>(quest).result;

			var stage = new BattleStage();
			var go = new GameObject("InGameManager");
			var igm = stage.Manager = go.AddComponent<InGameManager>();
			igm.enabled = false;	// its Start builds the HUD too; the steps below are the rest of it
			Call(igm, "CreateFieldObjects");
			Call(igm, "CreateManagers");
			Call(igm, "SetupTeamInfo");
			// the map's points: the party's start and, 2 m ahead, the slime's
			SpawnPoint(0, Vector3.zero);
			SpawnPoint(1, new Vector3(0f, 0f, 2f));
			FrameLoop.Run(1);
			Run(igm, (IEnumerator)Call(igm, "SetupGlobalData"));
			Call(igm, "SetupTables");
			Run(igm, (IEnumerator)Call(igm, "SetupStages"));
			igm.players = new Player[InGameManager.MaxPlayerNum];

			StageManager stageManager = Singleton<StageManager>.I;
			stageManager.ChangeStage(igm.currentStageId, -1, Vector3.forward);
			bool adjust;
			Run(igm, igm.PopAsyncPlayers(stageManager.GetStartTransform(out adjust), false));
			stageManager.StateContext.SetState(new StageManagerStatePlaying(stageManager), true);
			FrameLoop.Run(1);

			stage.Player = Singleton<CharacterManager>.I.myChara as Player;
			stage.Helper = Singleton<CharacterManager>.I.helpers[0] as Player;
			stage.Monster = Singleton<CharacterManager>.I.GetEnemies(false).Find(c => c is Monster) as Monster;
			// the rules' tests play the monster's skills themselves; the test of its AI lets it think
			if (stage.Monster != null && stage.Monster.controller != null)
			{
				stage.Monster.controller.isStopThinking = true;
			}
			return stage;
		}

		static void SpawnPoint(int id, Vector3 position)
		{
			var point = new GameObject("EnemySpawnPoint" + id).AddComponent<EnemySpawnPoint>();
			point.spawnPointId = id;
			point.transform.position = position;
			point.transform.rotation = Quaternion.LookRotation(id == 0 ? Vector3.forward : Vector3.back);
		}

		static object Call(object target, string method)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, null);
		}

		/// <summary>Runs a coroutine of the manager to its end under the frame loop.</summary>
		static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			bool done = false;
			owner.StartCoroutine(Then(routine, () => done = true));
			for (int i = 0; i < 300 && !done; i++) FrameLoop.Run(1);
		}

		static IEnumerator Then(IEnumerator routine, System.Action onDone)
		{
			yield return routine;
			onDone();
		}
	}
}
