/// <summary>
/// Model whose result holds an id, a float value and an isValue flag.
/// </summary>
public class AttackHitModel : BaseModel
{
	public Param result;

	public class Param
	{
		public int id;

		public float value;

		public bool isValue;
	}
}
