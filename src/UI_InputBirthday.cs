/*
 * Collects a birth year and month, checks them, asks the user to confirm and sends them to the
 * server, then reports the outcome through m_OnClose. Static helpers read the player's stored
 * birthday and community flag. OK runs validation and confirmation before SendBirthDay, and Back
 * closes with false. The sent day is always 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime;

public class UI_InputBirthday : MonoBehaviour {

	[SerializeField] private UIInput				m_InputComment;

	public Action<bool>				m_OnClose;


	[SerializeField] private UIPopupList			m_PopupYear;
	[SerializeField] private UIPopupList			m_PopupMonth;
	List<string> 					m_ListStringYear;
	List<string> 					m_ListStringMonth;

	[SerializeField] private UILabel				m_LabelYear;
	[SerializeField] private UILabel				m_LabelMonth;

	int m_nYear;
	int m_nMonth;

	[SerializeField] private UI_NumSelector		m_YearSelector;
	[SerializeField] private UI_NumSelector		m_MonthSelector;

	///韓国法案に基づいて、ユーザーが生年月日を入力したかチェックする。/// 未入力の場合はfalse /// NOTE:退会したユーザーが再登録したか も 初回のRequestUpdateBirthdayまで生年月日の入力を要求する
	public static bool hasUserRegisterBirthDay()
	{
		// An empty or null stored birthday counts as not registered.
		bool b = !string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_Player.info.birthday);
		return b;
	}

	///韓国法案に基づいて、コミュニティ機能をオプトインしたかチェックする。/// NOTE: if true => on else => off. default = off.
	public static bool IsUserEnableCommunity()
	{
		bool b = Singleton<GlobalDataManager>.I.m_Player.info.communityFlag;
		return b;
	}

	public void Setup()
	{
		// Adds a message label from a prefab under the background sprite, 136 units below its
		// center.
		GameObject objInputBirthday = Instantiate(Resources.Load("UI/Prefabs/UI_KR/InputBirthdayMsg")) as GameObject;
		objInputBirthday.transform.parent = transform.Find("Sprite BG");	//s_PopupBG
		objInputBirthday.transform.localScale = Vector3.one;
		objInputBirthday.transform.localPosition = new Vector3(0f, -136f, 0f);
		
		objInputBirthday.GetComponent<UILabel>().text = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.KOREA_INPUT_BIRTHDAY_MSG);
	}
		
	private void RequestUpdateBirthday()
	{
		UserRegisterBirthdaySendParam sendParam = new UserRegisterBirthdaySendParam ();

		// Values are read from the label text, not from the popups.
		sendParam.year = m_LabelYear.text;
		sendParam.month = m_LabelMonth.text;
		sendParam.day = (1).ToString ();

		{
			int z = 0;
			// Year must parse within 1900 to 2050 and month within 1 to 12; for example, year
			// "1899" or month "13" shows the warning and nothing is sent. z is reused for both
			// parses.
			if (string.IsNullOrEmpty (sendParam.year) || string.IsNullOrEmpty (sendParam.month) || 
				!int.TryParse (sendParam.year, out z) || z < 0 || z < 1900 || z > 2050 ||			
				!int.TryParse (sendParam.month, out z) || z < 1 || z > 12) {
				Singleton<UIManager>.I.CommonUI.OpenDialog (Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WARN_BIRTHDAY), null);
				return;
			} 
		}

		// The confirm text takes year and month as format arguments 0 and 1; choosing No does
		// nothing and leaves the screen open.
		string message = String.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.CONFIRM_BIRTHDAY), sendParam.year, sendParam.month);

		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message,	(Dialog.Result sel) =>
		{
			if(sel == Dialog.Result.Yes)
			{
				this.SendBirthDay(sendParam);
			}
			else
			{}
		});

		//日が実在しない場合のチェックは行わない
	}

	//選択された年月日を送信する
	void SendBirthDay(UserRegisterBirthdaySendParam sendParam)
	{
		// The frontal collider blocks input while the request runs and is cleared only when the
		// result dialog closes.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		Singleton<NetworkManager>.I.Request<UserRegisterBirthdaySendParam, UserBirthdayModel>(
			UserBirthdayModel.URL, sendParam, (ret) =>
		{
			if (ret.Error == App.Network.Error.OK)					//リクエスト成功
			{
				// On success the returned info replaces the player's info, so
				// hasUserRegisterBirthDay then reads the new birthday.
				Singleton<GlobalDataManager>.I.m_Player.info = ret.result;
				
				string message = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.REGISTER_BIRTHDAY);
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message, (Dialog.Result sel) =>
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

					if (m_OnClose != null) { m_OnClose(true); m_OnClose = null; }
				}
				);
			}
			else 																//リクエスト失敗
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

					if(sel == Dialog.Result.Yes)
					{
						// Yes retries with the same parameters, turning the collider back on for
						// the new request.
						this.SendBirthDay(sendParam);
					}
					else
					{
						m_OnClose(false);
					}
				});
			}
		});
	}

	//コールバック
	private void OnButton(GameObject buttonObj)
	{
		string name = buttonObj.name;
		
		if (name == "Button OK") 				//1つのみの場合もwaitTouchButtonList.Contains(buttonObj)と書くこと
		{
			RequestUpdateBirthday ();
		}
		else if(name == "Button Back")
		{
			// The close callback is cleared after the call so this path fires it at most once.
			if (m_OnClose != null) { m_OnClose(false); m_OnClose = null; }
		}
	}
}
