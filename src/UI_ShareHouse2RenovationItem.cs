/*
 * Shows one renovation choice: its icon, name, cost and lock, owned, in-use and selected states.
 * Taps are passed to the callback given in Setup.
 */
using System;
using UnityEngine;

public class UI_ShareHouse2RenovationItem : MonoBehaviour
{
	[SerializeField]
	protected UITexture m_renovationItem;
	[SerializeField]
	protected GameObject m_selectFrame;
	[SerializeField]
	protected GameObject m_usingFramge;
	[SerializeField]
	protected GameObject m_costFrame;
	[SerializeField]
	protected UILabel m_costText;
	[SerializeField]
	protected UILabel m_nameText;
	[SerializeField]
	protected GameObject m_lockedObject;
	[SerializeField]
	protected GameObject m_unlcokedObject;

	private RenobationItemModel m_model;
	private bool m_isSelected;
	private Action<UI_ShareHouse2RenovationItem> m_onSelect;

	public RenobationItemModel Model { get { return m_model; } }
	public bool IsSelected { get { return m_isSelected; } }

	public void OnButtonSelect()
	{
		// The owner decides what a tap means; this only forwards itself.
		Util.SafeInvoke(m_onSelect, this);
	}

	public string GetItemImagePath()
	{
		return m_model.icon;
	}

	public void Setup(RenobationItemModel model, Action<UI_ShareHouse2RenovationItem> onSelect)
	{
		m_model = model;
		m_onSelect = onSelect;
		// Draws the fields first, then sets the selection from the model's show flag so an item in
		// use starts selected.
		UpdateModel();
		SetSelect(model.show);
		ResourceManager.I.LoadAsyncRequest(GetItemImagePath(), this, (asset) =>
		{
			// Unity's overloaded bool check is false once this item has been destroyed, for
			// example when the grid is rebuilt during the load.
			if (!this)
			{
				return;
			}

			if (asset.Error != App.Network.Error.None)
			{
				// On a load error the icon keeps its previous texture.
				return;
			}

			m_renovationItem.mainTexture = asset.asset as Texture2D;
		});
	}

	protected void OnDestroy()
	{
		ResourceManager.I.Unload(this);
	}

	public void UpdateModel()
	{
		m_costText.text = string.Format("{0:#,0}", m_model.money);
		m_nameText.text = m_model.name;
		// The cost frame shows only while the item is not owned.
		m_costFrame.SetActive(!m_model.have);
		m_lockedObject.SetActive(m_model.isLock);
		m_unlcokedObject.SetActive(!m_model.isLock);
		m_usingFramge.SetActive(m_model.show);
		m_selectFrame.SetActive(m_isSelected);
	}

	public void SetSelect(bool select)
	{
		m_isSelected = select;
		m_selectFrame.SetActive(select);
	}
}
