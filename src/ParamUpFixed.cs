/// <summary>Parameter raises that do not change with anything (a fixed move speed among them).</summary>
public class ParamUpFixed
{
	private float atkRate;
	private float defRate;
	private float moveSpeedRate;

	public void Setup(PassiveSkill.ParamUpFixedData data)
	{
		if (data == null)
		{
			return;
		}
		atkRate += data.atkRate;
		defRate += data.defRate;
		moveSpeedRate += data.moveSpeedRate;
	}

	public bool IsMoveSpeedParamFixed()
	{
		return moveSpeedRate != 0f;
	}

	public float GetMoveSpeedUpRate()
	{
		return moveSpeedRate;
	}
}
