using System;
using System.Collections.Generic;
using UnityEngine;

//! モンスター: setup from the stage's enemy data, behaviours, parameters, anger, catching and parts.
public partial class Monster : Character, ICatchable
{
	public enum SizeType
	{
		Small = 0,
		Middle = 1,
		Large = 2,
	}

	/// <summary>What a damage data param entry of a monster is for.</summary>
	public enum DamageDataParamKey
	{
		FatCounter = 1000,
		ExtremeBlock = 1001,
		ExtremeBlockBarrier = 1002,
	}

	/// <summary>A monster's reaction to hits that match its checks (a counter, a barrier ...).</summary>
	public class DamageDataParam
	{
		public int key;
		public string Message = string.Empty;
		public Refer.WeaponAttribute weaponAttribute;
		public bool isCheckActionSkill = true;
		public bool isCheckProjectileWeapon = true;
		public bool isCheckLongRange = true;
		private readonly List<Func<DamageData, bool>> checks = new List<Func<DamageData, bool>>();

		public void SetWeaponAttribute(Refer.WeaponAttribute attribute) { weaponAttribute = attribute; }
		public void SetCheckActionSkill(bool isCheck) { isCheckActionSkill = isCheck; }
		public void SetCheckProjectileWeapon(bool isCheck) { isCheckProjectileWeapon = isCheck; }
		public void SetCheckLongRange(bool isCheck) { isCheckLongRange = isCheck; }
		public void AddCheckList(Func<DamageData, bool> check) { checks.Add(check); }

		/// <summary>Whether a damage matches: its attribute, and (when checked) no action skill, projectile or long range, and every added check.</summary>
		public bool IsMatch(DamageData damage)
		{
			if (damage.AttackerWeaponAttribute != weaponAttribute) return false;
			if (!isCheckActionSkill && InGameUtility.IsActionSkill(damage.SkillId)) return false;
			if (!isCheckProjectileWeapon && damage.IsProjectileWeapon) return false;
			if (!isCheckLongRange && damage.IsLongRange) return false;
			foreach (Func<DamageData, bool> check in checks)
			{
				if (!check(damage)) return false;
			}
			return true;
		}
	}

	/// <summary>An area that holds the players in until it vanishes.</summary>
	public class HoldArea
	{
		public Vector3 position;
		public float radius;
		public float height;
		public event Action OnVanish;
		private bool isActive;

		public bool IsActive()
		{
			return isActive;
		}

		public void Create(Vector3 position, float radius, float height, int warningSEId, int warningEffectId)
		{
			this.position = position;
			this.radius = radius;
			this.height = height;
			isActive = true;
			if (warningEffectId > 0 && Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Create(warningEffectId, position, Quaternion.identity);
			}
		}

		public void Vanish()
		{
			if (!isActive)
			{
				return;
			}
			isActive = false;
			if (OnVanish != null)
			{
				Action onVanish = OnVanish;
				OnVanish = null;
				onVanish();
			}
		}
	}

	public const float DEFAULT_WARP_MOVE_RATE = 1f;
	public const string ParameterKey_RandomSeed = "RandomSeed";

	public readonly string DEFAULT_APPEAR_CAMERA_SMALL = "CameraAnime/mns_appear_cam_s";
	public readonly string DEFAULT_APPEAR_CAMERA_MIDDLE = "CameraAnime/mns_appear_cam_m";
	public readonly string DEFAULT_APPEAR_CAMERA_LARGE = "CameraAnime/mns_appear_cam_l";

	public SizeType sizeType = SizeType.Small;
	public QuestGenerateModel.Monster monsterData;
	public float MoveSpeedCoefficient = 1f;
	public float RotateSpeed = 360f;
	public int AngryEffectId = -1;
	public Transform AngryEffectParent;
	public bool IsEnableCage;
	/// <summary>Whether the monster is angry (its anger behaviour says so).</summary>
	public bool IsAngry
	{
		get { return behaviourAngry != null && behaviourAngry.IsAngry; }
	}

	public event Action OnDead;
	public event Action OnDestroyed;
	public event Action<string, object> OnParameterChanged;

