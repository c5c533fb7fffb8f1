using UnityEngine;

/// <summary>
/// The NEW badge: it pulses and shines while it is shown.
/// </summary>
public class UI_NewIcon : MonoBehaviour
{
	private static readonly Vector3 EXPAND_SCALE = new Vector3(1.2f, 1.2f, 1f);
	private static readonly Vector3 DEFAULT_SCALE = Vector3.one;

	[SerializeField]
	private UISpriteAnimation m_Shine;

	/// <summary>Makes a NEW badge object pulse at its usual sizes, with its shine.</summary>
	public static void NewAnimation(GameObject newObject, UISpriteAnimation shine)
	{
		UI_NewIconButtonBase.NewAnimation(EXPAND_SCALE, DEFAULT_SCALE, newObject, shine);
	}

	public void PlayAnimation()
	{
		NewAnimation(gameObject, m_Shine);
	}

	public void StopAnimation()
	{
		iTween.StopByName(gameObject, UI_NewIconButtonBase.ITWEEN_ANIM_NAME);
		transform.localScale = DEFAULT_SCALE;
		if (m_Shine != null)
		{
			m_Shine.Pause();
		}
	}
}
