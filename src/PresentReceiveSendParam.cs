using System.Collections.Generic;

/// <summary>Request body for receiving presents: their ids.</summary>
public class PresentReceiveSendParam
{
	public List<string> ids = new List<string>();
}
