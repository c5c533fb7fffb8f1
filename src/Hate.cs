/// <summary>Hate one character holds for another: how much has built up and how fast it fades per second.</summary>
public class Hate
{
	public float Accumulation;
	public float Volatilization;
}
