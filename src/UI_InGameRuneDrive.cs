using UnityEngine;

/// <summary>
/// Rune drive button and its menu. Pressing the button opens the menu; the menu opens towards
/// the screen centre, away from the minimap side.
/// </summary>
public class UI_InGameRuneDrive : MonoBehaviour
{
	public const float MenuOffsetX = 120f;

	[SerializeField]
	private GameObject m_Menu;

	private bool m_IsMiniMapLeft;

	private bool IsOpen { get; set; }

	private void Awake()
	{
		m_Menu.SetActive(false);
	}

	private void OnClick()
	{
		if (IsOpen)
		{
			Close(false);
		}
		else
		{
			Open();
		}
	}

	public void Open()
	{
		IsOpen = true;
		m_Menu.SetActive(true);
		OnChangeMiniMapIconSide(m_IsMiniMapLeft);
	}

	/// <summary>
	/// isImmediate closes without the closing motion (used when a cut-in resets the HUD).
	/// </summary>
	public void Close(bool isImmediate)
	{
		IsOpen = false;
		if (isImmediate)
		{
			iTween.Stop(m_Menu);
		}
		m_Menu.SetActive(false);
	}

	public void OnChangeMiniMapIconSide(bool isMiniMapLeft)
	{
		m_IsMiniMapLeft = isMiniMapLeft;
		m_Menu.transform.localPosition = new Vector3(isMiniMapLeft ? MenuOffsetX : -MenuOffsetX, 0f, 0f);
	}
}
