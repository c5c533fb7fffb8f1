using System.Collections.Generic;

/// <summary>
/// Stops every other character on the stage while it runs (a monster's roar, for example): their
/// own time scale drops to zero, so they neither move, act nor count their statuses down. The
/// stop is lifted when the time is up, or at once when the monster dies or is gone.
/// </summary>
public class StopCharacterTimer : ActionTimer
{
	private readonly Monster m_Owner;
	private readonly List<Character> m_Stopped = new List<Character>();

	public StopCharacterTimer(Monster owner)
	{
		m_Owner = owner;
	}

	public Monster Owner
	{
		get { return m_Owner; }
	}

	protected override bool IsCanceled
	{
		get { return m_Owner == null || m_Owner.IsDead(); }
	}

	protected override void OnStart()
	{
		if (!CharacterManager.IsValid())
		{
			return;
		}
		foreach (Character chara in CharacterManager.I.GetCharas())
		{
			if (chara == null || chara == m_Owner)
			{
				continue;
			}
			chara.AddStopRequest();
			m_Stopped.Add(chara);
		}
	}

	protected override void OnEnd()
	{
		for (int i = 0; i < m_Stopped.Count; i++)
		{
			if (m_Stopped[i] != null)
			{
				m_Stopped[i].RemoveStopRequest();
			}
		}
		m_Stopped.Clear();
	}
}
