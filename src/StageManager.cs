using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the current stage of a quest: its state machine (playing, failed, going on ...), the
/// objects on it with the ids co-op peers share, the stage time, spawning the stage's enemies and
/// placement objects, and the stage's music.
/// </summary>
public class StageManager : Singleton<StageManager>
{
	/// <summary>Ids of the stage states (what a StageManagerStateBase returns from GetID).</summary>
	public enum State
	{
		Init = 0,
		Loading = 1,
		Ready = 2,
		Playing = 3,
		RescueWait = 4,
		Clear = 5,
		Warp = 6,
		Retire = 7,
		StageFail = 8,
		Result = 9,
		GoNext = 12,
	}

	/// <summary>Stage state ids as GetStageStateId reports them.</summary>
	public enum StateID
	{
		Init = State.Init,
		Playing = State.Playing,
		RescueWait = State.RescueWait,
		Clear = State.Clear,
		StageFail = State.StageFail,
		GoNext = State.GoNext,
	}

	/// <summary>A request for music: the highest priority one plays until it is reset.</summary>
	public class BgmObject
	{
		public enum Priority
		{
			Stage = 0,
			OtherBuff = 10,
			Boss = 20,
		}

		public string name;
		public Priority priority;
	}

	public GameObject fieldRoot;
	public FieldCamera mainCamera;

	public StateContext<StageManager> StateContext = new StateContext<StageManager>();

	/// <summary>Every object on the stage (characters and placement objects).</summary>
	public List<StageObject> stageObjects = new List<StageObject>();

	/// <summary>The objects a character can aim at.</summary>
	public List<StageObject> targetableObjects = new List<StageObject>();

	public List<DropItem> dropItems = new List<DropItem>();

	/// <summary>Called with each enemy that appears.</summary>
	public event Action<Character> OnPopEnemy;

	public bool IsDuringWarp { get; set; }
	public bool IsFailed { get; set; }
	public float StageRemainingAddTime { get; set; }

	private readonly Dictionary<int, StageObject> objectsById = new Dictionary<int, StageObject>();
	private readonly Dictionary<StageObject, int> idsByObject = new Dictionary<StageObject, int>();
	private int nextObjectId = 1;
	private float stageTime;
	private float keptTime = -1f;
	private readonly List<BgmObject> bgms = new List<BgmObject>();
	private readonly List<EnemySpawnPoint> spawnPoints = new List<EnemySpawnPoint>();

	/// <summary>The stage being played (the quest's data for it and its map).</summary>
	public InGameManager.Stage CurrentStage
	{
		get { return Singleton<InGameManager>.IsValid() ? Singleton<InGameManager>.I.GetCurrentStageData() : null; }
	}

	public StageData Map
	{
		get { return CurrentStage != null ? CurrentStage.map : null; }
	}

	protected override void Awake()
	{
		base.Awake();
		StateContext.SetState(new StageManagerStateBase(this, State.Init), true);
	}

	private void Update()
	{
		if (IsPlaying())
		{
			stageTime += Singleton<TimeManager>.I.DeltaTime3D;
		}
		StateContext.Update();
		targetableObjects.RemoveAll(o => o == null || !o.IsTargetable);
		foreach (StageObject obj in stageObjects)
		{
			if (obj != null && obj.IsTargetable && !targetableObjects.Contains(obj))
			{
				targetableObjects.Add(obj);
			}
		}
	}

	public StateID GetStageStateId()
	{
		IState state = StateContext.CurrentState;
		return state != null ? (StateID)state.GetID() : StateID.Init;
	}

	public bool IsPlaying()
	{
		IState state = StateContext.CurrentState;
		return state != null && state.GetID() == (int)State.Playing;
	}

	/// <summary>The user may control the own character (the stage is being played and not warping).</summary>
	public bool IsUserControlable()
	{
		return IsPlaying() && !IsDuringWarp;
	}

	//-------------------------------------------------------------------------------------
	// Objects and ids

