/*
 * Menu button with a count badge and a lock state. SetLock greys the listed sprites and the button
 * colours and shows the lock icon. Badge visibility follows three rules in order: a button flagged
 * as first view by ChangeCloseViewCount shows the badge whenever requested; otherwise a locked
 * button leaves it as it is; otherwise it shows only while the row is Open.
 */
using UnityEngine;

/// <summary>
/// バッジの表示を行うメニューボタン
/// </summary>
public class UI_AreaMenuButtonOffer : UI_AreaMenuButton
{
	[SerializeField] private UISprite[] m_DisableSpriteList = new UISprite[0];
	[SerializeField] private GameObject m_BadgeObject;
	[SerializeField] private UILabel m_BadgeLabel;
	[SerializeField] private UISprite m_LockIcon;
	[SerializeField] private UIButton m_Button;

	/// <summary>バッジが表示状態かどうか.</summary>
	public bool IsBadgeActive{ get; private set; }

	/// <summary>ロック状態かどうか.</summary>
	public bool IsLock{ get; private set; }

	// 最初の一つの表示かどうか
	private bool m_IsFirstView = false;

	#region Public.
	/// <summary>ロック状態を設定する.</summary>
	/// <param name="isLock"></param>
	public void SetLock(bool isLock)
	{
		var color = Color.white;
		if (isLock)
		{
			color = Color.gray;
		}
		// Every sprite in the list and the button's default and hover colours get the same colour.
		for (int i = 0; i < this.m_DisableSpriteList.Length; i++)
		{
			this.m_DisableSpriteList[i].color = color;
		}
		this.m_Button.defaultColor = color;
		this.m_Button.hover = color;
		this.m_LockIcon.gameObject.SetActive(isLock);
		this.IsLock = isLock;
	}
	/// <summary>表示状態が変わる.</summary>
	public override void SetRowViewState(UI_AreaMenuRow.ViewState viewState)
	{
		base.SetRowViewState(viewState);

		// 更新.
		this.UpdateViewBadge(this.IsBadgeActive);
	}

	/// <summary>表示しないボタンの数を変更する.</summary>
	public override void ChangeCloseViewCount(int count)
	{
		// Columns below the count are flagged, e.g. a count of 2 flags columns 0 and 1.
		if(count > ColumnIndex)
			this.m_IsFirstView = true;
		else
			this.m_IsFirstView = false;

		// 更新.
		this.UpdateViewBadge(this.IsBadgeActive);
	}

	/// <summary>バッジを更新.</summary>
	public void UpdateBadge(int count)
	{
		if(count > 0)
		{
			this.UpdateViewBadge(true);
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
		this.IsBadgeActive = isActive;
		if(this.m_IsFirstView)
		{
			if(this.m_BadgeObject.activeSelf != this.IsBadgeActive)
			{
				this.m_BadgeObject.SetActive(this.IsBadgeActive);
			}
			return;
		}
		// While locked and not first view, visibility is left unchanged, though IsBadgeActive
		// still records the request.
		if (this.IsLock)
		{
			return;
		}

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
