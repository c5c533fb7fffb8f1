/*
 * Menu button with an unread-count badge. On each row view-state change it reads the player's
 * unread count from the global data manager, or hides the badge when that manager isn't valid.
 * UpdateViewBadge records the requested state but shows the badge only while the row is Open; in
 * any moving or closed state it is hidden.
 */
using UnityEngine;

/// <summary>
/// バッジの表示を行うメニューボタン(韓国限定)
/// </summary>
public class UI_AreaMenuButtonCommunityKr : UI_AreaMenuButton
{
	[SerializeField] private GameObject m_BadgeObject;
	[SerializeField] private UILabel m_BadgeLabel;

	/// <summary>バッジが表示状態かどうか.</summary>
	public bool IsBadgeActive{ get; private set; }

	/// <summary>表示状態が変わる.</summary>
	public override void SetRowViewState(UI_AreaMenuRow.ViewState viewState)
	{
		base.SetRowViewState(viewState);
		// バッジを更新/非更新.
		if (Singleton<GlobalDataManager>.IsValid())
		{
			this.UpdateBadge(Singleton<GlobalDataManager>.I.m_Player.status.noReadNum);
		}
		else
		{
			this.UpdateViewBadge(false);
		}
	}
	#region Public.
	/// <summary>バッジを更新.</summary>
	public void UpdateBadge(int count)
	{
		if(count > 0)
		{
			this.UpdateViewBadge(true);
			// The text is written only for a positive count; at zero the old text remains but the
			// badge is hidden.
			this.m_BadgeLabel.text = count.ToString();
		}
		else
		{
			this.UpdateViewBadge(false);
		}
	}
	#endregion
	#region private.
	/// <summary>バッジの表示状態を更新.</summary>
	private void UpdateViewBadge(bool isActive)
	{
		if (this.m_BadgeObject == null)
		{
			return;
		}
		// IsBadgeActive keeps the requested state even when the row state forces the badge off.
		this.IsBadgeActive = isActive;
		switch (this.m_RowViewState)
		{
		case UI_AreaMenuRow.ViewState.Open:
			// バッジを更新.
			if(this.m_BadgeObject.activeSelf != this.IsBadgeActive)
			{
				this.m_BadgeObject.SetActive(this.IsBadgeActive);
			}
			break;
		default:
			if (this.m_BadgeObject.activeSelf)
			{
				this.m_BadgeObject.SetActive(false);
			}
			break;
		}
	}
	#endregion
}
