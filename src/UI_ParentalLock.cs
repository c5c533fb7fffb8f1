using System;
using UnityEngine;

/// <summary>
/// The parental lock password form: to set the password (Register), to remove it (Unregister) or to
/// enter it before a purchase (Auth). OK with a password of PASSWORD_LENGTH digits closes it with
/// success and that password; Cancel closes it without.
/// </summary>
public class UI_ParentalLock : MonoBehaviour
{
	public enum Type
	{
		Register,
		Unregister,
		Auth,
	}

	public const int PASSWORD_LENGTH = 4;

	[SerializeField] private UIInput m_InputPassword;
	[SerializeField] private UILabel m_LabelTitle;

	/// <summary>Gets whether the player confirmed, and the password typed.</summary>
	public Action<bool, string> m_OnClose;



	public void Open(Type type)
	{
		m_InputPassword.value = string.Empty;
		m_LabelTitle.text = type.ToString();
		gameObject.SetActive(true);
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
			case "Button OK":
			{
				string password = m_InputPassword.value;
				if (!IsValidPassword(password)) return;
				Close(true, password);
				break;
			}
			case "Button Cancel":
				Close(false, string.Empty);
				break;
		}
	}

	private static bool IsValidPassword(string password)
	{
		if (password == null || password.Length != PASSWORD_LENGTH) return false;
		foreach (char c in password)
		{
			if (c < '0' || c > '9') return false;
		}
		return true;
	}

	private void Close(bool success, string password)
	{
		Action<bool, string> onClose = m_OnClose;
		m_OnClose = null;
		Destroy(gameObject);
		if (onClose != null)
		{
			onClose(success, password);
		}
	}
}
