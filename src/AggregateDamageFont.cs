/*
 * Drives one floating damage number through its animation and then releases it. SetupNormal
 * cancels old tweens, resets scale and alpha, fills the digits through the base class, and starts
 * CreateNormal. CreateNormal picks one of two paths: a Bad hit shakes in place, greys and
 * collapses, while any other hit flies toward the target on screen, pops in size and fades out.
 * Both paths finish in OnCompleteErase and Release. The optional element font and hit counter are
 * borrowed from the object pool on demand, follow the host on each tween update, and go back to
 * the pool on Release.
 */
using UnityEngine;

public class AggregateDamageFont : DamageFontBase
{
	/// <summary>
	/// These child widgets are created only when the Setup methods first need them.
	/// OnUpdateChildren repositions them, and Release returns them and sets the fields back to
	/// null.
	/// </summary>
	private HitCounter hitCounter;
	private ElementDamageFont elementDamageFont;
	/// <summary>
	/// This tween is kept out of StoreTween so a later normal setup can cancel the yellow fade
	/// directly. OnCompleteMove clears it because the fade and the move run for the same length.
	/// </summary>
	private LWTween goodColorTween;

	/// <summary>
	/// Reset sets this to 1 and OnUpdateErase lowers it during the fade, so other code can read how
	/// far the number has faded.
	/// </summary>
	public float currentAlpha { get; private set; }

	public void SetupNormal(int damage_value,
							Vector3 start_pos,
							Vector3 attacker_pos,
							Vector3 offset2D,
							DamageData.Efficacy damageEfficacy,
							DamageFontBase.ColorType colorType,
							bool doAggregateDigit,
							bool doAggregateCritical)
	{
		// Stored tweens from an earlier setup are removed first, so they cannot keep moving or
		// scaling the number after Reset has restored its defaults.
		RemoveStoredTweens();

		Reset();
		Initialize(false, damage_value, damageEfficacy, colorType, doAggregateDigit);

		CreateNormal(damage_value, start_pos, attacker_pos, offset2D, damageEfficacy, colorType, doAggregateCritical);
	}

	public void SetupElement(int damage_value, DamageData.Efficacy damageEfficacy, DamageFontBase.ColorType colorType, bool doAggregateDigit)
	{
		// The element font is borrowed only once. Later calls reuse it until Release returns it.
		if (elementDamageFont == null)
		{
			var cachedElementFont = Singleton<CachedObjectManager>.I.BorrowObject(Resources.Load("Common/Prefabs/ElementDamageFont") as GameObject);
			elementDamageFont = cachedElementFont.GetComponent<ElementDamageFont>();
			float panelWidth = Singleton<InGameManager>.I.InGameUI.panelWidth;
			elementDamageFont.panelWidth = panelWidth;
			elementDamageFont.transform.parent = transform;
		}
	
		// Passing this as the host lets the element font position itself relative to this number.
		elementDamageFont.Setup(damage_value, damageEfficacy, colorType, this, doAggregateDigit);
	}

	public void SetupHitCounter(int count)
	{
		if (hitCounter == null)
		{
			// The counter is scaled to one and activated after parenting, so it starts with the
			// same local transform whether it comes from the pool or is newly made.
			var cachedHitCounter = Singleton<CachedObjectManager>.I.BorrowObject(Resources.Load("Common/Prefabs/HitCounter") as GameObject);
			cachedHitCounter.transform.parent = transform;
			cachedHitCounter.transform.localScale = Vector3.one;
			cachedHitCounter.gameObject.SetActive(true);
			hitCounter = cachedHitCounter.GetComponent<HitCounter>();
		}

		// SetHost runs on every call, not only when the counter is first borrowed.
		hitCounter.SetHost(this);
		hitCounter.SetNumber(count);
	}

	private void CreateNormal(int damage_value,
							  Vector3 start_pos,
							  Vector3 attacker_pos,
							  Vector3 offset2D,
							  DamageData.Efficacy damageEfficacy,
							  DamageFontBase.ColorType colorType,
							  bool doAggregateCritical)
	{
		LWTween tweenMove = null;
		// ValidateEfficacy can replace the efficacy based on colorType, so every branch below uses
		// the checked value.
		damageEfficacy = ValidateEfficacy(colorType, damageEfficacy);

		// A Bad hit shakes in place instead of flying. Its move, shake and alpha tween, and
		// child-follow tween all share TWEEN_LENGTH_BAD.
		if (damageEfficacy == DamageData.Efficacy.Bad)
		{
			// Bad時はShake演出
			numbersParent.localScale = Vector3.one * baseScale * baseScale;
			// OnUpdateBad offsets x from this saved position, so the shake stays centred while the
			// tween moves y.
			backupLocalPos = transform.localPosition;

			// 移動
			Vector3 pos = transform.localPosition;
			// The number sinks 20 local units. Its completion starts OnCompleteMoveBad, which
			// collapses it.
			pos.y -= 20;
			tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_BAD, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
															 LWTween.MoveTo(transform, pos, true), OnCompleteMoveBad);
			StoreTween(tweenMove);

			// alpha
			tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_BAD, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
															 OnUpdateBad);
			StoreTween(tweenMove);

