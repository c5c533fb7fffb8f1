/*
 * Toggle for one exclusion flag. Setup shows the on or off graphic from the current SortData.
 * Pressing the off graphic reports the flag as set to onSelect, and pressing the on graphic
 * reports it as cleared.
 */
using System;
using UnityEngine;

public class UI_ShareHouseFilterButton : MonoBehaviour {

	[SerializeField] protected GameObject m_onButton = null;
	[SerializeField] protected GameObject m_offButton = null;
	[SerializeField] protected UI_ShareHouse2VisitorList.SortData.FilterType m_filter;

	private Action<UI_ShareHouse2VisitorList.SortData.FilterType, bool> m_onSelect;

	public UI_ShareHouse2VisitorList.SortData.FilterType Filter { get { return m_filter; } }

	public void Setup( UI_ShareHouse2VisitorList.SortData data, Action<UI_ShareHouse2VisitorList.SortData.FilterType, bool> onSelect ) {
		m_onSelect = onSelect;
		bool on = data.GetFilter( m_filter );
		m_onButton.SetActive( on );
		m_offButton.SetActive( !on );
	}

	protected void OnButtonOff() {
		Util.SafeInvoke( m_onSelect, m_filter, true );
	}

	protected void OnButtonOn() {
		Util.SafeInvoke( m_onSelect, m_filter, false );
	}
}
