/*
 * Fills one list row from a quest's monster entry. Setup stores the entry, copies the weak weapon
 * and weak element lists from the monster book, loads the thumbnail, and then builds both weakness
 * views. The icon grid and the text label are each built once per Setup, and ChangeView only
 * toggles which of the two is active, so switching views rebuilds nothing. GetWindowSize reads the
 * icon count and row settings that Setup stored, so it gives a meaningful height only after Setup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One monster of a quest's monster list: its name and thumbnail, and its weaknesses either as
/// weapon and element icons or as text (ChangeView switches between the two).
/// </summary>
public class UI_MonsterInfoListItem : MonoBehaviour
{
	/// <summary>
	/// Height of the item when it has at most one row of icons; each further row adds m_IconSize.
	/// </summary>
	private const float BASE_HEIGHT = 120f;

	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelWeakText;
	[SerializeField]
	private UITexture m_TextureThumbnail;
	[SerializeField]
	private GameObject m_IconRoot;
	[SerializeField]
	private UISprite m_OriginIcon;

	private QuestModel.Param.MonsterInfo m_Data;
	private List<int> m_WeakWeapons = new List<int>();
	private List<int> m_WeakElements = new List<int>();
	private List<UISprite> m_Icons = new List<UISprite>();
	/// <summary>
	/// Starts in icon view. Setup never resets it, so a reused row keeps whichever view it was last
	/// switched to.
	/// </summary>
	private bool m_IsIconView = true;
	private int m_IconPerLine;
	private int m_IconSize;

	public int MonsterId { get { return m_Data != null ? m_Data.id : 0; } }

	/// <summary>
	/// Shows a monster; the weakness icons are laid out iconPerLine to a row, iconSize apart.
	/// </summary>
	public void Setup(QuestModel.Param.MonsterInfo data, int iconPerLine, int iconSize)
	{
		m_Data = data;
		// Clamped to at least 1 because CreateIcons and GetWindowSize divide by it.
		m_IconPerLine = Mathf.Max(1, iconPerLine);
		m_IconSize = iconSize;
		var monster = MonsterBookHelper.MonsterData.Get(data.id);
		// Copied into new lists, so a caller that changes the lists returned by GetWeakWeapon or
		// GetWeakElement does not change the monster book's arrays.
		m_WeakWeapons = new List<int>(monster.weakWeapons);
		m_WeakElements = new List<int>(monster.weakElements);

		m_LabelName.text = data.name;
		m_TextureThumbnail.mainTexture = Singleton<ResourceManager>.I.Load(AssetModel.Monster.GetThumbnailAssetPath(data.id)) as Texture;
		CreateIcons();
		m_LabelWeakText.text = CreateWeakText();
		ApplyView();
	}

	private void CreateIcons()
	{
		// Icons from an earlier Setup are destroyed first, so a reused row does not pile up icons.
		foreach (var icon in m_Icons)
		{
			Destroy(icon.gameObject);
		}
		m_Icons.Clear();
		// Weapon names are added before element names, so weapon icons always fill the grid first.
		var spriteNames = new List<string>();
		foreach (int weapon in m_WeakWeapons)
		{
			spriteNames.Add("icn_weapon_attr_" + weapon);
		}
		foreach (int element in m_WeakElements)
		{
			spriteNames.Add(WeaponModel.Param.GetSpriteElementName(element));
		}
		for (int i = 0; i < spriteNames.Count; i++)
		{
			// Clones the template icon when one is assigned, otherwise creates a bare sprite
			// object; SetActive(true) makes the icon show even when the template object is
			// inactive.
			GameObject iconObject = m_OriginIcon != null ? Instantiate(m_OriginIcon.gameObject) as GameObject : new GameObject("Icon", typeof(UISprite));
			iconObject.SetActive(true);
			iconObject.transform.SetParent(m_IconRoot.transform, false);
			// Fills the grid row by row, moving down. With 4 icons per line and a size of 40, icon
			// 5 goes in column 1, row 1, at (40, -40).
			iconObject.transform.localPosition = new Vector3((i % m_IconPerLine) * m_IconSize, -(i / m_IconPerLine) * m_IconSize, 0f);
			var sprite = iconObject.GetComponent<UISprite>();
			sprite.spriteName = spriteNames[i];
			m_Icons.Add(sprite);
		}
	}

	private string CreateWeakText()
	{
		var lines = new List<string>();
		string race = MonsterBookHelper.MonsterData.RaceData.GetMonsterRaceTypeText(m_Data);
		if (!string.IsNullOrEmpty(race))
		{
			lines.Add(race);
		}
		string blocks = MonsterBookHelper.MonsterData.StatusBlockData.GetAbnormalStateText(m_Data);
		if (!string.IsNullOrEmpty(blocks))
		{
			lines.Add(blocks);
		}
		// The race line and the abnormal-state line are joined by a newline; an empty part is left
		// out, so if both are empty the result is an empty string.
		return string.Join(System.Environment.NewLine, lines.ToArray());
	}

	public List<int> GetWeakWeapon()
	{
		return m_WeakWeapons;
	}

	public List<int> GetWeakElement()
	{
		return m_WeakElements;
	}

	public bool IsIconView()
	{
		return m_IsIconView;
	}

	public void ChangeView()
	{
		m_IsIconView = !m_IsIconView;
		ApplyView();
	}

	private void ApplyView()
	{
		m_IconRoot.SetActive(m_IsIconView);
		m_LabelWeakText.gameObject.SetActive(!m_IsIconView);
	}

	/// <summary>
	/// Height of the item, which grows with the rows of weakness icons.
	/// </summary>
	public float GetWindowSize()
	{
		// Rounds the row count up: 5 icons at 4 per line give (5+3)/4 = 2 rows, so with size 40
		// the height is 120 + 1*40 = 160. Zero icons give 0 rows, and the Max keeps the height at
		// 120.
		int rows = (m_Icons.Count + m_IconPerLine - 1) / m_IconPerLine;
		return BASE_HEIGHT + Mathf.Max(0, rows - 1) * m_IconSize;
	}
}