	/// <summary>Gives an object its stage id; an object keeps the id it has.</summary>
	public int AddStageObject(StageObject obj)
	{
		if (obj == null)
		{
			return 0;
		}
		int id;
		if (idsByObject.TryGetValue(obj, out id))
		{
			return id;
		}
		id = nextObjectId++;
		objectsById[id] = obj;
		idsByObject[obj] = id;
		stageObjects.Add(obj);
		return id;
	}

	public void RemoveStageObject(StageObject obj)
	{
		int id;
		if (obj != null && idsByObject.TryGetValue(obj, out id))
		{
			idsByObject.Remove(obj);
			objectsById.Remove(id);
		}
		stageObjects.Remove(obj);
		targetableObjects.Remove(obj);
	}

	/// <summary>The stage id of an object (registering it first); 0 for none.</summary>
	public int GetStageObjectId(StageObject obj)
	{
		return obj == null ? 0 : AddStageObject(obj);
	}

	public StageObject GetStageObject(int id)
	{
		StageObject obj;
		objectsById.TryGetValue(id, out obj);
		return obj;
	}

	//-------------------------------------------------------------------------------------
	// Time

	/// <summary>Seconds the stage has been played.</summary>
	public float GetNowTime()
	{
		return stageTime;
	}

	/// <summary>Keeps the stage time to carry it over the next stage change.</summary>
	public void KeepTime()
	{
		keptTime = stageTime;
	}

	//-------------------------------------------------------------------------------------
	// Spawning

	public void AddEnemySpawnPoint(EnemySpawnPoint point)
	{
		if (point != null && !spawnPoints.Contains(point))
		{
			spawnPoints.Add(point);
		}
	}

	public EnemySpawnPoint GetEnemySpawnPoint(int spawnPointId)
	{
		return spawnPoints.Find(p => p != null && p.spawnPointId == spawnPointId);
	}

	/// <summary>Where the party appears: the start point of the stage, or the field root.</summary>
	public Transform GetStartTransform(out bool isSelectorAdjustment)
	{
		isSelectorAdjustment = false;
		EnemySpawnPoint start = GetEnemySpawnPoint(0);
		if (start != null)
		{
			return start.transform;
		}
		return fieldRoot != null ? fieldRoot.transform : transform;
	}

	/// <summary>
	/// Pops the enemies of one spawn point (their HP taken over when isSyncHp) and returns their
	/// stage ids; null when none popped.
	/// </summary>
	public int[] SpawnEnemies(KeyValuePair<int, List<InGameManager.Enemy>> popGroup, bool isBoss, bool isSyncHp)
	{
		List<int> ids = new List<int>();
		EnemySpawnPoint point = GetEnemySpawnPoint(popGroup.Key);
		foreach (InGameManager.Enemy enemy in popGroup.Value)
		{
			Character chara = SpawnEnemy(enemy, point);
			if (chara != null)
			{
				ids.Add(GetStageObjectId(chara));
			}
		}
		return ids.Count > 0 ? ids.ToArray() : null;
	}

	/// <summary>Pops one enemy of the stage at its spawn point.</summary>
	public Character SpawnEnemy(InGameManager.Enemy enemy, EnemySpawnPoint point)
	{
		if (enemy == null || !enemy.IsAlive)
		{
			return null;
		}
		Vector3 pos = point != null ? point.GetSpawnPosition() : Vector3.zero;
		Quaternion rot = point != null ? point.transform.rotation : Quaternion.identity;
		Monster monster = Singleton<CharacterManager>.I.PopEnemy(enemy, pos, rot);
		if (Singleton<CoopManager>.I.IsCoop)
		{
			// The room owner's monsters are the originals; the other members' follow them.
			monster.CoopMode = Singleton<CoopManager>.I.IsRoomOwner() ? StageObject.CoopModeType.ORIGINAL : StageObject.CoopModeType.PUPPET;
		}
		enemy.isPopComplete = true;
		AddStageObject(monster);
		monster.OnDead += () => OnEnemyDead(monster, enemy);
		if (OnPopEnemy != null)
		{
			OnPopEnemy(monster);
		}
		monster.PopParts();
		return monster;
	}

