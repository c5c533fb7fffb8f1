/*
 * Secondary damage text pinned to an AggregateDamageFont. Setup builds plus-style digits, colors
 * them, sizes them by efficacy, then places them relative to the host and copies its alpha.
 */
using UnityEngine;

using DamageEfficacy = DamageData.Efficacy;

public class ElementDamageFont : DamageFontBase
{
	AggregateDamageFont hostFont;

	public void Setup(int              damage_value,
					  DamageEfficacy   damageEfficacy,
					  ColorType        colorType,
					  AggregateDamageFont hostFont,
					  bool              doAggregateDigit)
	{
		this.hostFont = hostFont;
		Initialize(true, damage_value, damageEfficacy, colorType, doAggregateDigit);
		CreateElement(damage_value, damageEfficacy, colorType, hostFont);
		UpdatePosition();
	}

	void CreateElement(int damage_value,
					   DamageEfficacy   damageEfficacy,
					   ColorType        colorType, AggregateDamageFont
					   hostFont)
	{
		damageEfficacy = ValidateEfficacy(colorType, damageEfficacy);
		if (damageEfficacy == DamageEfficacy.Bad)
		{
			transform.localScale = Vector3.one * baseScale * baseScale;
		}
		else
		{
			transform.localScale = Vector3.one * baseScale * 0.85f;
		}
	}

	/// <summary>
	/// Places this text right of the host's digit center by half the host's scaled width. It sits
	/// below that center by half the host's scaled height plus 35% of this text's own height, and
	/// takes the host's current alpha. Call it again whenever the host changes.
	/// </summary>
	public void UpdatePosition()
	{
		Vector3 localPos = hostFont.numbersParent.localPosition;
		Vector3 parentScale = hostFont.numbersParent.localScale;
		localPos.x += (hostFont.GetWidth() * parentScale.x) / 2.0f;
		localPos.y -= (hostFont.GetHeight() * parentScale.y) / 2.0f + GetHeight() * 0.35f;
		cachedTransform.localPosition = localPos;
		SetAlpha(hostFont.currentAlpha);
	}

	/// <summary>
	/// base.Release also calls ReleaseNumbers, which then finds the list already empty.
	/// </summary>
	public override void Release()
	{
		ReleaseNumbers();
		base.Release();
	}
}
