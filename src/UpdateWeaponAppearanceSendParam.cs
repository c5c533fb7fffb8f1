/// <summary>Request body for changing a weapon's look: the player, the weapon and the look (weapon id) chosen.</summary>
public class UpdateWeaponAppearanceSendParam
{
	public int userId;
	public int uwId;
	public int awId;
}
