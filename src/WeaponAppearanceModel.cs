/// <summary>
/// Result of a weapon appearance change: the weapon, the user, and the old and new appearance ids.
/// </summary>
public class WeaponAppearanceModel : BaseModel
{
	public class Param
	{
		public int userWeaponId;

		public int userId;

		public int oldAppearanceId;

		public int newAppearanceId;
	}

	public Param result = new Param();
}
