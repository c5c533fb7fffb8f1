using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Warns about limited-time item groups (one line per group name); OK closes it.
/// </summary>
public class UI_LimitItemAlert : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ListLabel;

	private Action m_OnClose;

	public void Open(List<DailyBonusModel.LimitItemGroup> groups, Action onClose)
	{
		m_OnClose = onClose;
		List<string> names = new List<string>();
		foreach (DailyBonusModel.LimitItemGroup group in groups)
		{
			names.Add(group.cName);
		}
		m_ListLabel.text = string.Join("\n", names.ToArray());
	}

	private void OnButton(GameObject buttonObj)
	{
		Util.SafeInvoke(m_OnClose);
	}
}
