using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Costume (style) choice of a unit that has advanced its job: one button per style level it has
/// unlocked. Choosing another style sends the change and reports the changed unit; closing
/// without a change reports null.
/// </summary>
public class UI_ChangeCostumeMenu : MonoBehaviour
{
	private const float BUTTON_SPACE = 140f;

	[SerializeField]
	private Transform m_ButtonRoot;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private GameObject m_ObjBG;

	private UnitModel.Param m_Unit;
	private Action<UnitModel.Param> m_OnClose;
	private bool m_IsChanged;

	public int CurrentStyleLevel { get { return m_Unit.Card.advancedJobInfo.styleLevel; } }

	public void Open(UnitModel.Param unit, Action<UnitModel.Param> onClose, bool bgFlag)
	{
		m_Unit = unit;
		m_OnClose = onClose;
		m_IsChanged = false;
		m_ObjBG.SetActive(bgFlag);
		m_LabelName.text = unit.Name;

		// Styles 0 to the job level are open.
		int maxStyle = unit.Card.advancedJobInfo.level;
		for (int i = 0; i <= maxStyle; i++)
		{
			var buttonObject = Instantiate(Resources.Load("UI/Prefabs/UI_ChangeCostumeButton")) as GameObject;
			buttonObject.name = "Style" + i;
			buttonObject.transform.parent = m_ButtonRoot;
			buttonObject.transform.localScale = Vector3.one;
			buttonObject.transform.localPosition = Vector3.right * BUTTON_SPACE * i;
			var message = buttonObject.GetComponent<UIButtonMessage>() ?? buttonObject.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnButton";
		}
	}

	void OnButton(GameObject buttonObj)
	{
		int style;
		if (buttonObj.name.StartsWith("Style") && int.TryParse(buttonObj.name.Substring("Style".Length), out style))
		{
			RequestChangeStyle(style);
			return;
		}
		Close();
	}

	public void RequestChangeStyle(int styleLevel)
	{
		if (styleLevel == CurrentStyleLevel)
		{
			return;
		}
		var param = new ChangeStyleModel.SendParam();
		param.ucId = m_Unit.Card.ucId.ToString();
		param.jobLevel = m_Unit.Card.advancedJobInfo.level;
		param.styleLevel = styleLevel;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<ChangeStyleModel.SendParam, ChangeStyleModel>(ChangeStyleModel.URL, param, (ChangeStyleModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			ReplaceCard(ret.result.card);
			m_IsChanged = true;
		});
	}

	/// <summary>
	/// The unit and the player's stock take the changed card.
	/// </summary>
	private void ReplaceCard(CardModel.Param card)
	{
		List<CardModel.Param> stock = Singleton<GlobalDataManager>.I.m_Player.stockCards;
		int index = stock.FindIndex(c => c.ucId == card.ucId);
		if (index >= 0)
		{
			stock[index] = card;
		}
		m_Unit.Card = card;
	}

	public void Close()
	{
		Action<UnitModel.Param> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_IsChanged ? m_Unit : null);
		}
	}
}
