using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state of a character playing an action: the action tables of a skill's attacks (or one
/// table by path), one after another. Each frame the playing table runs its events (hit boxes,
/// effects, sounds, ordering actions); when the last one ends the character goes idle and
/// onCompleteAction is called.
/// </summary>
public class CharacterStateAction : CharacterState
{
	public enum SKILL_TYPE
	{
		NONE = 0,
		NORMAL_ATTACK,
		SPECIAL_ATTACK,
		ACTION_SKILL,
		ADVENTURE_SKILL,
	}

	/// <summary>One action of the state: the attack whose hits it opens and its table.</summary>
	public class ActionData
	{
		public AttackTable.Data attack;
		public ActionObjectTable aot;

		public ActionData(AttackTable.Data attack, ActionObjectTable source)
		{
			this.attack = attack;
			aot = ScriptableObject.CreateInstance<ActionObjectTable>();
			aot.CopyFrom(source);
		}
	}

	public List<ActionData> actions = new List<ActionData>();
	public int nowPlayingActionId;
	public System.Action onCompleteAction;
	public bool isLookTarget;
	public bool isTargetReverceRotate;
	public bool IsNoDamage { get; set; }

	public ActionSkillTable.Data Skill { get; private set; }
	public int SkillId { get; private set; }
	public SKILL_TYPE SkillType { get; private set; }

	protected float timer;
	protected Character.ActingActionMode actingMode = Character.ActingActionMode.Normal;
	private ActionObjectTable tapActionObject;
	private float tapTimer;
	private bool isFinished;

	/// <summary>The actions of a skill: one per attack of the skill that has an action table.</summary>
	public CharacterStateAction(Character owner, ActionSkillTable.Data skill, SKILL_TYPE skillType) : base(owner)
	{
		Skill = skill;
		SkillId = skill != null ? skill.skillId : -1;
		SkillType = skillType;
		if (skill == null)
		{
			return;
		}
		foreach (int attackId in skill.attackIds)
		{
			AttackTable.Data attack;
			if (!AttackTable.Datas.TryGetValue(attackId, out attack))
			{
				continue;
			}
			ActionObjectTable aot = Singleton<CharacterManager>.I.LoadAction(attack.actionId) as ActionObjectTable;
			if (aot != null)
			{
				actions.Add(new ActionData(attack, aot));
			}
		}
	}

	/// <summary>One action table played on its own, in the given acting mode.</summary>
	public CharacterStateAction(Character owner, ActionObjectTable aot, Character.ActingActionMode mode) : base(owner)
	{
		SkillId = -1;
		actingMode = mode;
		if (aot != null)
		{
			actions.Add(new ActionData(owner.currentAttack, aot));
		}
	}

	/// <summary>The action id of an attack's tap action number index.</summary>
	public static string GetTapActId(AttackTable.Data data, int index)
	{
		return data.actionId + "_tap" + index;
	}

	public override int GetID()
	{
		return (int)States.Action;
	}

	public override void OnEnter(IState prevState)
	{
		owner.ActingAction = actingMode;
		owner.OnActionStart(Skill);
		StartAction(0);
	}

	private void StartAction(int index)
	{
		nowPlayingActionId = index;
		timer = 0f;
		if (index < actions.Count)
		{
			owner.currentAttack = actions[index].attack;
			owner.ActingAction = actingMode;
		}
	}

	/// <summary>Starts the first action's motion at once, before the state's first update.</summary>
	public void ApplyFirstMotion()
	{
		if (actions.Count > 0)
		{
			ActionObject first = actions[0].aot.GetActionObject(0);
			if (first != null)
			{
				first.ResumeAnime(owner, 0f);
			}
		}
	}

	public override IState Update()
	{
		if (isFinished)
		{
			return new CharacterStateIdle(owner);
		}
		if (nowPlayingActionId >= actions.Count)
		{
			return Finish();
		}
		ActionObjectTable aot = actions[nowPlayingActionId].aot;
		timer = aot.UpdateActionObject(owner, Skill, timer);
		if (tapActionObject != null)
		{
			tapTimer = tapActionObject.UpdateActionObject(owner, Skill, tapTimer);
			if (tapTimer >= tapActionObject.GetActionTime())
			{
				EndTapActionObject();
			}
		}
		if (timer >= aot.GetActionTime())
		{
			StartAction(nowPlayingActionId + 1);
			if (nowPlayingActionId >= actions.Count)
			{
				return Finish();
			}
		}
		return this;
	}

	private IState Finish()
	{
		isFinished = true;
		owner.ActingAction = Character.ActingActionMode.None;
		return new CharacterStateIdle(owner);
	}

	public override void OnExit(IState nextState)
	{
		foreach (ActionData action in actions)
		{
			action.aot.DestroyAllEffects(owner);
		}
		owner.OnActionEnd(Skill);
		if (onCompleteAction != null)
		{
			System.Action onComplete = onCompleteAction;
			onCompleteAction = null;
			onComplete();
		}
	}

	/// <summary>Goes to the action at index (past the end ends the state); the action already playing plays on.</summary>
	public void SkipCurrentAction(int index)
	{
		if (index < 0 || index == nowPlayingActionId)
		{
			return;
		}
		if (index >= actions.Count)
		{
			nowPlayingActionId = actions.Count;
			isFinished = true;
			return;
		}
		StartAction(index);
	}

	/// <summary>Moves the playing action on by time seconds.</summary>
	public void ForcePlayNextAction(float time)
	{
		timer += time;
	}

	/// <summary>Goes to the point of the playing action marked by the named ordering action with the point id.</summary>
	public void SkipSpecificPoint(string pointName, int pointId)
	{
		if (nowPlayingActionId >= actions.Count)
		{
			return;
		}
		ActionObjectTable aot = actions[nowPlayingActionId].aot;
		float start = 0f;
		foreach (ActionObject obj in aot.actionObjects)
		{
			foreach (ActionObject.Event e in obj.events)
			{
				foreach (OrderingActionTable.Executer exe in e.actions)
				{
					if (exe.name == pointName && exe.args.Count > 0 && exe.args[0] != null && exe.args[0].ToString() == pointId.ToString())
					{
						timer = start + e.time;
						aot.SkipCurrentActionObject(timer);
						return;
					}
				}
			}
			start += obj.time;
		}
	}

	/// <summary>Remembers where the playing action is, so a tap action can run beside it.</summary>
	public void CacheCurrentActionObject()
	{
		if (nowPlayingActionId < actions.Count)
		{
			actions[nowPlayingActionId].aot.SkipCurrentActionObject(timer);
		}
	}

	/// <summary>Plays the tap action number index of the playing attack beside the action.</summary>
	public void PlayTapActionObject(int index)
	{
		if (nowPlayingActionId >= actions.Count || actions[nowPlayingActionId].attack == null)
		{
			return;
		}
		ActionObjectTable source = Singleton<CharacterManager>.I.LoadAction(GetTapActId(actions[nowPlayingActionId].attack, index)) as ActionObjectTable;
		if (source == null)
		{
			return;
		}
		EndTapActionObject();
		tapActionObject = ScriptableObject.CreateInstance<ActionObjectTable>();
		tapActionObject.CopyFrom(source);
		tapTimer = 0f;
	}

	public void EndTapActionObject()
	{
		if (tapActionObject != null)
		{
			tapActionObject.DestroyAllEffects(owner);
			tapActionObject = null;
		}
	}
}
