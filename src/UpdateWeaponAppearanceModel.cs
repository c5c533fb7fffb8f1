using System;

/// <summary>Reply to changing a weapon's look: the weapon after it.</summary>
public class UpdateWeaponAppearanceModel : BaseModel
{
	public static string URL = "ajax/weapon/updateappearance";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public WeaponModel.Param weapon = new WeaponModel.Param();
	}
}
