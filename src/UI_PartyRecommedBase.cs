using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the dialogs that propose a party: shows the recommended units and answers Yes or No.
/// OnPressOK receives the units when the proposal is taken.
/// </summary>
public class UI_PartyRecommedBase : MonoBehaviour
{
	[SerializeField]
	private List<UILabel> m_UnitNameLabels = new List<UILabel>();

	protected List<UnitModel.Param> m_Units = new List<UnitModel.Param>();

	public Action<UnitModel.Param[]> OnPressOK;
	public Action<Dialog.Result> OnClose;

	public void SetRecommendInfo(List<UnitModel.Param> units)
	{
		m_Units = new List<UnitModel.Param>(units);
		for (int i = 0; i < m_UnitNameLabels.Count; i++)
		{
			bool has = i < m_Units.Count && m_Units[i] != null && m_Units[i].Card != null;
			m_UnitNameLabels[i].gameObject.SetActive(has);
			if (has)
			{
				m_UnitNameLabels[i].text = m_Units[i].Card.name;
			}
		}
	}

	public virtual void Close(Dialog.Result result)
	{
		Util.SafeInvoke(OnClose, result);
		Destroy(gameObject);
	}

	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "BtnYes":
			Close(Dialog.Result.Yes);
			break;
		case "BtnNo":
			Close(Dialog.Result.No);
			break;
		}
	}
}
