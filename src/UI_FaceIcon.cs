using UnityEngine;

/// <summary>
/// A character's face icon: the face (cut out by its mask) over a background of its weapon, in a frame
/// of its element's colour, with its rarity stars and evolution step.
/// </summary>
public class UI_FaceIcon : MonoBehaviour
{
	private static readonly Color[] ELEMENT_COLORS =
	{
		Color.white,                          // None
		new Color(1f, 0.35f, 0.25f, 1f),      // Fire
		new Color(0.3f, 0.6f, 1f, 1f),        // Water
		new Color(1f, 0.9f, 0.3f, 1f),        // Thunder
		new Color(1f, 1f, 0.85f, 1f),         // Light
		new Color(0.6f, 0.35f, 0.9f, 1f),     // Dark
	};

	[SerializeField] private UITexture m_CharaTexture;
	[SerializeField] private UISprite m_SpriteBG;
	[SerializeField] private UISprite m_SpriteFrame;
	[SerializeField] private UISprite m_SpriteRare;
	[SerializeField] private UILabel m_LabelEvol;

	public Texture2D charaTex;
	public Texture2D maskTex;


	public void Setup(Texture2D chara, Texture2D mask, int cardId, int elementType)
	{
		charaTex = chara;
		maskTex = mask;
		m_CharaTexture.mainTexture = chara;
		m_CharaTexture.gameObject.SetActive(chara != null);
		SetFrameAttributeColor(elementType);
	}

	/// <summary>Takes the face off the icon.</summary>
	public void ResetCharaTexture()
	{
		m_CharaTexture.mainTexture = null;
	}

	public void SetBG(Refer.WeaponType weaponType)
	{
		m_SpriteBG.spriteName = "icon_bg_" + weaponType.ToString().ToLowerInvariant();
		m_SpriteBG.gameObject.SetActive(weaponType != Refer.WeaponType.None);
	}

	/// <summary>Rarity stars; 0 shows none.</summary>
	public void SetRare(int rarity)
	{
		m_SpriteRare.spriteName = "icon_rare_" + rarity;
		m_SpriteRare.gameObject.SetActive(rarity > 0);
	}

	public void SetEvol(int evolveStep)
	{
		m_LabelEvol.text = evolveStep > 0 ? "+" + evolveStep : string.Empty;
	}

	public void SetFrameAttributeColor(int elementType)
	{
		m_SpriteFrame.color = ELEMENT_COLORS[Mathf.Clamp(elementType, 0, ELEMENT_COLORS.Length - 1)];
	}

	/// <summary>Tints the face (a character's status colour).</summary>
	public void SetCharaColor(Color color)
	{
		m_CharaTexture.color = color;
	}
}
