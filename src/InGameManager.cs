/*
 * Holds the in-game state for one quest run as a singleton partial class: the generated quest
 * parameters in generate, players and party lists, stage data, timers and the result record. Most
 * mode checks read generate.questGameType or one of its flags, so they only give correct answers
 * once Awake has copied generate from GlobalDataManager. Awake also sets unit count, rest times,
 * floor and lap totals from those parameters before play starts. Block-type changes are reference
 * counted, and OnPopEnemy is subscribed only while the count is above zero. The Decision methods
 * copy the mode's rest time and floor data into result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public partial class InGameManager : Singleton<InGameManager>
{
	#region SerializeField 
	public VirtualStick virtualStick;
	public CutIn cutin;
	public GameObject objectRoot;
	#endregion
	
	/// <summary>
	/// Stays -1 until Awake reads the first entry of generate.stageDatas, or 0 when that list is
	/// empty.
	/// </summary>
	public int  currentStageId = -1;

	#region p
	/// <summary>
	/// StageMaps returns this same dictionary, so callers can add or remove entries in it directly.
	/// </summary>
	private Dictionary<int, StageData> stageMaps = new Dictionary<int, StageData>();
	public const string StageInCameraPath = "Stage/Camera/anim_cam_mapin.prefab";
	#endregion
	#region Quest
	public string currentQuestDescription = "";
	private const int subMissionMax = 3;
	public QuestGenerateModel.Param generate = null;
	#endregion

	#region Player
	public Player[]             players; // 最大8人
	public List<Character>      friends = new List<Character>();
	public List<Player>         partyMembers = new List<Player>();
	public const int HandUnitsMax = 4;
	public const int HelperSlotNo = 4;
	public const int MaxHelperNum = 5;
	public const int MaxPlayerNum = 8;
	public List<Player>         buddyMembers = new List<Player>();
	public Player               LastOperatedPlayer;
	public Player               LastOperatedBaddyPlayer;
	public bool                 isNpcThinking = true;
	public Action               OnCompleteMission;
	/// <summary>
	/// Written through IsValidOperation, which copies every value into IsValidCharaChange too.
	/// </summary>
	private bool                isValidOperation = false;
	public bool                 IsValidCharaChange;
	#endregion

	#region timer
	private float recoverMpTimer = 0f;
	#endregion



	private EffectController charaChangeEffect;
	public Func<Player, Player, bool> onCharaChange;
	#region charaChange
	public int CurrentCharacterSlotNo { get; set; }
	/// <summary>
	/// Awake sets this and CharacterChangeMaxPower to 100, so play begins at full power.
	/// </summary>
	public int CharacterChangePower { get; set; }
	private int CharacterChangeMaxPower { get; set; }
	private const float ChainTime = 5f;
	/// <summary>
	/// Awake sets this to -1.
	/// </summary>
	public int ChainCount { get; set; }
	#endregion

	public int dialogWindowType = 0;

	private GameObject  stageManagerObj             = null;
	private GameObject  characterManagerObj         = null;
	private GameObject  uiManagerObj                = null;
	private GameObject  cameraManagerObj            = null;
	private GameObject  effectManagerObj            = null;
	private GameObject  pathFindingManagerObj       = null;
    private GameObject  transitionManagerObj        = null;
    private GameObject  charaIconManagerObj         = null;
	private QuickTimeEventManager    quickTimeEventManager       = null;
	public UI_InGame             InGameUI            { get; private set; }


	[SerializeField]
	private GameObject fieldRoot;
	[SerializeField]
	private FieldCamera fieldCamera;
	public QuickTimeEventManager QuickTimeEventManager {get{return quickTimeEventManager;}}
	public FieldCamera FieldCamera{get{return fieldCamera;}}


	public bool isPlayedSlowCamera = false;
	public int UnitNum { get; private set; } // 使用中ユニット数

	/// <summary>
	/// A null target counts as an enemy. Otherwise any object whose TeamID differs from userTeamId
	/// is an enemy.
	/// </summary>
	public bool IsEnemy(StageObject target)
	{
		if (target == null)
		{
			return true;
		}

		return userTeamId != target.TeamID;
	}

    #region delta time
    public float timeCounter = 0f;
    #endregion

    private float chainTimer = 0f;

	public const int RebornBeforeEffectId = 11529;
	public const int RebornAfterEffectId = 11529;
	public const string RebornSE = "dl_reborn_action";
	public const float RebornBeforeEffectTime = 2f;
	private const float AUTO_SUPPORT_CHECK_INTERVAL = 0.1f;
	private const int SAVE_SKILL_SLOTID_COUNT = 10;

	private bool isUpdate;
	[SerializeField]
	private GameObject charaChangeSphere;
	private int latestPushedCharacterSlotNo;
	public float playingTimer;
	public List<float> rankingTowerPlayTimerKr = new List<float>();
	public float lastForceUnloadTime;
	public static readonly float forceUnloadInterval = 60f;
	public static readonly float forceUnloadOnOpenDoorInterval = 5f;
	public int CoopLeaderSkillId;
	public int CoopLeaderSkillCardId;
	public Dictionary<int, int> coopPartyIds;
	private int userTeamId;
	private List<Color> teamColors = new List<Color>();
	public bool isDescriptionDialogOpened;
	public bool isDescriptionDialogOpenedEvent;
	/// <summary>
	/// Starts with capacity 8, the same number as MaxPlayerNum.
	/// </summary>
	public List<Player> HasShieldGuardPlayers = new List<Player>(8);
	public List<Player> HasAutoSupportPlayers;
	public Character DominatedEnemy;
	public bool IsEnableRacingLapCheck;
	public bool RacingStartSignalWait = true;
	public int QuestGameScoreKr;
	private QuestTypeEventController questTypeEventController;
	private AllPlayableController m_allPlayableController;
	public TerrainEffectData terrainEffectData = new TerrainEffectData();
	/// <summary>
	/// Enum.GetValues returns the members sorted by their underlying values, and GetBadStateCount
	/// depends on that order.
	/// </summary>
	public Refer.AbnormalState[] AbnormalStateArray = (Refer.AbnormalState[])Enum.GetValues(typeof(Refer.AbnormalState));
	/// <summary>
	/// -1 means the count has not been worked out yet. GetBadStateCount caches any positive result
	/// here.
	/// </summary>
	private int badStateCount = -1;
	private List<string> showDialogMessages = new List<string>();
	private bool isShowDialogOpened;
	private bool isWaitCharacterMessageDialog;
	private List<string> showDialogMessagesEvent = new List<string>();
	private bool isShowDialogOpenedEvent;
	private bool isWaitCharacterMessageDialogEvent;
	private List<string> showTextureDialogAssetPassList = new List<string>();
	private string showTextureDialogTitle;
	private bool isShowTextureDialogOpened;
	public MonsterAdvice monsterAdvice = new MonsterAdvice();
	public bool existCannonWarp;
	public bool existJumpWarp;
	public bool existHotSprings;
	public bool existCarrying;
	public bool existMountableBallista;
	public bool existRuleFloorObject;
	public bool existMountableCar;
	public bool existMountableFloatRing;
	public bool existMountableBoat;
	public bool existRodCharacter;
	public List<int> CarryingStyleChangeIds;
	private CharacterRevivalField.Param myCharaRevivalParam;
	private int m_changeBlockTypeCharacterNum;
	private Refer.BlockType m_changeBlockType;
	private List<Character> m_changedBlockTypeCharacters = new List<Character>();
	public TournamentInfo tornamentInfo = new TournamentInfo();
	protected List<ShootSubBulletInfo> subBulletInfos = new List<ShootSubBulletInfo>();
	public Result result = new Result();
	private List<StageObject> m_allNoDamageRequestOwners = new List<StageObject>();
	private List<int> gettingCaughtCount = new List<int>();
	public float AdventureSkillStartTime;
	public Dictionary<int, float> AdventureSkillStartTimes = new Dictionary<int, float>();
	private HelperMonsterController m_HelperMonsterController;
	private float m_autoSupportValidateCheckTimer;
	/// <summary>
	/// X offsets for up to four co-op players. A separate pair of narrower offsets is kept for
	/// two-player co-op.
	/// </summary>
	private List<Vector3> coopPlayerPopOffsets = new List<Vector3>()
	{
		new Vector3(0.5f, 0f, 0f),
		new Vector3(-0.5f, 0f, 0f),
		new Vector3(1.5f, 0f, 0f),
		new Vector3(-1.5f, 0f, 0f)
	};
	private List<Vector3> coop2pPlayerPopOffsets = new List<Vector3>()
	{
		new Vector3(0.4f, 0f, 0f),
		new Vector3(-0.4f, 0f, 0f)
	};
	private float currentRequestPing;
	private readonly float requestSpan = 60f;
	protected GameObject m_hpGaugeObject;
	private bool isDispAutoModeButton = true;
	private bool isDispHighSpeedButton = true;
	private bool isEnableAutoMode = true;
	private bool isEnableHighSpeed = true;
	private bool isAutoMode = true;
	private bool isHighSpeedMode;
	private StageObject moveTarget;
	private Vector3 stopCheckPosition = Vector3.zero;
	private float stopCheckCounter;
	private bool isMoveBack;
	public float ignoreAttackCount = 0.2f;
	public float charaChangeHpRate = 0.2f;
	public float controllCharaChangeIgnoreCount = 5f;
	public float stopCheckRadius = 0.75f;
	public float stopCheckCount = 1.5f;
	private float ignoreAttackCounter;
	private List<int> m_LastSlotIds = new List<int>();
	private int prevUseSlotId = -1;
	private float skillCounter;
	private float skillUseCount = 2.5f;
	private StageObject prevAttackTarget;
	private int autoAttackId;
	private int requestActionSkillSlotId = -1;
	private int requestCharaChangeSlotId = -1;
	private float ignoreAutoCangePlayerTimer;
	private static string CANNOT_OPEN_TALK_COMMAND = "CUTSCENE";
	public bool isGoNext;
	private List<QuestModel.Param> itemList = new List<QuestModel.Param>();
	private List<string> itemNameList = new List<string>();
	private List<UI_QuestListItem.ItemType> itemTypeList = new List<UI_QuestListItem.ItemType>();
	private LocationModel.Param nextLocation;
	private string openningItemCode;
	private UI_QuestListItem.ItemType openningItemType;
	private bool isFindingNext;
	private QuestModel.Param nextItem;
	private UI_QuestListItem.ItemType nextItemType;
	private string nextItemName;
	private bool isUpdateCardFavorite;
	/// <summary>
	/// Holds 13 logo paths. logoExternalRes below also holds 13 flags.
	/// </summary>
	public static string[] logoNames = new string[]
	{
		"KR/logo_epicmonster_kr",
		"KR/logo_start_movie_kr",
		"KR/logo_victory_movie_kr",
		"KR/logo_missioncomplete_movie_kr",
		"logo_start",
		"logo_missioncomplete",
		"logo_missionfaild",
		"logo_boss",
		"logo_victory",
		"logo_finish",
		"Racing/logo_goal",
		"Dungeon/logo_dungeon_next",
		"Quest/Tournament/logo_tower_strat"
	};
	private static bool[] logoExternalRes = new bool[]
	{
		true, true, true, true, false, false, false, false, false, false, true, true, true
	};
	private QuestLogoID questLogoId;
	private Dictionary<int, string> questLogoDictionary = new Dictionary<int, string>();
	private Logo logo;
	private GameObject logoObject;
	private Animation logoObjectAnimation;
	public List<Data> playerDatas = new List<Data>();
	public Dictionary<int, Stage> stages = new Dictionary<int, Stage>();
	public Dictionary<int, Data> shareDatas = new Dictionary<int, Data>();
	private Queue<float> carryoverStageLimitTime;

	public Dictionary<int, StageData> StageMaps
	{
		get { return stageMaps; }
	}

	/// <summary>
	/// Setting this also sets IsValidCharaChange to the same value, so enabling operation
	/// re-enables character change as well.
	/// </summary>
	public bool IsValidOperation
	{
		get { return isValidOperation; }
		set
		{
			isValidOperation = value;
			IsValidCharaChange = value;
		}
	}

	public InGameLeaderSkill InGameLeaderSkill { get; private set; }
	public Dictionary<int, InGameLeaderSkill> InGamePartySkills { get; private set; }
	public Player LastPlayingPlayer { get; set; }

	public int UserTeamId
	{
		get { return userTeamId; }
	}

	public List<Color> TeamColors
	{
		get { return teamColors; }
	}

	[HideInInspector]
	public bool IsScenario { get; private set; }
	public bool IsEnableContinue { get; set; }
	public float QuestGameRestTime { get; set; }
	public int QuestGameScore { get; set; }

	/// <summary>
	/// Creates the list with capacity 8 on first use. The same player can be added more than once.
	/// </summary>
	public void AddAutoSupportPlayers(Player addPlayer)
	{
		if (HasAutoSupportPlayers == null)
		{
			HasAutoSupportPlayers = new List<Player>(8);
		}
		HasAutoSupportPlayers.Add(addPlayer);
	}

	public bool IsDuringPause { get; set; }

	/// <summary>
	/// A racing quest never counts as time attack, even when its timeAttackFlag is 1.
	/// </summary>
	public bool IsTimeAttack
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			if (IsRacing)
			{
				return false;
			}
			return generate.timeAttackFlag == 1;
		}
	}

	public bool IsRelay
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.relayFlag == 1;
		}
	}

	public bool IsTournament
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.rankingFlag == 1;
		}
	}

	/// <summary>
	/// True when respawnTime is positive. Zero or negative means no respawn.
	/// </summary>
	public bool IsReborn
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return 0 < generate.respawnTime;
		}
	}

	public bool JudgeQuestGameType(Refer.QuestGameType type)
	{
		if (generate == null)
		{
			return false;
		}
		return generate.questGameType == (int)type;
	}

	public bool IsScoreAttack
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			// Type 12 also satisfies IsDestroyNum, so a type-12 quest is both score attack and
			// destroy-count.
			return generate.questGameType == 2 || generate.questGameType == 12;
		}
	}

	public bool IsHitScoreAttack
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.questGameType == 9 || generate.questGameType == 16;
		}
	}

	public bool IsDestroyNum
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.questGameType == 12 || generate.questGameType == 14;
		}
	}

	public bool IsTowerAttack
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.questGameType == 3;
		}
	}

	public bool IsTowerTimeAttack
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			// A type-6 quest that is also a ranking tournament is left out, so this and
			// IsTournament are never both true.
			return generate.questGameType == 6 && !IsTournament;
		}
	}

	public bool IsRankingTowerKr
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.isTowerRankingKr;
		}
	}

	/// <summary>
	/// Acts only once per stage id, so repeated calls on the same stage do nothing. The cleared
	/// count rises by at most one per call. For example, with cleared 2 and floor 5, 2 &lt; 4 holds
	/// and cleared becomes 3.
	/// </summary>
	public void UpdateTowerAttackFloor(int floor)
	{
		if (TowerAttackStageId != currentStageId)
		{
			TowerAttackStageId = currentStageId;
			TowerAttackFloorLevel = floor;
			InGameUI.DrawRemaining_TowerAttackFloor(TowerAttackFloorLevel);
			if (TowerAttackFloorLevelCleared < TowerAttackFloorLevel - 1)
			{
				TowerAttackFloorLevelCleared += 1;
			}
		}
	}

	public bool IsTowerAttackBasementMode
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			// Basement mode needs a tower mode (type 3, or type 6 outside a tournament) and
			// questGameVal2 equal to 1.
			return (IsTowerAttack || IsTowerTimeAttack) && generate.questGameVal2 == 1;
		}
	}

	public bool HasTowerAttackTimeLimit { get; set; }
	public int TowerAttackFloorLevel { get; set; }
	public int TowerAttackFloorLevelCleared { get; set; }
	public int TowerAttackFloorLevelTotal { get; set; }
	public int TowerAttackStageId { get; set; }

	public bool IsRacing
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.questGameType == 4;
		}
	}

	public bool HasRacingTimeLimit { get; set; }
	public int RacingLap { get; set; }
	public int RacingLapTotal { get; set; }
	public float RuleRestTime { get; set; }

	/// <summary>
	/// Reads generate with no null check, so generate must already be set.
	/// </summary>
	public QuestBoostStatusKr QuestBoostStatusKr
	{
		get { return generate.questBoostStatusKr; }
	}

	/// <summary>
	/// Needs generate set, and needs an event of type DEFENSE_MONSTER with at least one monster id.
	/// </summary>
	public bool IsDefenseMonsterQuest
	{
		get
		{
			if (generate.eventTargetMonsterIdsKr != null
				&& generate.eventTargetMonsterIdsKr.eventType == QuestEventTypeKr.DEFENSE_MONSTER
				&& generate.eventTargetMonsterIdsKr.monsterIdsKr.Count > 0)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Walks every enemy of every stage and returns true at the first boss whose monster id is an
	/// epic id. The keys are copied with ToList before the loop runs.
	/// </summary>
	public bool IsEpic
	{
		get
		{
			foreach (int stageId in stages.Keys.ToList())
			{
				List<Enemy> enemies = stages[stageId].enemies;
				for (int i = 0; i < enemies.Count; i++)
				{
					if (enemies[i].data.IsBoss() && Character.IsEpicMonsterId((int)enemies[i].param.monsterId))
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Type 5. Unlike most checks here, it needs generate to be non-null.
	/// </summary>
	public bool IsInfinite
	{
		get { return generate.questGameType == 5; }
	}

	public int InfiniteFloorLevel { get; set; }

	public bool IsTrialQuest
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.questGameType == 8;
		}
	}

	public bool IsRaid
	{
		get
		{
			if (generate == null)
			{
				return false;
			}
			return generate.questGameType == 10;
		}
	}

	public bool IsMonthlyBoss
	{
		get { return generate != null && generate.questGameType == 13; }
	}

	public bool IsMonthlySeriesBoss
	{
		get { return generate != null && generate.questGameType == 15; }
	}

	public bool IsSneaking
	{
		get { return generate != null && generate.questGameType == 11; }
	}

	public bool IsEventTower
	{
		get { return generate != null && generate.questGameType == 18; }
	}

	public QuestTypeEventController QuestTypeEventController
	{
		get { return questTypeEventController; }
	}

	public AllPlayableController GetAllPlayableController()
	{
		return m_allPlayableController;
	}

	private HealData RegenHeal { get; set; }
	private float RegenRestTime { get; set; }
	private float RegenSpaceTimer { get; set; }
	private float RegenTimer { get; set; }

	public void SetupPartyRegenHeal(HealData heal, float restTime, float spaceTime)
	{
		RegenHeal = heal;
		RegenRestTime = restTime;
		RegenSpaceTimer = spaceTime;
		RegenTimer = 0f;
	}

	private SpHealData SpRegenHeal { get; set; }
	private float SpRegenTimer { get; set; }
	private float SpRegenRestTime { get; set; }
	private float SpRegenSpaceTimer { get; set; }

	public void SetupPartySpRegenHeal(SpHealData heal, float restTime, float spaceTime)
	{
		SpRegenHeal = heal;
		SpRegenRestTime = restTime;
		SpRegenSpaceTimer = spaceTime;
		SpRegenTimer = 0f;
	}

	/// <summary>
	/// Counts the enum entries from the start up to and including WeakAbnormalState. For example,
	/// if it is the third entry, the result is 3. If that member were absent, the count would equal
	/// the array length.
	/// </summary>
	public int GetBadStateCount()
	{
		if (badStateCount > 0)
		{
			return badStateCount;
		}
		int count = 0;
		for (int i = 0; i < AbnormalStateArray.Length; i++)
		{
			count++;
			if (AbnormalStateArray[i] == Refer.AbnormalState.WeakAbnormalState)
			{
				break;
			}
		}
		badStateCount = count;
		return badStateCount;
	}

	/// <summary>
	/// Adds 1000 for RiderLance. For example, a stored id 5 becomes 1005. The list indexer throws
	/// if index is out of range.
	/// </summary>
	public int GetCarryingStyleChangeIds(int index, Refer.WeaponType type)
	{
		int styleId = CarryingStyleChangeIds[index];
		if (type == Refer.WeaponType.RiderLance)
		{
			styleId += 1000;
		}
		return styleId;
	}

	/// <summary>
	/// The first request applies the type to every current enemy and subscribes SetBlockType to
	/// OnPopEnemy, so enemies spawned later get it too. Later requests only replace the stored type
	/// and raise the count.
	/// </summary>
	public void ChangeBlockType(Refer.BlockType blockType)
	{
		m_changeBlockType = blockType;
		if (m_changeBlockTypeCharacterNum == 0)
		{
			List<Character> enemies = Singleton<CharacterManager>.I.GetEnemies(false);
			for (int i = 0; i < enemies.Count; i++)
			{
				Character enemy = enemies[i];
				SetBlockType(enemy);
			}
			Singleton<StageManager>.I.OnPopEnemy += SetBlockType;
		}
		m_changeBlockTypeCharacterNum++;
	}

	/// <summary>
	/// Leaves alone enemies that already have a block type or carry an EquipWeapon. Each changed
	/// enemy is recorded so the change can be undone later.
	/// </summary>
	public void SetBlockType(Character enemy)
	{
		if (enemy.blockType.Type != Refer.BlockType.None)
		{
			return;
		}
		if (enemy.EquipWeapon != null)
		{
			return;
		}
		enemy.blockType = BlockType.Create(m_changeBlockType, enemy);
		enemy.blockType.Setup();
		enemy.SetupBlockTypeEffect();
		m_changedBlockTypeCharacters.Add(enemy);
	}

	/// <summary>
	/// Undoes the change only when the last counted request ends. Entries that compare equal to
	/// null, such as destroyed Unity objects, are skipped.
	/// </summary>
	public void OnDeadChangeBlockTypeEnemy()
	{
		m_changeBlockTypeCharacterNum--;
		if (m_changeBlockTypeCharacterNum > 0)
		{
			return;
		}
		for (int i = 0; i < m_changedBlockTypeCharacters.Count; i++)
		{
			Character chara = m_changedBlockTypeCharacters[i];
			if (chara == null)
			{
				continue;
			}
			chara.StopBlockTypeEffect();
			chara.blockType = BlockType.BlockTypeNone;
		}
		ResetBlockType();
	}

	/// <summary>
	/// Removing a delegate that was never subscribed does nothing in C#, so this is safe to call
	/// when no change is active.
	/// </summary>
	public void ResetBlockType()
	{
		m_changeBlockTypeCharacterNum = 0;
		m_changeBlockType = Refer.BlockType.None;
		m_changedBlockTypeCharacters.Clear();
		Singleton<StageManager>.I.OnPopEnemy -= SetBlockType;
	}

	public QuestPlayingDataController QuestPlayingDataCtrl { get; private set; }

	/// <summary>
	/// Each owner is kept once. Removing an owner that is not in the list does nothing, and damage
	/// stays off while any owner remains.
	/// </summary>
	public void RequestAllNoDamage(bool isActive, StageObject obj)
	{
		if (isActive && !m_allNoDamageRequestOwners.Contains(obj))
		{
			m_allNoDamageRequestOwners.Add(obj);
		}
		else if (!isActive)
		{
			m_allNoDamageRequestOwners.Remove(obj);
		}
	}

	public bool IsAllNoDamageActive()
	{
		return !Util.Empty(m_allNoDamageRequestOwners);
	}

	/// <summary>
	/// Each stage object id adds to TotalFoundByEnemyCount only once, however often it is caught.
	/// </summary>
	public void CheckGettingCaught(Character chara)
	{
		if (!Singleton<StageManager>.IsValid())
		{
			return;
		}
		int stageObjectId = Singleton<StageManager>.I.GetStageObjectId(chara);
		if (gettingCaughtCount.Contains(stageObjectId))
		{
			return;
		}
		gettingCaughtCount.Add(stageObjectId);
		result.TotalFoundByEnemyCount++;
	}

	/// <summary>
	/// Returns 0 for a skill id that has never been started.
	/// </summary>
	public float GetAdventureSkillStartTime(int skillId)
	{
		float startTime = 0f;
		if (AdventureSkillStartTimes.ContainsKey(skillId))
		{
			startTime = AdventureSkillStartTimes[skillId];
		}
		return startTime;
	}

	/// <summary>
	/// Records Time.time, overwriting any earlier start time for the same skill.
	/// </summary>
	public void SetAdventureSkillStartTime(int skillId)
	{
		float now = Time.time;
		if (AdventureSkillStartTimes.ContainsKey(skillId))
		{
			AdventureSkillStartTimes[skillId] = now;
		}
		else
		{
			AdventureSkillStartTimes.Add(skillId, now);
		}
	}

	public HelperMonsterController GetHelperMonsterController()
	{
		return m_HelperMonsterController;
	}

	public bool IsHelperMonsterValid
	{
		get { return m_HelperMonsterController != null; }
	}

	/// <summary>
	/// Runs base.Awake first, then builds the run state from the global quest data. The non-co-op
	/// branch and the mode checks that follow rely on generate being set here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (Singleton<GlobalDataManager>.IsValid())
		{
			generate = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest;
			currentStageId = generate.stageDatas.Count <= 0 ? 0 : generate.stageDatas[0].stageId;
		}
		IsValidOperation = true;
		int changePower = 100;
		CharacterChangePower = changePower;
		CharacterChangeMaxPower = changePower;
		ChainCount = -1;
		isUpdate = false;
		playingTimer = 0f;
		lastForceUnloadTime = 0f;
		if (Singleton<CoopManager>.I.IsCoop)
		{
			UnitNum = Singleton<CoopManager>.I.GetValidClientCount();
			IsScenario = false;
		}
		else
		{
			// Hand units plus one. For example, a deck with 3 hand units gives UnitNum 4.
			UnitNum = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count + 1;
			IsScenario = generate.scenarioFlag != 0;
		}
		if (IsTimeAttack)
		{
			QuestGameRestTime = generate.timeAttackVal;
		}
		timeCounter = 0f;
		// Tower modes reuse QuestGameRestTime. A value of 0 or less means the tower has no time
		// limit.
		if (IsTowerAttack || IsTowerTimeAttack)
		{
			QuestGameRestTime = generate.questGameVal;
			if (QuestGameRestTime > 0f)
			{
				HasTowerAttackTimeLimit = true;
			}
			else
			{
				HasTowerAttackTimeLimit = false;
			}
			TowerAttackFloorLevelTotal = generate.totalFloor;
			if (Singleton<InGameManager>.I.IsRankingTowerKr)
			{
				rankingTowerPlayTimerKr.Clear();
				// Adds one zeroed timer per floor, so a total of 5 floors gives 5 entries.
				for (int floor = 0; floor < TowerAttackFloorLevelTotal; floor++)
				{
					rankingTowerPlayTimerKr.Add(0f);
				}
			}
		}
		if (IsTournament)
		{
			TowerAttackFloorLevelTotal = generate.totalFloor;
		}
		// Racing also reads questGameVal as its time, with any positive value meaning a limit.
		// questGameVal2 gives the number of laps, and the race starts on lap 1.
		if (IsRacing)
		{
			QuestGameRestTime = generate.questGameVal;
			HasRacingTimeLimit = QuestGameRestTime > 0f;
			RacingLap = 1;
			RacingLapTotal = generate.questGameVal2;
			RacingStartSignalWait = true;
		}
		// Assigning an empty array removes every lightmap left from the previous scene.
		LightmapSettings.lightmaps = new LightmapData[0];
		this.InGameLeaderSkill = new InGameLeaderSkill();
		InGamePartySkills = new Dictionary<int, InGameLeaderSkill>();
		LastPlayingPlayer = null;
		IsEnableContinue = true;
		PreCacheObjects();
		IsDuringPause = false;
		// Creates the monochrome effect manager only if none exists. It goes under the
		// EffectManager's parent when there is one, and otherwise stays at the scene root.
		if (!Singleton<EffectManager_MonochromeKr>.IsValid())
		{
			GameObject monochromeManager = Instantiate(Resources.Load("Common/Prefabs/Kr/EffectManager_MonoChromeKr")) as GameObject;
			if (Singleton<EffectManager>.IsValid())
			{
				monochromeManager.transform.parent = Singleton<EffectManager>.I.transform.parent;
			}
		}
		// Starts the check timer at its full interval rather than at 0.
		m_autoSupportValidateCheckTimer = AUTO_SUPPORT_CHECK_INTERVAL;
	}

	/// <summary>
	/// The rest time is stored in milliseconds, rounded up. For example, 12.3456 s becomes 12345.6,
	/// which rounds to 12346.
	/// </summary>
	public void DecisionMonthlyBossRestTime()
	{
		if (IsMonthlyBoss)
		{
			result.QuestGameType = (XorInt)13;
			result.RestTime = (XorInt)Mathf.CeilToInt(QuestGameRestTime * 1000f);
		}
	}

	public void DecisionTimeAttackRestTime()
	{
		if (IsTimeAttack)
		{
			result.QuestGameType = (XorInt)1;
			result.RestTime = (XorInt)Mathf.CeilToInt(QuestGameRestTime * 1000f);
		}
	}

	/// <summary>
	/// Both checks run in turn, but type 3 and type 6 cannot match at once, so only one writes to
	/// result.
	/// </summary>
	public void DecisionTowerAttack()
	{
		if (IsTowerAttack)
		{
			result.QuestGameType = (XorInt)3;
			result.RestTime = (XorInt)Mathf.CeilToInt(QuestGameRestTime * 1000f);
			result.ClearFloorNum = (XorInt)TowerAttackFloorLevelCleared;
		}
		if (IsTowerTimeAttack)
		{
			result.QuestGameType = (XorInt)6;
			result.RestTime = (XorInt)Mathf.CeilToInt(QuestGameRestTime * 1000f);
			result.ClearFloorNum = (XorInt)TowerAttackFloorLevelCleared;
		}
	}

	public void DecisionRacing()
	{
		if (IsRacing)
		{
			result.QuestGameType = (XorInt)4;
			result.RestTime = (XorInt)Mathf.CeilToInt(QuestGameRestTime * 1000f);
		}
	}

	/// <summary>
	/// Works as a latch with RacingLapCheckON. Arming lets exactly one lap count, and the check
	/// disarms itself, so repeated calls before re-arming add nothing.
	/// </summary>
	public void RacingLapCheck()
	{
		if (IsRacing && IsEnableRacingLapCheck)
		{
			IsEnableRacingLapCheck = false;
			RacingLap += 1;
		}
	}

	public void RacingLapCheckON()
	{
		if (IsRacing)
		{
			IsEnableRacingLapCheck = true;
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			AutoPause();
		}
	}

	private void OnApplicationFocus(bool isFocus)
	{
		if (!isFocus)
		{
			AutoPause();
		}
	}

	/// <summary>
	/// Opens the pause dialog only when time is running, the stage is in its playing state, the
	/// in-game UI is active and no pause dialog is already open.
	/// </summary>
	private void AutoPause()
	{
		if (Singleton<TimeManager>.I.TimeScale <= 0f)
		{
			return;
		}
		if (!Singleton<StageManager>.IsValid())
		{
			return;
		}
		if (!(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying))
		{
			return;
		}
		if (!InGameUI.gameObject.activeInHierarchy)
		{
			return;
		}
		if (InGameUI.IsOpenPauseDialog)
		{
			return;
		}
		InGameUI.OpenPauseDialog();
	}

	/// <summary>
	/// Runs the loader as a coroutine on this component, so it stops if the object is disabled or
	/// destroyed.
	/// </summary>
	public void LoadResultAssets(Action onComplete, bool preload)
	{
		StartCoroutine(_LoadResultAssets(onComplete, preload));
	}
}
