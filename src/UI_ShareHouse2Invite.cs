/*
 * Drives the share-house invite screen. It hides the area map's balloon and buttons, fetches the
 * invite info for the current area, and then shows either the invite button or a countdown with a
 * boost button for the random and the premium invite. Update keeps refreshing a countdown until
 * its remaining time runs out. Invite and boost requests check the locally held event money, send
 * the request, subtract the cost on success and push the new status to GlobalDataManager. While a
 * request is in flight m_param is null, which makes Update and the handlers that check it do
 * nothing.
 */
using System;
using System.Linq;
using UnityEngine;

public class UI_ShareHouse2Invite : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_randomInviteRemainText;
	[SerializeField]
	protected UILabel m_premiumInviteRemainText;
	[SerializeField]
	protected GameObject m_randomInviteButton;
	[SerializeField]
	protected GameObject m_premiumInviteButton;
	[SerializeField]
	protected GameObject m_randomBoostButton;
	[SerializeField]
	protected GameObject m_premiumBoostButton;
	[SerializeField]
	protected UILabel m_eventMoney;

	/// <summary>
	/// Set in Open from the current group; Close uses it to show again the map widgets that Open
	/// hid.
	/// </summary>
	private UI_Area m_area;
	/// <summary>
	/// Invite info from the server. It is null until the first reply arrives and again while an
	/// invite or boost request is pending.
	/// </summary>
	private ShareHouseInviteInfoModel.Param m_param;

	public void Open()
	{
		var title = transform.FindChild("root/Frame/Title/TitleLabel");
		if (title)
		{
			title.GetComponent<UILabel>().text = "캐릭터 부르기";
		}

		var helpTitle = transform.FindChild("root/Button (btn_help)/Label");
		if (helpTitle)
		{
			helpTitle.GetComponent<UILabel>().text = "캐릭터 부르기란?";
		}

		var helpMessage = transform.FindChild("root/Frame/boost/label");
		if (helpMessage)
		{
			helpMessage.SetLocalPositionX(90f);
			helpMessage.GetComponent<UILabel>().text = "※웨이를 지불하면 바로\r\n사용하실 수 있습니다.";
		}

		// Open assumes the current group is a UI_Area.
		m_area = OutGameManager.I.CurrentGroup as UI_Area;
		m_area.m_MapInfo.m_AreaBalloon.gameObject.SetActive(false);
		m_area.m_MapInfo.m_Buttons.SetActive(false);
		if (m_area.m_MapInfo.m_LinkToWebList != null)
		{
			m_area.m_MapInfo.m_LinkToWebList.Hide();
		}

		// The reply arrives asynchronously, so the buttons start hidden and Update fills them in
		// once m_param is set.
		UI_ShareHouse2.RequestVisitorList(new ShareHouseInviteInfoModel.SendParam()
		{
			areaId = GlobalDataManager.I.m_CurrentArea.areaId,
		}, (ret) =>
		{
			m_param = ret;
		});
		m_randomInviteButton.SetActive(false);
		m_premiumInviteButton.SetActive(false);
		m_randomBoostButton.SetActive(false);
		m_premiumBoostButton.SetActive(false);
		m_randomInviteRemainText.gameObject.SetActive(false);
		m_premiumInviteRemainText.gameObject.SetActive(false);

		// Setup runs now and again each time the share-house status change event fires, which
		// keeps the money label current; OnDestroy removes the handler.
		GlobalDataManager.I.OnChangeSharehouseStatus += Setup;
		Setup();
	}

	private void Setup()
	{
		var status = GlobalDataManager.I.ShareHouseStatus;
		if (status != null)
		{
			// Formats with thousands separators, so 12345 becomes 12,345 under a culture that uses
			// commas.
			m_eventMoney.text = string.Format("{0:#,0}", status.eventMoney);
		}
	}

	protected void OnDestroy()
	{
		if (GlobalDataManager.IsValid())
		{
			GlobalDataManager.I.OnChangeSharehouseStatus -= Setup;
		}
	}

	protected void Update()
	{
		if (m_param == null) { return; }

		// Each button is re-evaluated every frame only while it is hidden. During the cooldown
		// this refreshes the countdown text, and once the time reaches zero the invite button
		// becomes active and is no longer checked.
		if (!m_randomInviteButton.activeSelf)
		{
			UpdateRandomInviteButton();
		}
		if (!m_premiumInviteButton.activeSelf)
		{
			UpdatePremiumInviteButton();
		}
	}

	public void UpdateRandomInviteButton()
	{
		// A positive remaining time means the random invite is still cooling down, so the boost
		// button and the countdown replace the invite button.
		var time = m_param.people.GetInviteRemainingTime();
		if (time.TotalSeconds > 0)
		{
			m_randomInviteButton.SetActive(false);
			m_randomBoostButton.SetActive(true);
			m_randomInviteRemainText.gameObject.SetActive(true);
			m_randomInviteRemainText.text = "사용 가능 기간까지 앞으로" + TownManager.GetRemainingTimeString(time);
		}
		else
		{
			m_randomInviteButton.SetActive(true);
			m_randomBoostButton.SetActive(false);
			m_randomInviteRemainText.gameObject.SetActive(false);
		}
	}

	private void UpdatePremiumInviteButton()
	{
		// Same switching as the random invite, using the premium remaining time.
		var time = m_param.people.GetPremiumInviteRemainingTime();
		if (time.TotalSeconds > 0)
		{
			m_premiumInviteButton.SetActive(false);
			m_premiumBoostButton.SetActive(true);
			m_premiumInviteRemainText.gameObject.SetActive(true);
			m_premiumInviteRemainText.text = "사용 가능 기간까지 앞으로" + TownManager.GetRemainingTimeString(time);
		}
		else
		{
			m_premiumInviteButton.SetActive(true);
			m_premiumBoostButton.SetActive(false);
			m_premiumInviteRemainText.gameObject.SetActive(false);
		}
	}

	public void OnClickHelp()
	{
		if (m_param == null) { return; }

		NotificationManager.I.Open(m_param.people.helpUrl, null, true);
	}

	public void OnButtonCancel()
	{
		// Cancel is ignored until the info has loaded and while a request is pending.
		if (m_param == null) { return; }

		Close();
	}

	private void Close()
	{
		OutGameManager.I.Menu.CloseUI();
		m_area.m_MapInfo.m_AreaBalloon.gameObject.SetActive(true);
		m_area.m_MapInfo.m_Buttons.SetActive(true);
		if (m_area.m_MapInfo.m_LinkToWebList != null)
		{
			m_area.m_MapInfo.m_LinkToWebList.Show(0f);
		}
	}

	public void OnButtonRenovation()
	{
		OutGameManager.I.Menu.CloseUI();
		var ui = OutGameManager.I.Menu.OpenUI<UI_ShareHouse2Renovation>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseRenovation");
		ui.Open();
	}

	public void OnButtonVisitor()
	{
		// Close restores the map widgets before the SNS screen opens on its visitor list tab; that
		// screen's close callback only closes the current UI.
		Close();
		var ui = OutGameManager.I.Menu.OpenUI<UI_ShareHouseSns>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseSns");
		ui.Open(() =>
		{
			OutGameManager.I.Menu.CloseUI();
		}, UI_ShareHouseSnsFooterButton.Type.VisitorList);
	}

	public void OnButtonInviteRandom()
	{
		if (m_param == null) { return; }

		Invite(UI_ShareHouseMessageBox.Type.RandomInvite, new ShareHouseInviteModel.SendParam()
		{
			useMoney = m_param.people.inviteNeedMoney,
			areaId = GlobalDataManager.I.m_CurrentArea.areaId,
		}, m_param.people.inviteNeedMoney);
	}

	public void OnButtonInvitePremium()
	{
		if (m_param == null) { return; }

		// When premium invites are disabled, a message box is shown instead. It uses one text if
		// any room item is not yet owned and the other if all items are owned.
		if (!m_param.people.enablePremiumInvite)
		{
			var message = UI_ShareHouseMessageBox.Open(UI_ShareHouseMessageBox.Type.MessageBox, null, null);
			message.SetMessage(!m_param.people.items.All(i => i.have) ? "현재의 방 디자인으로는\n미방문 캐릭터가 놀러오지 않습니다" : "더이상 새로운 캐릭터를 부를 수 없습니다.");
			message.SetTitle("캐릭터 부르기");
			return;
		}

		// Only the premium request sets type to 1; the random invite leaves it at its default.
		Invite(UI_ShareHouseMessageBox.Type.PremiumInvite, new ShareHouseInviteModel.SendParam()
		{
			type = 1,
			useMoney = m_param.people.invitePremiumNeedMoney,
			areaId = GlobalDataManager.I.m_CurrentArea.areaId,
		}, m_param.people.invitePremiumNeedMoney);
	}

	/// <summary>
	/// Shows a confirmation box priced at money. Everything inside the callback runs only after the
	/// user confirms, and post gets its balance filled in right before sending.
	/// </summary>
	private void Invite(UI_ShareHouseMessageBox.Type type, ShareHouseInviteModel.SendParam post, int money)
	{
		var messageBox = UI_ShareHouseMessageBox.Open(type, () =>
		{
			var status = GlobalDataManager.I.ShareHouseStatus;
			// The money check uses the locally cached status. For example, 300 held against a cost
			// of 500 shows the shortage message and sends nothing.
			if (status.eventMoney < money)
			{
				// 웨이가 부족
				var message = UI_ShareHouseMessageBox.Open(UI_ShareHouseMessageBox.Type.MessageBox, null, null);
				message.SetMessage("웨이가 부족합니다");
				message.SetTitle("캐릭터 부르기");
				return;
			}

			post.nowMoney = status.eventMoney;

			// This plain box stays up for the duration of the request and is destroyed when the
			// reply arrives.
			var bg = UI_ShareHouseMessageBox.Open(UI_ShareHouseMessageBox.Type.None, null, null);
			var prevParam = m_param;
			// Nulling m_param blocks Update and the guarded handlers during the request. A null
			// reply restores the previous value, so the screen works again.
			m_param = null;
			UI_ShareHouse2.RequestInvite(post, (ret) =>
			{
				Destroy(bg.gameObject);
				if (ret == null) { m_param = prevParam; return; }

				// On success the cost is subtracted locally, so 1,000 - 300 leaves 700. The people
				// count becomes the server's nowPeople plus addPeople.
				status.eventMoney -= money;
				status.eventPeople = ret.nowPeople + ret.addPeople;
				GlobalDataManager.I.SetSharehouseStatus(status);

				// This screen closes before the result screen opens. When the result finishes, the
				// area scene is reloaded if IsAreaReload is set; otherwise a fresh invite screen
				// is opened.
				OutGameManager.I.Menu.CloseUI();
				var ui = OutGameManager.I.Menu.OpenUI<UI_ShareHouse2InviteResult>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseInviteResult");
				ui.Open(ret, () =>
				{
					if (ret.IsAreaReload)
					{
						OutGameManager.I.ChangeScene(OutGameManager.Scene.Area, true);
					}
					else
					{
						var invite = OutGameManager.I.Menu.OpenUI<UI_ShareHouse2Invite>("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseInvite");
						invite.Open();
					}
				});
			});
		}, null);
		messageBox.SetCost(money);
	}

	public void OnButtonBoost()
	{
		if (m_param == null) { return; }

		var cost = m_param.people.GetBoostMoney();
		if (cost <= 0)
		{
			// もう十分使用可能
			return;
		}

		var messageBox = UI_ShareHouseMessageBox.Open(UI_ShareHouseMessageBox.Type.BoostInvite, () =>
		{
			// 그러면 보낼 파라미터
			var status = GlobalDataManager.I.ShareHouseStatus;
			if (status.eventMoney < cost)
			{
				// 웨이가 부족
				var message = UI_ShareHouseMessageBox.Open(UI_ShareHouseMessageBox.Type.MessageBox, null, null);
				message.SetMessage("웨이가 부족합니다");
				message.SetTitle("캐릭터 부르기");
				return;
			}

			// nowMoney sends the client's current balance alongside the amount to spend.
			var post = new ShareHouseInviteBoostModel.SendParam()
			{
				areaId = GlobalDataManager.I.m_CurrentArea.areaId,
				useMoney = cost,
				nowMoney = status.eventMoney,
			};
			var prevParam = m_param;
			m_param = null;
			UI_ShareHouse2.RequestInviteBoost(post, ret =>
			{
				if (ret == null) { m_param = prevParam; return; }
				// The boost reply carries fresh invite info. It replaces m_param, so the next
				// Update re-checks the hidden buttons against it.
				m_param = ret.result;
				status.eventMoney -= cost;
				GlobalDataManager.I.SetSharehouseStatus(status);

				var message = UI_ShareHouseMessageBox.Open(UI_ShareHouseMessageBox.Type.MessageBox, null, null);
				message.SetTitle("캐릭터 부르기");
				message.SetMessage("캐릭터를 바로 부를 수 있습니다!");
			});

		}, null);
		messageBox.SetCost(cost);
	}
}
