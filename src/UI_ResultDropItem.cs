using UnityEngine;

/// <summary>
/// One slot of the drop list on a result screen: the icon of a card, weapon or item with its
/// count. Slots start empty and open one by one; on a tower time attack result the slot frame
/// shows the drop grade.
/// </summary>
public class UI_ResultDropItem : MonoBehaviour
{
	public class DropItemInfo
	{
		public enum Type
		{
			None,
			Card,
			Weapon,
			Item
		}

		public string texturePath = string.Empty;
		public Texture2D texture;
		public int num;
		public Type type;
		public WeaponModel.Param weaponModelParam;
	}

	[SerializeField]
	private UITexture m_Icon;
	[SerializeField]
	private UILabel m_LabelNum;
	[SerializeField]
	private UISprite m_Frame;

	private void Awake()
	{
		m_Icon.gameObject.SetActive(false);
		m_LabelNum.text = string.Empty;
	}

	public void Open(DropItemInfo info)
	{
		m_Icon.gameObject.SetActive(true);
		m_Icon.mainTexture = info.texture;
		// A single drop shows no count.
		m_LabelNum.text = info.num > 1 ? "x" + info.num : string.Empty;
		m_Icon.transform.localScale = Vector3.one;
		iTween.PunchScale(m_Icon.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.3f));
	}

	/// <summary>
	/// The frame shows grade 1 to 10 as "drop_frame_1" to "drop_frame_10"; 0 or less is the
	/// plain frame.
	/// </summary>
	public void SetTimeAttackGrade(int grade)
	{
		m_Frame.spriteName = grade > 0 ? "drop_frame_" + grade : "drop_frame";
	}
}
