using UnityEngine;

/// <summary>A point of the stage where enemies of its spawn id appear, spread over its radius.</summary>
public class EnemySpawnPoint : MonoBehaviour
{
	public int spawnPointId;
	public float radius;

	private void Start()
	{
		Singleton<StageManager>.I.AddEnemySpawnPoint(this);
	}

	/// <summary>A position inside the spawn radius.</summary>
	public Vector3 GetSpawnPosition()
	{
		Vector2 offset = Random.insideUnitCircle * radius;
		return transform.position + new Vector3(offset.x, 0f, offset.y);
	}
}
