using UnityEngine;

/// <summary>
/// Skill cut-in across the battle screen. OnCompleteRemove ends it at once and hides it.
/// </summary>
public class CutIn : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Root;

	public void OnCompleteRemove()
	{
		iTween.Stop(m_Root);
		m_Root.SetActive(false);
	}
}
