/*
 * Animates one popup of damage digits along one of two paths chosen by efficacy. Setup builds and
 * colors the digits through the base Initialize, then schedules tweens: a bad hit sinks and shakes
 * in place, while any other hit moves to a point derived from the screen and may shrink in from
 * triple size. When the move ends, its completion callback fades or flattens every digit with
 * staggered delays. Each erase completion releases its digit, and the last one releases the whole
 * font. Every tween is recorded with StoreTween so the base class can track it.
 */
using System.Collections.Generic;
using UnityEngine;

using DamageEfficacy = DamageData.Efficacy;

public class DamageFont : DamageFontBase
{
	public void Setup(bool isPlus,
					  int damage_value,
					  Vector3 start_pos,
					  Vector3 attacker_pos,
					  Vector3 offset2D,
					  DamageEfficacy damageEfficacy,
					  ColorType colorType,
					  bool doAggregateDigit)
	{
		Initialize(isPlus, damage_value, damageEfficacy, colorType, doAggregateDigit);

		LWTween tween = null;

		// Initialize normalized its own copy, so this repeats the step here. Only ToUser and
		// ToEnemy keep Bad, Great or Excellent; every other color type follows the Normal path.
		damageEfficacy = ValidateEfficacy(colorType, damageEfficacy);
		if (damageEfficacy == DamageEfficacy.Bad)
		{
			// Bad hits animate from their current local position. A slide down by 20 units and a
			// separate shake-and-gray update run side by side for TWEEN_LENGTH_BAD, and
			// backupLocalPos gives the shake its fixed x center.
			transform.localScale = Vector3.one * baseScale * baseScale;
			backupLocalPos = transform.localPosition;
			
			Vector3 endBadPos = transform.localPosition;
			endBadPos.y -= 20.0f;
			tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_BAD, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
												LWTween.MoveTo(transform, endBadPos, true), new LWTween.OnCompleteDelegate(OnCompleteMoveBad));
			StoreTween(tween);

			tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_BAD, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
												new LWTween.OnUpdateDelegate(OnUpdateBad), null);
			StoreTween(tween);
		}
		else
		{
			Vector3 attacker_scpos = Singleton<CameraManager>.I.root3D.camera.WorldToScreenPoint(attacker_pos);
			// The start point goes to screen space and back through the 2D camera to get the world
			// target. The offset is scaled by lossyScale so it keeps the same screen size whatever
			// the font's scale.
			Vector3 start_scpos = Singleton<CameraManager>.I.root2D.camera.WorldToScreenPoint(start_pos);
			attacker_scpos.z = start_pos.z;

			Vector3 start_wpos = start_scpos;
			start_wpos = Singleton<CameraManager>.I.root2D.camera.ScreenToWorldPoint(start_wpos);

			Vector3 scale = transform.lossyScale;
			start_wpos += Vector3.Scale(offset2D, scale);

			// A plus-sign value shifts right by half the text width; for example, width 80 at
			// scale.x 0.01 adds 0.4 to x.
			if (isPlus)
			{
				float width = GetWidth() * 0.5f;
				width *= scale.x;
				start_wpos.x += width;
			}

			tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_MOVE_NORMAL, 0.0f, new LWTween.Ease(LWTween.EaseType.easeOutQuad),
												LWTween.MoveTo(transform, start_wpos, false), new LWTween.OnCompleteDelegate(OnCompleteMove));
			StoreTween(tween);

			// Strong hits start at three times baseScale and shrink back with easeInBack. Over the
			// same move time their color fades from yellow to baseColor.
			if (damageEfficacy == DamageEfficacy.Great || damageEfficacy == DamageEfficacy.Excellent)
			{
				transform.localScale = Vector3.one * baseScale * 3.0f;

				tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_MOVE_NORMAL, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInBack),
													LWTween.ScaleTo(transform, Vector3.one * baseScale), null);
				StoreTween(tween);
				
				tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_MOVE_NORMAL, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
													new LWTween.OnUpdateDelegate(OnUpdateGood), null);
				StoreTween(tween);
			}
			else
			{
				transform.localScale = Vector3.one * baseScale;
			}
		}

		// Judgment always reaches here with Normal efficacy, so this replaces the baseScale set
		// above with its own triple-size shrink.
		if (colorType == ColorType.Judgment)
		{
			transform.localScale = Vector3.one * baseScale * 3.0f;
			tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_MOVE_NORMAL, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInCirc),
													LWTween.ScaleTo(transform, Vector3.one * baseScale), null);
			StoreTween(tween);
		}

		if (IsElementalColorType(colorType))
		{
			transform.localScale = Vector3.one * baseScale;
		}
	}

	/// <summary>
	/// Runs when the move tween ends. Each digit gets a fade and a rise to local y 60, delayed by
	/// (count - index) * 0.1 s. With three digits the delays are 0.3, 0.2 and 0.1, so the last
	/// digit in the list leaves first.
	/// </summary>
	void OnCompleteMove()
	{
		transform.rotation = Quaternion.identity;

		int counter = 0;
		LWTween tween = null;
		foreach (ImageNumber immNumber in numbers)
		{
			Vector3 endPos = immNumber.transform.localPosition;
			endPos.y = 60.0f;
			{
				// A per-iteration copy gives each completion callback its own digit.
				ImageNumber currentNumber = immNumber;
				tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_REMOVE_NORMAL, (numbers.Count - counter) * 0.1f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
																					new LWTween.OnUpdateDelegate(OnUpdateErase), () => { OnCompleteErase(currentNumber); });
				StoreTween(tween);
			}

			tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_REMOVE_NORMAL, (numbers.Count - counter) * 0.1f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
																				LWTween.MoveTo(immNumber.transform, endPos, true), null);
			StoreTween(tween);
			counter++;
		}
	}

	/// <summary>
	/// The sign flips on every update, so x jitters around backupLocalPos with an amplitude of 4 *
	/// (1 - value). At value 0.5 it alternates between +2 and -2, while the color darkens from
	/// white to gray.
	/// </summary>
	void OnUpdateBad(float value)
	{
		float sign = isShake ? 1.0f : -1.0f;
		transform.localPosition = new Vector3(backupLocalPos.x + (sign * 4.0f) * (1.0f - value), transform.localPosition.y, transform.localPosition.z);

		Color color = Color.Lerp(Color.white, Color.gray, value);
		SetColor(color);
		isShake = !isShake;
	}

	void OnUpdateGood(float value)
	{
		Color color = Color.Lerp(Color.yellow, baseColor, value);
		SetColor(color);
	}
	
	/// <summary>
	/// Uses the same stagger as OnCompleteMove, but each digit collapses to zero height instead of
	/// fading.
	/// </summary>
	void OnCompleteMoveBad()
	{
		transform.rotation = Quaternion.identity;

		int counter = 0;
		LWTween tween = null;
		foreach (ImageNumber immNumber in numbers)
		{
			Vector3 endScale = immNumber.transform.localScale;
			endScale.y = 0.0f;
			{
				ImageNumber currentNumber = immNumber;
				tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, TWEEN_LENGTH_REMOVE_BAD, (numbers.Count - counter) * 0.1f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
																					LWTween.ScaleTo(currentNumber.transform, endScale), () => { OnCompleteErase(currentNumber); });
			}

			StoreTween(tween);
			counter++;
		}

	}

	void OnCompleteMoveGreat()
	{
		OnCompleteMove();
	}

	/// <summary>
	/// Sets alpha on the whole text, not on the single digit whose tween is running.
	/// </summary>
	void OnUpdateErase(float value)
	{
		SetAlpha(1.0f - value);
	}
	
	/// <summary>
	/// Releases one digit and removes it from the list. The font itself is released only once the
	/// list is empty, which also drops its owner and stored tweens.
	/// </summary>
	void OnCompleteErase(ImageNumber number)
	{
		number.Release();
		numbers.Remove(number);
		if (numbers.Count == 0)
		{
			Release();
		}
	}
	
}
