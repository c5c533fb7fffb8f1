using System.Collections.Generic;

/// <summary>
/// Play data of a quest: for each party member, how long the statuses it gave others lasted
/// (its buff and debuff support time). A status reports its time when its giver changes and when
/// it ends.
/// </summary>
public class QuestPlayingDataController
{
	private readonly Dictionary<StageObject, float> m_StatusTimes = new Dictionary<StageObject, float>();
	private readonly List<CharacterStatus> m_Speakers = new List<CharacterStatus>();

	public void SetupPlayers(Player[] players)
	{
		m_StatusTimes.Clear();
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null)
			{
				m_StatusTimes[players[i]] = 0f;
			}
		}
	}

	/// <summary>
	/// Listens to a status that was given by someone; each status is listened to once.
	/// </summary>
	public void AddSpeaker(CharacterStatus status)
	{
		if (status == null || m_Speakers.Contains(status))
		{
			return;
		}
		m_Speakers.Add(status);
		status.ChangeStatusAdder += OnChangeStatusAdder;
		status.EndStatus += OnEndStatus;
	}

	private void OnChangeStatusAdder(StageObject owner, StageObject beforeStatusAdder, CharacterStatus status, float diffTime)
	{
		AddTime(beforeStatusAdder, diffTime);
	}

	private void OnEndStatus(StageObject owner, StageObject statusAdder, CharacterStatus status, float statusTime)
	{
		AddTime(statusAdder, statusTime);
		status.ChangeStatusAdder -= OnChangeStatusAdder;
		status.EndStatus -= OnEndStatus;
		m_Speakers.Remove(status);
	}

	/// <summary>
	/// Only party members set up in SetupPlayers are counted.
	/// </summary>
	private void AddTime(StageObject adder, float time)
	{
		if (adder == null || !m_StatusTimes.ContainsKey(adder))
		{
			return;
		}
		m_StatusTimes[adder] += time;
	}
}
