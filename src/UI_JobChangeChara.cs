/*
 * Shows a unit's bust image, name and a message, and calls the completion callback on the first
 * click or button press. Later clicks do nothing, because the callback is cleared before it runs.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows a unit after its job change with a message; a tap closes it.
/// </summary>
public class UI_JobChangeChara : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelMessage;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UITexture m_TextureChara;

	private Action m_OnComplete;

	public void Open(UnitModel.Param unit, string message, Action onComplete)
	{
		m_OnComplete = onComplete;
		m_LabelMessage.text = message;
		m_LabelName.text = unit.Name;
		m_TextureChara.mainTexture = Singleton<ResourceManager>.I.Load(CardModel.Param.GetImagePath(CardModel.Param.ImageKind.Bust, unit.Card.cId)) as Texture2D;
		gameObject.SetActive(true);
	}

	void OnClick()
	{
		Action onComplete = m_OnComplete;
		m_OnComplete = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	void OnButton(GameObject buttonObj)
	{
		OnClick();
	}
}
