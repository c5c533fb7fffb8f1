using System;

/// <summary>A bonus an event gives when the player's level rises during it.</summary>
[Serializable]
public class EventLevelUpBonusInfo
{
	public int eventId;
	public string message = string.Empty;
	/// <summary>Percent added to the event's rewards.</summary>
	public int rate;
}