	/// <summary>
	/// An enemy of the stage fell: it counts as defeated in the quest's result, and it leaves its
	/// drops (its gold and its item) on the field, where they fly to the operated character.
	/// </summary>
	private void OnEnemyDead(Monster monster, InGameManager.Enemy enemy)
	{
		if (!Singleton<InGameManager>.IsValid())
		{
			return;
		}
		if (!enemy.isDeathRecorded && InGameUtility.IsValidAddDestroyedEnemy(enemy.data))
		{
			enemy.isDeathRecorded = true;
			Singleton<InGameManager>.I.result.destroyEnemyIds.Add(enemy.data.id);
		}
		if (enemy.isItemDroped)
		{
			return;
		}
		enemy.isItemDroped = true;
		Vector3 pos = monster.transform.position;
		if ((int)enemy.param.gold > 0)
		{
			PopDropItem(new Item { type = Refer.ItemType.Gold, num = (int)enemy.param.gold }, pos);
		}
		for (int i = 0; enemy.data.itemId != 0 && i < Mathf.Max(1, enemy.data.dropNum); i++)
		{
			PopDropItem(new Item { type = Refer.ItemType.Item, id = enemy.data.itemId, num = 1 }, pos);
		}
	}

	public DropItem PopDropItem(Item item, Vector3 pos)
	{
		GameObject go = new GameObject("DropItem");
		if (fieldRoot != null)
		{
			go.transform.SetParent(fieldRoot.transform, false);
		}
		go.transform.position = pos;
		DropItem drop = go.AddComponent<DropItem>();
		drop.m_Item = item;
		dropItems.Add(drop);
		return drop;
	}

	/// <summary>Pops every enemy of the current stage that is alive and has not appeared yet.</summary>
	public void SpawnStageEnemies()
	{
		InGameManager.Stage stage = CurrentStage;
		if (stage == null)
		{
			return;
		}
		foreach (InGameManager.Enemy enemy in stage.enemies)
		{
			if (!enemy.isPopComplete && enemy.data.appear != InGameRefer.EnemyAppearType.Pop)
			{
				SpawnEnemy(enemy, GetEnemySpawnPoint(enemy.spawnPointId));
			}
		}
	}

	/// <summary>Places the placement object of the given type; the class of its data decides the component.</summary>
	public PlacementObject PopPlacementObject(int typeId, Vector3 pos, Quaternion rot, Vector3 scale, int spawnId, int groupId, bool isMain)
	{
		GlobalDataManager.PlacementObjectData data = Singleton<GlobalDataManager>.I.GetPlacementObjectData(typeId);
		Type type = data != null && !string.IsNullOrEmpty(data.script) ? Type.GetType(data.script) : null;
		if (type == null || !typeof(PlacementObject).IsAssignableFrom(type))
		{
			type = typeof(PlacementObject);
		}
		GameObject go = new GameObject("PlacementObject_" + typeId);
		if (fieldRoot != null)
		{
			go.transform.SetParent(fieldRoot.transform, false);
		}
		go.transform.position = pos;
		go.transform.rotation = rot;
		go.transform.localScale = scale;
		PlacementObject obj = go.AddComponent(type) as PlacementObject;
		obj.Setup(typeId, spawnId, groupId, isMain);
		AddStageObject(obj);
		return obj;
	}

	/// <summary>The cars of the stage that players may ride.</summary>
	public List<MountableCar> GetMountableCarListKr()
	{
		List<MountableCar> list = new List<MountableCar>();
		foreach (StageObject obj in stageObjects)
		{
			MountableCar car = obj as MountableCar;
			if (car != null)
			{
				list.Add(car);
			}
		}
		return list;
	}

	/// <summary>Brings a dead party member back with full HP.</summary>
	public Player RevivePlayer(int playerId, bool isContinue, List<QuestGenerateModel.UserContinueToken> tokens)
	{
		if (!Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.players == null || playerId < 0 || playerId >= Singleton<InGameManager>.I.players.Length)
		{
			return null;
		}
		Player player = Singleton<InGameManager>.I.players[playerId];
		if (player == null)
		{
			return null;
		}
		player.Revive(player.MaxHp);
		if (IsFailed)
		{
			IsFailed = false;
			StateContext.SetState(new StageManagerStatePlaying(this), true);
		}
		return player;
	}