	protected List<MonsterBehaviour> behaviours = new List<MonsterBehaviour>();
	protected int behaviourFlags;
	protected MonsterBehaviourAngry behaviourAngry;
	protected MonsterBehaviourAtkSpeed behaviourAtkSpeed;
	protected MonsterBehaviourAvoidInstantDeath behaviourAvoidInstantDeath;
	protected MonsterBehaviourMoveSpeed behaviourMoveSpeed;
	protected MonsterBehaviourQTE behaviourQTE;
	protected MonsterBehaviourStageChange behaviourStageChange;
	protected List<EffectController> blockTypeEffectList = new List<EffectController>();
	protected CameraAnimePlayer m_selfCamera;
	protected UI_InGameHpGauge m_hpGaugeUI;
	protected HpBar hpBossBarKr;
	protected EffectController gurdEffectKr;
	protected Vector3 effectScaleKr = Vector3.one;
	protected Transform rootTransform;
	protected WarpAction m_WarpAction;
	protected HoldArea m_holdArea = new HoldArea();
	protected AngleArea poisonArea;
	protected int restHoldEnemyNum;
	protected bool m_isEnableExecAction = true;
	protected string[] execActionObjectName;
	protected bool isTargetEnemyBarrierKr;
	protected Action dwm;
	protected Action dwn;

	private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
	private readonly Dictionary<int, DamageDataParam> damageDataParams = new Dictionary<int, DamageDataParam>();
	private readonly List<CatchParam> catchParams = new List<CatchParam>();
	private readonly List<Renderer> partsToonRenderers = new List<Renderer>();
	private System.Random random = new System.Random();
	private Monster parent;

	public int MonsterId
	{
		get { return stageEnemyData != null ? (int)stageEnemyData.param.monsterId : (monsterData != null ? monsterData.id : 0); }
	}

	public int MonsterType
	{
		get { return QuestGenerateModel.Stage.EnemyParam.GetMonsterType(MonsterId); }
	}

	public int MonsterAi
	{
		get { return stageEnemyData != null ? (int)stageEnemyData.param.ai : 0; }
	}

	public float HpRate
	{
		get { return MaxHp > 0 ? (float)Hp / MaxHp : 0f; }
	}

	//-------------------------------------------------------------------------------------
	// Setup and life cycle

	/// <summary>
	/// Becomes a stage enemy: its HP is the enemy data's (shared, so the stage sees the HP go),
	/// its defence, ailment thresholds, attack and size are the monster table's.
	/// </summary>
	public void Setup(InGameManager.Enemy enemy)
	{
		stageEnemyData = enemy;
		questData = enemy.questData;
		MonsterTable.Data table;
		if (MonsterTable.Datas.TryGetValue((int)enemy.param.monsterId, out table))
		{
			monsterData = table.param;
		}
		if (monsterData != null)
		{
			defence.Setup(monsterData);
			sizeType = MonsterUtility.GetSizeType(monsterData.modelId);
			Height = monsterData.height > 0f ? monsterData.height : Height;
			WalkSpeed = RunSpeed = monsterData.speed > 0f ? monsterData.speed : RunSpeed;
		}
		AttackValue = (int)enemy.param.atk;
		defence.DefenseValue = (int)enemy.param.def;
		Hit = (int)enemy.param.hit;
		if (enemy.param.scale > 0f)
		{
			myTransform.localScale = Vector3.one * enemy.param.scale;
		}
		statusAilments = new StatusAilments(defence.StatusAilmentsBlock, defence.StatusDebuffBlock);
		SetupBehaviour();
		SetupDataBehaviours();
		SetupHpBar();
	}

	protected override void Update()
	{
		base.Update();
		UpdateBehaviour();
	}

	public override void Death()
	{
		base.Death();
		DeadBehaviour();
		DeadPlayEffect();
		DeadPlaySE();
		if (dwn != null)
		{
			dwn();
		}
		if (OnDead != null)
		{
			OnDead();
		}
		if (stageEnemyData != null)
		{
			stageEnemyData.deadTime = Singleton<StageManager>.IsValid() ? Singleton<StageManager>.I.GetNowTime() : 0f;
			stageEnemyData.isOnceDead = true;
		}
		OnCompleteDead();
	}

	protected override void OnDestroy()
	{
		DestroyBehaviour();
		if (dwm != null)
		{
			dwm();
		}
		if (OnDestroyed != null)
		{
			OnDestroyed();
		}
		base.OnDestroy();
	}

