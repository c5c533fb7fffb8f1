using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result page of a draw: one icon per drawn character, marked new or duplicate (a duplicate
/// turns into a rune), the crystals left and the buttons to draw again or go back.
/// </summary>
public class UI_GachaCharaResultMulti : MonoBehaviour
{
	private const float ICON_SPACE = 140f;
	private const int ICON_PER_LINE = 4;

	[SerializeField]
	private Transform m_IconRoot;
	[SerializeField]
	private UILabel m_LabelCrystal;
	[SerializeField]
	private UILabel m_LabelCampaign;
	[SerializeField]
	private GameObject m_ButtonAgain;

	public UI_Gacha Owner { get; set; }

	private Action<bool> m_OnClose;
	private List<UI_PresentIcon> m_Icons = new List<UI_PresentIcon>();
	private List<bool> m_IsNew = new List<bool>();

	public List<UI_PresentIcon> Icons { get { return m_Icons; } }
	public List<bool> IsNew { get { return m_IsNew; } }

	/// <summary>
	/// onClose gets true for "draw again" and false for "back".
	/// </summary>
	public void Open(GachaExeModel.Param result, Action<bool> onClose)
	{
		m_OnClose = onClose;
		foreach (var icon in m_Icons)
		{
			Destroy(icon.gameObject);
		}
		m_Icons.Clear();
		m_IsNew.Clear();

		for (int i = 0; i < result.order.Count; i++)
		{
			var order = result.order[i];
			// A drawn character the player already had comes with a rune among the present items.
			bool isNew = result.presentItems.Find(p => p.iId == order.iId) == null;
			var iconObject = Instantiate(Resources.Load("UI/Prefabs/UI_PresentIcon")) as GameObject;
			iconObject.name = "Result" + i;
			iconObject.transform.parent = m_IconRoot;
			iconObject.transform.localScale = Vector3.one;
			iconObject.transform.localPosition = new Vector3((i % ICON_PER_LINE) * ICON_SPACE, -(i / ICON_PER_LINE) * ICON_SPACE, 0f);
			var icon = iconObject.GetComponent<UI_PresentIcon>();
			var info = UI_PresentIcon.ToIconInfo(order.card);
			info.name = isNew ? order.card.name + " NEW" : order.card.name;
			icon.SetPresent(info);
			m_Icons.Add(icon);
			m_IsNew.Add(isNew);
		}
		m_ButtonAgain.SetActive(result.gachaEndFlag == 0);
		UpdateCampaignInfo(result.campaignGachaInfo);
		RefreshCrystalNum(result.gachaMaster);
		// The gacha blocked taps while it tore the draw scene down; the page takes them once shown.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
	}

	public void UpdateCampaignInfo(CampaignGachaInfo campaignInfo)
	{
		m_LabelCampaign.text = campaignInfo != null ? campaignInfo.desc : string.Empty;
	}

	public void RefreshCrystalNum(GachaMaster master)
	{
		m_LabelCrystal.text = Singleton<GlobalDataManager>.I.m_Player.status.crystal.ToString("#,0");
		// Drawing again needs the price unless the gacha takes tickets.
		if (master != null && master.costItem == null)
		{
			m_ButtonAgain.SetActive(m_ButtonAgain.activeSelf && Singleton<GlobalDataManager>.I.m_Player.status.crystal >= master.crystalNum);
		}
	}

	void OnButton(GameObject buttonObj)
	{
		if (m_OnClose != null)
		{
			m_OnClose(buttonObj.name == "Button Again");
		}
	}
}
