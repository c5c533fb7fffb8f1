using System;

/// <summary>
/// A building under construction: waits for the work time to pass and then completes it for free.
/// The player can finish it at once for crystals (ComplateNow) or cancel it (CancelConstruct).
/// </summary>
public class BuildingStateConstruction : StateBase<Building>
{
	private bool m_Requested;

	public BuildingStateConstruction(Building owner) : base(owner)
	{
	}

	public override IState Update()
	{
		if (!m_Requested && owner.GetConstructionRemainingTime() <= TimeSpan.Zero)
		{
			m_Requested = true;
			Singleton<TownManager>.I.RequestServerCompleteBuilding(owner, false);
		}
		return this;
	}

	/// <summary>
	/// Crystals needed to finish now: one per started crystalPerSeconds of remaining time.
	/// </summary>
	public int GetNeedCrystal()
	{
		return (int)Math.Ceiling(owner.GetConstructionRemainingTime().TotalSeconds / Singleton<TownManager>.I.CrystalPerSeconds);
	}

	public void ComplateNow()
	{
		if (m_Requested)
		{
			return;
		}
		m_Requested = true;
		Singleton<TownManager>.I.RequestServerCompleteBuilding(owner, true);
	}

	public void CancelConstruct()
	{
		if (m_Requested)
		{
			return;
		}
		m_Requested = true;
		Singleton<TownManager>.I.RequestServerCancelBuilding(owner);
	}
}