	protected virtual void DeadPlayEffect()
	{
		PlayEffect(EffectManager.Effect.Death);
	}

	protected virtual void DeadPlaySE()
	{
		if (Singleton<SoundManager>.IsValid())
		{
			Singleton<SoundManager>.I.Play(SoundManager.SE.down);
		}
	}

	/// <summary>The dead monster has finished dying (a boss may do more here).</summary>
	public virtual void OnCompleteDead()
	{
	}

	protected virtual bool IsKnockBackMove()
	{
		return true;
	}

	public virtual bool HasAI()
	{
		return true;
	}

	public virtual int[] GetBarrierEffectIds()
	{
		return new int[0];
	}

	public bool IsDisplayMinimap()
	{
		return !IsDead() && gameObject.activeInHierarchy;
	}

	public bool IsActingAction()
	{
		return ActingAction != ActingActionMode.None;
	}

	public bool HaveBadStatus()
	{
		foreach (Refer.Status status in badStatuses)
		{
			if (GetStatus(status) != null)
			{
				return true;
			}
		}
		return false;
	}

	public Defence GetDefence()
	{
		return defence;
	}

	/// <summary>The monster's block of a weapon attribute in percent.</summary>
	public int GetGuardValue(Refer.WeaponAttribute attribute)
	{
		return defence.GetAttributeBlock(attribute);
	}

	/// <summary>The enemy skill number no (1 to 12) of the monster.</summary>
	public int GetEnemySkillId(int no)
	{
		if (monsterData == null)
		{
			return 0;
		}
		switch (no)
		{
		case 1: return monsterData.skillId1;
		case 2: return monsterData.skillId2;
		case 3: return monsterData.skillId3;
		case 4: return monsterData.skillId4;
		case 5: return monsterData.skillId5;
		case 6: return monsterData.skillId6;
		case 7: return monsterData.skillId7;
		case 8: return monsterData.skillId8;
		case 9: return monsterData.skillId9;
		case 10: return monsterData.skillId10;
		case 11: return monsterData.skillId11;
		case 12: return monsterData.skillId12;
		}
		return 0;
	}

	public int GetEnemySkillId_Appear()
	{
		return monsterData != null ? monsterData.appearSkillId : 0;
	}

	/// <summary>The skill played on death: the last enemy skill.</summary>
	public int GetEnemySkillId_Death()
	{
		return GetEnemySkillId(12);
	}

	/// <summary>
	/// Adds the behaviours that the monster's data names to those of its class, and keeps the ones
	/// the monster reads by field.
	/// </summary>
	protected void SetupDataBehaviours()
	{
		if (monsterData == null || monsterData.behaviours == null)
		{
			return;
		}
		foreach (int type in monsterData.behaviours)
		{
			if (!HasBehaviour((MonsterBehaviour.BehaviourType)type))
			{
				CreateBehaviour((MonsterBehaviour.BehaviourType)type);
			}
		}
		behaviourQTE = GetBehaviour(MonsterBehaviour.BehaviourType.QTE) as MonsterBehaviourQTE;
		behaviourAtkSpeed = GetBehaviour(MonsterBehaviour.BehaviourType.AtkSpeed) as MonsterBehaviourAtkSpeed;
		behaviourMoveSpeed = GetBehaviour(MonsterBehaviour.BehaviourType.MoveSpeed) as MonsterBehaviourMoveSpeed;
		behaviourStageChange = GetBehaviour(MonsterBehaviour.BehaviourType.StageChange) as MonsterBehaviourStageChange;
		behaviourAvoidInstantDeath = GetBehaviour(MonsterBehaviour.BehaviourType.AvoidInstantDeath) as MonsterBehaviourAvoidInstantDeath;
	}

	/// <summary>Action event: a stage-change monster takes the party on to its next stage.</summary>
	public void StageChange()
	{
		if (behaviourStageChange != null)
		{
			behaviourStageChange.StageChange();
		}
	}

	/// <summary>The stage a stage-change monster sends the party to (its data's stage id).</summary>
	public int GetNextStageId()
	{
		return stageEnemyData != null ? stageEnemyData.data.val1 : 0;
	}

	public static bool IsCreateModel(int monsterId)
	{
		return MonsterTable.Datas.ContainsKey(monsterId) || monsterId > 0;
	}

