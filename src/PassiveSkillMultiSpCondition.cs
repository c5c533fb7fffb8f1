/// <summary>A raise of damage while SP is below (pinch) or above (enough) a share of max SP.</summary>
public class PassiveSkillMultiSpCondition
{
	public float invokeSpRate;
	public float normDamageBoostRate;
	public float actionSkillBoostRate;
}
