using System;
using UnityEngine;

/// <summary>
/// Base of the out-game screens (title, area, gacha ...). The OutGameManager opens the screen of the
/// scene it changes to and closes it on leaving; Open reports whether the screen could be shown.
/// </summary>
public class UIController : MonoBehaviour
{
	/// <summary>A count badge on a screen's button: the number, hidden at zero.</summary>
	public class UIBadge : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_Label;

		public void SetNum(int num)
		{
			m_Label.text = num.ToString();
			gameObject.SetActive(num > 0);
		}
	}

	public virtual void Open(Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		if (onComplete != null)
		{
			onComplete(true);
		}
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
