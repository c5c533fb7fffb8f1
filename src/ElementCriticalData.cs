/// <summary>More critical damage with one element (type is a Refer.ElementType).</summary>
public class ElementCriticalData
{
	public int type;
	public float rate;

	public ElementCriticalData(int type, float rate)
	{
		this.type = type;
		this.rate = rate;
	}
}
