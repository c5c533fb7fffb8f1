using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map of a stage (the asset Stage/NNNNNNNN.asset): the placement objects and doors laid out on
/// it, and whether it is a boss stage. The generated quest decides what each of them holds.
/// </summary>
public class StageData : ScriptableObject
{
	public List<PlacementObject.SaveData> Objects = new List<PlacementObject.SaveData>();
	public List<Door.SaveData> Doors = new List<Door.SaveData>();
	public bool isBoss;

	public bool IsBoss
	{
		get { return isBoss; }
	}
}
