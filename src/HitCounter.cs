/*
 * Two-digit hit count drawn above the left edge of an AggregateDamageFont. SetNumber clamps the
 * value, fills the digit sprites and repositions the counter against the host, so SetHost must be
 * called first. Values above 99 show 99 with a plus sprite, and the digits shift left.
 */
using UnityEngine;

public class HitCounter : CachedObject
{
	private const int kLimitNumber = 99;

	private static readonly Color FONT_COLOR = new Color(255.0f / 255.0f, 255.0f / 255.0f, 0.5f);

	[SerializeField]
	private ImageNumber[] numbers_;

	[SerializeField]
	private exSprite sprite_plus_;

	[SerializeField]
	private exSprite sprite_label_post_;

	private static readonly Vector3 digit1Pos = new Vector3(-10f, 0f, 0f);
	private static readonly Vector3 digit10Pos = new Vector3(-25f, 0f, 0f);

	private static readonly Vector3 limitDigit1Pos = new Vector3(-14f, 0f, 0f);
	private static readonly Vector3 limitDigit10Pos = new Vector3(-29f, 0f, 0f);

	/// <summary>
	/// SetOverLimit sees the unclamped value. For 120 it shows the plus sprite and moves both
	/// digits 4 units left, and then 99 is displayed.
	/// </summary>
	public void SetNumber(int number)
	{
		SetOverLimit(number);

		set_num_ = Mathf.Clamp(number, 0, kLimitNumber);
		SetupDigit();
		UpdateTransform();
	}

	public void SetHost(AggregateDamageFont host)
	{
		hostFont = host;
	}

	/// <summary>
	/// Fills digits from the ones place up, so 57 puts 7 in slot 0 and 5 in slot 1. Slot 1 is
	/// hidden below 10, so a value of 7 shows alone. At least two slots are assumed.
	/// </summary>
	private void SetupDigit()
	{
		if (numbers_ == null) return;
		int digitCount = numbers_.Length;
		int n = set_num_;

		for (int i = 0; i < digitCount; ++i)
		{
			int number = n % 10;
			numbers_[i].Setup(number);
			numbers_[i].SetColor(FONT_COLOR);
			n /= 10;
		}

		numbers_[1].gameObject.SetActive(set_num_ >= 10);

		sprite_plus_.color = FONT_COLOR;
		sprite_label_post_.color = FONT_COLOR;
	}

	private void SetOverLimit(int number)
	{
		bool overLimit = number > kLimitNumber;
		if (sprite_plus_ != null) sprite_plus_.gameObject.SetActive(overLimit);
		numbers_[0].transform.localPosition = (!overLimit ? digit1Pos : limitDigit1Pos);
		numbers_[1].transform.localPosition = (!overLimit ? digit10Pos : limitDigit10Pos);
	}

	private void SetAlphaAll(float alpha)
	{
		sprite_plus_.color = new Color(sprite_plus_.color.r, sprite_plus_.color.g, sprite_plus_.color.b, alpha);
		sprite_label_post_.color = new Color(sprite_label_post_.color.r, sprite_label_post_.color.g, sprite_label_post_.color.b, alpha);
		for (int i = 0; i < numbers_.Length; ++i)
		{
			numbers_[i].SetAlpha(alpha);
		}
	}

	private void SetColor(Color color)
	{
		sprite_plus_.color = color;
		sprite_label_post_.color = color;

		for (int i = 0; i < numbers_.Length; ++i)
		{
			numbers_[i].SetColor(color);
		}
	}

	/// <summary>
	/// Offsets left by half the host's scaled width and up by half its scaled height plus 14, then
	/// copies the host's alpha to every sprite.
	/// </summary>
	public void UpdateTransform()
	{
		Vector3 localPos = hostFont.numbersParent.localPosition;
		Vector3 parentScale = hostFont.numbersParent.localScale;
		localPos.x -= (hostFont.GetWidth() * parentScale.x) / 2.0f;
		localPos.y += (hostFont.GetHeight() * parentScale.y) / 2.0f + 14.0f;
		transform.localPosition = localPos;
		SetAlphaAll(hostFont.currentAlpha);
	}

	int set_num_;

	AggregateDamageFont hostFont;
}
