using System;
using UnityEngine;

/// <summary>
/// Dialog on a result screen showing an accessory the quest gave. OK closes it.
/// </summary>
public class UI_ResultAccessoryDialog : MonoBehaviour
{
	[SerializeField]
	private UITexture m_Icon;
	[SerializeField]
	private UILabel m_LabelName;

	private Action m_OnClose;

	public void Open(AccessoryModel.Param accessory, Action onClose)
	{
		m_OnClose = onClose;
		m_LabelName.text = accessory.name;
		m_Icon.mainTexture = Singleton<ResourceManager>.I.Load(accessory.GetImagePath()) as Texture;
		gameObject.SetActive(true);
	}

	private void OnClickOK(GameObject button)
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
