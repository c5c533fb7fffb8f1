using UnityEngine;

/// <summary>
/// Slide-out menu of the photo mode that lists the poses and costumes of the shown character. It
/// opens and closes with its tab; while idle changes are suppressed the character keeps its pose.
/// </summary>
public class UI_ChangeCostumeSliderMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Body;

	private bool m_IsOpen;
	private bool m_IsSuppressIdleChange;

	public bool IsOpen { get { return m_IsOpen; } }
	public bool IsSuppressIdleChange { get { return m_IsSuppressIdleChange; } }

	public void Open()
	{
		m_IsOpen = true;
		m_Body.SetActive(true);
	}

	public void Close()
	{
		m_IsOpen = false;
		m_Body.SetActive(false);
	}

	/// <summary>
	/// Back to the first state: closed, idle changes allowed.
	/// </summary>
	public void Reset()
	{
		Close();
		m_IsSuppressIdleChange = false;
	}

	public void SuppressIdleChange(bool isSuppress)
	{
		m_IsSuppressIdleChange = isSuppress;
	}

	void OnClickTab(GameObject buttonObj)
	{
		if (m_IsOpen)
		{
			Close();
		}
		else
		{
			Open();
		}
	}
}
