using UnityEngine;

/// <summary>
/// A building menu button whose look the menu changes as a whole: shown or hidden, tinted, and a
/// note label under it.
/// </summary>
public class BuildingMenuButtonController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;

	public void ActivateObject()
	{
		gameObject.SetActive(true);
	}

	public void DeactivateObject()
	{
		gameObject.SetActive(false);
	}

	public void SetColorAll(Color color)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			if (widget != m_Label)
			{
				widget.color = color;
			}
		}
	}

	public void SetLabelText(string text)
	{
		m_Label.text = text;
		m_Label.gameObject.SetActive(!string.IsNullOrEmpty(text));
	}
}
