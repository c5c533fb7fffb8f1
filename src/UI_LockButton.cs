using UnityEngine;

/// <summary>
/// A button that can be locked: locked, it shows its lock icon and does not take presses. Grayed out,
/// it looks off and does not take presses either.
/// </summary>
public class UI_LockButton : MonoBehaviour
{
	private static readonly Color GRAYOUT_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

	[SerializeField]
	private UIButton m_Button;

	[SerializeField]
	private GameObject m_LockIcon;

	[SerializeField]
	private UIWidget m_Widget;

	public void SetLock(bool isLock)
	{
		m_LockIcon.SetActive(isLock);
		SetButtonEnable(!isLock);
	}

	public void SetGrayout(bool isGrayout)
	{
		m_Widget.color = isGrayout ? GRAYOUT_COLOR : Color.white;
		SetButtonEnable(!isGrayout);
	}

	public void SetActiveLockIcon(bool isActive)
	{
		m_LockIcon.SetActive(isActive);
	}

	private void SetButtonEnable(bool isEnable)
	{
		m_Button.isEnabled = isEnable;
		if (m_Button.collider != null)
		{
			m_Button.collider.enabled = isEnable;
		}
	}
}
