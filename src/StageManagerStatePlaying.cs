using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of the stage while the battle runs. It counts the play time and the time limit of the
/// quest, offers a continue when the whole party is down, and ends the mission when the last
/// stage's enemies are all defeated (or when a tower's time runs out). While it waits for a
/// character (a message or a stage change) everything holds.
/// </summary>
public class StageManagerStatePlaying : StageManagerStateBase
{
	private bool m_IsWaitCharacter;
	private bool m_IsWaitContinue;
	private IState m_NextState;

	public StageManagerStatePlaying(StageManager sm) : base(sm) {}

	public override int GetID() { return (int)Refer.StageState.Playing; }

	public override void OnEnter(IState prev)
	{
		if (!Singleton<InGameManager>.IsValid())
		{
			return;
		}
		InGameManager igm = Singleton<InGameManager>.I;
		if (igm.virtualStick != null)
		{
			igm.virtualStick.SetVirtualStickDisp(true);
		}
		// The clear condition is shown once, when the battle first starts.
		igm.CallDescriptionDialog(igm.IsEnableContinue);
	}

	public void SetWaitCharacter(bool isWait)
	{
		m_IsWaitCharacter = isWait;
	}

	/// <summary>Whether the stage holds for a character (a message or a stage change).</summary>
	public bool IsWaitCharacter
	{
		get { return m_IsWaitCharacter; }
	}

	public override IState Update()
	{
		if (m_NextState != null)
		{
			return m_NextState;
		}
		if (!Singleton<InGameManager>.IsValid() || m_IsWaitCharacter || m_IsWaitContinue)
		{
			return this;
		}
		InGameManager igm = Singleton<InGameManager>.I;
		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
		igm.playingTimer += deltaTime;

		if (UpdateRestTime(igm, deltaTime))
		{
			// A tower run or a monthly boss ends with what was reached when time runs out; any
			// other time limit fails the quest.
			if (igm.IsTowerAttack || igm.IsTowerTimeAttack || igm.IsMonthlyBoss || igm.IsMonthlySeriesBoss)
			{
				return new StageManagerStateStageClear(owner);
			}
			return new StageManagerStateStageFail(owner);
		}

		if (IsPartyDown(igm))
		{
			OpenContinue(igm);
			return m_NextState ?? this;
		}

		if (IsMissionCleared(igm))
		{
			return new StageManagerStateStageClear(owner);
		}
		return this;
	}

	/// <summary>
	/// Counts the quest's time limit down and draws the timer (and an infinite dungeon's floor).
	/// Returns true when the time has run out.
	/// </summary>
	private bool UpdateRestTime(InGameManager igm, float deltaTime)
	{
		bool isTower = igm.IsTowerAttack || igm.IsTowerTimeAttack;
		bool hasLimit = igm.IsTimeAttack || igm.IsMonthlyBoss || igm.IsMonthlySeriesBoss
			|| (isTower && igm.HasTowerAttackTimeLimit)
			|| (igm.IsRacing && igm.HasRacingTimeLimit);
		if (hasLimit)
		{
			igm.QuestGameRestTime = Mathf.Max(0f, igm.QuestGameRestTime - deltaTime);
		}
		if (hasLimit || isTower || igm.IsRacing || igm.IsInfinite)
		{
			igm.DrawRemainingTime(0f, igm.QuestGameRestTime);
		}
		return hasLimit && igm.QuestGameRestTime <= 0f;
	}

	/// <summary>
	/// The party is down when none of its members is alive any more.
	/// </summary>
	private bool IsPartyDown(InGameManager igm)
	{
		if (igm.players == null)
		{
			return false;
		}
		bool hasMember = false;
		for (int i = 0; i < igm.players.Length; i++)
		{
			Player player = igm.players[i];
			if (player == null)
			{
				continue;
			}
			hasMember = true;
			if (!player.IsDead())
			{
				return false;
			}
		}
		return hasMember;
	}

	/// <summary>
	/// Offers a continue for the character that fell last; declining (or a quest that allows no
	/// continue) fails the quest.
	/// </summary>
	private void OpenContinue(InGameManager igm)
	{
		if (!igm.IsEnableContinue)
		{
			m_NextState = new StageManagerStateStageFail(owner);
			return;
		}
		m_IsWaitContinue = true;
		int playerId = igm.CurrentCharacterSlotNo;
		bool isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		System.Action<bool> onComplete = (bool isContinued) =>
		{
			if (!isCoop)
			{
				Singleton<TimeManager>.I.ResetTimeScaleFromStop();
			}
			m_IsWaitContinue = false;
			if (!isContinued)
			{
				m_NextState = new StageManagerStateStageFail(owner);
			}
		};
		if (isCoop)
		{
			igm.ShowCoopContinueDialog(playerId, onComplete);
			return;
		}
		Singleton<TimeManager>.I.StopTimeScale();
		int cost = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.continueCostList.one;
		string name = igm.players[playerId] != null ? igm.players[playerId].unit.Name : string.Empty;
		string message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.REVIVAL_QUESTION), cost, name, Singleton<GlobalDataManager>.I.m_Player.status.crystal);
		string cancelMessage = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.RETURN_TITLE);
		igm.ShowContinueWithConfirmationDialog(playerId, message, cost, name, cancelMessage, onComplete);
	}

	/// <summary>
	/// The mission is cleared when every enemy of the last stage that counts is defeated. A stage
	/// without enemies, or one that holds its clear trigger, is never cleared this way.
	/// </summary>
	private bool IsMissionCleared(InGameManager igm)
	{
		if (!igm.IsLastStage())
		{
			return false;
		}
		InGameManager.Stage stage = igm.GetCurrentStageData();
		if (stage == null || stage.data == null || stage.data.stopClearTrigger != 0 || stage.enemies.Count == 0)
		{
			return false;
		}
		if (stage.IsAllEnemyDestroyed(Util.XorIntListToIntArray(igm.result.destroyEnemyIds).ToArray()))
		{
			return true;
		}
		// Otherwise every counted enemy must have appeared, and no enemy may be left standing.
		for (int i = 0; i < stage.enemies.Count; i++)
		{
			InGameManager.Enemy enemy = stage.enemies[i];
			if (enemy.data.excludeType == 1 || !InGameUtility.IsValidAddDestroyedEnemy(enemy.data))
			{
				continue;
			}
			if (!enemy.isPopComplete)
			{
				return false;
			}
		}
		List<Character> enemies = Singleton<CharacterManager>.I.GetEnemies(false);
		for (int i = 0; i < enemies.Count; i++)
		{
			if (enemies[i] != null && !enemies[i].IsDead())
			{
				return false;
			}
		}
		return true;
	}
}