			// 子供のalpha
			tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_BAD, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
															 OnUpdateChildren);
			StoreTween(tweenMove);
		}
		else
		{
			// Start位置から移動開始
			Vector3 start = Singleton<CameraManager>.I.root3D.camera.WorldToScreenPoint(attacker_pos);
			Vector3 end = Singleton<CameraManager>.I.root2D.camera.WorldToScreenPoint(start_pos);
			start.z = start_pos.z;
			// The target is the hit point pushed 10 pixels further in the attacker-to-hit
			// direction. For example, start (100,0) and end (200,0) give a target of (210,0).
			Vector3 target = end + (end - start).normalized * 10f;
			float width = GetWidth() * 0.5f;
			// The centre is clamped so the whole number stays inside the panel. With a width of
			// 100 and panelWidth 960, the allowed x range is 50 to 910.
			if (target.x < width)
			{
				target.x = width;
			}
			else if (panelWidth - width < target.x)
			{
				target.x = panelWidth - width;
			}

			// The offset is added after the clamp, so it can still push the number past the panel
			// edge.
			target += offset2D;

			target = Singleton<CameraManager>.I.root2D.camera.ScreenToWorldPoint(target);
			tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_MOVE_NORMAL, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
															 LWTween.MoveTo(transform, target, false), OnCompleteMove);
			StoreTween(tweenMove);

			// 子供の位置
			tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_MOVE_NORMAL, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
															 OnUpdateChildren);
			StoreTween(tweenMove);

			// 画像へ演出
			numbersParent.localScale = Vector3.one * baseScale * (doAggregateCritical ? 1.5f : 1.25f);
			// The digits start enlarged, 1.5 times for an aggregate critical and 1.25 times
			// otherwise, and shrink back to baseScale in the first 30% of the move.
			tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_MOVE_NORMAL * 0.3f, 0f, new LWTween.Ease(LWTween.EaseType.easeInBack),
															 LWTween.ScaleTo(numbersParent, Vector3.one * baseScale));
			StoreTween(tweenMove);

			// 黄色から基本色へ変色
			if (damageEfficacy == DamageData.Efficacy.Great || 
				damageEfficacy == DamageData.Efficacy.Normal)
			{
				// Any earlier yellow fade is stopped, so only one tween writes the colour.
				if (goodColorTween != null)
				{
					Singleton<LWTweenManager>.I.RemoveTween(goodColorTween);
					goodColorTween = null;
				}
				goodColorTween = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_MOVE_NORMAL, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
															OnUpdateGood);
			}
		}

		// Judgmentならデカデカと表示
		if (colorType == DamageFontBase.ColorType.Judgment)
		{
			// Judgment overrides the size set above, starting at three times baseScale. Its shrink
			// runs for the full move length.
			numbersParent.localScale = Vector3.one * baseScale * 3;
			LWTween tween = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_MOVE_NORMAL, 0f, new LWTween.Ease(LWTween.EaseType.easeInCirc),
																 		 LWTween.ScaleTo(numbersParent, Vector3.one * baseScale));
			StoreTween(tween);
		}
	}

	private void OnCompleteMove()
	{
		goodColorTween = null;
		transform.rotation = Quaternion.identity;

		LWTween tweenMove = null;
		// The fade ends in OnCompleteErase, which releases the number and its children.
		tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_REMOVE_NORMAL, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad), OnUpdateErase, () => { OnCompleteErase(); });
		StoreTween(tweenMove);

		// 子供のalpha
		tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_REMOVE_NORMAL, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
														 OnUpdateChildren);
		StoreTween(tweenMove);
	}

	private void OnUpdateBad(float value)
	{
		// The sign flips on each update, so x jitters around the saved position. The jitter
		// shrinks from 4 units to 0 as the tween progresses.
		float moveX = isShake ? 1 : -1;
		transform.localPosition = new Vector3(backupLocalPos.x + moveX * 4 * (1 - value), transform.localPosition.y, transform.localPosition.z);
		SetColor(Color.Lerp(Color.white, Color.gray, value));
		isShake = !isShake;
	}

	private void OnUpdateGood(float value)
	{
		// The colour goes from yellow at the start to baseColor when the move ends.
		SetColor(Color.Lerp(Color.yellow, baseColor, value));
	}

	private void OnCompleteMoveBad()
	{
		transform.rotation = Quaternion.identity;

		LWTween tweenMove = null;
		// Only y is flattened to zero, so the number squashes into a line before it is released.
		Vector3 scale = numbersParent.localScale;
		scale.y = 0;
		tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_REMOVE_BAD, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad), LWTween.ScaleTo(numbersParent, scale), () => { OnCompleteErase(); });
		StoreTween(tweenMove);

		// 子供のalpha
		tweenMove = Singleton<LWTweenManager>.I.AddTween(0f, 1f, TWEEN_LENGTH_REMOVE_BAD, 0f, new LWTween.Ease(LWTween.EaseType.easeInQuad),
														 OnUpdateChildren);
		StoreTween(tweenMove);
	}

	private void OnCompleteMoveGreat()
	{
		// とりあえず普通の移動と同様にする
		OnCompleteMove();
	}

	private void OnUpdateErase(float value)
	{
		// Value 0 gives alpha 1 and value 1 gives alpha 0.
		float alpha = 1 - value;
		SetAlpha(alpha);
		currentAlpha = alpha;
	}

	private void OnUpdateChildren(float value)
	{
		if (elementDamageFont != null)
		{
			elementDamageFont.UpdatePosition();
		}
		if (hitCounter != null)
		{
			hitCounter.UpdateTransform();
		}
	}

	private void OnCompleteErase()
	{
		Release();
	}

	private void Reset()
	{
		// This restores the defaults that the Bad path and the pop tweens change, so a reused
		// object starts from its normal size.
		currentAlpha = 1f;
		cachedTransform.localScale = Vector3.one;
		numbersParent.localPosition = Vector3.zero;
		numbersParent.localScale = Vector3.one;
	}

	public override void Release()
	{
		// 外部へ返却
		if (elementDamageFont != null)
		{
			elementDamageFont.Release();
			elementDamageFont = null;
		}
		if (hitCounter != null)
		{
			hitCounter.Release();
			hitCounter = null;
		}

		base.Release();
	}
}