	/// <summary>The camera animations the quest's monsters play with their skills.</summary>
	public static List<string> GetCameraNameList(QuestGenerateModel.Param quest)
	{
		List<string> list = new List<string>();
		foreach (QuestGenerateModel.Monster monster in quest.monsters)
		{
			int[] skillIds = { monster.skillId1, monster.skillId2, monster.skillId3, monster.skillId4, monster.skillId5, monster.skillId6, monster.skillId7, monster.skillId8, monster.skillId9 };
			foreach (int skillId in skillIds)
			{
				ActionSkillTable.Data skill;
				if (skillId <= 0 || !ActionSkillTable.Datas.TryGetValue(skillId, out skill) || !skill.IsForceCameraMotion)
				{
					continue;
				}
				if (!list.Contains(skill.cameraMotionName))
				{
					list.Add(skill.cameraMotionName);
				}
			}
		}
		return list;
	}

	public GameObject GetActionSkillPlayCamera()
	{
		CharacterStateAction action = StateContext != null ? StateContext.CurrentState as CharacterStateAction : null;
		if (action == null || action.Skill == null || string.IsNullOrEmpty(action.Skill.cameraMotionName))
		{
			return null;
		}
		return Resources.Load(AssetModel.SkillCamera.GetAssetPath(action.Skill.cameraMotionName)) as GameObject;
	}

	//-------------------------------------------------------------------------------------
	// Parameters and messages

	public T GetParameter<T>(string key)
	{
		object value;
		if (parameters.TryGetValue(key, out value) && value is T)
		{
			return (T)value;
		}
		return default(T);
	}

	public void SetParameterInt(string key, int value)
	{
		parameters[key] = value;
		if (OnParameterChanged != null)
		{
			OnParameterChanged(key, value);
		}
	}

