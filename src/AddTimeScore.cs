using UnityEngine;

/// <summary>
/// "+N sec" pop-up of a time bonus. It starts where the bonus was earned (a field position, or a
/// UI position when IsUseStartLocalPosition is set), shrinks from paramScaleMax to paramScaleMin
/// and flies to the timer (parentLabel). IsEnd tells the in-game UI it may be removed.
/// </summary>
public class AddTimeScore : CachedObject
{
	public const float FlyTime = 0.8f;

	[SerializeField]
	protected UILabel m_Label;

	// The timer's number root the pop-up flies to.
	public GameObject parentLabel;
	// Seconds added (negative for a subtraction).
	public float scoreValue;
	// Where the bonus was earned, on the field.
	public Vector3 startPosition;
	// Where the bonus was earned, in the UI; used with IsUseStartLocalPosition.
	public Vector3 StartLocalPosition;
	public bool IsUseStartLocalPosition;
	public float paramScaleMin = 1.0f;
	public float paramScaleMax = 1.5f;

	private float m_Timer;
	private bool m_IsStarted;
	private Vector3 m_From;

	public bool IsEnd { get; private set; }

	public override void Init()
	{
		IsEnd = false;
		m_IsStarted = false;
		m_Timer = 0f;
		IsUseStartLocalPosition = false;
		paramScaleMin = 1.0f;
		paramScaleMax = 1.5f;
	}

	/// <summary>
	/// The start of the flight in the 2D UI world.
	/// </summary>
	public Vector3 Get2DStartPosition()
	{
		if (IsUseStartLocalPosition)
		{
			return StartLocalPosition;
		}
		return DamageDataAggregator.ToUIPosition(startPosition);
	}

	protected virtual string GetText()
	{
		return string.Format("+{0:0.0}", scoreValue);
	}

	private void Update()
	{
		if (IsEnd)
		{
			return;
		}
		if (!m_IsStarted)
		{
			// The fields are set after the object is borrowed, so the flight starts here.
			m_IsStarted = true;
			m_From = Get2DStartPosition();
			transform.position = m_From;
			m_Label.text = GetText();
		}
		m_Timer += Time.deltaTime;
		float rate = Mathf.Clamp01(m_Timer / FlyTime);
		Vector3 to = (parentLabel != null) ? parentLabel.transform.position : m_From;
		transform.position = Vector3.Lerp(m_From, to, rate * rate);
		transform.localScale = Vector3.one * Mathf.Lerp(paramScaleMax, paramScaleMin, rate);
		if (rate >= 1f)
		{
			IsEnd = true;
		}
	}
}
