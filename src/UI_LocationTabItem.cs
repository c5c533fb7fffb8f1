using System;
using UnityEngine;

/// <summary>
/// One location's tab in a location group dialog: selected look, new-quest icon and a tap that
/// reports the location id.
/// </summary>
public class UI_LocationTabItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_SelectedObj;
	[SerializeField]
	private GameObject m_NewIcon;

	private int m_LocationId;
	private Action<int> m_OnSelect;

	public int LocationId
	{
		get { return m_LocationId; }
	}

	public void Setup(int locationId, Action<int> onSelect)
	{
		m_LocationId = locationId;
		m_OnSelect = onSelect;
	}

	public void SetSelected(bool selected)
	{
		m_SelectedObj.SetActive(selected);
	}

	public void ShowNewIcon(bool show)
	{
		m_NewIcon.SetActive(show);
	}

	private void OnClick()
	{
		Util.SafeInvoke(m_OnSelect, m_LocationId);
	}
}