	//-------------------------------------------------------------------------------------
	// Stage changes

	/// <summary>Moves to another stage of the quest; the playing stage's objects are cleaned up first.</summary>
	public void ChangeStage(int stageId, int startPointId, Vector3 direction)
	{
		KeepTime();
		IsDuringWarp = true;
		Cleanup(false);
		if (Singleton<InGameManager>.IsValid())
		{
			Singleton<InGameManager>.I.currentStageId = stageId;
		}
		IsDuringWarp = false;
		stageTime = keptTime >= 0f ? keptTime : stageTime;
		keptTime = -1f;
		SpawnStageEnemies();
	}

	/// <summary>Goes on to the next mission (the quest just set as current): the battle starts again with it.</summary>
	public void GoNextMission(bool isTalkRead, UI_QuestListItem.ItemType type, string talkName)
	{
		Cleanup(true);
		SceneManager.ChangeScene(SceneManager.Scene.InGame);
	}

	/// <summary>Plays the mission again from its start.</summary>
	public void RetryMission(bool isShowDialog = true)
	{
		IsFailed = false;
		stageTime = 0f;
		Cleanup(true);
		if (Singleton<InGameManager>.IsValid())
		{
			Singleton<InGameManager>.I.RetryQuest();
		}
	}

	/// <summary>Gives the mission up: the stage fails, which tells the server and goes back to the area map.</summary>
	public void RetireMission()
	{
		StateContext.SetState(new StageManagerStateStageFail(this), true);
	}

	/// <summary>Removes the stage's objects (and the characters too when isAll).</summary>
	public void Cleanup(bool isAll)
	{
		foreach (DropItem item in dropItems)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		dropItems.Clear();
		foreach (StageObject obj in stageObjects.ToArray())
		{
			if (obj == null)
			{
				continue;
			}
			if (obj is Character && !isAll && !((Character)obj).IsEnemy())
			{
				continue;
			}
			RemoveStageObject(obj);
			Destroy(obj.gameObject);
		}
		if (isAll)
		{
			stageObjects.Clear();
			targetableObjects.Clear();
			objectsById.Clear();
			idsByObject.Clear();
		}
	}

	//-------------------------------------------------------------------------------------
	// Environment and music

	/// <summary>The environment (fog, light) a stage map sets, by the map's name; null when it sets none.</summary>
	public static GlobalDataManager.StageEnvironmentData GetEnvironment(StageData map)
	{
		GlobalDataManager.StageEnvironmentData env = null;
		if (map != null)
		{
			Singleton<GlobalDataManager>.I.m_StageEnvironments.TryGetValue(map.name, out env);
		}
		return env;
	}

	public GlobalDataManager.StageEnvironmentData CurrentEnvironment { get; private set; }

	public void SetEnvironmentEffect(GlobalDataManager.StageEnvironmentData environment)
	{
		CurrentEnvironment = environment;
	}

	public float AmbientSkillColorRate { get; private set; }

	/// <summary>Darkens the stage light while a skill is shown (1 is the normal light).</summary>
	public void ChangeAmbientSkillColor(float rate)
	{
		AmbientSkillColorRate = rate;
	}

	public BgmObject ChangeBGM(string name, BgmObject.Priority priority)
	{
		BgmObject bgm = new BgmObject { name = name, priority = priority };
		bgms.Add(bgm);
		PlayTopBGM();
		return bgm;
	}

	public void ResetBGM(BgmObject bgm)
	{
		bgms.Remove(bgm);
		PlayTopBGM();
	}

	private void PlayTopBGM()
	{
		BgmObject top = null;
		foreach (BgmObject bgm in bgms)
		{
			if (top == null || bgm.priority >= top.priority)
			{
				top = bgm;
			}
		}
		if (top != null && Singleton<SoundManager>.IsValid())
		{
			Singleton<SoundManager>.I.Play(top.name, true);
		}
	}

	public void StopBGM(float fadeTime)
	{
		bgms.Clear();
		if (Singleton<SoundManager>.IsValid())
		{
			Singleton<SoundManager>.I.StopBGM(fadeTime);
		}
	}
}
