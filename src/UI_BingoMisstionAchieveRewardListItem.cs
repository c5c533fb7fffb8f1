/*
 * Fills one reward row. SetItem writes the row's message into the label, instantiates the present
 * icon prefab under the icon placeholder at 1.7 times scale on this row's layer, and shows the
 * reward through that icon. Accessory rewards hide the icon frame and shift the placeholder down.
 */
using UnityEngine;

/// <summary>
/// ビンゴ ミッションアチーブ報酬ダイアログ.
/// </summary>
public class UI_BingoMisstionAchieveRewardListItem : MonoBehaviour
{
	#region SerializedField
	[SerializeField] private UILabel m_LabelMessage;
	[SerializeField] private GameObject m_PlacePresentIcon;
	[SerializeField] private GameObject m_SpriteIconFrame;
	#endregion
	
	#region メンバ変数
	private UI_PresentIcon m_PresentIcon;
	#endregion
	
	#region メソッド
	
	/// <summary>
	/// アイテムセット
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetItem(UI_ResultRewardDialog.ListItemData data)
	{
		// アイテムが持っていたメッセージを代入
		m_LabelMessage.text = data.message;

		// 報酬のアイテムを表示してくれるオブジェクトを装着
		GameObject c_UI_PresentIcon = Instantiate(Resources.Load("UI/Prefabs/UI_PresentIcon")) as GameObject;
		// The icon takes this row's layer so it renders on the same layer as the row.
		Util.SetLayerInChildren(c_UI_PresentIcon.transform, gameObject.layer);
		c_UI_PresentIcon.transform.parent = m_PlacePresentIcon.transform;
		c_UI_PresentIcon.transform.localPosition = Vector3.zero;
		c_UI_PresentIcon.transform.localScale = Vector3.one * 1.7f;

		m_PresentIcon = c_UI_PresentIcon.GetComponent<UI_PresentIcon>();
		// 報酬のアイテムをアイコンで表示
		m_PresentIcon.SetPresent(data.iconInfo);
		
		// 何のアイテムか判別してアイコンフレームの表示/非表示
		if(data.iconInfo.type == UI_PresentIcon.IconInfo.Type.Accessory)
		{
			m_SpriteIconFrame.gameObject.SetActive(false);
			// The shift is added to the current position, so each SetItem with an accessory moves
			// the placeholder another 4 units down.
			m_PlacePresentIcon.transform.localPosition += Vector3.up * -4;
		}
	}
	#endregion
}
