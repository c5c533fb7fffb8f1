using UnityEngine;

/// <summary>
/// A logo (quest clear, class up, building complete) played by its animation.
/// </summary>
public class Logo : MonoBehaviour
{
	[SerializeField]
	private Animation m_TargetAnimation;

	/// <summary>The animation that plays the logo: the one set on it, else its own.</summary>
	public Animation targetAnimation
	{
		get
		{
			if (m_TargetAnimation == null)
			{
				m_TargetAnimation = GetComponentInChildren<Animation>();
			}
			return m_TargetAnimation;
		}
	}
}
