/// <summary>
/// Bundles weapon parameters, a custom cost list and a max-lockable flag.
/// </summary>
public struct WeaponCustomContext
{
	public WeaponModel.Param weapon;
	public System.Collections.Generic.List<WeaponCustomListModel.CustomCost> costs;
	public bool reachedMaxLockable;
}
