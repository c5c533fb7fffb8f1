/*
 * Shared base for popup damage text. It keeps a fixed-capacity record of the tweens a subclass
 * starts, chooses the digit color from efficacy and color type, and tears everything down on
 * Release. Subclasses call Initialize first, which builds the digits and applies colors in a set
 * order, then add their own tweens through StoreTween. An optional owner is notified once when the
 * font is released.
 */
using UnityEngine;

using DamageEfficacy = DamageData.Efficacy;

public class DamageFontBase : ImageNumberText
{
	#region Tween
	/// <summary>
	/// Only the first 64 tweens are recorded; later ones still run but are not tracked.
	/// </summary>
	private const int TWEEN_STORE_MAX = 64;
	private LWTween[] usedTweens = new LWTween[TWEEN_STORE_MAX];
	private int usedTweenHead = 0;
	#endregion

	public enum ColorType
	{
		ToUser,
		ToEnemy,

		Bee_Infest,
		Poison,
		Burning,
		Judgment,
		Fire,
		Water,
		Thunder,
		Dark,
		Light
	}

	public float panelWidth;
	protected Color baseColor = Color.white;

	protected bool isShake;
	protected Vector3 backupLocalPos;

	private static readonly Color COLOR_BASE_DEFAULT = new Color(255 / 255.0f, 40 / 255.0f, 40 / 255.0f, 255 / 255.0f);
	private static readonly Color COLOR_GREAT		 = new Color(255 / 255.0f, 255 / 255.0f, 0.5f, 255 / 255.0f);
	/// <summary>
	/// With only three components given, the alpha is 1.
	/// </summary>
	private static readonly Color COLOR_BURNING		 = new Color(255 / 255.0f, 0.5f, 000 / 255.0f);

	private static readonly Color Color_Fire		= new Color(255 / 255.0f, 110 / 255.0f, 71 / 255.0f, 255 / 255.0f);
	private static readonly Color Color_Water		= new Color(51 / 255.0f, 0.75f, 255 / 255.0f, 255 / 255.0f);
	private static readonly Color Color_Thunder		= new Color(255 / 255.0f, 255 / 255.0f, 0.5f, 255 / 255.0f);
	private static readonly Color Color_Dark		= new Color(155 / 255.0f, 130 / 255.0f, 255 / 255.0f, 255 / 255.0f);
	private static readonly Color Color_Light		= new Color(255 / 255.0f, 210 / 255.0f, 140 / 255.0f, 255 / 255.0f);

	#region Tween length
	public static float TWEEN_LENGTH_DEFAULT			= 0.3f;
	public static float TWEEN_LENGTH_MOVE_NORMAL	= 0.18f;
	public static float TWEEN_LENGTH_BAD			= 0.3f;
	public static float TWEEN_LENGTH_REMOVE_NORMAL	= 0.5f;
	public static float TWEEN_LENGTH_REMOVE_BAD		= 0.5f;

	public static float TWEEN_DELAY_DIGIT			= 0.06f;
	#endregion

	/// <summary>
	/// IsElementalColorType and IsSpecialColorType split the color types; ToUser and ToEnemy belong
	/// to neither.
	/// </summary>
	public static bool IsElementalColorType(ColorType color)
	{
		switch (color)
		{
		case ColorType.Fire:
		case ColorType.Water:
		case ColorType.Thunder:
		case ColorType.Dark:
		case ColorType.Light:
			return true;
		}
		return false;
	}

	public static bool IsSpecialColorType(ColorType color)
	{
		switch (color)
		{
		case ColorType.Bee_Infest:
		case ColorType.Poison:
		case ColorType.Burning:
		case ColorType.Judgment:
			return true;
		}
		return false;
	}

	#region override methods
	
	/// <summary>
	/// Detaches and releases the digits, resets per-use state to its defaults, notifies the owner
	/// once and forgets it, then empties the tween record before the base release, so a pooled
	/// instance starts fresh.
	/// </summary>
	public override void Release()
	{
		ReleaseNumbers();
		baseColor = Color.white;
		isShake = false;
		if (m_owner != null)
		{
			m_owner.NotifyRelease();
			m_owner = null;
		}
		ClearStoredTweens();
		base.Release();
	}

