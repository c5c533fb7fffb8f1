/// <summary>
/// Request body for setting a battle core in a slot (ufId "0" takes it out), or for opening the slot
/// (isOpenSlot "1" with the item set).
/// </summary>
public class DeckUpdateFragmentSendParam
{
	public string ucId = "0";
	public string ufId = "0";
	public string slot = "0";
	public string isOpenSlot = "0";
	public string openItemSetId = "0";
}
