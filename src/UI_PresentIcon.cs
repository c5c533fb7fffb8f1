using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icon of a reward or present: a texture loaded from the reward's image path, or a sprite for
/// currencies, with the rarity stars and the element icon where the reward has them. The static
/// ToIconInfo / Create*IconInfo methods turn each kind of reward into an IconInfo.
/// </summary>
public class UI_PresentIcon : MonoBehaviour
{
	/// <summary>
	/// What an icon shows. type selects the look; id, idString and the paths carry the data.
	/// </summary>
	public class IconInfo
	{
		public enum Type
		{
			None,
			Card,
			Weapon,
			Accessory,
			Item,
			AdvancedJobItem,
			ExBoard,
			Stamp,
			Emblem,
			Building,
			Gold,
			Aether,
			Crystal,
			Ticket,
		}

		public Type type = Type.None;
		public int id;
		public string idString = string.Empty;
		public string name = string.Empty;
		public int rarity;
		public int elementType;
		public string texturePath = string.Empty;
		public string spriteName = string.Empty;
		public AccessoryModel.Param accessoryModel;
	}

	[SerializeField]
	protected UISprite m_SpriteIcon;
	[SerializeField]
	protected UISprite m_SpriteIconSmall;
	[SerializeField]
	protected UITexture m_TextureIcon;
	[SerializeField]
	protected UISprite m_SpriteElmIcon;
	[SerializeField]
	protected UISprite[] m_SpriteRarities;
	[SerializeField]
	protected UILabel m_LabelName;

	/// <summary>Path of the texture being shown, released when the icon goes away.</summary>
	protected string m_pathAsset;

	private IconInfo m_Info;

	public IconInfo Info { get { return m_Info; } }

	#region IconInfo factories

	public static IconInfo ToIconInfo(CardModel.Param card)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.Card;
		info.id = card.cId;
		info.rarity = card.rarity;
		info.elementType = card.elementType;
		info.texturePath = card.GetImagePath(CardModel.Param.ImageKind.Icon);
		return info;
	}

	public static IconInfo ToIconInfo(WeaponModel.Param weapon)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.Weapon;
		info.id = weapon.weaponId;
		info.idString = weapon.uwId;
		info.rarity = weapon.rarity;
		info.elementType = weapon.elem;
		info.texturePath = weapon.GetImagePath();
		return info;
	}

	public static IconInfo ToIconInfo(ItemModel.Param item)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.Item;
		info.id = item.iId;
		info.texturePath = ItemModel.GetImagePath(item.iId);
		return info;
	}

	public static IconInfo ToIconInfo(AdvancedJobItemModel.Item item)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.AdvancedJobItem;
		info.id = item.id;
		info.name = item.name;
		info.texturePath = AdvancedJobItemModel.GetImagePath(item.id);
		return info;
	}

	public static IconInfo ToIconInfo(StampModel.StampReceiveParam stamp)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.Stamp;
		info.spriteName = "icn_present_stamp";
		return info;
	}

	public static IconInfo ToIconInfo(EmblemModel.Info emblem)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.Emblem;
		info.spriteName = "icn_present_emblem";
		return info;
	}

	/// <summary>
	/// Accessories are shown by their image id (nameId) rather than their accessory id.
	/// </summary>
	public static IconInfo ToIconInfoByNameId(AccessoryModel.Param accessory)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.Accessory;
		info.id = accessory.nameId;
		info.name = accessory.name;
		info.rarity = accessory.rarity;
		info.accessoryModel = accessory;
		info.texturePath = AccessoryModel.GetThumbnailImagePath(accessory.nameId);
		return info;
	}

	/// <summary>
	/// Board fragments are shown by their model id (fId).
	/// </summary>
	public static IconInfo ToIconInfoByModelId(ExBoardModel.Param fragment)
	{
		var info = new IconInfo();
		info.type = IconInfo.Type.ExBoard;
		info.id = fragment.fId;
		info.rarity = fragment.rarity;
		info.spriteName = "icn_present_exboard";
		return info;
	}

	public static IconInfo CreateGoldIconInfo()
	{
		return CreateSpriteIconInfo(IconInfo.Type.Gold, "icn_present_gold");
	}

	public static IconInfo CreateAetherIconInfo()
	{
		return CreateSpriteIconInfo(IconInfo.Type.Aether, "icn_present_soul");
	}

	public static IconInfo CreateCrystalIconInfo()
	{
		return CreateSpriteIconInfo(IconInfo.Type.Crystal, "icn_present_crystal");
	}

	public static IconInfo CreateTicketIconInfo()
	{
		return CreateSpriteIconInfo(IconInfo.Type.Ticket, "icn_present_ticket");
	}

	/// <summary>
	/// The caller sets idString to the building's model id.
	/// </summary>
	public static IconInfo CreateBuildingIconInfo()
	{
		return CreateSpriteIconInfo(IconInfo.Type.Building, "icn_present_building");
	}

	private static IconInfo CreateSpriteIconInfo(IconInfo.Type type, string spriteName)
	{
		var info = new IconInfo();
		info.type = type;
		info.spriteName = spriteName;
		return info;
	}

	#endregion

	/// <summary>
	/// Shows the icon: the texture when the info has an image path, the sprite otherwise, then the
	/// rarity stars and the element icon.
	/// </summary>
	public virtual void SetPresent(IconInfo info)
	{
		m_Info = info;
		if (m_SpriteIconSmall != null)
		{
			m_SpriteIconSmall.gameObject.SetActive(false);
		}
		if (m_LabelName != null)
		{
			m_LabelName.text = info.name;
		}

		bool useTexture = !string.IsNullOrEmpty(info.texturePath);
		m_SpriteIcon.gameObject.SetActive(!useTexture);
		m_TextureIcon.gameObject.SetActive(false);
		if (useTexture)
		{
			ReleaseTexture();
			string path = info.texturePath;
			m_pathAsset = path;
			Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, delegate (AssetModel asset) {
				// The icon may have moved on to another reward while this one loaded.
				if (m_TextureIcon != null && m_pathAsset == path && asset != null && asset.asset != null)
				{
					m_TextureIcon.gameObject.SetActive(true);
					m_TextureIcon.mainTexture = asset.asset as Texture2D;
				}
			}, true, false, true);
		}
		else
		{
			m_SpriteIcon.spriteName = info.spriteName;
		}

		if (m_SpriteRarities != null)
		{
			for (int i = 0; i < m_SpriteRarities.Length; i++)
			{
				if (m_SpriteRarities[i] != null)
				{
					m_SpriteRarities[i].gameObject.SetActive(i < info.rarity);
				}
			}
		}
		if (m_SpriteElmIcon != null)
		{
			bool hasElement = (info.type == IconInfo.Type.Card || info.type == IconInfo.Type.Weapon) && info.elementType > 0;
			m_SpriteElmIcon.gameObject.SetActive(hasElement);
			if (hasElement)
			{
				m_SpriteElmIcon.spriteName = WeaponModel.Param.GetSpriteElementName(info.elementType);
			}
		}
	}

	private void ReleaseTexture()
	{
		if (!string.IsNullOrEmpty(m_pathAsset) && Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(m_pathAsset, this);
		}
		m_pathAsset = null;
	}

	protected virtual void OnDestroy()
	{
		ReleaseTexture();
	}
}
