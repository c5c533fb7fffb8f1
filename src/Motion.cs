using System;
using UnityEngine;

/// <summary>
/// Plays and checks character motions on an Animation by clip name.
/// </summary>
public static class Motion
{
	/// <summary>
	/// Blend time used when a caller passes a negative fade length.
	/// </summary>
	public const float DefaultFadeLength = 0.2f;

	/// <summary>
	/// Fades to the named motion; a negative fade length takes the default blend time. A name the
	/// animation does not hold is ignored.
	/// </summary>
	public static void CrossFade(Animation animation, string name, float fadeLength)
	{
		if (animation == null || string.IsNullOrEmpty(name) || animation[name] == null)
		{
			return;
		}
		animation.CrossFade(name, fadeLength < 0f ? DefaultFadeLength : fadeLength);
	}

	public static bool IsPlaying(Animation animation, string name)
	{
		if (animation == null || string.IsNullOrEmpty(name))
		{
			return false;
		}
		return animation.IsPlaying(name);
	}

	/// <summary>
	/// Normal attack motions are the combo attacks ("..._attack01" ...), not skill attacks.
	/// </summary>
	public static bool IsNormalAttackMotion(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		return name.IndexOf("attack", StringComparison.OrdinalIgnoreCase) >= 0
			&& name.IndexOf("skill", StringComparison.OrdinalIgnoreCase) < 0;
	}
}
