using System;
using UnityEngine;

/// <summary>
/// Detail of one unit: name, level, cost and parameters, its weapon, and the lock that protects
/// it from being sold. Buttons open the weapon's detail and the costume menu; back closes it and
/// reports to the caller.
/// </summary>
public class UI_UnitDetail : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelLevel;
	[SerializeField]
	private UILabel m_LabelCost;
	[SerializeField]
	private UILabel m_LabelWeapon;
	[SerializeField]
	private UITexture m_TextureChara;
	[SerializeField]
	private UISprite[] m_SpriteRarities = new UISprite[0];
	[SerializeField]
	private GameObject m_ObjLock;

	private UnitModel.Param m_Unit;
	private Dialog.Type m_Type;
	private Action<int, Dialog.Result> m_OnClose;

	public UnitModel.Param Unit { get { return m_Unit; } }

	/// <summary>
	/// onClose gets the index of the closing button and the dialog result (OK for back).
	/// </summary>
	public void Open(UnitModel.Param unit, Dialog.Type type, Action<int, Dialog.Result> onClose)
	{
		m_Unit = unit;
		m_Type = type;
		m_OnClose = onClose;
		UpdateView();
	}

	private void UpdateView()
	{
		m_LabelName.text = m_Unit.Name;
		m_LabelLevel.text = m_Unit.Level.ToString();
		m_LabelCost.text = m_Unit.Cost.ToString();
		m_LabelWeapon.text = m_Unit.Weapon != null ? m_Unit.Weapon.name : string.Empty;
		m_TextureChara.mainTexture = Singleton<ResourceManager>.I.Load(CardModel.Param.GetImagePath(CardModel.Param.ImageKind.Bust, m_Unit.Card.cId)) as Texture2D;
		for (int i = 0; i < m_SpriteRarities.Length; i++)
		{
			if (m_SpriteRarities[i] != null)
			{
				m_SpriteRarities[i].gameObject.SetActive(i < m_Unit.Card.rarity);
			}
		}
		m_ObjLock.SetActive(m_Unit.Card.favorite);
	}

	/// <summary>
	/// Locks or unlocks the unit; the change is sent with the next favourite update.
	/// </summary>
	public void ToggleLock()
	{
		m_Unit.Card.favorite = !m_Unit.Card.favorite;
		UpdateView();
		if (Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.IsUpdateCardFavorite = true;
			Singleton<OutGameManager>.I.RequestCardUpdateFavorite();
		}
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Lock":
			ToggleLock();
			break;
		case "Button Weapon":
			if (m_Unit.Weapon != null && Singleton<OutGameManager>.IsValid())
			{
				Singleton<OutGameManager>.I.Menu.OpenWeaponSkillDetail(m_Unit.Weapon, m_Unit);
			}
			break;
		case "Button Costume":
			if (Singleton<OutGameManager>.IsValid())
			{
				Singleton<OutGameManager>.I.Menu.OpenCostumeMenu(m_Unit, transform, u =>
				{
					if (u != null)
					{
						m_Unit = u;
						UpdateView();
					}
				});
			}
			break;
		default:
			OnBackButton();
			break;
		}
	}

	/// <summary>
	/// Closes the detail as back does (result OK, or No on a Yes/No detail).
	/// </summary>
	public void OnBackButton()
	{
		Action<int, Dialog.Result> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(0, m_Type == Dialog.Type.YesNo ? Dialog.Result.No : Dialog.Result.Yes);
		}
	}
}