	protected void StoreTween(LWTween tween)
	{
		if (usedTweenHead >= TWEEN_STORE_MAX)
		{
			return;
		}
		usedTweens[usedTweenHead] = tween;
		++usedTweenHead;
	}

	/// <summary>
	/// Removes every recorded tween from LWTweenManager and then empties the record.
	/// ClearStoredTweens only nulls the slots, and Release uses that one.
	/// </summary>
	protected void RemoveStoredTweens()
	{
		if (usedTweens == null)
		{
			return;
		}
		for (int i = 0; i < usedTweenHead; ++i)
		{
			Singleton<LWTweenManager>.I.RemoveTween(usedTweens[i]);
			usedTweens[i] = null;
		}
		usedTweenHead = 0;
	}

	protected void ClearStoredTweens()
	{
		for (int i = 0; i < TWEEN_STORE_MAX; ++i)
		{
			usedTweens[i] = null;
		}
		usedTweenHead = 0;
	}

	/// <summary>
	/// Order matters here. baseColor must be set before SetupByEfficacy reads it, and
	/// OverWriteColor runs last so special and elemental colors replace the efficacy color. Only
	/// ToUser changes baseColor; for every other type it stays white, its starting value and the
	/// value Release restores.
	/// </summary>
	protected void Initialize(bool isPlus, int damage_value, DamageEfficacy damageEfficacy, ColorType colorType, bool doAggregateDigit)
	{
		if (colorType == ColorType.ToUser)
		{
			baseColor = COLOR_BASE_DEFAULT;
		}

		SetupNumbers(isPlus, damage_value, doAggregateDigit);
		damageEfficacy = ValidateEfficacy(colorType, damageEfficacy);
		SetupByEfficacy(damageEfficacy);
		OverWriteColor(colorType);

	}

	/// <summary>
	/// For example, Poison with Great yields Normal.
	/// </summary>
	protected DamageEfficacy ValidateEfficacy(ColorType colorType, DamageEfficacy efficacy)
	{
		switch (colorType)
		{
		case ColorType.ToUser:
		case ColorType.ToEnemy:
			return efficacy;
		}
		return DamageEfficacy.Normal;
	}

	void SetupByEfficacy(DamageEfficacy efficacy)
	{
		switch (efficacy)
		{
		case DamageEfficacy.Excellent:
			SetColor(Color.yellow);
			break;
		case DamageEfficacy.Great:
			SetColor(COLOR_GREAT);
			break;
		case DamageEfficacy.Normal:
			SetColor(baseColor);
			break;
		case DamageEfficacy.Bad:
			SetColor(baseColor);
			break;
		}
	}

	void OverWriteColor(ColorType colorType)
	{
		switch(colorType)
		{
		case ColorType.Fire:		SetColor(Color_Fire);		break;
		case ColorType.Water:		SetColor(Color_Water);		break;
		case ColorType.Thunder:		SetColor(Color_Thunder);	break;
		case ColorType.Dark:		SetColor(Color_Dark);		break;
		case ColorType.Light:		SetColor(Color_Light);		break;

		case ColorType.Bee_Infest:	SetColor(Color.red);		break;
		case ColorType.Poison:		SetColor(Color.magenta);	break;
		case ColorType.Burning:		SetColor(COLOR_BURNING);	break;
		case ColorType.Judgment:	SetColor(Color.white);		break;
		}
	}

	/// <summary>
	/// Each digit is unparented before its release, and the list is then cleared, so numbers is
	/// empty afterwards.
	/// </summary>
	protected void ReleaseNumbers()
	{
		for (int i = 0; i < numbers.Count; ++i)
		{
			ImageNumber number = numbers[i];
			number.transform.parent = null;
			number.Release();
		}
		numbers.Clear();
	}

	IDamageFontOwner m_owner = null;

	public void SetOwner(IDamageFontOwner owner)
	{
		m_owner = owner;
	}

	#endregion
}
