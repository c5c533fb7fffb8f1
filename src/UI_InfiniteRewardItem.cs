/*
 * Shows one floor reward as an icon with a count label and a completed marker, on top of
 * UI_PresentIcon. Awake hides the element icon and the first rarity star. Open either hides
 * everything for a null item or sets the count, the icon and the marker. SetPresent loads
 * accessory thumbnails asynchronously and shows stars by rarity, passing every other type to the
 * base class.
 */
using UnityEngine;

public class UI_InfiniteRewardItem : UI_PresentIcon
{
	[SerializeField] public UILabel m_NumLabel = null;
	[SerializeField] public GameObject m_Complete = null;

	/// <summary>
	/// Hides these parts before any Open call, so they stay hidden unless SetPresent turns them on.
	/// </summary>
	public void Awake()
	{
		// とりあえず無条件で非表示にしとく
		if (m_SpriteElmIcon != null)
		{
			m_SpriteElmIcon.gameObject.SetActive(false);
		}

		if (m_SpriteRarities != null && m_SpriteRarities[0] != null)
		{
			m_SpriteRarities[0].gameObject.SetActive(false);
		}
	}

	public void Open( InfiniteTopModel.InfiniteFloorRewardItemInfo info, bool isComplete )
	{
		// With neither the count label nor the marker assigned, Open changes nothing, not even the
		// icon.
		if (m_NumLabel == null &&
		    m_Complete == null)
		{
			return;
		}

		// A null item hides the icon, the count and the marker, giving an empty slot.
		if( info == null )
		{
			m_SpriteIcon.gameObject.SetActive(false);
			m_TextureIcon.gameObject.SetActive(false);

			if (m_NumLabel != null)
			{
				m_NumLabel.gameObject.SetActive(false);
			}
			if (m_Complete != null)
			{
				m_Complete.gameObject.SetActive(false);
			}
			return;
		}

		// The count is set first so that a completed item can hide it again below.
		SetNum( info.Num );
		SetPresent(info);
		if (m_Complete != null)
		{
			m_Complete.SetActive(isComplete);
		}
		// A completed item hides its count even when SetNum has just shown it.
		if (isComplete && m_NumLabel != null)
		{
			m_NumLabel.gameObject.SetActive(false);
		}
	}

	public override void SetPresent( IconInfo info )
	{
		m_SpriteIconSmall.gameObject.SetActive(false);

		// Accessory thumbnails use a 64×64 texture that stays hidden until the load callback gets
		// a non-null asset.
		if( info.type == IconInfo.Type.Accessory )
		{
			m_TextureIcon.width = 64;
			m_TextureIcon.height = 64;
			m_SpriteIcon.gameObject.SetActive(false);
			m_TextureIcon.gameObject.SetActive(false);
			m_SpriteElmIcon.gameObject.SetActive(false);
			string path = AccessoryModel.GetThumbnailImagePath(info.id);
			m_pathAsset = path;
			Singleton<ResourceManager>.I.LoadAsyncRequest( path, this , delegate (AssetModel asset) {
				// The callback may run after a delay, so it checks the texture component and the
				// asset again before showing it.
				if ( m_TextureIcon != null && asset != null && asset.asset != null )
				{
					m_TextureIcon.gameObject.SetActive(true);
					m_TextureIcon.mainTexture = asset.asset as Texture2D;
				}
			}, true, false, true );

			if (info.accessoryModel != null)
			{
				for (int i=0;i<m_SpriteRarities.Length;++i)
				{
					// Rarity 3 with five star sprites shows stars 0–2 and hides stars 3–4.
					if (i < info.accessoryModel.rarity)
					{
						m_SpriteRarities[i].gameObject.SetActive(true);
						m_SpriteRarities[i].spriteName = info.accessoryModel.GetRarityStarSpriteName();
					}
					else
					{
						m_SpriteRarities[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				foreach( var sprite in m_SpriteRarities )
				{
					sprite.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			base.SetPresent(info);
		}
	}

	public void SetNum(int num)
	{
		if (m_NumLabel != null)
		{
			// Zero still shows "×0"; only a negative count hides the label, and 5 gives "×5".
			if( num > -1 )
			{
				m_NumLabel.text = "×" + num;
				m_NumLabel.gameObject.SetActive( true );
			}
			else
			{
				m_NumLabel.gameObject.SetActive( false );
			}
		}
	}
}
