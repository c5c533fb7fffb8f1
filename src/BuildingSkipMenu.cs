using System;
using UnityEngine;

/// <summary>
/// Offers to finish a construction at once for crystals. The cost follows the remaining time
/// every frame; the menu closes by itself when the work finishes meanwhile. onComplete gets
/// (true, cost) when the player pays and (false, 0) when the menu closes otherwise.
/// </summary>
public class BuildingSkipMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel m_MessageLabel;
	[SerializeField]
	private UILabel m_CrystalLabel;
	[SerializeField]
	private UIButton m_ActionButton;

	private Building m_Target;
	private Action<bool, int> m_OnComplete;
	private int m_Crystal = -1;

	public bool IsOpen
	{
		get { return m_Target != null; }
	}

	public void Open(Building target, Action<bool, int> onComplete)
	{
		m_Target = target;
		m_OnComplete = onComplete;
		m_Crystal = -1;
		gameObject.SetActive(true);
		UpdateInfo();
	}

	private void Update()
	{
		if (m_Target == null)
		{
			return;
		}
		if (!m_Target.isStartup)
		{
			Close();
			return;
		}
		UpdateInfo();
	}

	private int GetNeedCrystal()
	{
		BuildingStateConstruction state = m_Target.StateContext.CurrentState as BuildingStateConstruction;
		return state != null ? state.GetNeedCrystal() : 0;
	}

	private void UpdateInfo()
	{
		int crystal = GetNeedCrystal();
		if (crystal == m_Crystal)
		{
			return;
		}
		m_Crystal = crystal;
		m_CrystalLabel.text = crystal.ToString();
		m_MessageLabel.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXPLORE_SKIP_CONFIRM_1), crystal);
		m_ActionButton.isEnabled = crystal <= Singleton<GlobalDataManager>.I.m_Player.status.crystal;
	}

	/// <summary>
	/// Does nothing when not open; the callback hears (false, 0).
	/// </summary>
	public void Close()
	{
		if (m_Target == null)
		{
			return;
		}
		m_Target = null;
		gameObject.SetActive(false);
		Action<bool, int> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, false, 0);
	}

	private void OnClickAction()
	{
		if (m_Target == null)
		{
			return;
		}
		int crystal = GetNeedCrystal();
		if (crystal > Singleton<GlobalDataManager>.I.m_Player.status.crystal)
		{
			return;
		}
		m_Target = null;
		gameObject.SetActive(false);
		Action<bool, int> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, true, crystal);
	}

	private void OnClickClose()
	{
		Close();
	}
}
