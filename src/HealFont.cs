/*
 * Green heal number that rises, holds and fades in three chained tweens. The tween field always
 * holds the current stage, so RemoveTween cancels whichever stage is running.
 */
using UnityEngine;

public class HealFont : ImageNumberText
{
	private static float COMPLETE_DISPLAY_TIME = 0.5f;
	public bool IsCompleteDisplay { get; private set; }

	private LWTween tween;
	private Vector3 basePos = Vector3.zero;

	public override void Init()
	{
		base.Init();
		CleanUp();
		basePos = Vector3.zero;
		IsCompleteDisplay = false;
		transform.localScale = Vector3.one * baseScale;
	}

	void RemoveTween()
	{
		if (tween != null)
		{
			Singleton<LWTweenManager>.I.RemoveTween(tween);
			tween = null;
		}
	}

	public void Setup(int heal_value, Vector3 basePos, bool doAggregateDigit)
	{
		transform.localScale = Vector3.one * baseScale;
		SetupNumbers(false, heal_value, doAggregateDigit);
		SetColor(Color.green);
		RemoveTween();
		IsCompleteDisplay = false;
		SetAlpha(1.0f);

		transform.position = this.basePos = basePos;

		Move();
	}

	/// <summary>
	/// Merges further healing into the visible number. While the number is still shown the old
	/// value is kept, so 30 plus 20 shows 50. Once the fade has begun the count restarts, showing
	/// just 20.
	/// </summary>
	public void ReSetup(int addValue, Vector3 basePos, bool doAggregateDigit)
	{
		int displayedValue = IsCompleteDisplay ? 0 : value;

		Setup(displayedValue + addValue, basePos, doAggregateDigit);		
	}

	void Move()
	{
		// Rises 0.06 world units over 0.5 s, then waits COMPLETE_DISPLAY_TIME with no update
		// before fading over 0.5 s.
		Vector3 endPos = basePos + Vector3.up * 0.06f;
		tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, 0.5f, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInOutQuad),
											LWTween.MoveTo(transform, endPos, false),
											OnCompleteMove);
	}

	void OnCompleteMove()
	{
		tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, COMPLETE_DISPLAY_TIME, 0.0f, null, null, OnCompleteDisplay);
	}

	void OnCompleteDisplay()
	{
		// Set when the fade starts, so ReSetup stops adding to the old value from this point.
		IsCompleteDisplay = true;
		tween = Singleton<LWTweenManager>.I.AddTween(0.0f, 1.0f, 0.5f, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInOutQuad), (float value) =>
		{
			SetAlpha(1.0f - value);
		}, () =>
		{
			OnCompleteErase();
		});
	}

	void OnCompleteErase()
	{
		CleanUp();
	}

	public override void Release()
	{
		base.Release();
		CleanUp();
	}
}
