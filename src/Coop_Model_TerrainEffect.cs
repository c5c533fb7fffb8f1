using System;

/// <summary>
/// A terrain effect reaching a character: the attack id and hit order name the hit data, and the
/// priority decides whether it replaces the current terrain effect.
/// </summary>
[Serializable]
public class Coop_Model_TerrainEffect : Coop_Model_Base
{
	public int aid;
	public int oid;
	public int pid;

	public int AtkId { get { return aid; } set { aid = value; } }
	public int OrderId { get { return oid; } set { oid = value; } }
	public int PriorityId { get { return pid; } set { pid = value; } }

	public Coop_Model_TerrainEffect()
	{
		packet_type = PACKET_TYPE.TERRAIN_EFFECT;
	}
}
