/*
 * Base button for an area-menu row: it holds a UIButton, an optional NEW icon and a pointing
 * finger, and records the menu view state, row view state and column index that subclasses read.
 * Setup stores a callback that SetActive calls after a real change in the button's active state,
 * which lets the owning row lay its buttons out again. Virtual hooks let derived buttons react to
 * view-state changes and to the count of buttons left showing while closed. OnDestroy destroys the
 * finger and drops the callback.
 */
using UnityEngine;

public class UI_AreaMenuButton : MonoBehaviour
{
	/// <summary>ボタンのサイズ.</summary>
	public static Vector2 Size = new Vector2((float)124, (float)124);

	public UIButton button;

	[SerializeField] public UI_NewIcon newIcon;

	private System.Action<UI_AreaMenuButton, bool> m_OnChangeActive;

	// 表示状態.
	protected UI_AreaMenu.ViewState m_MenuViewState;
	protected UI_AreaMenuRow.ViewState m_RowViewState;

	// 列番号.
	protected int m_ColumnIndex;

	public int ColumnIndex{ get { return this.m_ColumnIndex; } set { this.m_ColumnIndex = value; } }
	
	/// <summary>アクティブになった.</summary>
	public void OnEnable()
	{
		// NEWアイコンが生きている場合はアニメーションを再生する
		if(newIcon != null && newIcon.gameObject.activeSelf)
		{
			newIcon.PlayAnimation();
		}
	}

	/// <summary>初期化.</summary>
	public void Setup(System.Action<UI_AreaMenuButton, bool> onChangeActive)
	{
		m_OnChangeActive = onChangeActive;
	}

	#region Public.
	/// <summary>表示しないボタンの数を変更する.</summary>
	public virtual void ChangeCloseViewCount(int count){}

	/// <summary>ゲームオブジェクトの有効無効変更.</summary>
	public void SetActive(bool isActive)
	{
		// Comparing activeSelf first means the callback fires only on an actual change, so a
		// repeated call causes no relayout.
		if(this.gameObject.activeSelf != isActive)
		{
			gameObject.SetActive(isActive);
			OnChangeActive(isActive);
		}
	}

	/// <summary>アクティブ状態が変わった時.</summary>
	public void OnChangeActive(bool isActive)
	{
		// Calling this directly notifies the row without toggling the GameObject.
		if(m_OnChangeActive != null) m_OnChangeActive(this, isActive);
	}

	/// <summary>ボタン.</summary>
	public void SetButtonEnable(bool isEnable)
	{
		button.enabled = isEnable;
	}

	/// <summary>表示状態が変わる.</summary>
	public virtual void SetMenuViewState(UI_AreaMenu.ViewState viewState)
	{
		m_MenuViewState = viewState;
	}

	/// <summary>表示状態が変わる.</summary>
	public virtual void SetRowViewState(UI_AreaMenuRow.ViewState viewState)
	{
		m_RowViewState = viewState;
	}
	#endregion
	#region private.
	private void OnDestroy()
	{
		Util.SafeDestroy(m_Finger);
		m_OnChangeActive = null;
	}
	#endregion
	#region Finger
	private UI_Finger m_Finger;
	public void ShowFinger()
	{
		// The finger is created once and parented to this button; later calls do nothing while it
		// exists.
		if (m_Finger == null)
		{
			m_Finger = UI_Finger.Create();
			m_Finger.transform.SetParentAndReset(this.transform);
		}
	}
	#endregion
	/// <summary>
	/// NEWアイコンの有効・無効
	/// </summary>
	public void SetEnableNewIcon(bool enable)
	{
		// Buttons with no NEW icon assigned ignore the call.
		if(newIcon == null)
		{
			return;
		}
		if(enable)
		{
			newIcon.gameObject.SetActive(enable);
			newIcon.PlayAnimation();	// 有効になったらアニメーションを再生
		}
		else
		{
			newIcon.gameObject.SetActive(enable);
		}
	}
}
