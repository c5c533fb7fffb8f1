using UnityEngine;

/// <summary>
/// The level-up logo of the soul board: the new level under the logo, which hides before the
/// logo's blurred trail falls onto the level counter.
/// </summary>
public class UI_UnitEnhanceLevelupLogo : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelLevel;
	[SerializeField]
	private GameObject m_ObjTrail;

	public void Init(int level)
	{
		m_LabelLevel.text = level.ToString();
		m_LabelLevel.gameObject.SetActive(true);
		m_ObjTrail.SetActive(false);
	}

	public void HideLevel()
	{
		m_LabelLevel.gameObject.SetActive(false);
	}

	public void ShowTrail()
	{
		m_ObjTrail.SetActive(true);
	}
}
