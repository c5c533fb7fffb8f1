using System.Collections.Generic;

/// <summary>The action state of a player: also knows the charge mode, the skill before and whether it is a weapon skill.</summary>
public class PlayerStateAction : CharacterStateAction
{
	/// <summary>An ordering action of a table that runs even when the action is cut short.</summary>
	public class ForceExecData
	{
		public OrderingActionTable.Executer executer;
		public OrderingAction action;

		public ForceExecData(OrderingActionTable.Executer executer, OrderingAction action)
		{
			this.executer = executer;
			this.action = action;
		}
	}

	/// <summary>The charge level the action was started with; -1 without a charge.</summary>
	public int ActionChargeMode = -1;

	/// <summary>The skill the player played before this one.</summary>
	public int PrevActionSkillId = -1;

	public PlayerStateAction(Player owner, ActionSkillTable.Data skill, SKILL_TYPE skillType) : base(owner, skill, skillType)
	{
	}

	public PlayerStateAction(Player owner, ActionObjectTable aot, Character.ActingActionMode mode) : base(owner, aot, mode)
	{
	}

	/// <summary>The table of the action playing now.</summary>
	public ActionObjectTable ActionObjectTable
	{
		get { return nowPlayingActionId < actions.Count ? actions[nowPlayingActionId].aot : null; }
	}

	/// <summary>A normal or special attack of the weapon (not an action skill).</summary>
	public bool IsWeaponSkill()
	{
		return InGameUtility.IsNormalAttack(SkillId) || InGameUtility.IsSpecialAttack(SkillId);
	}
}
