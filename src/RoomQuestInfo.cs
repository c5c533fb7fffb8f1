using System;
using UnityEngine;

/// <summary>
/// The quest panel of a room; its Tag slots show the room's tags.
/// </summary>
public class RoomQuestInfo : MonoBehaviour
{
	/// <summary>
	/// One tag slot: a sprite named after the tag, hidden while the slot is empty.
	/// </summary>
	[Serializable]
	public class Tag
	{
		public UISprite m_Sprite;

		public void Clear()
		{
			m_Sprite.gameObject.SetActive(false);
		}

		public void Set(RoomTag tag)
		{
			m_Sprite.spriteName = "tag_" + tag.ToString().ToLower();
			m_Sprite.gameObject.SetActive(true);
		}
	}
}
