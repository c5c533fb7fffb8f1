using UnityEngine;

/// <summary>
/// An image number that springs up from half size each time its value is set.
/// </summary>
public class CounterImageNumber : ImageNumberText
{
	private LWTween tween;
	private Color fontColor = Color.white;

	override public void Start()
	{
		transform.localScale = Vector3.one * baseScale;
	}

	public void Setup(int count_value)
	{
		SetupNumbers(false, count_value, false);
		SetColor(fontColor);

		// The previous pop is cancelled so two tweens never scale numbersParent at once.
		if (tween != null)
		{
			Singleton<LWTweenManager>.I.RemoveTween(tween);
			tween = null;
		}

		// The pop starts only when the object is active in the scene. An inactive counter just
		// shows the new value.
		if (gameObject.activeInHierarchy == true)
		{
			numbersParent.localScale = Vector3.one;
			Scale();
		}
	}

	private void Scale()
	{
		// The digits start at half size and spring back to full size over 0.5 seconds with an
		// elastic ease.
		numbersParent.localScale = Vector3.one * 0.5f;
		Vector3 scale = Vector3.one;

		tween = Singleton<LWTweenManager>.I.AddTween(0f, 1f, 0.5f, 0f, new LWTween.Ease(LWTween.EaseType.easeOutElastic),
													LWTween.ScaleTo(numbersParent, scale));
	}
}
