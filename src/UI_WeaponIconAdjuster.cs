using System;
using UnityEngine;

/// <summary>
/// Sizes a weapon type icon: sprites are drawn at their own pixel size, scaled to fit the icon
/// box.
/// </summary>
[Serializable]
public class UI_WeaponIconAdjuster
{
	[SerializeField]
	private int m_Size = 40;

	public void Apply(CardModel.Param param, UISprite sprite)
	{
		sprite.MakePixelPerfect();
		int longest = Mathf.Max(sprite.width, sprite.height);
		if (longest > m_Size && longest > 0)
		{
			sprite.width = sprite.width * m_Size / longest;
			sprite.height = sprite.height * m_Size / longest;
		}
	}
}
