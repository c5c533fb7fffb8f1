/*
 * Drives a renovation screen that lays out a three-row grid of purchasable design items, one row
 * per renovation type, over the current area map. Opening fetches the renovation data and builds
 * the grid. Selecting an owned item hides the row's current area model and loads a preview model
 * in its place. Locked items show their unlock text, and unowned items go through a purchase
 * dialog and then a grid rebuild. The Set button swaps committed previews into the area's model
 * dictionary and sends the selected item ids. m_loading blocks input while any request or model
 * load is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_ShareHouse2Renovation : MonoBehaviour
{
	private const int ItemWidth = 125;
	private const int ItemHeight = 125;
	/// <summary>
	/// Each row is one renovation type, so the per-type arrays below have ItemRow slots indexed by
	/// the type's integer value.
	/// </summary>
	private const int ItemRow = 3;
	private const int ItemColumn = 5;

	[SerializeField]
	protected UI_ShareHouse2RenovationItem m_item;
	[SerializeField]
	protected Transform m_itemBase;
	[SerializeField]
	protected UILabel m_eventMoney;

	private readonly List<UI_ShareHouse2RenovationItem> m_items = new List<UI_ShareHouse2RenovationItem>();
	/// <summary>
	/// For each type, the area model currently shown. It is hidden while a preview of that type
	/// exists and is replaced on commit.
	/// </summary>
	private readonly UI_AreaObject[] m_modelObjects = new UI_AreaObject[ItemRow];
	/// <summary>
	/// For each type, the preview model created by OnSelect. It is owned here until OnButtonSet
	/// moves it into the area or OnDestroy destroys it.
	/// </summary>
	private readonly UI_AreaObject[] m_tempObjects = new UI_AreaObject[ItemRow];
	/// <summary>
	/// Marks the types whose preview changed since the last commit, so OnButtonSet touches only
	/// those rows.
	/// </summary>
	private readonly bool[] m_changeType = new bool[ItemRow];

	private UI_Area m_area = null;
	private ShareHouseInviteInfoModel.Param m_param = null;
	private bool m_loading;

	public void Open()
	{
		// Overwrites the help button caption and the three costText captions that match the fixed
		// strings below; any other costText is left unchanged.
		var child = transform.FindChild("root/Button (btn_help)/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "디자인 변경이란?";
		}

		child = transform.FindChild("root/Frame");
		if (child != null)
		{
			var texts = child.GetComponentsInChildren<UILabel>();
			for (var i = 0; i < texts.Length; ++i)
			{
				if (texts[i].name != "costText")
				{
					continue;
				}

				if (texts[i].text == "壁")
				{
					texts[i].text = "벽";
				}
				else if (texts[i].text == "家\r\n具")
				{
					texts[i].text = "가\n구";
				}
				else if (texts[i].text == "床")
				{
					texts[i].text = "바\n닥";
				}
			}
		}

		OutGameManager.I.Menu.ScreenOutTopMenu(1.0f);
		m_area = OutGameManager.I.CurrentGroup as UI_Area;
		// Picks the first area model that supplies a renovation camera transform; if none does,
		// the map keeps its current view.
		var target = m_area.m_modelObjects.Select(mo => mo.Value.GetRenovationCameraTransform()).FirstOrDefault(m => m != null);
		if (target != null)
		{
			m_area.m_MapInfo.MoveTo(target, 1.0f);
		}

		StartCoroutine(_OpenImpl());
	}

	private IEnumerator _OpenImpl()
	{
		var model = GlobalDataManager.I.ShareHouseStatus;
		if (model != null)
		{
			m_eventMoney.text = string.Format("{0:#,0}", model.eventMoney);
		}

		// Rebuilding after a purchase calls this again, so the old grid is destroyed first to
		// avoid duplicate items.
		foreach (var item in m_items)
		{
			Destroy(item.gameObject);
		}

		m_items.Clear();

		var isFinished = false;
		var post = new ShareHouseInviteInfoModel.SendParam
		{
			areaId = GlobalDataManager.I.m_CurrentArea.areaId,
		};
		ShareHouseInviteInfoModel.Param ret = null;
		UI_ShareHouse2.RequestVisitorList(post, (r) =>
		{
			ret = r;
			isFinished = true;
		});
		// Polls once per frame until the visitor-list callback fires.
		while (!isFinished)
		{
			yield return null;
		}

		// A failed request leaves the grid empty and m_param unchanged.
		if (ret == null)
		{
			yield break;
		}

		m_param = ret;

		for (var typeIdx = 0; typeIdx < ItemRow; ++typeIdx)
		{
			// For each type, takes the first area model whose key equals the modelId of any item
			// of that type, or null if none matches.
			m_modelObjects[typeIdx] = m_area.m_modelObjects
				.FirstOrDefault(m => ret.renovation.items
					.Where(i => (int)i.Type == typeIdx)
					.Any(i => i.modelId == m.Key)).Value;
		}

		var idx = 0;
		for (var typeIdx = 0; typeIdx < ItemRow; ++typeIdx)
		{
			for (var valIdx = 0; valIdx < 5; ++valIdx)
			{
				var item = (GameObject)Instantiate(m_item.gameObject);
				item.transform.SetParent(m_itemBase, false);
				// Rows go from top to bottom at 125-unit spacing; for example, typeIdx 2 and
				// valIdx 3 give (375, -125).
				item.transform.localPosition = new Vector3(125 * valIdx, 125 * (1 - typeIdx), 0.0f);
				var ii = item.GetComponent<UI_ShareHouse2RenovationItem>();
				// Reads items[0..14] in order, so the data must hold at least fifteen items
				// grouped five per type in row order.
				ii.Setup(ret.renovation.items[idx], OnSelect);
				m_items.Add(ii);
				++idx;
			}
		}
	}

	private void BuyRenovationItem(RenobationItemModel model)
	{
		// The money check runs only after the player confirms, using the current global status
		// rather than a stale copy.
		var msgbox = global::UI_ShareHouseMessageBox.Open(global::UI_ShareHouseMessageBox.Type.RenovationBuy, () =>
		{
			var status = GlobalDataManager.I.ShareHouseStatus;
			if (status.eventMoney < model.money)
			{
				var msg = global::UI_ShareHouseMessageBox.Open(global::UI_ShareHouseMessageBox.Type.MessageBox, null);
				msg.SetMessage("웨이가 부족합니다");
				msg.SetTitle("디자인 변경");
				return;
			}

			var sendParam = new ShareHouseBuyRenovationItemModel.SendParam
			{
				itemId = model.id,
				areaId = GlobalDataManager.I.m_CurrentArea.areaId,
			};
			m_loading = true;
			UI_ShareHouse2.RequestBuyRenobationItem(sendParam, () =>
			{
				m_loading = false;
				var msg = global::UI_ShareHouseMessageBox.Open(global::UI_ShareHouseMessageBox.Type.MessageBox, null);
				msg.SetMessage(string.Format("{0}을(를) 구입하였습니다", model.name)); 
				msg.SetTitle("디자인 변경");
				// Money is deducted locally only after the server callback, so a failed request
				// leaves the balance untouched.
				status.eventMoney -= model.money;
				GlobalDataManager.I.SetSharehouseStatus(status);
				model.have = true;
				// Rebuilds the grid so the bought item shows as owned and the money label
				// refreshes.
				StartCoroutine(_OpenImpl());
			});
		});
		msgbox.SetMessage(string.Format("{0}을(를) 구입하시겠습니까?", model.name));
		msgbox.SetTitle("디자인 변경");
		msgbox.SetCost(model.money);
	}

	public void OnSelect(UI_ShareHouse2RenovationItem item)
	{
		if (item.IsSelected)
		{
			// 이미 선택되어 있는 상태에서 다시 선택할 경우에는 넘어간다
			return;
		}

		if (m_loading)
		{
			// 로딩 중에는 작동하지 않게 처리
			return;
		}

		// 잠김 상태인 경우 개방 조건을 보여준다
		if (item.Model.isLock)
		{
			var msg = global::UI_ShareHouseMessageBox.Open(global::UI_ShareHouseMessageBox.Type.MessageBox, null);
			msg.SetMessage(item.Model.lockDesc);
			msg.SetTitle(item.Model.name);
			return;
		}

		// 구입하지 않은 상태인 경우 구입할 수 있도록 처리
		if (!item.Model.have)
		{
			BuyRenovationItem(item.Model);
			return;
		}

		// 리노베이션 타입을 저장
		var type = item.Model.type;
		// Flags the row so OnButtonSet commits it even if this preview is later replaced.
		m_changeType[(int)item.Model.Type] = true;

		// Only one item per type stays selected, so a row's select frame moves to the tapped item.
		foreach (var i in m_items.Where(i => i.Model.type == type))
		{
			i.SetSelect(false);
		}

		item.SetSelect(true);

		// 이미 로딩되어 있는 데이터를 일시적으로 숨긴 후 해당 애셋을 로딩
		var modelObject = m_modelObjects[(int)item.Model.Type];
		if (modelObject != null)
		{
			modelObject.gameObject.SetActive(false);
		}

		// Any earlier preview for this type is discarded before the new one loads.
		var tempObject = m_tempObjects[(int)item.Model.Type];
		if (tempObject != null)
		{
			Destroy(tempObject.gameObject);
		}

		// An item without a model path leaves the row showing nothing, and committing it removes
		// the old model.
		if (string.IsNullOrEmpty(item.Model.model))
		{
			return;
		}

		// Input stays blocked until the preview exists, so Set cannot commit a half-loaded row.
		m_loading = true;
		ResourceManager.I.LoadAsyncRequest(item.Model.model, this, (asset) =>
		{
			m_loading = false;

			var posModel = new QuestListModel.ModelPosition
			{
				posZ = -1.0f,
				scale = 1.0f,
				emotionTime = 1,
				modelName = item.Model.model,
				modelId = item.Model.modelId,
			};
			var areaObject = UI_AreaModel.CreateModel(posModel, m_area.m_MapInfo);

			// Recorded per type so the next selection or OnDestroy can remove it.
			m_tempObjects[(int)item.Model.Type] = areaObject;
		});
	}

	public void OnClickHelp()
	{
		// Help is unavailable until the renovation data has loaded.
		if (m_param == null)
		{
			return;
		}

		NotificationManager.I.Open(m_param.renovation.helpUrl, null);
	}

	public void OnButtonCancel()
	{
		if(m_loading)
		{
			// 로딩 중에는 작동하지 않게 처리
			return;
		}

		// 방 공유 상보 화면으로 돌아간다
		OutGameManager.I.Menu.CloseUI();
		OutGameManager.I.Menu.ScreenInTopMenu(1.0f);
		// Returns to the share-house invite screen after dropping this UI.
		var ret = OutGameManager.I.Menu.OpenUI<UI_ShareHouse2Invite>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseInvite");
		ret.Open();
	}

	public void OnButtonSet()
	{
		if (m_loading)
		{
			// 로딩 중에는 작동하지 않게 처리
			return;
		}

		//선택된 아이템을 일부러 뽑아낸다
		var selectItems = m_items.Where(i => i.IsSelected).ToList();
		//원래 사용되던 아이템을 일부러 뽑아낸다
		var prevItems = m_items.Where(i => i.Model.show).ToList();
		// Both lists come from m_items in the same order, so equal content means nothing changed
		// and no request is sent.
		if (selectItems.SequenceEqual(prevItems))
		{
			// 선택된 아이템이랑 원래 사용되던 아이템이 같을 경우에는 넘어간다
			return;
		}

		for (var typeIdx = 0; typeIdx < ItemRow; ++typeIdx)
		{
			if (!m_changeType[typeIdx])
			{
				continue;
			}

			var modelObject = m_modelObjects[typeIdx];
			if (modelObject != null)
			{
				// The old model leaves the area dictionary and is destroyed; the preview, if any,
				// then takes its key.
				m_area.m_modelObjects.Remove(modelObject.Model.modelId);
				Destroy(modelObject.gameObject);
			}

			var tempObject = m_tempObjects[typeIdx];
			if (tempObject != null)
			{
				m_area.m_modelObjects.Add(tempObject.Model.modelId, tempObject);
			}

			// The preview now belongs to the area, so it is cleared here to keep OnDestroy from
			// destroying it.
			m_tempObjects[typeIdx] = null;
			m_modelObjects[typeIdx] = tempObject;
			m_changeType[typeIdx] = false;
		}
		
		// Flags are cleared on the previous items before being set on the new ones, so an item in
		// both lists ends up shown.
		foreach (var model in prevItems)
		{
			model.Model.show = false;
			model.UpdateModel();
		}

		foreach(var model in selectItems)
		{
			model.Model.show = true;
			model.UpdateModel();
		}

		var sendParam = new ShareHouseRenovationModel.SendParam
		{
			items = selectItems.Select((m) => m.Model.id).ToArray(),
			areaId = GlobalDataManager.I.m_CurrentArea.areaId,
		};
		m_loading = true;
		UI_ShareHouse2.RequestSetRenobationItem(sendParam, () =>
		{
			m_loading = false;
			var msg = global::UI_ShareHouseMessageBox.Open(global::UI_ShareHouseMessageBox.Type.MessageBox, null);
			msg.SetMessage(string.Format("{0} {1} {2} (으)로 디자인을 변경했습니다!", selectItems[0].Model.name, selectItems[1].Model.name, selectItems[2].Model.name));
			msg.SetTitle("디자인 변경");
		});
	}

	public void OnButtonVisitor()
	{
		if (m_loading)
		{
			// 로딩 중에는 작동하지 않게 처리
			return;
		}

		OutGameManager.I.Menu.CloseUI();
		OutGameManager.I.Menu.ScreenInTopMenu(1.0f);
		// Restores the map balloon, buttons and optional web-link list before the SNS screen opens
		// on the visitor list.
		m_area.m_MapInfo.m_AreaBalloon.gameObject.SetActive(true);
		m_area.m_MapInfo.m_Buttons.SetActive(true);
		if (m_area.m_MapInfo.m_LinkToWebList != null)
		{
			m_area.m_MapInfo.m_LinkToWebList.Show(0.0f);
		}

		var ret = OutGameManager.I.Menu.OpenUI<UI_ShareHouseSns>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseSns");
		ret.Open(() => { 
			OutGameManager.I.Menu.CloseUI();
			}, UI_ShareHouseSnsFooterButton.Type.VisitorList);
	}

	public void OnDestroy()
	{
		// Any original model still hidden by an uncommitted preview is shown again, and the
		// remaining previews are destroyed.
		foreach (var m in m_modelObjects)
		{
			if (m != null)
			{
				m.gameObject.SetActive(true);
			}
		}

		foreach (var m in m_tempObjects)
		{
			if (m != null)
			{
				Destroy(m.gameObject);
			}
		}

		ResourceManager.I.Unload(this);
	}
}
