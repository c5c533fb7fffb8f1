using UnityEngine;

/// <summary>
/// An object placed on a stage map (a switch, a barrel, a capsule, a pile a monster throws ...):
/// a stage object of no team that can be the target of an attack when it has HP.
/// </summary>
public class PlacementObject : StageObject
{
	/// <summary>How the map places the object: its type (class id * 10000 + subtype), id and transform.</summary>
	[System.Serializable]
	public class SaveData
	{
		public int objectId;
		public int typeId;
		public int count;
		public Vector3 position = Vector3.zero;
		public Vector3 rotation = Vector3.zero;
		public Vector3 scale = Vector3.one;

		public int GetTypeId()
		{
			return typeId;
		}
	}

	public int TypeId { get; private set; }
	public int SpawnId { get; private set; }
	public int GroupId { get; private set; }
	public bool IsMain { get; private set; }

	/// <summary>An object the party defends; chasing shots do not aim at it.</summary>
	public bool IsDefenceTarget;
	/// <summary>Whether shadow clones are hit by it.</summary>
	public bool IsHitShadowClone;
	/// <summary>Whether its hit ends a shadow clone.</summary>
	public bool DoesKillShadowClone = true;

	public virtual void Setup(int typeId, int spawnId, int groupId, bool isMain)
	{
		TypeId = typeId;
		SpawnId = spawnId;
		GroupId = groupId;
		IsMain = isMain;
		TeamID = -1;
		stageObjectType = StageObjectType.Object;
	}

	/// <summary>Only an object with HP is a target.</summary>
	public override bool IsTargetable
	{
		get { return MaxHp > 0 && base.IsTargetable; }
	}
}

/// <summary>A car on the stage players may ride; a force-mount car takes the rider's skills away.</summary>
public class MountableCar : PlacementObject
{
	public bool IsForceMount;
}
