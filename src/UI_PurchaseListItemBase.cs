/*
 * Gives list rows default behaviour: zero height, never loading, and a Button BG click that
 * reports the stored m_Info through m_OnButton when one is set.
 */
using UnityEngine;

public class UI_PurchaseListItemBase : MonoBehaviour {
	public System.Action<UserPurchaseItemListModel.Param.Info> m_OnButton;
	public UserPurchaseItemListModel.Param.Info m_Info;

	public virtual void Open(UserPurchaseItemListModel.Param.Info info) {
	}

	public virtual int GetHeight() {
		return 0;
	}

	public virtual bool IsLoading() {
		return false;
	}
    protected virtual void OnButton (GameObject buttonObj) {
		switch (buttonObj.name) {
		case "Button BG":
			if (m_OnButton != null) {
				m_OnButton (m_Info);
			}
			break;
		}
	}
}
