using UnityEngine;

/// <summary>
/// One sub-button of a footer list: its sub-category index within its main button, and a banner it can
/// show. A click goes to the main button it belongs to.
/// </summary>
public class UI_FooterSubButton : MonoBehaviour
{
	[SerializeField]
	private int m_subcategory;

	[SerializeField]
	private UITexture m_textureBanner;

	public int Subcategory
	{
		get { return m_subcategory; }
	}

	public void SetBanner(Texture texture)
	{
		m_textureBanner.mainTexture = texture;
		m_textureBanner.gameObject.SetActive(texture != null);
	}

	public void ClearBanner()
	{
		m_textureBanner.mainTexture = null;
		m_textureBanner.gameObject.SetActive(false);
	}

	void OnClick()
	{
		UI_FooterMainButton mainButton = GetComponentInParent<UI_FooterMainButton>();
		if (mainButton != null)
		{
			mainButton.OnSubButton(m_subcategory);
		}
	}
}
