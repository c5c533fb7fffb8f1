/*
 * Holds the client-side form of quest start data: a Param tree made of plain serializable classes
 * for stages, enemies, attacks, skills, gimmicks and event settings, plus small derived properties
 * and asset path builders. Static helpers read the card-group section of a Param to list resonance
 * effects, sounds and passive skills for a character id, and CreateQuestToken turns an integer key
 * into a 32-character MD5 hex string. Stage.SetupTreasureGroup groups treasure boxes once per
 * Stage instance. Attack, ActionSkill and HitInfo walk hit lists to gather effect ids, SE names,
 * BGM names and projectile prefab ids. Several of those paths read the CharacterManager,
 * GlobalDataManager, ProjectileWeaponManager or InGameManager singletons, so they only work while
 * those exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class QuestGenerateModel : BaseModel
{
	/// <summary>
	/// The parsed quest data for this model; the static helpers below take a Param argument instead
	/// of reading this field.
	/// </summary>
	public Param result = new Param();

	/// <summary>
	/// Relative API path for this model; RequestCoop.path holds the separate path for the coop
	/// variant.
	/// </summary>
	public static string addres = "ajax/quest/generate";

	// 共鳴対象キャラのパッシブスキル一覧を取得.
	public static List<UserStatusModel.AddPassiveSkill> GetCoopResonancePassiveSkillList(Param param, int cId)
	{
		// Starts as an empty list, so every early exit and every non-matching search returns an
		// empty list, never null.
		var passiveSkills = new List<UserStatusModel.AddPassiveSkill>();
		// If any layer is missing, including the shared addPS pool, there is nothing to filter and
		// the empty list is returned.
		if (param == null || param.crdGrpEffct == null || param.crdGrpEffct.stCrds == null || param.crdGrpEffct.addPS == null)
		{
			return passiveSkills;
		}

		for (int i = 0; i < param.crdGrpEffct.stCrds.Count; i++)
		{
			var targetInfo = param.crdGrpEffct.stCrds[i];
			// Entries without a psId list are skipped before the cId test, so a matching character
			// whose psId is null is passed over and the search moves on to later entries.
			if (targetInfo.psId == null)
			{
				continue;
			}

			// Unwraps each XorInt to its plain int value so the pool's ids can be compared with
			// Contains; this runs for every entry, matching or not.
			int[] targetInfoPsIds = targetInfo.psId.Select(o => o.value).ToArray();
			if (targetInfo.cId == cId)
			{
				// Keeps pool skills whose id is in this card's list, in pool order; e.g. psId [5,
				// 9] keeps every pool entry with id 5 or 9, and a pool entry that appears twice is
				// kept twice.
				passiveSkills = param.crdGrpEffct.addPS.Where(o => targetInfoPsIds.Contains(o.psId.value)).ToList();
				// Only the first stCrds entry with this cId (and a non-null psId) is used.
				break;
			}
		}
		return passiveSkills;
	}

	// 共鳴演出のエフェクトID一覧.
	public static int[] GetCoopResonanceEffectList(Param param)
	{
		// The HashSet drops duplicate effect ids across cards; the returned array follows set
		// enumeration order, not stCrds order.
		var set = new HashSet<int>();
		if (param == null || param.crdGrpEffct == null || param.crdGrpEffct.stCrds == null)
		{
			return set.ToArray();
		}

		for (int i = 0; i < param.crdGrpEffct.stCrds.Count; i++)
		{
			// Only positive ids count; TargetCardInfo defaults effectId to -1, which is how a card
			// with no lobby effect is left out.
			if (param.crdGrpEffct.stCrds[i].effectId > 0)
			{
				set.Add(param.crdGrpEffct.stCrds[i].effectId);
			}
		}
		return set.ToArray();
	}

	// 共鳴演出のSE一覧.
	public static string[] GetCoopResonanceSEList(Param param)
	{
		var set = new HashSet<string>();
		if (param == null || param.crdGrpEffct == null || param.crdGrpEffct.stCrds == null)
		{
			return set.ToArray();
		}

		for (int i = 0; i < param.crdGrpEffct.stCrds.Count; i++)
		{
			// Inclusion is decided by effectId, not by seName, so a card with an effect but no SE
			// adds the empty string, and a card with an SE but no effect adds nothing.
			if (param.crdGrpEffct.stCrds[i].effectId > 0)
			{
				set.Add(param.crdGrpEffct.stCrds[i].seName);
			}
		}
		return set.ToArray();
	}

	// キャラごとの共鳴演出エフェクトID.
	public static int GetCoopResonanceEffect(Param param, int cId)
	{
		if (param == null || param.crdGrpEffct == null || param.crdGrpEffct.stCrds == null)
		{
			// -1 is the "no effect" result, the same value TargetCardInfo uses by default.
			return -1;
		}

		for (int i = 0; i < param.crdGrpEffct.stCrds.Count; i++)
		{
			var targetInfo = param.crdGrpEffct.stCrds[i];
			// Returns the first entry for this cId that has a positive effect; entries for the
			// same cId without one are skipped, not treated as a final answer.
			if (targetInfo.cId == cId && targetInfo.effectId > 0)
			{
				return targetInfo.effectId;
			}
		}
		return -1;
	}

	// キャラごとの共鳴演出SE.
	public static string GetCoopResonanceSE(Param param, int cId)
	{
		if (param == null || param.crdGrpEffct == null || param.crdGrpEffct.stCrds == null)
		{
			// An empty string means no SE, both here and when no entry matches.
			return string.Empty;
		}

		for (int i = 0; i < param.crdGrpEffct.stCrds.Count; i++)
		{
			var targetInfo = param.crdGrpEffct.stCrds[i];
			// Unlike GetCoopResonanceSEList, this lookup tests seName itself and ignores effectId.
			if (targetInfo.cId == cId && !string.IsNullOrEmpty(targetInfo.seName))
			{
				return targetInfo.seName;
			}
		}
		return string.Empty;
	}

	// クエストトークンを生成する.
	public static string CreateQuestToken()
	{
		// The key is the hash of the current local time, so two calls within the same clock tick
		// give the same key and the same token.
		return CreateQuestToken(DateTime.Now.GetHashCode());
	}

	public static string CreateQuestToken(int key)
	{
		// Hashes the decimal text of the key; e.g. key 42 hashes the UTF-8 bytes of "42", and a
		// negative key includes the minus sign.
		byte[] data = Encoding.UTF8.GetBytes(key.ToString());
		// MD5 always yields 16 bytes, whatever the key.
		byte[] hash = MD5.Create().ComputeHash(data);
		// Each byte becomes two lowercase hex digits, so the token is always 32 characters long.
		return string.Concat(hash.Select(i => i.ToString("x2")).ToArray());
	}

	[Serializable]
	public class Param
	{
		public string qt;
		public string sqt; //SandBoxQuestToken
		public string ct;
		/// <summary>
		/// The int flags here are raw server values; only a few get derived boolean properties
		/// further down.
		/// </summary>
		public int scenarioFlag;
		public int timeAttackFlag;
		public int relayFlag;
		public int rankingFlag;
		/// <summary>
		/// Milliseconds; RebornTime divides by 1000, so 2500 becomes 2.5 seconds.
		/// </summary>
		public int respawnTime;
		public int timeAttackVal;
		/// <summary>
		/// GetScoreAttackResourcePath loads the score mark only when this is 2, 12 or 7.
		/// </summary>
		public int questGameType;
		public string questGameTypeAsset;
		public int questGameVal;
		public int questGameVal2;
		public string floorCaption;
		public string floorClearReq;
		public int totalFloor;

		public int subMissionType;

		public int scoreRankTheme;//"スコアアタック順位タイプ
		public RankingEventInfo rankingEvent;
		/// <summary>
		/// These two lists, like slotInfo, retryInfo and stabilityOrder, have no initializer, so
		/// they stay null unless the data supplies them.
		/// </summary>
		public List<ScoreAttackMagnificationInfo> scoreAttackMagnificationInfo;
		public List<HitScoreAttackOverkillDropInfo> hitScoreAttackOverkillDropInfo;

		/// <summary>
		/// The lists from here on start empty, so code that iterates them works on a Param whose
		/// data omitted them.
		/// </summary>
		public List<SubMission> subMission = new List<SubMission>();
		public List<Stage> stageDatas = new List<Stage>();
		public List<Monster> monsters = new List<Monster>();
		public List<ActionSkill> actionSkills = new List<ActionSkill>();
		public List<Attack> attacks = new List<Attack>();
		public List<StyleData> styles = new List<StyleData>();
		public List<PartySkillInfo> partySkillInfo = new List<PartySkillInfo>();

		public int isAnalyticsLog;

		public bool isCleared;
		public bool isStartDialogOpened;

		public List<RoomModel.SlotInfo> slotInfo;

		public RetryInfo retryInfo;
		public bool isCoopRetryOpen;
		public int allPlayableAI;
		public bool isMonochromeKr;
		public bool isSwitchLogoKr;
		public bool isTowerRankingKr;
		public string vLogoPath;
		public string mLogoPath;
		public int isSkipClearAction;
		public string defenceObjectHpGaugeAssets;
		public int[] stabilityOrder;

		public List<ScoreBorder> scoreRankList = new List<ScoreBorder>();//"種族候補ランキング
		/// <summary>
		/// -1 by default; GetScoreAttackMarkPath treats any value of 0 or below as "no design" and
		/// returns an empty path.
		/// </summary>
		public int scoreDesignId = -1;//"ランキングデザイン

		public List<Status> statuses = new List<Status>();
		public ContinueCostList continueCostList = new ContinueCostList();
		/// <summary>
		/// int.MaxValue by default, so the continue count has no practical limit unless the data
		/// sets one.
		/// </summary>
		public int maxContinueCount = int.MaxValue;
		public List<UserContinueToken> userContinueTokens = new List<UserContinueToken>();
		public int boostType;
		public Handicap handicap = new Handicap();
		public List<TownParams> playerAddParams = new List<TownParams>();
		/// <summary>
		/// The source read by every static resonance helper at the top of the class.
		/// </summary>
		public CardGroupInfo crdGrpEffct = new CardGroupInfo();
		public List<UserStatusModel.AddPassiveSkill> addPS = new List<UserStatusModel.AddPassiveSkill>();


		public class EventTargetMonsterIdsKr
		{
			public int eventTypeId = 0;
			/// <summary>
			/// A plain cast of the stored int; a value with no matching enum member still casts, as
			/// an unnamed enum value.
			/// </summary>
			public InGameManager.QuestEventTypeKr eventType { get { return (InGameManager.QuestEventTypeKr)eventTypeId; } }
			public List<int> monsterIdsKr = new List<int>();
		}

		// リレークエスト
		public List<RelayQuestAction> relayActionList = new List<RelayQuestAction>();

		public List<PlayableAIInfo> playableAiInfoList = new List<PlayableAIInfo>();
		public List<PlayableAIInfo> summonPlayerAiInfoList = new List<PlayableAIInfo>();

		public ExtraCameraInfo exCameraInfo = new ExtraCameraInfo();
		public HitScoreAttackInfo hitScoreAttackInfo = new HitScoreAttackInfo();
		public string rstBgm = string.Empty;
		public SneakInfo sneakInfo = new SneakInfo();
		public DangerousInfo dangerousInfo = new DangerousInfo();
		public List<PlayerExtraAddParam> playerExtraAddParams = new List<PlayerExtraAddParam>();
		public List<UserStatusModel.AddUserPassiveSkill> playerExtraAddPassiveSkills = new List<UserStatusModel.AddUserPassiveSkill>();

		/// <summary>
		/// True when either adventure list has entries; Any() needs both lists to be non-null.
		/// </summary>
		public bool IsAdventureQuest { get { return adventureSkills.Any() || adventureAttacks.Any(); } }

		public List<string> messages = new List<string>();
		public List<CoopInitialPosition> initPos = new List<CoopInitialPosition>();
		public string lotObjective = string.Empty;

		/// <summary>
		/// Returns the same list instance as messages, so changes through either name show in both.
		/// </summary>
		public List<string> startingDialogs { get { return messages; } }
		public List<StageHelpInfo> help = new List<StageHelpInfo>();
		public QuestTips tips = new QuestTips();

		// 冒険スキル
		public List<AdventureSkill> adventureSkills = new List<AdventureSkill>();

		public List<AdventureAttack> adventureAttacks = new List<AdventureAttack>();

		// ステージ会話イベント
		public List<StageTalkEvent> stageTalkEvent = new List<StageTalkEvent>();
		/// <summary>
		/// A quest counts as a talk-event quest as soon as it has one stageTalkEvent entry.
		/// </summary>
		public bool IsStageTalkEventQuest { get { return stageTalkEvent.Any(); } }

		//クイックタイムイベント
		public List<QuickTimeEventInfo> quickTimeEvents = new List<QuickTimeEventInfo>();
		public List<CommandEventResourceInfo> commandResources = new List<CommandEventResourceInfo>();

		//韓国
		public QuestBoostStatusKr questBoostStatusKr = new QuestBoostStatusKr();
		public EventTargetMonsterIdsKr eventTargetMonsterIdsKr = new EventTargetMonsterIdsKr();
		public List<string> monoShadersKr = new List<string>();									//モノクロシェーダー対象のタグ名
		public List<string> monoAnmOffKr = new List<string>();									//モノクロコンポーネント無効時のアニメーション停止対象
		public EffectManager_MonochromeKr.MonoReplaceObjIdsKr replaceObjsKr = new EffectManager_MonochromeKr.MonoReplaceObjIdsKr();

		public string sJin = string.Empty;
		public string vJin = string.Empty;
		public string mJin = string.Empty;

		public string clrBgm = string.Empty;
		/// <summary>
		/// Read-only alias of rstBgm, which defaults to the empty string.
		/// </summary>
		public string ResultBGM { get { return rstBgm; } }
		/// <summary>
		/// Defaults to 1 when the data does not set it.
		/// </summary>
		public int showContribution = 1;

		//クエストロゴ
		public QuestLogoModel questLogo = new QuestLogoModel();

		public float RebornTime
		{
			// Float division keeps fractions; e.g. 1500 gives 1.5 and 0 gives 0.
			get { return respawnTime / 1000.0f; }
		}

		/// <summary>
		/// Only the exact value 1 enables it; 2 or -1 read as false.
		/// </summary>
		public bool IsAnalyticsLog { get { return isAnalyticsLog == 1; } }

		//スキルを取得する
		public AdventureSkill GetAdventureSkill(int adType)
		{
			// List.Find returns the first entry with this adType, or null when there is none.
			return adventureSkills.Find(adv => adType == adv.adType);
		}

		//リレークエスト全アクション名リストを取得
		public List<string> GetAllRelayActionNameList()
		{
			// Joins every entry's names in list order; duplicates across entries are kept.
			var actionNames = new List<string>();
			for (int i=0; i<this.relayActionList.Count; i++)
			{
				actionNames.AddRange(this.relayActionList[i].actionNames);
			}
			return actionNames;
		}

		//リレークエストアクション名リストを取得
		public List<string> GetRelayActionNameList(int cId)
		{
			var actionNames = new List<string>();
			for(int i=0; i<this.relayActionList.Count; i++)
			{
				// Every entry with this id contributes, so repeated ids are merged in list order.
				if(relayActionList[i].id == cId)
				{
					actionNames.AddRange(this.relayActionList[i].actionNames);
				}
			}
			return actionNames;
		}
		/// <summary>
		/// Uses the first entry with this id and indexes its names directly, so an index past the
		/// end throws ArgumentOutOfRangeException; null means no entry has the id.
		/// RelayQuestAction.FloorInActionIndex (0) and FloorOutActionIndex (1) name the indices
		/// used with it.
		/// </summary>
		public string GetRelayActionName(int cId, int index)
		{
			for (int i = 0; i < this.relayActionList.Count; i++)
			{
				if (relayActionList[i].id == cId)
				{
					return this.relayActionList[i].actionNames[index];
				}
			}
			return null;
		}

		//クイックタイムイベントで必要なアセットパスを返します
		public List<string> GetQuickTimeEventAssetPath()
		{
			// Paths are appended without removing duplicates, so the same prefab or sound can
			// appear more than once.
			var assetPath = new List<string>();
			for (int i = 0; i < this.quickTimeEvents.Count; i++)
			{
				//スタート画面用素材追加
				{
					QuestGenerateModel.QuickTimeEventInfo quickTimeEvent = quickTimeEvents[i];
					// Start-screen assets are added only when val is set, InGameManager is valid
					// and it has a QuickTimeEventManager; otherwise they are silently left out.
					if (!string.IsNullOrEmpty(quickTimeEvent.val) && Singleton<InGameManager>.IsValid())
					{
						QuickTimeEventManager quickTimeEventManager = Singleton<InGameManager>.I.QuickTimeEventManager;
						if (quickTimeEventManager != null)
						{
							assetPath.AddRange(quickTimeEventManager.GetPlayerStartAssetPath(quickTimeEvent.id, quickTimeEvent.val));
						}
					}
				}

				// commands has no initializer, so each event needs a commands list from the data
				// before this loop runs.
				var commandList = this.quickTimeEvents[i].commands;
				for (int j = 0; j < commandList.Count; j++)
				{
					// Commands whose commandId has no entry in commandResources are skipped
					// entirely, adding no assets.
					var resource = this.commandResources.Find(o => o.id == commandList[j].commandId);
					if (resource == null)
					{
						continue;
					}

					// A resource counts as an asset when its name is non-empty; its path comes
					// from CommandEventResourceInfo.GetAssetPath.
					if (resource.IsAsset)
					{
						assetPath.Add(resource.GetAssetPath());
					}

					// Type 6 resources also need the tap SE, which GetDefaultAssetPath does not
					// include.
					if (resource.type == 6)
					{
						assetPath.Add(AssetModel.Sound.GetAssetPath(QuickTimeEventInfo.TAP_ACTIVE_SE));
					}

					// Type 7 resources take their extra paths from QuickTimeEventSelectionQuiz,
					// based on the resource's val.
					if (resource.type == 7)
					{
						assetPath.AddRange(QuickTimeEventSelectionQuiz.GetAssetPath(resource.val));
					}
				}
			}

			// The three default SEs are appended once at the end, even when there are no events at
			// all.
			assetPath.AddRange(QuickTimeEventInfo.GetDefaultAssetPath());

			return assetPath;
		}

		//クイックタイムイベント存在するかどうかを返します。
		public bool IsQuickTimeEvent()
		{
			// Both lists must have entries; events without any command resources are not treated
			// as quick time events.
			return quickTimeEvents.Count > 0 && commandResources.Count > 0;
		}

		//クイックタイムイベント情報を取得する
		public QuestGenerateModel.QuickTimeEventInfo GetQuickTimeEventInfo(int id)
		{
			// Returns null whenever IsQuickTimeEvent is false, even if an event with this id
			// exists in quickTimeEvents.
			if (!IsQuickTimeEvent())
			{
				return null;
			}

			return quickTimeEvents.Find(o => o.id == id);
		}

		//スコアアタックで必要なResourcePathを返します。
		public List<string> GetScoreAttackResourcePath()
		{
			var resourcePaths = new List<string>();

			// Other game types get an empty list, not null.
			if (questGameType == 2 || questGameType == 12 || questGameType == 7)
			{
				var path = GetScoreAttackMarkPath();
				if (!string.IsNullOrEmpty(path))
				{
					resourcePaths.Add(path);
				}
			}
			return resourcePaths;
		}

		//scoreDesignIdから小窓のマークファイルパスを取得する
		public string GetScoreAttackMarkPath()
		{
			if (scoreDesignId <= 0)
			{
				return string.Empty;
			}

			// e.g. scoreDesignId 3 gives "TexturesDL/ScoreAttack/3/ingame_score-attack_grade.png".
			return "TexturesDL/ScoreAttack/" + scoreDesignId.ToString() + "/" + "ingame_score-attack_grade.png";
		}

		// 全キャラAI化タイプ.
		public bool IsAllPlayableAI { get { return allPlayableAI != 0; } }

		//スキップクリアアクションフラグ
		public bool IsSkipClearAction { get { return isSkipClearAction != 0; } }

		/// <summary>
		/// Read-only aliases of the jingle and BGM strings, which default to the empty string.
		/// </summary>
		public string StartJingle { get { return sJin; } }
		public string VictoryJingle { get { return vJin; } }
		public string MissionCompleteJingle { get { return mJin; } }
		public string CoopClearBGM { get { return clrBgm; } }
	}

	// アドベンチャースキル
	[Serializable]
	public class AdventureSkill
	{
		public int adSkillId;
		public int adSkillIdRider;
		public int adType;
		public int adSubIcon;
		public int adParam;

		// サブアイコン有無
		public bool HasAdventureSubIcon() { return adSubIcon == 1; }
		/// <summary>
		/// The path is keyed by adType, not by skill id; e.g. adType 4 gives ".../icn_4.png" and
		/// ".../icn_4_sub.png". AdventureAttack builds the same paths.
		/// </summary>
		public string GetAdventureIconPath() { return "TexturesDL/Icon/AdventureSkill/icn_" + adType+ ".png"; }
		public string GetAdventureSubIconPath() { return "TexturesDL/Icon/AdventureSkill/icn_" + adType + "_sub.png"; }
	}

	//アドベンチャーアタック
	[Serializable]
	public class AdventureAttack
	{
		public int adAttackId;
		public int adType;
		public int adSubIcon;
		public int adEffectId;
		public int adTargetType;
		public int adRecastType;
		public int adRecastParam;
		public int adRecastInterval;

		//ターゲットタイプ
		public enum TargetType
		{
			None = 0,		//なし
			Player = 1,		//プレイヤー
		}
		/// <summary>
		/// Casts the raw int; values beyond None and Player still cast, as unnamed enum values.
		/// </summary>
		public TargetType Target { get { return (TargetType)adTargetType; } }

		//リキャストタイプ
		public enum RecastType
		{
			None = 0,			//リキャストなし
			OncePerChara = 1,	//キャラごと一度のみ
		}
		/// <summary>
		/// Same cast rule as Target: only 0 and 1 have names.
		/// </summary>
		public RecastType Recast { get { return (RecastType)adRecastType; } }

		// サブアイコン有無
		public bool HasAdventureSubIcon() { return adSubIcon == 1; }
		public string GetAdventureIconPath() { return "TexturesDL/Icon/AdventureSkill/icn_" + adType + ".png"; }
		public string GetAdventureSubIconPath() { return "TexturesDL/Icon/AdventureSkill/icn_" + adType + "_sub.png"; }
	}

	//クイックタイムイベントの情報
	[Serializable]
	public class QuickTimeEventInfo
	{
		/// <summary>
		/// These are static and not readonly, so assigning one changes the value for every caller.
		/// </summary>
		public static string START_SE = "dl_quicktimer_event_start";
		public static string SUCCESS_SE = "dl_quicktimerevent_success";
		public static string FAIL_SE = "dl_quicktimerevent_fail";
		public static string TAP_ACTIVE_SE = "dl_quicktimer_event_tap";

		/// <summary>
		/// Builds the start, success and fail SE paths through AssetModel.Sound; the tap SE is
		/// added separately, per type 6 command.
		/// </summary>
		public static List<string> GetDefaultAssetPath()
		{
			var path = new List<string>();
			path.Add(AssetModel.Sound.GetAssetPath(START_SE));
			path.Add(AssetModel.Sound.GetAssetPath(SUCCESS_SE));
			path.Add(AssetModel.Sound.GetAssetPath(FAIL_SE));
			return path;
		}

		//クイックタイムイベントの集中線の情報
		[Serializable]
		public class CommandInfo
		{
			public int commandId;			//行動ID
			public int order;				//実施順
			public int weight;              //重み付けの割合
			public int isContinue;			//連続フラグ(0:関係ない / 1:すぐ連続)
		}

		/// <summary>
		/// -1 by default, so an event the data leaves unset matches no real id in
		/// GetQuickTimeEventInfo.
		/// </summary>
		public int id = -1;							//QuickTimeEventID
		public int startWaitTime;					//実施待機時間
		public int commandTimeCoef;					//集中線制限時間の加算値
		public int commandCount;					//集中線の個数
		public string val = string.Empty;			//スキル発動用キャラID
		public int lotType;							//抽選タイプ (0:通し実施 / 1:ランダム)
		public int isEnableUserController;			//ユーザー操作有効フラグ

		public List<CommandInfo> commands;			//集中線の情報

		//集中線制限時間の加算値(秒)
		public float CommandTimeConf {
			// Stored in hundredths; e.g. 150 becomes 1.5.
			get { return commandTimeCoef * 0.01f; }
		}

		//ユーザー操作を無効にするか
		public bool IsUserControllerOff {
			// Only 0 disables user control; any other value leaves it on.
			get { return isEnableUserController == 0; }
		}
	}

	//プレイヤーの拡張パラメータ
	public class PlayerExtraAddParam
	{
		/// <summary>
		/// Per-user stat additions; each field is used as it stands, with no derived properties.
		/// </summary>
		public int userId;
		public int addType;
		public int atkUp;
		public int defUp;
		public int hitUp;
		public int hpUp;
		public int spUp;
	}

	//スコアアタックギミックの情報
	public class HitScoreAttackInfo
	{
		public int feverEffectId;               //フィーバー用エフェクトID
		public string gaugeAsset = string.Empty;			//ゲージ用アセット
		public int gaugeDefault;				//ゲージ初期値
		public int gaugeMax;					//ゲージ最大値
		public int gaugePerSec;					//1秒で増加するゲージ量
        public int gaugeFeverReducePerSec;      //1秒で減少するゲージ量（フィーバー中）
		public int gaugeReduceDamaged;			//DamageTargetでダメージを受けて増加するゲージ量、モンスターヒット時だけ増加する場合ほ1
		public string monsterDropAsset;			//撃破時に出すアセット
		/// <summary>
		/// The defaults here apply whenever the data omits the field.
		/// </summary>
		public string resultAsset = "UI_ResultScoreAttack_miku"; //リザルト画面の小窓用プレファブ名
		public int maxDropItemNum = 30;			//ドロップアイテムの最大数（マイナスの場合なし）
		/// <summary>
		/// -1 by default; the field comment treats 0 or below as "no maximum".
		/// </summary>
		public int maxScore = -1;               //スコアの最大値（0以下の場合はなし）
		public int scoreDefault;                //スコア初期値
		public int infiniteResponseScoreCountFlag;    //0=スコア計算開始時間を表示しない、1=計算開始時間を表示する
		/// <summary>
		/// Seven default entries whose gauge thresholds rise 0 (left unset), 14, 28, 42, 56, 71,
		/// 85, each with its own sound name.
		/// </summary>
		public GaugeSound[] gaugeSounds = new GaugeSound[] {
			new GaugeSound() {sound = "dl_stage_hit_score_1"},
			new GaugeSound() {gauge = 14, sound = "dl_stage_hit_score_2"},
			new GaugeSound() {gauge = 28, sound = "dl_stage_hit_score_3"},
			new GaugeSound() {gauge = 42, sound = "dl_stage_hit_score_4"},
			new GaugeSound() {gauge = 56, sound = "dl_stage_hit_score_5"},
			new GaugeSound() {gauge = 71, sound = "dl_stage_hit_score_6"},
			new GaugeSound() {gauge = 85, sound = "dl_stage_hit_score_7"},
		};
		public string feverSound;

		public string dropSound = string.Empty;
		/// <summary>
		/// Defaults to 1 second.
		/// </summary>
		public float soundInterval = 1.0f;
		public int addGaugeRateNormal;			//通常時ゲージ増加率
		public int addGaugeRateFever;			//フィーバー時ゲージ増加量
		public int addGaugeRateNormalHit;		//通常時ヒット時ゲージ増加率
		public int addGaugeRateNormalDestroy;	//通常時フィーバー時ゲージ増加率
		public int addGaugeRateFeverHit;		//フィーバー時ヒット時ゲージ増加量
		public int addGaugeRateFeverDestroy;	//フィーバー時フィーバー時ゲージ増加量

		/// <summary>
		/// Defaults to 1, so fever scoring is unchanged unless the data sets another rate.
		/// </summary>
		public int feverScoreRate = 1;				//フィーバー時スコア倍率
		public string feverBgm = string.Empty;		//フィーバー時のBGM
		/// <summary>
		/// Both arrays start empty rather than null, so they can be looped over when the data omits
		/// them.
		/// </summary>
		public BuffData[] feverBuffs = new BuffData[0];			// フィーバー時に付与するバフ情報.
		public PassiveSkill.Param[] exPassiveSkills = new PassiveSkill.Param[0]; // 拡張パッシブスキル情報.

		//音再生条件
		public class GaugeSound
		{
			public int gauge;						//ゲージ
			public string sound;					//再生する音
		}

		// バフ付与情報.
		public class BuffData
		{
			public int cardId;								// バフ付与するカードID.
			public QuestGenerateModel.Attack.HitInfo[] buffs;	// バフ情報.
		}
	}

	public class ScoreAttackMagnificationInfo
	{
		public int stageId;
		public List<MagnificationInfo> normalOverkill;
		public List<MagnificationInfo> feverOverkill;
		
		public class MagnificationInfo
		{
			public float magnification;
			public int val;

			public int effectId;
			public string seName;
			public float numOffsetX;
			public float numOffsetY;
			public float numScale;
			public float numAnimationSecond;
			public float numDestroySecond;
			public float numColorR;
			public float numColorG;
			public float numColorB;

			public float Magnification
			{
				// Stored as a percentage; e.g. 150 gives 1.5 and 100 gives 1.0.
				get { return magnification / 100.0f; }
			}
		}
	}

	public class HitScoreAttackOverkillDropInfo
	{
		public int num;
		public float scale;
	}

	//しのびギミックの情報
	public class SneakInfo
	{
		public string sound;
		/// <summary>
		/// Defaults to 1 when the data does not set it.
		/// </summary>
		public float decreaseRiskPerSec = 1;
		/// <summary>
		/// Five default steps with thresholds 0, 1, 30, 60, 100 and levels 0, 0, 1, 2, 2; only the
		/// 30 and 60 steps raise sensorUp.
		/// </summary>
		public List<RiskData> riskDataList = new List<RiskData>() {
			new RiskData() {oneShotSe = string.Empty, loopSe = string.Empty},
			new RiskData() {threshold = 1, oneShotSe = "dl_stage_hit_score_8", loopSe = "dl_stage_hit_score_1"},
			new RiskData() {threshold = 30, sensorUp = 3, oneShotSe = string.Empty, loopSe = "dl_stage_hit_score_1", level = 1},
			new RiskData() {threshold = 60, sensorUp = 8, oneShotSe = string.Empty, loopSe = "dl_stage_hit_score_1", level = 2},
			new RiskData() {threshold = 100, oneShotSe = string.Empty, loopSe = string.Empty, level = 2},
		};
		
		public class RiskData
		{
			public float threshold;
			public string oneShotSe;
			public string loopSe;
			public float sensorUp;
			public int level;
		}
	}

	//危機ギミックの情報
	public class DangerousInfo
	{
		public string countDownSe = "se_as_00010620";
		/// <summary>
		/// Five default steps with thresholds 0, 30, 50, 80, 100 and levels 0 to 3; colorCode is a
		/// comma-separated triple of numbers, and the last two steps set isDrawCaution.
		/// </summary>
		public List<RiskData> riskDataList = new List<RiskData>()
		{
			new RiskData() { colorCode = "160,240,18", oneShotSe = string.Empty, loopSe = string.Empty },
			new RiskData() { level = 1, threshold = 30, colorCode = "255,204,0", oneShotSe = string.Empty, loopSe = string.Empty },
			new RiskData() { level = 2, threshold = 50, colorCode = "255,84,0", oneShotSe = string.Empty, loopSe = string.Empty },
			new RiskData() { level = 3, threshold = 80, colorCode = "254,0,0", isDrawCaution=1, oneShotSe = string.Empty, loopSe = string.Empty },
			new RiskData() { level = 3, threshold = 100, colorCode = "254,0,0", isDrawCaution=1, oneShotSe = string.Empty, loopSe = string.Empty },
		};
		
		public class RiskData
		{
			public int level;
			public float threshold;
			public string colorCode;
			public int isDrawCaution;
			public string oneShotSe;
			public string loopSe;
		}
	}

	[Serializable]
	public class RankingEventInfo
	{
		[Serializable]
		public class Ghost : FriendInfo
		{
			public int[] sTimes;	//ステージごとタイム配列
			public FriendInfo dmyUnit;
		}

		public Ghost[] ghosts;

		public string startCamAsset;
		/// <summary>
		/// -1 by default, which makes IsRivalInfo false until the data supplies a power of 0 or
		/// more.
		/// </summary>
		public int rivalPower = -1;
		public string rivalBonus = string.Empty;

		public int colorR = 255;
		public int colorG = 255;
		public int colorB = 255;

		public bool IsRivalInfo()
		{
			// Needs both a non-negative power and a non-empty bonus text; either alone is not
			// enough.
			return rivalPower >= 0 && !string.IsNullOrEmpty(rivalBonus);
		}

		public Color GetRivalInfoColor()
		{
			// Maps 0-255 channels to 0-1 with alpha fixed at 1; e.g. 255 gives 1.0 and 128 about
			// 0.502. The defaults give white.
			return new Color(colorR / 255f, colorG / 255f, colorB / 255f, 1f);
		}
	}

	//コマンド情報
	[Serializable]
	public class CommandEventResourceInfo
	{
		/// <summary>
		/// -1 by default, so an unset resource matches no real commandId.
		/// </summary>
		public int id = -1;						//コマンドマスターのID
		public string name = string.Empty;		//コマンド名
		public int type;						//コマンドタイプ
		public string val = string.Empty; 		//出現させるキャラ 又は 出すプレハブ名 (キャラで出す場合はスキル発動に使用するCID)
		public int time;						//コマンド制限時間
		public int requiredNum;					//各キャラで一発逆転を防ぎたい(主人公以外)
		public int isShowBg;					//背景表示フラグ

		public bool IsShowBg { get { return isShowBg != 0; } }

		//アセットを使うかしどうか
		public bool IsAsset
		{
			// An empty or null name means the command uses no prefab.
			get { return !string.IsNullOrEmpty(name); }
		}

		//アセットパスを返します
		public string GetAssetPath()
		{
			// e.g. name "Foo" gives "Logo/Prefabs/QuickTimerEvent/Foo.prefab".
			return "Logo/Prefabs/QuickTimerEvent/" + name + ".prefab";
		}

		//制限時間(秒)
		public float Time
		{
			// Milliseconds to seconds; e.g. 2500 becomes 2.5.
			get { return time * 0.001f; }
		}
	}

	[Serializable]
    public class PlayableAIInfo
	{
		public int cId;						//キャラID
		public int orderNo;					//優先順位
		public int assetType;				//AIアセット種別.
		public string aiAssetName;			//AIアセット名.
		public float waitMinSec;			//待機時間.
		public float waitMaxSec;			//未使用.
		public float lowHpThreshold;		//未使用.
		public float lowHpEscRate;			//HP低下時の逃走可能性.
		public float lowHpEscDistance;		//HP低下時の逃走距離.
		public float avoidRate;				//回避使用可能性.
		public float aimDistance;			//捕捉範囲.
        public float attackRange;			//アタック距離.
		public float skillAttackRate;		//アタックスキルの使用確率
        public float skillHealRate;			//ヒールスキルの使用確率
        /// <summary>
        /// Defaults to 1.0, unlike the other fields, which default to zero.
        /// </summary>
        public float sensorAreaUpRate = 1.0f;//センサーエリアUP率.
	}

    public class FriendAIInfo
    {
        /// <summary>
        /// Unlike PlayableAIInfo, nearly every field here has a default value, so a bare instance
        /// is already usable.
        /// </summary>
        public string aiAssetName = "FriendAI_001001";
        public float waitMinSec;
        public float waitMaxSec = 0.5f;
        public float lowHpThreshold = 0.3f;
        public float lowHpEscRate = 0.8f;
        public float lowHpEscDistance = 6f;
        public float avoidRate = 0.3f;
        public float aimDistance = 0;
        public float skillAttackRate = 0.5f;
        public float skillHealRate = 1.0f;
        public float sensorAreaUpRate = 2.0f;

    }

	//クエストカメラ情報
	[Serializable]
	public class ExtraCameraInfo
	{
		[Serializable]
		public class UIInfo
		{
			public string btnOnTexPath;
			public string btnOffTexPath;
		}

		public int forceLookEnemy;		// 敵を視野内に捉え続ける(0:off/1:on).
		public float forceRotateHLeapTime;		// 自動視野角回転時間.
		public float rotateHLimit;		// 視野角回転角度制限.	
		public int autoZoom;			// 移動に合わせたオートカメラズーム.

		public UIInfo uiInfo;

		/// <summary>
		/// Only the exact value 1 turns each of these on.
		/// </summary>
		public bool IsForceLookEnemy { get { return forceLookEnemy == 1; } }
		public bool IsAutoZoom { get { return autoZoom == 1; } }
		/// <summary>
		/// uiInfo has no initializer, so this stays false unless the data supplies it.
		/// </summary>
		public bool HasUI { get { return uiInfo != null; } }
	}

	// リレークエストアクション情報.
	[Serializable]
	public class RelayQuestAction
	{
		public int id;

		/// <summary>
		/// Static, not const or readonly, so assigning one changes the index for every caller of
		/// GetRelayActionName.
		/// </summary>
		public static int FloorInActionIndex = 0;
		public static int FloorOutActionIndex = 1;


		public List<string> actionNames = new List<string>();
	}

	//会話シーン
	public class TalkData
	{
		public float time;		// 実行時間.
		public float speed;		// 速度条件.
		public string icon = string.Empty;		// かおIcon.
		public string text = string.Empty;		// テキスト.
		public string textBg = string.Empty;	// 吹き出し背景.
		public string textColor = string.Empty;	// 文字色.
		public string se = string.Empty;			// SE.

		public string GetIconPath()
		{
			// e.g. icon "face01" gives "TexturesDL/StageTalkEvent/Icon/face01.png".
			return "TexturesDL/StageTalkEvent/Icon/" + icon + ".png";
		}

		//アイコンのテクスチャを取得する
		public Texture2D GetIconTexture()
		{
			// Only the empty string counts as "no icon" here.
			if(icon == string.Empty)
			{
				return null;
			}
			var path = GetIconPath();
			// Loads through ResourceManager; the "as" cast returns null when the loaded object is
			// not a Texture2D.
			return Singleton<ResourceManager>.I.Load(path) as Texture2D;
		}
	}

	[Serializable]
	public class StageTalkEvent
	{
		/// <summary>
		/// -1 by default, so an unset event matches no real id.
		/// </summary>
		public int eventId = -1;        // 会話シーンID.
		public int triggerType;			// 会話シーンタイプ.
		public int stageId;				// 対象ステージID.
		public int val1;				// ステージ名称(trigger = 0)： 文字列表示，ステージID(trigger = 1)： ステージID，タイム(trigger = 2)： プレイ可能秒数，カメラ移動(trigger = 3)： 目的ステージID，残敵(trigger = 4)： ステージID，ユーザーボタン開閉(trigger = 5)： ボタン種類(0=アタック/1=スキル/2=ローリング/3=ダッシュ/4=シールドガード/5=しのび/6=特殊スキル)
				//trigger = 3のみordがマイナスの場合カメラ戻る
		public int val2;				// ステージ開始時には非表示(0 or 1),2D緊急地震の表示バグ対策
				//trigger = 0の場合は表示秒数.
				//trigger = 1の場合は攻略ギルドウィンドウを呼び出すまでの時間
				//trigger = 2の場合は表示§ステータス(0=オフ/1=オン)
				//trigger = 3の場合は戻るまでの秒数
				//trigger = 4の場合は　表示倍率（1000=100%表示）
				//trigger = 5の場合は　ユーザーボタン有効(0=無効/1=有効)
				//trigger = 6の場合は　プレイ可能秒によるエラー文表示(0=なし/1=あり)
		public int val3;				// trigger = 0の場合は表示色(0=白/1=黒)
		public List<TalkData> data = new List<TalkData>();	// 会話内容.
	}

	[Serializable]
	public class QuestTips
	{
		public int startId;
		public int endId;

		/// <summary>
		/// Turns a 1-based id into a 0-based index, with 0 or below clamped to 0; e.g. 3 gives 2,
		/// while 1, 0 and -5 all give 0.
		/// </summary>
		public int startTipsIndex { get { return startId <= 0 ? 0 : startId - 1; } }
		public int endTipsIndex {  get { return endId <= 0 ? 0 : endId - 1; } }
	}

	public class StageHelpInfo
	{
		public int stageId;
		public string title;
		public List<string> assets;

		//WebAPIからは取得しない
		public bool isOpened = false;
		public bool isViewHelp = false;

		/// <summary>
		/// assets has no initializer, so this needs the data to supply a list; each name is turned
		/// into a path by AssetModel.Quest.GetInfoAssetPath.
		/// </summary>
		public List<string> AssetsPath()
		{
			var assetPaths = new List<string>();
			for (int i = 0; i < assets.Count; i++)
			{
				assetPaths.Add(AssetModel.Quest.GetInfoAssetPath(assets[i]));
			}
			return assetPaths;
		}
	}

	// モンスター固有アドバイス情報.
	public class MonsterAdviceParam
	{
		public int condition;			// 条件設定.
		public List<int> count;			// 受取開始回数.
		public List<int> disableSIds;	// SetIDの指定で機能停止する(2014Xmas)
		public string target;			// 固有アドバイス対象アクション名.
		public string title;			// 表示画像.
		public string body;				// 説明文.

		/// <summary>
		/// Counts satisfied conditions since the last ResetStatus; only ResetStatus clears it.
		/// </summary>
		private int m_SatisfiedCount;	// 条件達成回数.
		private float disableShowTime;	// 次に表示可能な時間.

		// QuestGenerateModel.MonsterAdviceParamの条件を満たしているかどうかを判定.
		public bool IsSatisfyTarget(string _target)
		{
			// A null argument matches every advice; otherwise the action name must be equal. A
			// match still fails when the current stage id is in disableSIds.
			if(_target == null || target == _target)
			{
				if(Util.Empty(disableSIds) || !disableSIds.Contains(Singleton<InGameManager>.I.currentStageId))
				{
					return true;
				}
			}
			return false;
		}

		// 条件達成時にカウント加算する.
		public void SatisfiedCountUp()
		{
			++m_SatisfiedCount;
		}

		// クエスト.ステージ開始時に呼び出してステータスを初期化.
		public void ResetStatus()
		{
			m_SatisfiedCount = 0;
			// Blocks display for 40 seconds of game time from the reset, whatever the count.
			disableShowTime = Time.time + 40f;
		}

		// 表示条件を満たしていれば表示指示.
		public bool CanShow(int _adviceFrequencyLevel)
		{
			// count is indexed by the frequency level, so a level past its end throws; e.g. count
			// [1, 3], level 1, three satisfied conditions and more than 40 s after reset gives
			// true.
			return m_SatisfiedCount >= count[_adviceFrequencyLevel] && disableShowTime < Time.time;
		}
	}

	[Serializable]
	public class TownParams : UserStatusModel.AddParameter { public int userId; }

	// 逆境クラス.
	[Serializable]
	public class Handicap
	{
		/// <summary>
		/// IsHandicap is true for any nonzero value, negative ones included.
		/// </summary>
		public int handicapFlag = 0;				// 1以上で逆境.
		/// <summary>
		/// The XorInt fields below are cast to int for every check, and each Is... property is true
		/// for any nonzero value.
		/// </summary>
		public XorInt InitHP = 0;				// HP割合.
		public XorInt ForceFlgInitHP = 0;		// HP強制表示フラグ.
		public XorInt InitSP = 0;				// SP割合.
		public XorInt ForceFlgInitSP = 0;		// SP強制表示フラグ.
		public XorInt AddSPR = 0;				// 回復速度
		public XorInt BanHeal = 0;				// 回復禁止
		public XorInt BanNearAttack = 0;		// 近接攻撃禁止
		public XorInt BanFarAttack = 0;			// 遠隔攻撃禁止
		public XorInt BanReinforcement = 0;		// 強化封印
		public XorInt BanOperation = 0;			// 操作不許可
		public XorInt BanChangeForm = 0;		// 変身不許可
		public XorInt BanHpHealAll = 0;			// 全体HP回復禁止
		public XorInt BanSpHealAll = 0;			// 全体SP回復禁止
		public XorInt NoTown = 0;				// 強化素材使用禁止
		public List<HandicapData> data = new List<HandicapData>();			// 逆境作用先データ.

		public bool IsHandicap
		{
			get
			{
				return (handicapFlag != 0 ? true : false);
			}
		}
		public bool IsHandicapHP
		{
			get
			{
				return ((int)ForceFlgInitHP == 0 ? false : true);
			}
		}
		public bool IsHandicapSP
		{
			get
			{
				return ((int)ForceFlgInitSP == 0 ? false : true);
			}
		}
		public bool IsBanOnHeal
		{
			get
			{
				return ((int)BanHeal == 0 ? false : true);
			}
		}
		public bool IsBanOnNearAttack
		{
			get
			{
				return ((int)BanNearAttack == 0 ? false : true);
			}
		}
		public bool IsBanOnFarAttack
		{
			get
			{
				return ((int)BanFarAttack == 0 ? false : true);
			}
		}
		public bool IsBanOnReinforcement
		{
			get
			{
				return ((int)BanReinforcement == 0 ? false : true);
			}
		}
		public bool IsBanOnOperation
		{
			get
			{
				return ((int)BanOperation == 0 ? false : true);
			}
		}
		public bool IsBanOnChangeForm
		{
			get
			{
				return ((int)BanChangeForm == 0 ? false : true);
			}
		}
		public bool IsBanHpHealAll
		{
			get
			{
				return ((int)BanHpHealAll == 0 ? false : true);
			}
		}
		public bool IsBanSpHealAll
		{
			get
			{
				return ((int)BanSpHealAll == 0 ? false : true);
			}
		}
		public bool IsNoTown
		{
			get
			{
				return ((int)NoTown == 0 ? false : true);
			}
		}
	}

	[Serializable]
	public class HandicapData
	{
		public int id;					//作用データ通し番号.
		public int handicapId;			//逆境ID.
		public int effect;				//逆境効果ID.
		/// <summary>
		/// Stored as given; nothing here sorts by it.
		/// </summary>
		public int orderNo;				//優先順位(降順実行).
		public int val1;				//パラメータ.
		public int thunderBlock;		//雷属性効果ブロック.
	}

	[Serializable]
	public class ContinueCostList
	{
		public int one;
		public int all;
	}

	[Serializable]
	public class StyleData
	{
		public class SkillList
		{
			public int skillId;
			public int type;					//0=actionskillId, 1=Sp系
		}

		public int styleId;
		public int type;						//0=通常, 1=隠しステータス
		public List<SkillList> skills = new List<SkillList>();		//下位互換2014/01/31
	}

	[Serializable]
	public class PartySkillInfo
	{
		public int uId;						// ユーザーID.(ステージ中のユニークID)
		public int ptsId;					// パーティースキルID.
		public int ptsType;					// パーティースキルタイプ.
		public int ptsNum1;					// パーティースキル用パラメータ１.
		public int ptsNum2;					// パーティースキル用パラメータ２.
		public int ptsNum3;					// パーティースキル用パラメータ３.
		public int ptsNum4;					// パーティースキル用パラメータ４.
		public int ptsWType;				// パーティースキル用対象武器.
		public int ptsTType;				// パーティースキル用対象種族.
		public int ptsElementType;			// パーティースキル用対象属性.
		public int ptsEventType;			// パーティースキル用ゲームイベント種別.
		public int ptsEffect;				// パーティースキル用エフェクト.
	}

	[Serializable]
	public class CoopInitialPosition
	{
		public float posX;
		public float posZ;
		public float rotateY;
		public int slotIndex;

		/// <summary>
		/// Uses posX and posZ on the ground plane with y fixed at 0; rotateY and slotIndex are not
		/// part of the position.
		/// </summary>
		public Vector3 StartPosition
		{
			get { return new Vector3(posX, 0f, posZ); }
		}
	}

	// リトライ情報.
	[Serializable]
	public class RetryInfo
	{
		public int enable;			// リトライ可能.
		public List<string> userCardIds = new List<string>();	// リトライ時使用カード情報.
		public int blankTime;		// リトライまでの時間.

		/// <summary>
		/// Any nonzero enable counts as true.
		/// </summary>
		public bool Enable { get { return enable != 0; } }
	}

	[Serializable]
	public class CardGroupInfo
	{
		public class TargetCardInfo
		{
			public int cId;
			/// <summary>
			/// Stays -1 unless the data sets it; the static resonance helpers only accept values
			/// above 0.
			/// </summary>
			public int effectId = -1;			// ロビー演出に使用するエフェクトID.
			public string seName = string.Empty;		// 起動SE名.
			/// <summary>
			/// The filter GetCoopResonancePassiveSkillList matches against the shared addPS pool.
			/// </summary>
			public List<XorInt> psId = new List<XorInt>();		// パッシブスキルID一覧(演出において加算の際のフィルターに使用).
		}

		public string bgmId = string.Empty;		// クロスパス時BGM.
		public string bossBgmId = string.Empty;	// クロスパス時BGM.(ボス用に使っていたがロビーの演出をボスのBGM再生時に使用しないようしたため使われていない)
		public List<TargetCardInfo> stCrds = new List<TargetCardInfo>();	// 対象カードID一覧.
		public List<UserStatusModel.AddPassiveSkill> addPS = new List<UserStatusModel.AddPassiveSkill>();
	}

	//スコアの小窓
	public class ScoreBorder
	{
		public int id;
		public int score;
		public int rank;
		public string se;
	}

	//クエスト開始送信用データ
	public class RequestSendForm
	{
		public string qt;		//QuestGenerateModel.Param.qtの値を入れる
		public int qid = 0;		// クエストID.
		public int did = 0;		// ダイアログID.
		public int fid = 0;		// FriendID.
		public int fcid = 0;	// Friendのロードアウトキャラ.
		public int fwid = 0;	// Friendのロードアウト武器.
		public int hard = 0;	// 超絶.
		public bool retry;		// リトライフラグ.
		public int acceptLostBoost;// ロストブースト同意.
        public int bBoostType;	// ブーストの選択状態.
        public int retryType = 0;   // リトライタイプ
        public int smid = 0; // サブミッションID
    }

    //クエスト開始送信用データ(協力プレイ用)
	public class RequestCoop
	{
		/// <summary>
		/// Static and not readonly, kept apart from the instance fields that form the request body.
		/// </summary>
		public static string path = "ajax/coop2/coopgenerate";
		public string id;
		public string questToken;
		public int gt;

		/// <summary>
		/// Read-write alias over gt.
		/// </summary>
		public int gameType { get { return gt; } set { gt = value; } }
	}

	[Serializable]
    public class SubMission
    {
        public int id;
        public string name;
        public int clearStatus;
        public int category;
        public string listenerObjectName;
        public int checkValue;
        public int checkValue2;
        public int checkValue3;
        public int checkValue4;
        public string comparer;
        public int clearFlag;
        public int pauseViewStatus = -1; // 表示の挙動.
        public int type;

        // サブミッションとしての表示について.
        public bool IsValidRespons { get { return pauseViewStatus != -1; } }
        public bool IsClearAtStart { get { return pauseViewStatus == 1; } }
        public bool IsCleared { get { return clearStatus >= 3; } }
    }

	[Serializable]
	public class Stage
	{
		public class EnemyParam
		{
			public XorInt smonId;
			public XorInt monsterId;
			public XorInt strongFlag;
			public XorInt hp;
			public XorInt atk;
			public XorInt def;
			public XorInt hit;
			public XorInt agi;
			public XorInt exp;
			public XorInt gold;
			public XorInt aether;
			public XorInt ai;
			public float range;
			public float scale;
			public XorInt level;
			public XorInt weaponId;
			public XorInt scoreKey1;
			public XorInt scoreVal1;
			public XorInt scoreVal2;
			public XorInt sv12;
			public string skillIds;
			public string weaponIds;
			public string jobIds;
			public string accessoryIds;
			public string itemData;
			public string bounds;
			public string boundsCondition;
			public string elementTypes;
			public string bossAppearText;
			//属性攻撃(%) 追加対応(2015 Summer)
			public XorInt eFireAtk = 100;
			public XorInt eWaterAtk = 100;
			public XorInt eThunderAtk = 100;
			public XorInt eDarkAtk = 100;
			public XorInt eLightAtk = 100;
			//ドメイン用対応(バリアHP対応2016 Summer)
			public XorInt barrierHp = 0;
			//2016_fall boss hp_gauge
			public XorInt bossHpGaugeType = 0;
			//暗黒B - つなぎクエストX -
			public XorInt enemyDamageRate = 100;

			public bool IsBossAppearText { get { return !string.IsNullOrEmpty(bossAppearText); } }

			/// <summary>
			/// Alias that exposes sv12 under a longer name.
			/// </summary>
			public XorInt scoreVal1_2 { get { return sv12; } }

			//人間か
			public bool IsHuman { get { return ((int)monsterId / 10000000) % 10 == 3; } }

			// 種別.
			public int MonsterType { get { return GetMonsterType((int)monsterId); } }
			/// <summary>
			/// Drops the last digit and keeps the next three; e.g. 31234567 / 10 = 3123456, and
			/// 3123456 % 1000 = 456.
			/// </summary>
			public static int GetMonsterType(int monsterId) { return monsterId / 10 % 1000; }

			// ボスHpゲージモード.
			public bool HasHpGauge { get { return bossHpGaugeType != 0; } }
		}

		public class EnemyParamStep
		{
			/// <summary>
			/// step defaults to 0 and every other value to 1000.
			/// </summary>
			public XorInt step = 0;
			public XorInt hp = 1000;
			public XorInt atk = 1000;
			public XorInt def = 1000;
			public XorInt hit = 1000;
			public XorInt agi = 1000;
			public XorInt level = 1000;
			public XorInt eFireAtk = 1000;
			public XorInt eWaterAtk = 1000;
			public XorInt eThunderAtk = 1000;
			public XorInt eDarkAtk = 1000;
			public XorInt eLightAtk = 1000;
		}

		[Serializable]
		public class Enemy
		{
			public int id;
			public int spawnId;
			public int step;
			public int group;
			public int smonId;
			public int dropId;
			public int dropNum;
			public int spDropId;
			public int treasureId;
			public int cardId;
			public int cardNum;
			public int weaponId;
			public int ornamentId;
			public int itemId;
			public int appear;
			public int val1;
			public int val2;
			public int stageParam;
			public int excludeType;
			public int clusterId;
			public int shareId;
			public int naviId;
			public int boss;
			public int raidBoss;
			public int usingType;
			public int randomDropGroupId;
			public string colorCode;
			/// <summary>
			/// Defaults to 1 when the data omits it.
			/// </summary>
			public int teamId = 1;

			public bool IsBoss() { return boss != 0; }
			/// <summary>
			/// Any nonzero boss value is a boss, but only values other than 2 count as a stage AI
			/// boss.
			/// </summary>
			public bool IsStageAIBoss() { return IsBoss() && boss != 2; }

			public bool IsRaidBoss() { return raidBoss != 0; }

			public bool IsUsing() { return usingType != 0; }
		}

		[Serializable]
		public class Warp
		{
			public int id;
			public int mapId;
			public int spawnId;
			public int warpStageId;
			public int moveId;
			public int appear;
			public int val1;
			public int val2;
		}

		[Serializable]
		public class TreasureBox
		{
			public class TreasureData
			{
				public int id;
				public int dropId;
				public int dropNum;
				public int cardId;
				public int weaponId;
				public int ornamentId;
				public int itemId;
				public int randomDropGroupId;
			}

			public int mapId;
			public int spawnId;
			public int rarity;
			public int scoreKey1;
			public int scoreVal1;
			public int objectId;
			public string skillIds;
			public string weaponIds;
			public string accessoryIds;
			public string itemData;
			public string jobIds;
			public string bounds;
			public string boundsCondition;
			public string elementTypes;
			public int appear;
			public int val1;
			public int val2;

			public List<TreasureData> treasureDatas = new List<TreasureData>();
		}

		[Serializable]
		public class PlacementObject
		{
			public int id;
			public int spawnId;
			public string name;
			public int hp;
			public int atk;
			public int def;
			public int di;
			public int dropId;
			public int dv1;
			public int dropNum;
			public int cardId;
			public int cardNum;
			public int weaponId;
			public int ornamentId;
			public int itemId;
			public int target;
			public int scoreKey1;
			public int scoreVal1;
			public int sv12;
			public int atkId;
			public int[] atkIds;
			public int lv;
			public string te;
			public int num;
			public string skillIds;
			public string weaponIds;
			public string accessoryIds;
			public string itemData;
			public string elementTypes;
			public string jobIds;
			public string variable;
			public string bounds;
			public string boundsCondition;

			//敵配置状態制御用フィールド
			public int initHate;//敵対情報初期値
			public string hps;//HPしきい値1,HPしきい値2,HPしきい値3 の形式で指定
			public string atks;//ATKしきい値1,ATKしきい値2,ATKしきい値3 の形式で指定
			public string enables;//有効化Hpしきい値1,有効化Hpしきい値2,,,
			public int disable;		//フェーズ進行無効化させる
			public int hpsLv;
			public int atksLv;
			public int enablesLv;

			/// <summary>
			/// Read-only aliases that expose the short field names dv1, sv12 and te under longer
			/// names.
			/// </summary>
			public int dropValue1 { get { return dv1; } }

			public int scoreVal1_2 { get { return sv12; } }

			public string talkEventName { get { return te; } }

			// 敵配置状態制御用
			private List<int> perseString(string str)
			{
				var ary = new List<int>();
				if (str != null && !string.IsNullOrEmpty(str))
				{
					string[] w = str.Split(',');
					ary.Clear();
					int i = 0;
					foreach (var s in w)
						if (int.TryParse(s, out i))
							ary.Add(i);
				}
				return ary;
			}
			/// <summary>
			/// Each access parses the string again and returns a new list, so editing the result
			/// does not change the object.
			/// </summary>
			public List<int> Hps { get { return perseString(hps); } }
			public List<int> Atks { get { return perseString(atks); } }
			public List<int> Enables { get { return perseString(enables); } }
		}

		[Serializable]
		public class Door
		{
			public int spawnId;
			public string name;
			public int open0;
			public int open0_val1;
			public int open0_val2;
			public int close0;
			public int close0_val1;
			public int close0_val2;
			public int atkId;
			public int atk;
		}

		[Serializable]
		public class Floor
		{
			public int body;
			public int unit;
			public int direction;
			public string txt;
		}

		[Serializable]
		public class StageMapCameraInfo
		{
			public int id;
			public int mode;
			public int stageId;
			public float posX;
			public float posY;
			public int fixedDirection;
			public int fixedPosition;
			public int magnification;
			public int degree;
		}

		public class TreasureGroup
		{
			public int id = -1;
			/// <summary>
			/// Filled only by SetupTreasureGroup.
			/// </summary>
			public List<int> treasureIds = new List<int>(1);

			public bool IsOpened
			{
				get
				{
					for (int i = 0; i < treasureIds.Count; i++)
					{
						// True as soon as any member id is among InGameManager's opened treasure
						// ids; the XorInt list is converted again on each loop step.
						if (Util.XorIntListToIntArray(Singleton<InGameManager>.I.result.openTreasureIds).Contains(treasureIds[i]))
						{
							return true;
						}
					}
					return false;
				}
			}
		}

		public int stageId;
		public int mapId;
		public string ev;
		public string evArg;
		/// <summary>
		/// Defaults to 1 when the data omits it.
		/// </summary>
		public int failedTargetDeath = 1;
		public string sTalk;
		public string eTalk;
		public int routeId;
		public int atkId;
		public int hideMapFlag;
		public string sCaption;
		public string sClearReq;
		public Floor dFloor;
		public int stopClearTrigger;
		public int cameraFixFlg;		//カメラの回転を固定する(2014Xmas)
		public bool notSkipFlag;
		public bool notBossAppearFlag = false;
		public List<EnemyParam> stageEnemyParams = new List<EnemyParam>();
		public List<EnemyParamStep> enemyParamSteps = new List<EnemyParamStep>();
		public List<Enemy> stageEnemies = new List<Enemy>();
		public List<Warp> stageWarps = new List<Warp>();
		public List<TreasureBox> stageTreasures = new List<TreasureBox>();
		public List<TreasureGroup> treasureGroups = new List<TreasureGroup>(1);
		public List<PlacementObject> stageObjects = new List<PlacementObject>();
		public List<Door> stageDoors = new List<Door>();
		public List<StageMapCameraInfo> stageMapCameraInfoDatas = new List<StageMapCameraInfo>();

		/// <summary>
		/// Set at the end of SetupTreasureGroup, so later calls return at once even if
		/// stageTreasures has changed.
		/// </summary>
		private bool isDoneSetupTreasureGroup = false;

		public bool IsHideMapStage
		{
			get
			{
				// Only the exact value 1 hides the map.
				return (hideMapFlag == 1 ? true : false);
			}
		}

		//ドロップ武器IDリストを返す
		public List<int> DropWeaponIds()
		{
			// Order is enemies, then treasure contents, then placed objects, and duplicates are
			// kept; enemies and objects skip only 0, while treasure entries skip 0 and below.
			var ids = new List<int>();

			// 敵ドロップ.
			foreach (var e in stageEnemies)
			{
				if (e.weaponId == 0)
				{
					continue;
				}

				ids.Add(e.weaponId);
			}

			// Drop宝箱.
			for (int i = 0; i < stageTreasures.Count; i++)
			{
				var t = stageTreasures[i];
				for (int k = 0; k < t.treasureDatas.Count; k++)
				{
					var wId = t.treasureDatas[k].weaponId;
					if (wId <= 0)
					{
						continue;
					}

					ids.Add(wId);
				}
			}

			// OBJドロップ.
			foreach (var e in stageObjects)
			{
				if (e.weaponId == 0)
				{
					continue;
				}

				ids.Add(e.weaponId);
			}

			return ids;
		}

		//ドロップアイテムIDリストを返す
		public List<int> DropItemIds()
		{
			// All three sources keep only ids above 0; duplicates are kept.
			var ids = new List<int>();

			// 敵ドロップ.
			foreach (var e in stageEnemies.FindAll(i => i.itemId > 0))
			{
				ids.Add(e.itemId);
			}

			// Drop宝箱.
			for (int i = 0; i < stageTreasures.Count; i++)
			{
				var t = stageTreasures[i];
				for (int k = 0; k < t.treasureDatas.Count; k++)
				{
					var eId = t.treasureDatas[k].itemId;
					if (eId <= 0)
					{
						continue;
					}

					ids.Add(eId);
				}
			}

			// OBJドロップ.
			foreach (var e in stageObjects.FindAll(i => i.itemId > 0))
			{
				ids.Add(e.itemId);
			}

			return ids;
		}

		//ドロップ飾りIDリストを返す
		public List<int> DropOrnamentIds()
		{
			// Enemies and objects need ids above 0, but treasure entries skip only 0, so a
			// negative treasure ornament id is kept.
			var ids = new List<int>();

			// 敵ドロップ.
			foreach (var e in stageEnemies.FindAll(o => o.ornamentId > 0))
			{
				ids.Add(e.ornamentId);
			}

			// Drop宝箱.
			for (int i = 0; i < stageTreasures.Count; i++)
			{
				var t = stageTreasures[i];
				for (int k = 0; k < t.treasureDatas.Count; k++)
				{
					var eId = t.treasureDatas[k].ornamentId;
					if (eId == 0)
					{
						continue;
					}

					ids.Add(eId);
				}
			}

			// OBJドロップ.
			foreach (var e in stageObjects.FindAll(o => o.ornamentId > 0))
			{
				ids.Add(e.ornamentId);
			}

			return ids;
		}

		//ドロップSPアイテムIDリストを返す
		public List<int> DropSpItemIds()
		{
			// Only enemies carry SP drops; treasures and objects are not read.
			var ids = new List<int>();

			// 敵ドロップ.
			foreach (var e in stageEnemies.FindAll(o => o.spDropId > 0))
			{
				ids.Add(e.spDropId);
			}

			return ids;
		}

		//カメラの回転を固定するかどうか
		public bool IsCameraFix { get { return cameraFixFlg == 1; } }

		public void SetupTreasureGroup()
		{
			// Runs once per Stage instance; see isDoneSetupTreasureGroup.
			if (isDoneSetupTreasureGroup)
			{
				return;
			}

			var checkedIDs = new List<int>();
			var sameTreasureIds = new List<int>();

			// Clears any groups the data supplied before rebuilding.
			treasureGroups.Clear();
			int groupId = 0;
			if (stageTreasures != null && stageTreasures.Count > 0)
			{
				for (int i = 0; i < stageTreasures.Count; i++)
				{
					var tbox = stageTreasures[i];
					// A box counts as already grouped when its first TreasureData id has been
					// taken, so every box needs at least one entry in treasureDatas.
					if (checkedIDs.Contains(tbox.treasureDatas[0].id))
					{
						continue;
					}

					sameTreasureIds.Clear();
					this.AddGroupTreasures(sameTreasureIds, checkedIDs, tbox);

					// Only later boxes are compared, since earlier ones were either grouped
					// already or found no match.
					for (int k = i + 1; k < stageTreasures.Count; k++)
					{
						var tbox2 = stageTreasures[k];
						if (IsSameTreasureForUser(tbox, tbox2))
						{
							this.AddGroupTreasures(sameTreasureIds, checkedIDs, tbox2);
						}
					}

					// Group ids run 0, 1, 2 in order of each group's first box; e.g. boxes A
					// (spawn 1, ids 10 and 11), B (same spawn, appear and vals, id 12) and C
					// (spawn 2, id 13) give group 0 [10, 11, 12] and group 1 [13].
					var group = new TreasureGroup();
					group.id = groupId;
					group.treasureIds.AddRange(sameTreasureIds);
					this.treasureGroups.Add(group);
					groupId++;
				}
			}

			isDoneSetupTreasureGroup = true;
		}

		private void AddGroupTreasures(List<int> sameTreasureIds, List<int> checkedIds, Stage.TreasureBox treasure)
		{
			for (int j = 0; j < treasure.treasureDatas.Count; j++)
			{
				int id = treasure.treasureDatas[j].id;
				// Ids already taken are skipped, so each treasure id ends up in at most one group.
				if (!checkedIds.Contains(id))
				{
					sameTreasureIds.Add(id);
					checkedIds.Add(id);
				}
			}
		}

		private bool IsSameTreasureForUser(Stage.TreasureBox t1, Stage.TreasureBox t2)
		{
			if (t1 == null || t2 == null)
			{
				return false;
			}

			// Boxes match on spawnId, appear, val1 and val2 only; rarity, object and contents are
			// not compared.
			if (t1.spawnId == t2.spawnId &&
				t1.appear == t2.appear &&
				t1.val1 == t2.val1 &&
				t1.val2 == t2.val2)
			{
				return true;
			}

			return false;
		}
	}

	// リスト上のID.
	[Serializable]
	public class Monster
	{
		public int id;
		public string name;
		public int styleId;
		public int fireBlock;
		public int waterBlock;
		public int thunderBlock;
		public int bb;
		public int wb;
		public int slashBlock;
		public int beatBlock;
		public int stabBlock;
		public int magicBlock;
		public int monsterBlock;
		public int fireAbsorpt; //炎属性吸収
		public int waterAbsorpt;//水属性吸収
		public int thunderAbsorpt;//雷属性吸収
		public int blackAbsorpt;//闇属性吸収
		public int whiteAbsorpt;//光属性吸収
		public float range;
		public float angle;
		public float speed;
		public int knockBack1;
		public int knockBack2;
		public int knockBack3;
		public int faint;
		public int flame;
		public int slow;
		public int shock;
		public int dontmove;
		public int poison;
		public int dark;
		public int freeze;
		public int sleep;
		public int infect;
		public int stickiness;
		public int timescale;
		public int timestop;
		public int actioncancel;
		public int superiorsleep;
		public int superiorflame;
		public int lockon;
		public int dominant;
		public int superiorfaint;//強靭効力闇は快復不能
		public int atkDown;
		public int defDown;
		public int elementDown;
		public int sprDown;
		public int statusDown;
		public int paramDown;
		public int healAndEnhanceBlock;
		public int weakDown;
		public int modelId;
		public float height;
		public int shaderType;
		public int skillId1;
		public int skillId2;
		public int skillId3;
		public int skillId4;
		public int skillId5;
		public int skillId6;
		public int skillId7;
		public int skillId8;
		public int skillId9;
		public int skillId10;
		public int skillId11;
		public int skillId12;
		public int appearSkillId;
		public int bossCameraSkillId;
		public int deathSkillId;
		public int race;
		public int race2;
		public int race3;
		public int motionSubType;
		public int weaponClass;
		public int weaponSubId;
		public int blockType;
		public List<int> behaviours = new List<int>(); // ビヘイビア (MonsterBehaviour.BehaviourType), 怒りと旋回のほかに
		public List<MonsterAdviceParam> adviceInfo = new List<MonsterAdviceParam>(); // モンスター専用アドバイス.

		/// <summary>
		/// Aliases that expose bb and wb under readable names.
		/// </summary>
		public int darkBlock { get { return bb; } }
		public int lightBlock { get { return wb; } }
	}

	public class ActionSkill
	{
		public int skillId;
		public int type;
		public int sType;
		public string name;
		public int sp;
		public int spType;
		public float range;
		public int cancel; //キャンセルタイプ
		public int recast;
		public int hitFlg;
		public int atkId1;
		public int atkId2;
		public int atkId3;
		public int atkId4;
		public int atkId5;
		public int ta;
		public int tal;
		public int superArmor;
		public int invincible;
		public int category;		// カテゴリ(1=doubleMiku).
		public int attribute;		// 属性(1=ドレミ同時押下).
		public string cameraMotionName = string.Empty;		// カメラ強制モーション.
		public int conditionType;            // アクションスキル演出種別
		public int cVal1;
		public int cVal2;
		public int cVal3;
		public int allUnitFlag;
		public List<QuickTimeEvent> quickTimeEvents = new List<QuickTimeEvent>();//クイックタイムイベントスキル抽選用
		/// <summary>
		/// -1 by default when the data omits it.
		/// </summary>
		public int maxDamageRate = -1;

		//チャージ変化演出エフェクトID
		public static int ChargeChangeSkillEffectId = 8273;
		public static int ChargeChangeSkillPlayerEffectId = 8599;
		public static string ChargeChangeSkillSE = "dl_skill_charge_change";

		// RB用演出（プレイヤーと敵も異なる）
		public static int SpecialActionGaugeEffectId = 11258;
		public static int SpecialActionGaugePlayerEffectId = 11257;
		public static int SpecialActionChargeEffectId = 11259;
		public static int SpecialActionChargeEffectIdForRod = 13008;

		public static string SpecialSkillChargeSE = "dl_special_skill_charge";

		//クイックタイムイベント
		public class QuickTimeEvent
		{
			public int id;		// QuickTimeEvent個別ID
			public int weight;		// 確率の割合

			public QuickTimeEvent() { }
			/// <summary>
			/// Copies id and weight into a new, independent instance.
			/// </summary>
			public QuickTimeEvent(QuickTimeEvent o)
			{
				this.id = o.id;
				this.weight = o.weight;
			}
		}

		/// タップスキルか.
		public bool Touchable { get { return Singleton<GlobalDataManager>.I.m_Player.info.isTouchableFlag ? ta == 1 : tal > 0; } }
		public int TouchActionLength { get { return tal; } }
		/// 強制モーションのモーション名指定有無.
		public bool IsForceCameraMotion { get { return !string.IsNullOrEmpty(cameraMotionName); } }

		// ユニークなタップアクション種別のエフェクトIDを取得.
		public List<int> GetTouchEffectIds()
		{
			// Returns null rather than an empty list when the skill is not touchable.
			if (!Touchable)
			{
				return null;
			}

			var attackIds = new List<int>();
			// Zero attack ids are skipped; the five slots are read in order.
			if (atkId1 != 0) attackIds.Add(atkId1);
			if (atkId2 != 0) attackIds.Add(atkId2);
			if (atkId3 != 0) attackIds.Add(atkId3);
			if (atkId4 != 0) attackIds.Add(atkId4);
			if (atkId5 != 0) attackIds.Add(atkId5);

			// 読み込みタップエフェクトID収集.
			var useList = new List<int>();
			foreach (var i in attackIds)
			{
				if (!AttackTable.Datas.ContainsKey(i))
				{
					continue;
				}

				var data = AttackTable.Datas[i];
				// Loads one tap action per step, up to TouchActionLength, for each non-zero attack
				// id found in AttackTable.
				for (int j = 0; j < TouchActionLength; j++)
				{
					// Steps run from 0 to TouchActionLength - 1; effect ids are not deduplicated,
					// so steps that share effects add them repeatedly.
					var actId = CharacterStateAction.GetTapActId(data, j);
					var a = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
					if (a != null)
					{
						useList.AddRange(a.GetEffectIds());
					}
				}
			}

			return useList;
		}

		//Condition系のエフェクトを再生する
		public List<int> GetConditionEffectId()
		{
			var ids = new List<int>();
			// The ten listed types return either two ids or one; every other type returns null,
			// not an empty list.
			switch (conditionType)
			{
				case 1:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 100:
				case 101:
					ids.Add(ChargeChangeSkillEffectId);
					ids.Add(ChargeChangeSkillPlayerEffectId);
					break;
				case 3:
				case 14:
					ids.Add(ChargeChangeSkillEffectId);
					break;
				default:
					return null;
			}
			return ids;
		}

		//ConditionチャージSE名
		public string GetConditionSE()
		{
			// Returns the charge change SE for the same ten types GetConditionEffectId handles,
			// and null for all others.
			switch (conditionType)
			{
				case 1:
				case 3:
				case 7:
				case 8:
				case 9:
				case 10:
				case 100:
				case 101:
				case 11:
				case 14:
					return ChargeChangeSkillSE;
			}
			return null;
		}

		public void GetTouchSeNameList(List<string> o_seNameList)
		{
			// Only atkId1 is read here, unlike GetTouchEffectIds, which reads all five attack
			// slots; names are appended to the caller's list without deduplication.
			if (!Touchable || this.atkId1 <= 0)
			{
				return;
			}

			if (!AttackTable.Datas.ContainsKey(atkId1))
			{
				return;
			}

			var data = AttackTable.Datas[this.atkId1];
			for (int j = 0; j < this.TouchActionLength; j++)
			{
				var actId = CharacterStateAction.GetTapActId(data, j);
				var a = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (a != null)
				{
					a.GetSeNameList(o_seNameList);
				}
			}
		}

		public void GetTouchBgmNameList(List<string> o_bgmNameList)
		{
			// Same gating as GetTouchSeNameList: touchable, with a positive atkId1 found in
			// AttackTable.
			if (!Touchable || this.atkId1 <= 0)
			{
				return;
			}

			if (!AttackTable.Datas.ContainsKey(atkId1))
			{
				return;
			}

			var data = AttackTable.Datas[this.atkId1];
			for (int j = 0; j < this.TouchActionLength; j++)
			{
				var actId = CharacterStateAction.GetTapActId(data, j);
				var a = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (a != null)
				{
					a.GetBgmList(o_bgmNameList);
				}
			}
		}

		public void GetTouchImagePathList(List<string> o_ImagePathList)
		{
			// Same gating and step loop as GetTouchSeNameList, collecting image paths instead.
			if (!Touchable || this.atkId1 <= 0)
			{
				return;
			}

			if (!AttackTable.Datas.ContainsKey(atkId1))
			{
				return;
			}

			var data = AttackTable.Datas[this.atkId1];
			for (int j = 0; j < this.TouchActionLength; j++)
			{
				var actId = CharacterStateAction.GetTapActId(data, j);
				var a = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (a != null)
				{
					a.GetImagePathList(o_ImagePathList);
				}
			}
		}

		public void GetTouchWeaponBulletPrefabIds(List<int> prefabIds)
		{
			// Reads all five attack slots, like GetTouchEffectIds, but appends to the caller's
			// list and never returns null.
			if (!Touchable)
			{
				return;
			}

			var attackIds = new List<int>();
			if (atkId1 != 0) attackIds.Add(atkId1);
			if (atkId2 != 0) attackIds.Add(atkId2);
			if (atkId3 != 0) attackIds.Add(atkId3);
			if (atkId4 != 0) attackIds.Add(atkId4);
			if (atkId5 != 0) attackIds.Add(atkId5);

			// 読み込みプレハブID収集.
			foreach (var i in attackIds)
			{
				if (!AttackTable.Datas.ContainsKey(i))
				{
					continue;
				}

				var data = AttackTable.Datas[i];
				for (int j = 0; j < TouchActionLength; j++)
				{
					var actId = CharacterStateAction.GetTapActId(data, j);
					var a = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
					if (a != null)
					{
						prefabIds.AddRange(a.GetBulletPrefabIds());
					}
				}
			}
		}
	}

	// 仕様が入っていないがレスポンスは存在する.
	public class Attack
	{
		public class HitInfo
		{
			public int orderId;//サーバで使用.jsから来たときは0が連番の代わり.
			public int knockBack;
			public int knockBackSpeed;//99で下方向吹き飛び
			public int faint;
			public int stat;
			public int statGain;
			public int statVal1;
			public int statVal2;
			public int val;
			public int rate;
			public int hitEffect;
			public int num0;
			public int num1;
			/// <summary>
			/// Defaults to -1, so the num2 &gt; 0 checks in GetEffectId fail unless the data sets
			/// num2.
			/// </summary>
			public int num2 = -1;
			public int targetType;
			public int target;
			public int effect;
			public int type;
			public string placementObjectId;
			public int elem;
			public int elemAtk;
			public int attribute;
			public int isLongRange;
			public int gaugeVal;
			public int isSingleHit;

			// エフェクトID取得.
			public int GetEffectId()
			{
				// num0にエフェクトＩＤをそのまま入れる挙動.
				if (effect == 32 && num0 > 0) return num0;
				if (effect == 46 && num2 > 0) return num2;
				if (effect == 126 && num2 > 0) return num2;
				if (effect == 53 && num2 > 0) return num2;
				if (effect == 163 && num2 > 0) return num2;
				if (effect == 60 && num2 > 0) return num2;
				if (effect == 125 && num2 > 0) return num2;
				if (effect == 77 && num2 > 0) return num2;
				if (effect == 81 && num2 > 0) return num2;
				if (effect == 82 && num2 > 0) return num2;
				if (effect == 83 && num0 > 0) return num0;
				if (effect == 98 && num2 > 0) return num2;
				if (effect == 84 && num2 > 0) return num2;
				if (effect == 100 && num2 > 0) return num2;
				if (effect == 102 && num0 > 0) return num0;
				if (effect == 101 && num2 > 0) return num2;
				if (effect == 47 && num2 > 0) return num2;
				if (effect == 105 && val > 0) return val;
				if (effect == 26 && num2 > 0) return num2;
				if (effect == 93 && num2 > 0) return num2;
				if (effect == 114 && num0 > 0) return num0;
				if (effect == 131 && num2 > 0) return num2;
				if (effect == 132 && num2 > 0) return num2;
				if (effect == 134 && num2 > 0) return num2;
				if (effect == 226 && num2 > 0) return num2;
				if (effect == 138 && num2 > 0) return num2;
				if (effect == 137 && num2 > 0) return num2;
				if (effect == 153 && num2 > 0) return num2;
				if (effect == 28 && num2 > 0) return num2;
				if (effect == 165 && num0 > 0) return num0;
				if (effect == 167 && num2 > 0) return num2;
				if (effect == 166 && val > 0) return val;
				if (effect == 169 && num2 > 0) return num2;
				if (effect == 140 && num2 > 0) return num2;
				if (effect == 172 && num2 > 0) return num2;
				if (effect == 27 && num2 > 0) return num2;
				if (effect == 175 && num2 > 0) return num2;
				if (effect == 176 && num2 > 0) return num2;
				if (effect == 187 && num2 > 0) return num2;
				if (effect == 196 && num2 > 0) return num2;
				if (effect == 200 && num2 > 0) return num2;
				if (effect == 206 && num2 > 0) return num2;
				if (effect == 218 && num2 > 0) return num2;
				if (effect == 230 && num0 > 0) return num0;
				if (effect == 241 && num2 > 0) return num2;
				if (effect == 244 && num2 > 0) return num2;
				if (effect == 61 && num2 > 0) return num2;
				if (effect == 121 && num2 > 0) return num2;
				if (effect == 248 && num1 > 0) return num1;
				if (effect == 250 && num2 > 0) return num2;
				if (effect == 261 && num2 > 0) return num2;
				if (effect == 263 && num2 > 0) return num2;
				if (effect == 269 && num1 > 0) return num1;
				if (effect == 273 && num2 > 0) return num2;
				if (effect == 271 && num2 > 0) return num2;
				if (effect == 277 && num2 > 0) return num2;

 				return -1;
			}

			/// 武器のエフェクトIDを持っているか.
			public int[] GetWeaponBulletIds(List<HitInfo> hits)
			{
				// Returns the projectile ids this hit fires, or null when the effect has none;
				// some cases read other hits, which is why the whole hit list is passed in.
				switch (effect)
				{
					case 71:
					case 89:
					case 133:
					case 143:
					case 197:
						return new int[] { num1 };

					case 80:
					case 161:
						return new int[] { val };

					case 91:
					case 146:
					case 158:
					case 162:
					case 180:
					case 191:
					case 208:
					case 209:
					case 214:
					case 220:
					case 224:
					case 236:
					case 251:
						// Only hits after the first (orderId above 0) return the pair; orderId 0
						// falls through to null.
						if (orderId > 0)
						{
							return new int[] { num0, num1 };
						}
						break;

					case 181:
						return new int[] { num0 };

					case 205:
						{
							// e.g. val 3 and num0 50 give [50, 51, 52]; a val of 0 or below gives
							// just [num0].
							var count = 0 >= val ? 1 : val;
							var sequenceIds = new int[count];
							for (int s = 0; s < sequenceIds.Length; s++)
							{
								sequenceIds[s] = num0 + s;
							}
							return sequenceIds;
						}

					case 87:
						if (num2 > 0)
						{
							// e.g. num2 2 and val 7 give [7, 8]; with num2 of 0 or below the
							// result is null.
							var fieldIds = new int[num2];
							for (int t = 0; t < num2; t++)
							{
								fieldIds[t] = val + t;
							}
							return fieldIds;
						}
						break;

					case 179:
						{
							// The last digit of num1 sets how many following hits to scan, with 0
							// meaning 5; e.g. orderId 2 and num1 13 scan orderIds 3 to 5 and
							// return the first positive num0.
							var funnelNum = num1 % 10;
							if (funnelNum <= 0)
							{
								funnelNum = 5;
							}

							foreach (var funnelHit in hits)
							{
								if (funnelHit.orderId >= orderId + 1 && funnelHit.orderId <= orderId + funnelNum && 0 < funnelHit.num0)
								{
									return new int[] { funnelHit.num0 };
								}
							}
						}
						break;

					case 139:
						if (num0 > 0)
						{
							var i = 2;
							// Reads one or two following hits: num1 is clamped into 1..2, and hits
							// whose orderId is missing are skipped.
							var max = Mathf.Clamp(num1, 1, i);

							var ids = new List<int>();

							for (int j = 0; j < max; j++)
							{
								int hitId = orderId + j + 1;
								var hit = hits.Find(o => o.orderId == hitId);
								if (hit != null)
								{
									ids.Add(hit.num0);
								}
							}
							return ids.ToArray();
						}
						break;

					case 104:
						return CharacterStatusRoundBullet.GetProjectileWeaponIds(this, hits);

					case 256:
						return CharacterStatusShootBulletUnionLevelUp.GetProjectileWeaponIds(this, hits);

					case 61:
					case 85:
						if (num0 > 0)
						{
							// Needs an attack with id num0 among the current generated quest's
							// attacks; First() throws InvalidOperationException when none exists.
							var att = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.attacks.Where(a => a.atkId == num0).ToList();
							var hitInfos = att.First().hits;
							var bulletList = new int[hitInfos.Count];
							for(int i=0; i<hitInfos.Count; i++)
							{
								bulletList[i] = hitInfos[i].num0;
							}

							return bulletList;
						}
						break;
				}

				return null;
			}
		}

		public int atkId;
		public string name;
		public string actId;
		public List<HitInfo> hits = new List<HitInfo>();

		// エフェクトID一覧取得.
		public List<int> GetEffectIds()
		{
			// A List, not a set: ids can repeat across the action, the hits and the switches
			// below.
			var set = new List<int>();
			// Action effects are added only when actId is set and CharacterManager is valid.
			if (!string.IsNullOrEmpty(actId) && Singleton<CharacterManager>.IsValid())
			{
				var action = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (action != null)
				{
					set.AddRange(action.GetEffectIds());
				}
			}

			foreach (var hitInfo in hits)
			{
				// エフェクト.
				int effectId = hitInfo.GetEffectId();
				if (0 < effectId) set.Add(effectId);

				// 属性攻撃.
				switch ((Refer.Status)hitInfo.effect)
				{
					case Refer.Status.KRSwordBeam:
					case Refer.Status.KRSwordBeamOneShot:
						if(0 < hitInfo.num0) //剣ビーム準備
						{
							// ビームパッシブ攻撃IDから.
							var att = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.attacks.Where(a=>a.atkId==hitInfo.num0).ToList();
							// Like GetWeaponBulletIds cases 61 and 85, this needs an attack with
							// id num0 in the current quest, or First() throws.
							var hitInfos = att.First().hits;

							foreach (var hit in hitInfos)
							{
								// ビーム要素から.
								var pw = Singleton<GlobalDataManager>.I.projectileWeapons.Find(o => o.burretId == hit.num0);
								if (pw != null)
								{
									set.AddRange(pw.GetEffectIds());
								}
							}
						}
						break;
					case Refer.Status.KRShadowClonePersona:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							// Adds the base id and the one right after it.
							set.Add(hitInfo.num0 + 1); // 衝撃.
						}
						break;
					case Refer.Status.KRCookingBuff:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
						}
						if (hitInfo.statVal1 > 0)
						{
							set.Add(hitInfo.statVal1);
						}
						// 飛び道具読み込みIDを.
						for (int p = 0; p < hitInfo.num2; p++)
						{
							var pw = Singleton<GlobalDataManager>.I.projectileWeapons.Find(o => o.burretId == hitInfo.val + p);
							if (pw != null)
							{
								// ビーム要素から.
								set.AddRange(pw.GetEffectIds());
							}
						}
						break;
					case Refer.Status.KRSuperParamUp:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
							set.Add(hitInfo.num0 + 2);
							set.Add(hitInfo.num0 + 3);
						}
						if (hitInfo.num2 == 6)
						{
							set.Add(hitInfo.num0 + 2);
						}
						// Indexes hits by position orderId + 1, so this relies on orderIds
						// matching list positions.
						if ((hitInfo.faint & 8) != 0 && hits.Count > hitInfo.orderId + 1)
						{
							set.Add(hits[hitInfo.orderId + 1].statVal2);
						}
						break;

					// 分身.
					case Refer.Status.ShadowCloneFunnel:
					case Refer.Status.ShadowCloneFunnelDownClear:
						{
							if (0 < hitInfo.num0)
							{
								// Adds the three ids around num0, from num0 - 1 to num0 + 1.
								set.Add(hitInfo.num0 - 1);
								set.Add(hitInfo.num0);
								set.Add(hitInfo.num0 + 1);
							}
							var projId = hitInfo.num1;
							var projectileWeapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(projId);
							if (projectileWeapon != null)
							{
								set.AddRange(projectileWeapon.GetEffectIds());
							}
						}
						break;
					case Refer.Status.ShadowCloneFunnelAuto:
					case Refer.Status.ShadowCloneFunnelAutoDownClear:
						{
							if (0 < hitInfo.num0)
							{
								set.Add(hitInfo.num0);
								set.Add(hitInfo.num0 + 1);
							}
							var autoProjId = hitInfo.num1;
							var autoProjectileWeapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(autoProjId);
							if (autoProjectileWeapon != null)
							{
								set.AddRange(autoProjectileWeapon.GetEffectIds());
							}
						}
						break;
					case Refer.Status.ShadowCloneFunnelCharge:
						{
							if (0 < hitInfo.num0)
							{
								set.Add(hitInfo.num0 - 1);
								set.Add(hitInfo.num0);
								set.Add(hitInfo.num0 + 1);
								set.Add(hitInfo.num0 + 2);
							}
							// Same count rule as GetWeaponBulletIds case 179: the last digit of
							// num1, with 0 meaning 5.
							var funnelNum = hitInfo.num1 % 10;
							if (funnelNum <= 0)
							{
								funnelNum = 5;
							}
							foreach (var funnelHit in hits)
							{
								// Keeps only hits with orderId in (hitInfo.orderId,
								// hitInfo.orderId + funnelNum]; e.g. orderId 0 and count 3 keep
								// orderIds 1 to 3.
								if (funnelHit.orderId <= hitInfo.orderId || hitInfo.orderId + funnelNum < funnelHit.orderId)
								{
									continue;
								}
								var funnelBulletId = funnelHit.num0;
								// A bullet id of 0 is still looked up here, unlike the
								// positive-only checks elsewhere.
								if (funnelBulletId >= 0)
								{
									var funnelWeapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(funnelBulletId);
									if (funnelWeapon != null)
									{
										set.AddRange(funnelWeapon.GetEffectIds());
									}
								}
							}
						}
						break;
					case Refer.Status.ShadowCloneFunnelRevise:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0 + 1);
							// num1 is clamped into 1..2; e.g. num0 100 and num1 2 add 101, 100 and
							// 99, plus the projectile effects of the hits with orderId + 1 and +
							// 2.
							var reviseMax = Mathf.Clamp(hitInfo.num1, 1, 2);
							for (int n = 0; n < reviseMax; n++)
							{
								set.Add(hitInfo.num0 - n);
								var reviseHit = hits.Find(v => v.orderId == hitInfo.orderId + n + 1);
								if (reviseHit != null)
								{
									var reviseWeapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(reviseHit.num0);
									if (reviseWeapon != null)
									{
										set.AddRange(reviseWeapon.GetEffectIds());
									}
								}
							}
						}
						break;
					case Refer.Status.ShadowCloneRound:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
						}
						break;
					case Refer.Status.OrchestraBuff:
					case Refer.Status.OrchestraAtkBuff:
					case Refer.Status.OrchestraDefBuff:
					case Refer.Status.OrchestraSpeedBuff:
					case Refer.Status.OrchestraAtkSpeedBuff:
					case Refer.Status.OrchestraDamageCutBuff:
						// With a positive statVal2, five consecutive ids from statVal2 are added;
						// e.g. 500 gives 500 to 504.
						if (0 < hitInfo.statVal2)
						{
							for (int i = 0; i <= 4; i++)
							{
								set.Add(hitInfo.statVal2 + i);
							}
						}
						else
						{
							// Otherwise four fixed ids are added, 2878 to 2881.
							for (int i = 1; i <= 4; i++) // エフェクトIDは固定で追加する.
							{
								set.Add(2877 + i);
							}
						}
						break;
					case Refer.Status.Transform:
						// Needs both num0 and num2 to be positive; if either is not, nothing is
						// added.
						if (0 < hitInfo.num0 && 0 < hitInfo.num2)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
							set.Add(hitInfo.num0 + 2);
							set.Add(hitInfo.num2); // 技終了エフェクト.

						}
						break;
					case Refer.Status.ShadowCloneChase:

						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
						}

						// The projectile from val is looked up even when num0 is not positive.
						var shadowBulId = hitInfo.val;
						var projectile = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(shadowBulId);
						if (projectile != null)
						{
							set.AddRange(projectile.GetEffectIds());
						}

						break;
					case Refer.Status.TransAmSystem:

						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(3671); // Am上昇Lv1
							set.Add(3672); // Am上昇Lv2
							set.Add(3673); // Am上昇Lv3
							set.Add(3674); // Am下降
						}

						break;

					case Refer.Status.ShadowCloneStand:
					case Refer.Status.ChargeAndAutoAttackAlma:
					case Refer.Status.ShootInChargeStand:
					case Refer.Status.AttackInChargeStand:
					case Refer.Status.AttackInAtkChargeStand:
					case Refer.Status.ShootInAtkChargeStand:
					case Refer.Status.ChargeAndAutoShootStand:
					case Refer.Status.ChainChaseStand:
					case Refer.Status.ShadowCloneOrbStand:
					case Refer.Status.ShadowCloneAutoStand:
					case Refer.Status.ShadowCloneLongAtkStand:
						set.AddRange(GetShadowCloneStandEffectIds(hitInfo));
						break;
					case Refer.Status.ChargeAndGuardStand:
						// The start effect pair only comes from the first hit, but the fixed id
						// 7283 is added for every hit with this effect.
						if (hitInfo.orderId == 0 && 0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
						}
						set.Add(7283);
						break;
					case Refer.Status.ShadowCloneChargeChainChase:
						set.AddRange(GetShadowCloneStandEffectIds(hitInfo));
						if (hitInfo.statVal1 > 0)
						{
							set.Add(hitInfo.statVal2);
						}
						break;
					case Refer.Status.Resurrection:
						// statVal1 must be a valid position in hits other than 0 for the two fixed
						// ids to be added.
						if (0 < hitInfo.statVal1 && hitInfo.statVal1 < hits.Count)
						{
							set.Add(7847);
							set.Add(7848);
						}
						break;
					case Refer.Status.RevengeDamageUp:
					case Refer.Status.WeakDebuff:
					case Refer.Status.AutoMode:
						// Adds num2 and num2 + 1 without checking that num2 is positive.
						set.Add(hitInfo.num2);
						set.Add(hitInfo.num2 + 1);
						break;
					case Refer.Status.SkillAtkUpTimes:
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
					case Refer.Status.MoveSpeedScale:
						CharacterStatusMoveSpeedScale.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.TransBurst:
					case Refer.Status.BlockParam:
					case Refer.Status.SpMax:
					case Refer.Status.SpUnreduced:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
						}
						break;
					case Refer.Status.ParamUpBuffChargeAttack:
						CharacterStatusLevelupParamUp.AddLoadEffectIds(hitInfo, hits, set);
						break;
					case Refer.Status.SwordChargeAttackBuff:
						CharacterStatusLevelupParamUp.AddLoadEffectIds(hitInfo, hits, set);
						break;
					case Refer.Status.FlameVeil:
						CharacterStatusFlameVeil.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.FlameDiffuser:
						CharacterStatusFlameDiffuser.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.ShootBulletUnionLevelup:
					case Refer.Status.ShootBulletLevelup:
						CharacterStatusShootBulletLevelUp.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.ShootVarietyBulletLevelup:
						CharacterStatusShootVarietyBulletLevelUp.GetEffectIdsAll(hitInfo, set);
						break;
					case Refer.Status.ChargeShootBullet:
						CharacterStatusShootBulletCharge.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.LevelupAttackRect:
						CharacterStatusLevelupAttackRect.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.SkillBall:
						CharacterStatusSkillBall.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.TimeScale:
						CharacterStatusTimeScale.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.TimeStop:
						CharacterStatusTimeStop.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.StealStatus:
						if (0 < hitInfo.num1)
						{
							set.Add(hitInfo.num1);
						}
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
					case Refer.Status.CounterVeil:
						CharacterStatusCounterVeil.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.CounterDiffuser:
						CharacterStatusCounterDiffuser.GetEffectIds(hitInfo, set);
						break;
					case Refer.Status.WeaponModelChangeParamUp:
						CharacterStatusLevelupParamUp.AddLoadEffectIds(hitInfo, hits, set);
						break;
					case Refer.Status.HpDamageBarrier:
					{
						var recId = hitInfo.num2;
						if (0 < recId)
						{
							set.Add(recId);
							set.Add(CharacterStatusHpDamageBarrier.GetBarrierdEffectId(recId)); // 攻撃時.
							set.Add(CharacterStatusHpDamageBarrier.GetEndEffectId(recId)); // 解除時.
						}
					}
					break;
					case Refer.Status.SongDiffuser:
					{
						CharacterStatusSongDiffuser.GetEffectIds(set, hitInfo, -1); //defaultは考慮しない
					}
					break;
					case Refer.Status.CounterAttack:
					case Refer.Status.CounterHeal:
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						if (0 < hitInfo.statVal1)
						{
							set.Add(hitInfo.statVal1);
						}
						break;
					case Refer.Status.MultiBuff:
						if (0 < hitInfo.statVal2)
						{
							for (int m = 1; m < hitInfo.statVal2 + 1; m++)
							{
								set.Add(hitInfo.num0 + m);
							}
						}
						break;
					case Refer.Status.DamageBarrierHeal:
					case Refer.Status.MentalConcentrationLv2:
						if (0 < hitInfo.statVal1)
						{
							set.Add(hitInfo.statVal1);
						}
						break;
					case Refer.Status.Immortal:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
						}
						if (0 < hitInfo.statVal1)
						{
							set.Add(hitInfo.statVal1);
						}
						break;
					case Refer.Status.HealOverFlow:
						if (0 < hitInfo.statVal1)
						{
							set.Add(hitInfo.statVal1);
						}
						if (0 < hitInfo.statVal2)
						{
							set.Add(hitInfo.statVal2);
						}
						break;
					case Refer.Status.ForceChangeCharacter:
						if (0 < hitInfo.num2 && 0 < hitInfo.statVal1)
						{
							set.Add(hitInfo.statVal1);
						}
						break;
					// Added without a positivity check.
					case Refer.Status.TerrainEffect:
						set.Add(hitInfo.num0);
						break;
					case Refer.Status.SuperiorSleep:
						set.Add(hitInfo.statVal1);
						set.Add(hitInfo.statVal1 + 1);
						set.Add(hitInfo.statVal1 + 2);
						break;
					case Refer.Status.SuperiorBurning:
						set.Add(CharacterStatusSuperiorBurning.EFFECT_ID_EX);
						break;
					case Refer.Status.DoubleSwordPursuitSuccessBuff:
						set.Add(hitInfo.num2);
						break;
					case Refer.Status.DebuffSprDown:
						if (0 < hitInfo.num2)
						{
							set.Add(6200);
						}
						break;
					case Refer.Status.DebuffAllStatusDown:
						if (0 < hitInfo.num2)
						{
							set.Add(6745);
						}
						break;
					case Refer.Status.DebuffParamDown:
						if (0 < hitInfo.num2)
						{
							set.Add(7440);
						}
						break;
					case Refer.Status.DebuffHealEnhanceBlock:
						if (0 < hitInfo.num2)
						{
							set.Add(8369);
						}
						break;
					case Refer.Status.OperateLimitAttack:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
						}
						if (0 < hitInfo.num1)
						{
							set.Add(hitInfo.num1);
						}
						break;
					case Refer.Status.AttackInsideRectField:
					case Refer.Status.AttackRect:
					case Refer.Status.AttackInsideField:
						set.Add(hitInfo.num0);
						set.Add(hitInfo.num0 + 1);
						set.Add(hitInfo.num0 + 2);
						break;
					case Refer.Status.EnemyDropBullet:
						{
							var dropBulletId = hitInfo.num1;
							var dropWeapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(dropBulletId);
							if (dropWeapon != null)
							{
								set.AddRange(dropWeapon.GetEffectIds());
							}
						}
						break;
					case Refer.Status.ShootBulletField:
						{
							if (0 < hitInfo.num0)
							{
								set.Add(hitInfo.num0);
								set.Add(hitInfo.num0 + 1);
							}
							var fieldBulletId = hitInfo.val;
							var fieldWeapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(fieldBulletId);
							if (fieldWeapon != null)
							{
								set.AddRange(fieldWeapon.GetEffectIds());
							}
						}
						break;
					case Refer.Status.ChainDamage:
						set.Add(hitInfo.num1);
						set.Add(hitInfo.num1 + 1);
						set.Add(hitInfo.num1 + 2);
						break;
					case Refer.Status.BulletCloneFunnel:
						{
							// One pair by default; with num2 above 0 it adds num2 pairs stepping
							// by 2, e.g. num0 40 and num2 3 give 40 to 45.
							var cloneNum = 1;
							if (hitInfo.num2 > 0)
							{
								cloneNum = hitInfo.num2;
							}
							for (int c = 0; c < cloneNum; c++)
							{
								set.Add(hitInfo.num0 + c * 2);
								set.Add(hitInfo.num0 + 1 + c * 2);
							}
						}
						break;
					case Refer.Status.CountdownDeath:
						set.Add(8361);
						set.Add(8359);
						break;
					case Refer.Status.DefenceChangeDamageBarrier:
						{
							int breakId = 0;
							int timeupId = 0;
							// Both results come back through the ref arguments; see
							// GetDefenceChangeDamageBarrierEffectId.
							GetDefenceChangeDamageBarrierEffectId(hitInfo.num2, hitInfo.faint, ref breakId, ref timeupId);
							if (breakId > 0)
							{
								set.Add(breakId);
							}
							// Skips the timeup id when it equals the break id, which happens for
							// type 1.
							if (timeupId > 0 && timeupId != breakId)
							{
								set.Add(timeupId);
							}
						}
						break;
					case Refer.Status.RoundBullet:
						CharacterStatusRoundBullet.GetEffectIds(hitInfo, hits, set);
						break;
					case Refer.Status.SummonsMonster:
						{
							// Uses the last three digits of statVal1; types 2 to 5 add two fixed
							// ids, e.g. 1003 gives type 3.
							var summonType = hitInfo.statVal1 % 1000;
							if (summonType >= 2 && summonType <= 5)
							{
								set.Add(7283);
								set.Add(7284);
							}
							var summonEffectId = SummonsMonster.GetExtendSummonMonsterEffect(hitInfo);
							if (summonEffectId > 0)
							{
								set.Add(summonEffectId);
							}
						}
						break;
					case Refer.Status.RuleUseSkill:
						// Each rule effect adds its own fixed id, plus num2 when that is positive.
						set.Add(4541);
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
					case Refer.Status.RuleUseRolling:
						set.Add(4542);
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
					case Refer.Status.RuleUseChange:
						set.Add(4543);
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
					case Refer.Status.RuleUseRun:
						set.Add(4544);
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
					case Refer.Status.RuleAnswerTrue:
						set.Add(4784);
						break;
					case Refer.Status.RuleAnswerFalse:
						set.Add(4785);
						break;
					case Refer.Status.ModeChange:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
							if (hitInfo.num2 == 6)
							{
								set.Add(hitInfo.num0 + 2);
							}
						}
						break;
					case Refer.Status.TreasureHunting:
						set.Add(hitInfo.num0);
						set.Add(hitInfo.num0 + 1);
						break;
					case Refer.Status.SuperParamUp:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
							set.Add(hitInfo.num0 + 2);
							set.Add(hitInfo.num0 + 3);
							if (hitInfo.num2 == 6)
							{
								set.Add(hitInfo.num0 + 2);
							}
						}
						break;
					case Refer.Status.PlaceEffectGasDamage:
						set.Add(5664);
						set.Add(5665);
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
						}
						if (0 < hitInfo.num2)
						{
							set.Add(hitInfo.num2);
						}
						break;
				}

				// 状態異常.
				switch ((Refer.AbnormalState)hitInfo.stat)
				{
					case Refer.AbnormalState.WeakDebuffState:
						set.Add(1175); // 気絶エフェクトID 100(703)
						set.Add(1176); // 気絶エフェクトID 200(704)
						set.Add(4746); // 気絶エフェクトID 300(705)
						set.Add(6745); // 気絶エフェクトID 400(706)
						set.Add(10469); // 気絶エフェクトID 500(707)
						break;
					case Refer.AbnormalState.DontMove:
						set.Add(CharacterStatusDontMove.EffectId); // 移動不可（708）
						break;
					case Refer.AbnormalState.Freeze:
						if (0 < hitInfo.statVal1)
						{
							set.Add(hitInfo.statVal1); // 凍結効果音（880）
							set.Add(hitInfo.statVal1 + 1); // 凍結大ダメージ演出エフェクト.（881）
						}
						break;
					case Refer.AbnormalState.Dominant:
						set.Add(13708); // 威圧.
						break;
					case Refer.AbnormalState.Infect:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
							set.Add(hitInfo.num0 + 1);
						}
						else
						{
							set.Add(5667); // 混乱.
							set.Add(5760);
						}
						break;
					case Refer.AbnormalState.LockOn:
						if (0 < hitInfo.num0)
						{
							set.Add(hitInfo.num0);
						}
						break;
					case Refer.AbnormalState.DebuffSprDown:
						set.Add(6200);
						break;
					case Refer.AbnormalState.DebuffAllStatusDown:
						set.Add(6745);
						break;
					case Refer.AbnormalState.DebuffParamDown:
						set.Add(7440);
						break;
					case Refer.AbnormalState.DebuffHealEnhanceBlock:
						set.Add(8369);
						break;
				}

				// 回復.
				switch ((Refer.ValueType)hitInfo.type)
				{
					case Refer.ValueType.AbsoluteHpRateOnce:
						// Of the value types, only AbsoluteHpRateOnce adds an id: its hitEffect,
						// when positive.
						if (0 < hitInfo.hitEffect) set.Add(hitInfo.hitEffect);
						break;
				}
			}

			return set;
		}

		/// <summary>
		/// faint packs a type in its ten-thousands and an offset in its last four digits; e.g.
		/// baseId 500 and faint 10003 give break and timeup 503, -10002 gives break 502 and timeup
		/// 503, 20005 gives only timeup 505, and 5 gives only break 505.
		/// </summary>
		public static void GetDefenceChangeDamageBarrierEffectId(int baseId, int faint, ref int breakId, ref int timeupId)
		{
			// Both results are reset to -1 first, so a baseId of 0 or below, a faint between -9999
			// and 0, or an unlisted type leaves both at -1.
			breakId = -1;
			timeupId = -1;
			if (baseId > 0)
			{
				if (faint > 0 || faint <= -10000)
				{
					int type = faint <= 0 ? (Mathf.Abs(faint) / 10000 * -1) : (faint / 10000);
					int effectId = Mathf.Abs(faint) % 10000;
					switch (type)
					{
					case 0:
						breakId = baseId + effectId;
						break;
					case 1:
						breakId = baseId + effectId;
						timeupId = breakId;
						break;
					case -1:
						breakId = baseId + effectId;
						timeupId = breakId + 1;
						break;
					case 2:
						timeupId = baseId + effectId;
						break;
					}
				}
			}
		}

		// チャージ留めのエフェクトID取得.
		private List<int> GetShadowCloneStandEffectIds(HitInfo hitInfo)
		{
			List<int> ids = new List<int>();
			// The first hit (orderId 0) adds its own effect pair; later hits instead add the
			// effects of the projectiles named by num0 and num1.
			if (hitInfo.orderId == 0)
			{
				if (0 < hitInfo.num0)
				{
					ids.Add(hitInfo.num0);
					ids.Add(hitInfo.num0 + 1);
				}
			}
			else
			{
				var id = hitInfo.num0;
				if (0 < id)
				{
					var pw = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(id);
					if (pw != null)
					{
						ids.AddRange(pw.GetEffectIds()); // 発射武器.
					}
				}
				var id2 = hitInfo.num1;
				if (0 < id2)
				{
					var pw = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(id2);
					if (pw != null)
					{
						ids.AddRange(pw.GetEffectIds()); // 発射武器.
					}
				}
			}
			return ids;
		}

		// 発射プロジェクタイルIDリストを返す.
		public List<int> GetBulletPrefabIds()
		{
			// Only the action's prefab ids are read; hits are ignored here, unlike in the
			// list-filling overload further down.
			var bulletPrefabIds = new List<int>();
			if (!string.IsNullOrEmpty(actId) && Singleton<CharacterManager>.IsValid())
			{
				var action = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (action != null)
				{
					bulletPrefabIds.AddRange(action.GetBulletPrefabIds());
				}
			}
			return bulletPrefabIds;
		}

		/// 使用SE名.
		public void GetSeNameList(List<string> o_seNameList)
		{
			// アクションオブジェクト.
			if (!string.IsNullOrEmpty(actId) && Singleton<CharacterManager>.IsValid())
			{
				var action = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (action != null)
				{
					action.GetSeNameList(o_seNameList);
				}
			}

			// 状態異常.
			foreach (var hitInfo  in hits)
			{
				// Gathers the SEs of every projectile this hit fires, before the effect-specific
				// cases below.
				var notes = hitInfo.GetWeaponBulletIds(hits);
				if (notes != null)
				{
					for (int i = 0; i < notes.Length; i++)
					{
						GetBulletSeIds(notes[i], o_seNameList);
					}
				}

				switch (hitInfo.effect)
				{
					case 239:
					case 240:
					case 241:
						// The SE comes from the status named by statGain; an empty or null name is
						// not added.
						var statSeName = CharacterStatus.GetSeName(hitInfo.statGain);
						if (!string.IsNullOrEmpty(statSeName))
						{
							o_seNameList.Add(statSeName);
						}
						break;

					case 246:
						CharacterStatusLevelupParamUpChargeAttack.GetSeNameList(hitInfo, hits, o_seNameList);
						break;
					case 265:
						CharacterStatusCounterVeil.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 266:
						CharacterStatusCounterDiffuser.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 269:
						CharacterStatusLevelupParamUp.AddLoadSeNames(hitInfo, hits, o_seNameList);
						break;
					case 270:
						CharacterStatusHpDamageBarrier.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 179:
						// Adds the SE once for each entry in hits that is this same object.
						foreach (var hit in hits)
						{
							if (hit == hitInfo)
							{
								var seName = CharacterStatusShadowCloneFunnelCharge.GetCreateFunnelSeIdFromHitData(hit.num1);
								if (!string.IsNullOrEmpty(seName))
								{
									o_seNameList.Add(seName);
								}
							}
						}
						break;
					case 181:
						CharacterStatusShootBulletLevelUp.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 182:
						CharacterStatusShootBulletCharge.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 253:
						CharacterStatusFlameVeil.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 254:
						CharacterStatusFlameDiffuser.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 256:
						CharacterStatusShootBulletLevelUp.GetSeNameList(hitInfo, o_seNameList);
						break;

					case 87:
						if (0 < hitInfo.num2)
						{
							for (int i = 0; i < hitInfo.num2; i++)
							{
								GetBulletSeIds(hitInfo.val + i, o_seNameList);
							}
						}						
						break;

					case 190:
						CharacterStatusLevelupAttackRect.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 192:
						CharacterStatusSkillBall.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 118:
						CharacterStatusAttackInsideField.GetSeNameList(hitInfo, o_seNameList);
						break;
					case 205:
						CharacterStatusShootBulletLevelUp.GetSeNameList(hitInfo, o_seNameList);
						break;

					case 61:
					case 85:
						if (0 < hitInfo.num0)
						{
							var att2 = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.attacks.Where(a => a.atkId == hitInfo.num0).ToList();
							var hits2 = att2.First().hits;

							foreach (var hit in hits2)
							{
								GetBulletSeIds(hit.num0, o_seNameList);
							}
						}
						break;
					case 276:
						CharacterStatusSongDiffuser.GetSeNameList(hitInfo, o_seNameList);
						break;
				}
			}
		}

		// ビーム発射時に扱うエフェクト番号のリストを取得.
		private void GetBulletSeIds(int weaponId, List<string> o_seNameList)
		{
			// Ids of 0 or below are ignored; ids with no projectile add nothing.
			if (weaponId <= 0) { return; }
			var pw = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(weaponId);
			if (pw != null)
			{
				pw.GetSeNameList(o_seNameList);
			}
		}

		public void GetBgmNameList(List<string> bgmNameList)
		{
			foreach (var item in hits)
			{
				var name = string.Empty;
				switch (item.effect)
				{
					case 65:
						if (0 < item.statVal1)
						{
							// e.g. statVal1 12 gives "Music12"; without a positive statVal1 the
							// name of SoundManager.BGM.Music29 is used.
							name = "Music" + item.statVal1;
						}
						else
						{
							name = SoundManager.BGM.Music29.ToString();
						}

						// Only these effect-based names are checked for duplicates; the action's
						// BGM list below is appended as the action itself decides.
						if (!bgmNameList.Contains(name))
						{
							bgmNameList.Add(name);
						}
						break;
				}
			}

			// アクションオブジェクト.
			if (!string.IsNullOrEmpty(actId) && Singleton<CharacterManager>.IsValid())
			{
				var action = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (action != null)
				{
					action.GetBgmList(bgmNameList);
				}
			}
		}

		public void GetImagePathList(List<string> imagePathList)
		{
			// アクションオブジェクト.
			if (!string.IsNullOrEmpty(actId) && Singleton<CharacterManager>.IsValid())
			{
				var action = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (action != null)
				{
					action.GetImagePathList(imagePathList);
				}
			}
		}

		public void GetBulletPrefabIds(List<int> prefabIdList)
		{
			// アクションオブジェクト.
			if (!string.IsNullOrEmpty(actId))
			{
				// Unlike the parameterless overload, this does not check CharacterManager.IsValid
				// before loading the action.
				var action = Singleton<CharacterManager>.I.LoadAction(actId) as ActionObjectTable;
				if (action != null)
				{
					prefabIdList.AddRange(action.GetBulletPrefabIds());
				}
			}

			// 状態異常.
			for (int j = 0; j < hits.Count; j++)
			{
				HitInfo hitInfo = hits[j];

				int[] weaponBulletIds = hitInfo.GetWeaponBulletIds(hits);
				if (weaponBulletIds != null)
				{
					for (int i = 0; i < weaponBulletIds.Length; i++)
					{
						int weaponId = weaponBulletIds[i];
						// Accepts 0 as an id, unlike GetBulletSeIds, which needs ids above 0.
						if (weaponId >= 0)
						{
							var pw = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(weaponId);
							if (pw != null)
							{
								pw.GetBulletPrefabIds(prefabIdList);
							}
						}
					}
				}
			}
		}
	}

	public class Status
	{
		public int id;
		public int effectId;
		public int type;
		public float time;
		public float val1;
		public float val2;
		public float val3;
	}

	public class UserContinueToken
	{
		public int userId;
		public string continueToken;
	}
}
