using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an AI asset on a character. The asset set by AIControllerBase (originalController) is
/// copied into controller so that each character writes its own parameters; the flags the game
/// sets (for example the anger of a monster) are kept here by name. While the character stands
/// idle, the state of the asset named by the runner's state plays its commands: a skill on the
/// target in reach, or a walk up to the target or to the leader.
/// </summary>
public class AIRuntimeController : MonoBehaviour
{
	public const string DEFAULT_STATE_NAME = "Default";
	public const string IDLE_STATE_NAME = "Idle";
	/// <summary>The reach of a skill that names none, on a character that has no range of its own.</summary>
	public const float DEFAULT_REACH = 1.5f;

	/// <summary>The shared asset this runner was given.</summary>
	public AIController originalController;

	/// <summary>This character's own copy of the asset.</summary>
	public AIController controller;

	private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
	private string m_StateName = DEFAULT_STATE_NAME;
	private Character m_Owner;

	void Awake()
	{
		m_Owner = GetComponent<Character>();
	}

	/// <summary>Copies the original asset for this character and starts it from its default state.</summary>
	public void SetAIController()
	{
		if (originalController != null)
		{
			controller = UnityEngine.Object.Instantiate(originalController);
		}
		else
		{
			controller = null;
		}
		SetDefaultState();
	}

	/// <summary>The character became idle: the AI moves to its idle state and chooses again.</summary>
	public void InvokeIdle()
	{
		if (controller != null)
		{
			m_StateName = IDLE_STATE_NAME;
		}
	}

	/// <summary>Back to the default state with every flag cleared.</summary>
	public void SetDefaultState()
	{
		m_StateName = DEFAULT_STATE_NAME;
		m_Bools.Clear();
	}

	/// <summary>
	/// Once the idle character has stood its state's interval (idle time counts only while the stage
	/// plays), the first command that runs ends the idle; when none does, it waits another interval.
	/// While the stage holds for a character (a message or a stage change) the AI holds too.
	/// A puppet of another player's character, or one whose controller stops thinking, does nothing.
	/// </summary>
	void Update()
	{
		AISystem.State state = controller != null ? controller.GetState(m_StateName) : null;
		CharacterStateIdle idle = m_Owner != null && m_Owner.StateContext != null ? m_Owner.StateContext.CurrentState as CharacterStateIdle : null;
		StageManagerStatePlaying playing = Singleton<StageManager>.IsValid() ? Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying : null;
		if (state == null || idle == null || idle.elapsedTime < state.interval || m_Owner.IsPuppet || (playing != null && playing.IsWaitCharacter)
			|| m_Owner.controller == null || !m_Owner.controller.IsEnableAction(false, 0))
		{
			return;
		}
		idle.elapsedTime = 0f;
		foreach (AISystem.Command command in state.commands)
		{
			if ((string.IsNullOrEmpty(command.flag) || command.checkBool == AISystem.CheckBool.Always || GetBool(command.flag) == (command.checkBool == AISystem.CheckBool.True))
				&& m_Owner.CheckHpCondition(command.hp, command.hpType, command.hpComparer) && Run(command))
			{
				return;
			}
		}
	}

	private bool Run(AISystem.Command command)
	{
		StageObject target = m_Owner.TargetObject;
		if (target != null && target.IsDead())
		{
			target = null;
		}
		if (command.type == AISystem.CommandType.Skill)
		{
			List<int> skillIds = command.skillNos.ConvertAll(GetSkillId).FindAll(ActionSkillTable.Datas.ContainsKey);
			int skillId = skillIds.Count > 0 ? skillIds[Random.Range(0, skillIds.Count)] : 0;
			if (target == null || skillId == 0 || Distance(target) > GetReach(skillId))
			{
				return false;
			}
			Vector3 dir = target.transform.position - m_Owner.myTransform.position;
			dir.y = 0f;
			if (dir != Vector3.zero)
			{
				m_Owner.TargetRotate = Quaternion.LookRotation(dir);
			}
			return m_Owner.Skill(skillId) != null;
		}
		AISystem.GameObjectParameter param = string.IsNullOrEmpty(command.target) ? null : GetParameter(command.target) as AISystem.GameObjectParameter;
		Component goal = param == null ? (Component)target : (param.Value != null ? param.Value.transform : null);
		if (goal == null || Distance(goal) <= command.distance)
		{
			return false;
		}
		Vector3 to = goal.transform.position;
		Vector3 away = m_Owner.myTransform.position - to;
		away.y = 0f;
		return m_Owner.MovePos(to + away.normalized * command.distance * 0.5f, false, false) != null;
	}

	/// <summary>The skill of number no: a monster's enemy skill, a player's normal attack step.</summary>
	private int GetSkillId(int no)
	{
		Monster monster = m_Owner as Monster;
		return monster != null ? monster.GetEnemySkillId(no) : m_Owner.GetNormalAttackSkillId(no);
	}

	/// <summary>How far the skill reaches: a monster's range, else the skill's, else DEFAULT_REACH.</summary>
	private float GetReach(int skillId)
	{
		Monster monster = m_Owner as Monster;
		if (monster != null && monster.monsterData != null && monster.monsterData.range > 0f)
		{
			return monster.monsterData.range;
		}
		float range = ActionSkillTable.Datas[skillId].range;
		return range > 0f ? range : DEFAULT_REACH;
	}

	/// <summary>The flat distance to the object, less its radius when it is a stage object.</summary>
	private float Distance(Component other)
	{
		Vector3 diff = other.transform.position - m_Owner.myTransform.position;
		diff.y = 0f;
		StageObject so = other as StageObject;
		return diff.magnitude - (so != null ? so.GetRadius() : 0f);
	}

	public void SetBool(string name, bool value)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		m_Bools[name] = value;
	}

	/// <summary>The flag of that name; false while it was never set.</summary>
	public bool GetBool(string name)
	{
		bool value;
		return name != null && m_Bools.TryGetValue(name, out value) && value;
	}

	public AISystem.Parameter GetParameter(string name)
	{
		return controller != null ? controller.GetParameter(name) : null;
	}
}
