/*
 * A labelled button that passes itself to the callback given in Setup when clicked. Clicks are
 * ignored while TownManager is valid and in screenshot mode.
 */
using UnityEngine;

public class UI_CharatypeButton : MonoBehaviour
{
	/// <summary>
	/// Copy of the label text from Setup, readable by the callback through the button it receives.
	/// </summary>
	public string text
	{
		get;
		private set;
	}

	/// <summary>
	/// このメソッドはUIボタンのOnClickから直接呼ばれます
	/// </summary>
	public void OnClickButton()
	{
		// IsValid is checked first, so a missing TownManager never blocks the click.
		if (Singleton<TownManager>.IsValid() && Singleton<TownManager>.I.isScreenShotMode)
		{
			return;
		}
		// Before Setup there is no callback and a click does nothing.
		if(this.onClick != null)
		{
			this.onClick(this);
		}
	}

	public void Setup(string text, System.Action<UI_CharatypeButton> onClickCallback)
	{
		m_Label.text = text;
		this.text = text;
		this.onClick = onClickCallback;
	}

	[SerializeField] private UILabel m_Label;

	private System.Action<UI_CharatypeButton> onClick = null;
}
