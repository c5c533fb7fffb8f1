using System;

/// <summary>A gacha ticket that can be turned into another: what it becomes and how many it takes.</summary>
[Serializable]
public class ConvertTicketInfo
{
	public int fromItemId;
	public int toItemId;
	public int needNum;
	public string helpUrl = string.Empty;
}
