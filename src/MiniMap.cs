using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Radar of the HUD. Every character on the field gets an icon placed around the own character
/// (at the centre). Blindness hides the icons of the other teams.
/// </summary>
public class MiniMap : MonoBehaviour
{
	// Field units to radar units.
	public float scale = 4f;
	// Icons farther out than this are clamped to the rim.
	public float radius = 80f;

	[SerializeField]
	private Transform m_IconRoot;

	private readonly Dictionary<Character, UISprite> m_Icons = new Dictionary<Character, UISprite>();
	private bool m_IsBlind;

	public void SetupPosition(bool isMiniMapLeft)
	{
		// The radar is mirrored so that its frame opening faces the screen centre.
		m_IconRoot.localScale = Vector3.one;
		transform.localScale = new Vector3(isMiniMapLeft ? -1f : 1f, 1f, 1f);
	}

	public void SetBlindEffect(bool isBlind)
	{
		if (m_IsBlind == isBlind)
		{
			return;
		}
		m_IsBlind = isBlind;
		foreach (KeyValuePair<Character, UISprite> pair in m_Icons)
		{
			pair.Value.gameObject.SetActive(IsIconVisible(pair.Key));
		}
	}

	public void RemoveCharacter(Character chara)
	{
		UISprite icon;
		if (m_Icons.TryGetValue(chara, out icon))
		{
			m_Icons.Remove(chara);
			if (icon != null)
			{
				Destroy(icon.gameObject);
			}
		}
	}

	private bool IsIconVisible(Character chara)
	{
		if (chara == null || chara.IsDead())
		{
			return false;
		}
		return !m_IsBlind || !Singleton<InGameManager>.I.IsEnemy(chara);
	}

	private UISprite CreateIcon(Character chara)
	{
		GameObject go = new GameObject("MapIcon " + chara.name);
		go.transform.parent = m_IconRoot;
		go.transform.localScale = Vector3.one;
		UISprite icon = go.AddComponent<UISprite>();
		icon.spriteName = Singleton<InGameManager>.I.IsEnemy(chara) ? "map_icon_enemy" : "map_icon_friend";
		m_Icons.Add(chara, icon);
		return icon;
	}

	private void LateUpdate()
	{
		if (!Singleton<CharacterManager>.IsValid())
		{
			return;
		}
		Character center = Singleton<CharacterManager>.I.myChara;
		if (center == null)
		{
			return;
		}
		List<Character> charas = Singleton<CharacterManager>.I.characters;
		for (int i = 0; i < charas.Count; i++)
		{
			Character chara = charas[i];
			if (chara == null)
			{
				continue;
			}
			UISprite icon;
			if (!m_Icons.TryGetValue(chara, out icon))
			{
				icon = CreateIcon(chara);
			}
			bool isVisible = IsIconVisible(chara);
			if (icon.gameObject.activeSelf != isVisible)
			{
				icon.gameObject.SetActive(isVisible);
			}
			Vector3 diff = chara.transform.position - center.transform.position;
			Vector2 pos = new Vector2(diff.x, diff.z) * scale;
			if (pos.magnitude > radius)
			{
				pos = pos.normalized * radius;
			}
			icon.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
		}
	}
}
