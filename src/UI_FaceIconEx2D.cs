using UnityEngine;

/// <summary>
/// Face icon drawn with ex2D sprites. Its colour can be frozen (a relay member who has finished
/// stays grey): while IsSuppressChangeColor is set, colour changes are ignored.
/// </summary>
public class UI_FaceIconEx2D : UI_FaceIcon
{
	[SerializeField]
	private exSprite m_CharaSprite;

	public bool IsSuppressChangeColor { get; set; }

	public new void SetCharaColor(Color color)
	{
		if (IsSuppressChangeColor)
		{
			return;
		}
		base.SetCharaColor(color);
		m_CharaSprite.color = color;
	}
}
