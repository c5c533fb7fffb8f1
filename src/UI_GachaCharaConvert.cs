using System;
using UnityEngine;

/// <summary>
/// Section of a gacha panel that offers converting the player's tickets. It takes room in the
/// panel only while shown; after a conversion the gacha reloads through the given action.
/// </summary>
public class UI_GachaCharaConvert : MonoBehaviour
{
	private const float HEIGHT = 180f;

	[SerializeField]
	private Transform m_BottomAnchor;

	private ConvertTicketInfo m_Info;
	private Action m_ReloadAction;
	private float m_BaseY;
	private bool m_IsBaseYSet;

	public ConvertTicketInfo Info { get { return m_Info; } }

	public void SetLocalOffsetY(float offsetY)
	{
		if (!m_IsBaseYSet)
		{
			m_BaseY = transform.localPosition.y;
			m_IsBaseYSet = true;
		}
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, m_BaseY + offsetY, pos.z);
	}

	public void Open(ConvertTicketInfo info, Action reloadAction)
	{
		m_Info = info;
		m_ReloadAction = reloadAction;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// The point below the section that the next part of the panel hangs from.
	/// </summary>
	public Transform GetAnchor()
	{
		return m_BottomAnchor != null ? m_BottomAnchor : transform;
	}

	public float GetHeight()
	{
		return IsActive() ? HEIGHT : 0f;
	}

	void OnButton(GameObject buttonObj)
	{
		Util.SafeInvoke(m_ReloadAction);
	}
}