	/// <summary>Sends a message to the monster's AI and behaviours (an event of the battle).</summary>
	public void OnMessageTrriger(string message)
	{
		gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Seeds the monster's own random numbers (so co-op peers act alike).</summary>
	public void InitRandom(int seed)
	{
		random = new System.Random(seed);
	}

	public int GetRandom(int max)
	{
		return random.Next(max);
	}

	//-------------------------------------------------------------------------------------
	// Anger and speed

	/// <summary>Gets angry for time seconds (for good when time is 0): the anger behaviour counts it down and tells the AI.</summary>
	public void Angry(float time)
	{
		if (behaviourAngry != null)
		{
			behaviourAngry.Angry(time);
		}
	}

	/// <summary>Each frame of the anger behaviour: an angry monster shows its anger effect.</summary>
	public void UpdateAngry()
	{
		if (IsAngry && behaviourAngry.AngryEffect == null && AngryEffectId > 0)
		{
			behaviourAngry.PlayEffect();
		}
	}

	/// <summary>The anger is over.</summary>
	public void OnCoolDownAngry()
	{
		if (behaviourAngry != null && behaviourAngry.IsAngry)
		{
			behaviourAngry.OnCoolDownAngry();
		}
	}

	public void SetupAttackSpeedRate(float rate)
	{
		AttackSpeedRate = rate;
	}

	public void SetupAllMotionSpeedKr(float rate)
	{
		Animation anim = animation;
		if (anim == null)
		{
			return;
		}
		foreach (AnimationState state in anim)
		{
			state.speed = rate;
		}
	}

	public string[] GetSpeedUpMotionNameList()
	{
		return new string[] { "attack", "skill" };
	}

	//-------------------------------------------------------------------------------------
	// Catching

	public CatchParam GetCatchParam(int index)
	{
		while (catchParams.Count <= index)
		{
			catchParams.Add(new CatchParam());
		}
		return index >= 0 ? catchParams[index] : null;
	}

	public Character[] GetCatchCharacters()
	{
		List<Character> all = new List<Character>();
		foreach (CatchParam param in catchParams)
		{
			all.AddRange(param.Characters);
		}
		return all.ToArray();
	}

	/// <summary>Lets every caught character go (they idle again unless dead).</summary>
	public void ReleaseAllCatchCharacter(bool isIdle)
	{
		foreach (CatchParam param in catchParams)
		{
			foreach (Character chara in param.Characters)
			{
				if (chara != null && isIdle && !chara.IsDead())
				{
					chara.Idle(true);
				}
			}
			param.Characters.Clear();
		}
	}

	//-------------------------------------------------------------------------------------
	// Parts, pops and pairs

	/// <summary>Whether the monster of the id is a part of another (its data names the partial behaviour).</summary>
	public static bool IsPartsMonster(int monsterId)
	{
		MonsterTable.Data data = MonsterTable.Get(monsterId);
		return data != null && data.param.behaviours != null && data.param.behaviours.Contains((int)MonsterBehaviour.BehaviourType.Partial);
	}

	/// <summary>
	/// Pops the parts of the monster: the enemies of its stage and group that it pops, whose monster
	/// is a part, each joined to it by the pop of its cluster offset.
	/// </summary>
	public void PopParts()
	{
		InGameManager.Stage stage = Singleton<StageManager>.I.CurrentStage;
		if (stage == null || stageEnemyData == null)
		{
			return;
		}
		foreach (InGameManager.Enemy enemy in stage.enemies)
		{
			if (enemy.data.appear == InGameRefer.EnemyAppearType.Pop && enemy.data.group == stageEnemyData.data.group && IsPartsMonster((int)enemy.param.monsterId))
			{
				PopEnemyParam param = GetPopEnemyParam(enemy.data.clusterId - stageEnemyData.data.clusterId);
				param.SetTransform(myTransform);
				param.PopEnemy();
			}
		}
	}

	/// <summary>Becomes a part of a parent monster, attached to its node.</summary>
	public virtual bool SetParentMonster(Monster parent, Transform parentTransform)
	{
		this.parent = parent;
		JointParent(parentTransform);
		return parent != null;
	}

	public void SetToonRenderers<T>(GameObject target) where T : Renderer
	{
		foreach (T r in target.GetComponentsInChildren<T>())
		{
			if (!toonRenderers.Contains(r))
			{
				toonRenderers.Add(r);
			}
		}
	}

	public void SetNodeActive(string nodeName, bool active)
	{
		Transform node = SearchTransform(nodeName, true);
		if (node != null)
		{
			node.gameObject.SetActive(active);
		}
	}

	/// <summary>The pop of followers number key of the monster.</summary>
	public PopEnemyParam GetPopEnemyParam(int key)
	{
		foreach (PopEnemyParam param in GetComponents<PopEnemyParam>())
		{
			if (param.Owner == this && param.ClusterId == key)
			{
				return param;
			}
		}
		PopEnemyParam created = gameObject.AddComponent<PopEnemyParam>();
		created.Setup(this, key);
		created.SetPopEnemyData();
		return created;
	}

	public List<PopEnemyParam> GetPopEnemyParamAll()
	{
		return new List<PopEnemyParam>(GetComponents<PopEnemyParam>());
	}

	public void OnPopedEnemyAtPosition(Transform position)
	{
		if (position != null)
		{
			TargetRotate = position.rotation;
		}
	}

	public void SetPairMonster()
	{
		OnMessageTrriger("OnSetPairMonster");
	}

	public DamageDataParam SetupDamageDataParam(int key)
	{
		DamageDataParam param;
		if (!damageDataParams.TryGetValue(key, out param))
		{
			param = new DamageDataParam { key = key };
			damageDataParams[key] = param;
		}
		return param;
	}

	//-------------------------------------------------------------------------------------
	// Events of the behaviours

	public void OnAvoidInstantDeath()
	{
		OnMessageTrriger("OnAvoidInstantDeath");
	}

	public void OnCompleteSuccessQTE()
	{
		OnMessageTrriger("OnCompleteSuccessQTE");
	}

	public void OnCompleteFailedQTE()
	{
		OnMessageTrriger("OnCompleteFailedQTE");
	}

	protected virtual void OnActionEndRelease(ActionSkillTable.Data skill)
	{
	}

	/// <summary>Stops the players this monster is moving along with it.</summary>
	public void StopForceMoveWithPlayer()
	{
		foreach (ForceMovePlayerParam param in GetComponents<ForceMovePlayerParam>())
		{
			param.enabled = false;
		}
	}

	public void AllStopForceMovePlayerParam()
	{
		StopForceMoveWithPlayer();
	}

	public void EraseAngleArea(AngleArea area, float delay)
	{
		if (area != null)
		{
			Destroy(area.gameObject, delay);
		}
	}
}
