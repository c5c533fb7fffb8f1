/// <summary>
/// Told by an item gauge when it fills up and when it is emptied again (an enemy that reacts to
/// the items the party collects).
/// </summary>
public interface IItemGaugeEventListner
{
	void OnGaugeFilled();
	void OnGaugeEmpty();
}
