using UnityEngine;

/// <summary>
/// "!" mark over an enemy that has just noticed the party. It follows the enemy on screen and
/// removes itself after ShowTime seconds or when the enemy is gone.
/// </summary>
public class ExclamationIcon : MonoBehaviour
{
	public const float ShowTime = 1.0f;
	public const float Height = 2.0f;

	// The enemy (its transform) the mark is over.
	public Transform parent;

	private float m_Timer;

	private void LateUpdate()
	{
		m_Timer += Time.deltaTime;
		if (parent == null || m_Timer >= ShowTime)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = DamageDataAggregator.ToUIPosition(parent.position + Vector3.up * Height);
		transform.localScale = Vector3.one;
	}
}
