using System.Collections.Generic;

/// <summary>More element damage to an enemy suffering one of the target statuses.</summary>
public class BadStatusKillerElementInfo
{
	public float Ratio;
	public List<int> TargetStatuses = new List<int>();
}
