using System;

/// <summary>A renovation item of the share house (wall, floor or furniture) and its state.</summary>
[Serializable]
public class RenobationItemModel
{
	public enum ItemType
	{
		Wall = 0,
		Floor = 1,
		Furniture = 2,
	}

	public int id;
	public int type;
	public string name = string.Empty;
	public string icon = string.Empty;
	public string model = string.Empty;
	public int modelId;
	public int money;
	public bool have;
	public bool show;
	public bool isLock;
	public string lockDesc = string.Empty;

	public ItemType Type
	{
		get { return (ItemType)type; }
	}
}
