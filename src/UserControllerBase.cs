/// <summary>
/// Base of the controllers a user's touch drives. Touches are ignored while the battle is paused
/// or operation is turned off.
/// </summary>
public class UserControllerBase : ControllerBase
{
	public override bool IsUser()
	{
		return true;
	}

	public virtual bool IsInvalidOnTouch()
	{
		if (!Singleton<InGameManager>.IsValid())
		{
			return false;
		}
		InGameManager igm = Singleton<InGameManager>.I;
		return igm.IsDuringPause || !igm.IsValidOperation || owner == null || owner.IsDead();
	}
}
