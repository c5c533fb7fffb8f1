/*
 * Freezes opposing characters while the status lasts. At setup and on every effect tick it stops
 * their thinking and forces them to idle, recording each one so that OnDestroy can let them think
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 時間停止: the owner's opponents stop thinking and stand still while it lasts; they resume when it
/// ends.
/// </summary>
public class CharacterStatusTimeStop : CharacterStatus
{
	readonly List<Character> stopped = new List<Character>();

	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		// Collects effect num2 into the caller's set when it is above 0.
		if (0 < hitInfo.num2)
		{
			set.Add(hitInfo.num2);
		}
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, -1);
		statusId = (int)Refer.Status.TimeStop;
		if (hit.num2 > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(hit.num2, owner.transform);
		}
		StopOpponents();
	}

	protected override void OnAlwaysEffect()
	{
		// Repeated on every tick so that opponents who appear or start moving later are stopped as
		// well.
		StopOpponents();
	}

	void StopOpponents()
	{
		if (!Singleton<CharacterManager>.IsValid())
		{
			return;
		}
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara == owner || chara.TeamID == owner.TeamID || chara.IsDead())
			{
				continue;
			}
			if (chara.controller != null)
			{
				chara.controller.isStopThinking = true;
			}
			IState state = chara.StateContext.CurrentState;
			// Any state other than Idle is interrupted.
			if (state != null && state.GetID() != (int)Character.StateID.Idle)
			{
				chara.Idle(false);
			}
			// Each character is stored only once, even though it is stopped on every tick.
			if (!stopped.Contains(chara))
			{
				stopped.Add(chara);
			}
		}
	}

	protected override void OnDestroy()
	{
		foreach (Character chara in stopped)
		{
			// Only thinking is restored; states are not changed back.
			if (chara != null && chara.controller != null)
			{
				chara.controller.isStopThinking = false;
			}
		}
		stopped.Clear();
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
