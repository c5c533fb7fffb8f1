using UnityEngine;

/// <summary>
/// Mark shown over a character while a just-touch (a timed tap) is possible. It follows the
/// character on screen and removes itself after ShowTime seconds or when the character is gone.
/// </summary>
public class JustTouchIcon : MonoBehaviour
{
	public const float ShowTime = 0.8f;
	public const float Height = 1.5f;

	// The character (its transform) the mark is over.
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
