using System.Collections.Generic;

/// <summary>
/// Request to sell units, by their user card ids.
/// </summary>
public class CardSellSendParam
{
	public List<string> ucIds = new List<string>();
}
