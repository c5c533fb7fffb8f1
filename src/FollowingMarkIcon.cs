using UnityEngine;

/// <summary>
/// A mark over a character (an enemy's "!", a just-touch mark). It follows the character on screen
/// at HeightOverParent above it and removes itself after ShowSeconds or when the character is gone.
/// </summary>
public abstract class FollowingMarkIcon : MonoBehaviour
{
	// The character (its transform) the mark is over.
	public Transform parent;

	private float m_Timer;

	/// <summary>
	/// Seconds the mark shows.
	/// </summary>
	protected abstract float ShowSeconds { get; }

	/// <summary>
	/// How high over the character the mark is.
	/// </summary>
	protected abstract float HeightOverParent { get; }

	private void LateUpdate()
	{
		m_Timer += Time.deltaTime;
		if (parent == null || m_Timer >= ShowSeconds)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = DamageDataAggregator.ToUIPosition(parent.position + Vector3.up * HeightOverParent);
		transform.localScale = Vector3.one;
	}
}
