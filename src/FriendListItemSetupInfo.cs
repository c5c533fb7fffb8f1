/// <summary>What a friend list row shows: the friend (null for the "nobody" row) and how to show it.</summary>
public class FriendListItemSetupInfo
{
	public FriendInfo friendInfo;
	public UI_FriendListItem.DispType dispType;

	public FriendListItemSetupInfo(FriendInfo info, UI_FriendListItem.DispType type)
	{
		friendInfo = info;
		dispType = type;
	}
}
