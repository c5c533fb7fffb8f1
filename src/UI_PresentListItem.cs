using System;
using UnityEngine;

/// <summary>
/// One present of the present box: its name, count and message. In receive mode its button takes
/// the present at once; in select mode the button ticks it for the bulk receive (the box refuses
/// a tick past its limit).
/// </summary>
public class UI_PresentListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelNum;
	[SerializeField]
	private UILabel m_LabelMessage;
	[SerializeField]
	private GameObject m_ButtonReceive;
	[SerializeField]
	private GameObject m_ButtonSelect;
	[SerializeField]
	private GameObject m_ObjChecked;

	public PresentModel.Param m_PresentData;

	private Action<UI_PresentListItem> m_OnReceive;
	private UI_Present m_Owner;
	private UI_Present.Mode m_Mode;
	private bool m_IsSelected;

	public bool IsSelected { get { return m_IsSelected; } }

	public void Open(PresentModel.Param present, Action<UI_PresentListItem> onReceive, UI_Present owner)
	{
		m_PresentData = present;
		m_OnReceive = onReceive;
		m_Owner = owner;
		m_LabelName.text = present.name;
		m_LabelNum.text = present.num > 1 ? "x" + present.num : string.Empty;
		m_LabelMessage.text = present.message;
		m_IsSelected = owner != null && owner.m_SelectPresents != null && owner.m_SelectPresents.Contains(present.id);
	}

	public void SetMode(UI_Present.Mode mode)
	{
		m_Mode = mode;
		if (mode != UI_Present.Mode.SelectReceive)
		{
			m_IsSelected = false;
		}
		m_ButtonReceive.SetActive(mode == UI_Present.Mode.Receive);
		m_ButtonSelect.SetActive(mode == UI_Present.Mode.SelectReceive);
		m_ObjChecked.SetActive(m_IsSelected);
	}

	void OnButton(GameObject buttonObj)
	{
		switch (m_Mode)
		{
		case UI_Present.Mode.Receive:
			if (m_OnReceive != null)
			{
				m_OnReceive(this);
			}
			break;
		case UI_Present.Mode.SelectReceive:
			ToggleSelect();
			break;
		}
	}

	private void ToggleSelect()
	{
		if (m_Owner == null)
		{
			return;
		}
		bool select = !m_IsSelected;
		// The box refuses a tick past its selection limit; the item then stays unticked.
		if (!m_Owner.SetSelectPresentList(m_PresentData, select))
		{
			return;
		}
		m_IsSelected = select;
		m_ObjChecked.SetActive(m_IsSelected);
	}
}
