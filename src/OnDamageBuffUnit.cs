/// <summary>A stacking buff of a passive skill that stacks when the player takes damage.</summary>
public class OnDamageBuffUnit : ActionSkillBuffParamUnit
{
}
