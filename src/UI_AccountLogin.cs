using System;
using UnityEngine;

/// <summary>
/// Account transfer on the title: the player types the id of the account to play on. OK takes that
/// account (the next request signs in with it), Cancel leaves everything as it was.
/// </summary>
public class UI_AccountLogin : MonoBehaviour
{
	[SerializeField] private UIInput m_InputAccount;

	private Action<bool> m_OnComplete;

	public void Open(Action<bool> onComplete)
	{
		m_OnComplete = onComplete;
		gameObject.SetActive(true);
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
			case "Button OK":
			{
				string account = m_InputAccount.value.Trim();
				if (string.IsNullOrEmpty(account)) return;
				Singleton<GlobalDataManager>.I.m_Account.userHash = account;
				Close(true);
				break;
			}
			case "Button Cancel":
				Close(false);
				break;
		}
	}

	private void Close(bool isSuccess)
	{
		Action<bool> onComplete = m_OnComplete;
		m_OnComplete = null;
		Destroy(gameObject);
		if (onComplete != null)
		{
			onComplete(isSuccess);
		}
	}
}
