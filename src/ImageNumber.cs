/*
 * A single sprite glyph for number text, chosen by name from its atlas: a digit, a plus sign, a
 * period or a large-unit mark. Size and color calls fall back to defaults when no sprite is
 * assigned.
 */
using UnityEngine;

public class ImageNumber : CachedObject
{
	public enum Digit
	{
		TEN_THOUSAND,
		HUNDRED_MILLION
	}

	/// <summary>
	/// Indexed by the Digit value, so its order must match the enum.
	/// </summary>
	private static readonly string[] DIGIT_TEX_NAME =
	{
		"battle_font_ten_thousand",
		"battle_font_hundred_million"
	};

	[SerializeField]
	protected exSprite exsprite;
	protected int dispNumber;

	public void Setup(int n)
	{
		dispNumber = n;
		UpdateSprite();
	}

	public override void Init()
	{
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Non-negative values pick the glyph named after the digit, so 7 gives battle_font_7. Any
	/// negative value picks the plus glyph.
	/// </summary>
	void UpdateSprite()
	{
		if (exsprite != null)
		{
			int index = exsprite.atlas.GetIndexByName("battle_font_" + (dispNumber >= 0 ? dispNumber.ToString() : "plus"));
			exsprite.SetSprite(exsprite.atlas, index, false);
			exsprite.Commit();
		}
	}

	public void SetupPeriod()
	{
		if (exsprite != null)
		{
			int index = exsprite.atlas.GetIndexByName("battle_font_period");
			exsprite.SetSprite(exsprite.atlas, index, false);
			exsprite.Commit();
		}
	}

	public void SetupDigit(Digit digit)
	{
		if (exsprite != null)
		{
			int index = exsprite.atlas.GetIndexByName(GetDigitName(digit));
			exsprite.SetSprite(exsprite.atlas, index, false);
			exsprite.Commit();
		}
	}

	string GetDigitName(Digit digit)
	{
		return DIGIT_TEX_NAME[(int)digit];
	}

	//! 表示
	void Visible()
	{
		if (exsprite != null)
		{
			exsprite.enabled = true;
		}
	}

	//! サイズを取得する
	public float GetWidth()
	{
		// Returns 16 when no sprite is set.
		if (exsprite != null) return exsprite.width;
		return 16.0f;
	}
	//! サイズを取得する
	public float GetHeight()
	{
		if (exsprite != null) return exsprite.height;
		return 16.0f;
	}

	public Color GetColor()
	{
		if (exsprite != null) return exsprite.color;
		return Color.white;
	}

	public void SetColor(Color col)
	{
		if (exsprite != null) exsprite.color = col;
	}

	void OnUpdateErase(float value)
	{
		SetAlpha(1.0f - value);
	}

	/// <summary>
	/// Keeps the current RGB and changes only the alpha.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		Color col = GetColor();
		SetColor(new Color(col.r, col.g, col.b, alpha));
	}

	public override void Release()
	{
		base.Release();
	}
}
