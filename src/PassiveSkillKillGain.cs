/// <summary>HP and SP a player gains every intervalKillGainCount kills.</summary>
public class PassiveSkillKillGain
{
	public int intervalKillGainCount;
	public int gainEffectId;
	public float hpKillGainRate;
	public float hpKillGainValue;
	public float spKillGainRate;
	public float spKillGainValue;
	public int killCount;
}
