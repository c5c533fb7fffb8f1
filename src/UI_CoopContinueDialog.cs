using System;
using UnityEngine;

/// <summary>
/// Line dialog of a co-op battle asking the player whose character fell to continue (pay
/// crystals) or retire. It drops in from the top; a button press reports the choice and closes
/// the dialog.
/// </summary>
public class UI_CoopContinueDialog : MonoBehaviour
{
	public enum ButtonType
	{
		Yes,
		Retire
	}

	public const string OpenTweenName = "OpenLineDialog1";
	public const float OpenTime = 0.3f;

	[SerializeField]
	private UILabel m_LabelMessage;
	[SerializeField]
	private UILabel m_LabelContinueNum;

	private Action<ButtonType> m_OnButtonSelect;
	private Action m_OnClose;

	public void Open(string targetName, int continueJewelNum, int maxContinueNum, Action<ButtonType> onButtonSelect, Action onClose)
	{
		m_OnButtonSelect = onButtonSelect;
		m_OnClose = onClose;
		m_LabelMessage.text = string.Format("{0}: {1}", targetName, continueJewelNum);
		m_LabelContinueNum.text = maxContinueNum.ToString();
		gameObject.SetActive(true);
		Vector3 pos = transform.localPosition;
		transform.localPosition = pos + Vector3.up * 200f;
		iTween.MoveTo(gameObject, iTween.Hash("name", OpenTweenName, "position", pos, "islocal", true, "time", OpenTime));
	}

	/// <summary>
	/// Slides the dialog to localPosition (out of the way of the emotion menu, or back).
	/// </summary>
	public void Move(Vector3 localPosition)
	{
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", localPosition, "islocal", true, "time", OpenTime));
	}

	private void Select(ButtonType button)
	{
		// Buttons are ignored while the dialog is still dropping in.
		if (iTween.IsRunningByName(gameObject, OpenTweenName))
		{
			return;
		}
		Action<ButtonType> onButtonSelect = m_OnButtonSelect;
		Action onClose = m_OnClose;
		m_OnButtonSelect = null;
		m_OnClose = null;
		Destroy(gameObject);
		// Closed first, so that a choice that opens the dialog again gets a new one.
		if (onClose != null)
		{
			onClose();
		}
		if (onButtonSelect != null)
		{
			onButtonSelect(button);
		}
	}

	private void OnClickYes(GameObject button)
	{
		Select(ButtonType.Yes);
	}

	private void OnClickRetire(GameObject button)
	{
		Select(ButtonType.Retire);
	}
}
