using System;
using UnityEngine;

/// <summary>
/// One command of a quick time event: it waits for the player's input (a tap, a swipe in its
/// direction, or enough taps) until its time runs out, then reports whether it was met.
/// </summary>
public class QuickTimeEventBase : MonoBehaviour
{
	protected QuestGenerateModel.CommandEventResourceInfo resource;
	protected float timeLimit;
	protected float timer;
	protected int tapCount;
	protected bool isJudging;
	protected bool isSuccess;
	protected Action<QuickTimeEventBase> onJudged;

	public QuickTimeEventType EventType { get; protected set; }

	public bool IsJudging
	{
		get { return isJudging; }
	}

	public virtual void Setup(QuestGenerateModel.CommandEventResourceInfo resource, float addTime, Action<QuickTimeEventBase> onJudged)
	{
		this.resource = resource;
		this.onJudged = onJudged;
		EventType = (QuickTimeEventType)resource.type;
		timeLimit = resource.Time + addTime;
	}

	/// <summary>
	/// Starts waiting for the input.
	/// </summary>
	public void StartJudge()
	{
		timer = 0f;
		tapCount = 0;
		isSuccess = false;
		isJudging = true;
		Gesture.onShortTapE += OnShortTap;
		Gesture.onSwipeE += OnSwipe;
		if (EventType == QuickTimeEventType.RapidTap)
		{
			Singleton<SoundManager>.I.PlaySplitSE(QuestGenerateModel.QuickTimeEventInfo.TAP_ACTIVE_SE);
		}
	}

	public bool IsSuccess()
	{
		return isSuccess;
	}

	protected virtual void Update()
	{
		if (!isJudging)
		{
			return;
		}
		timer += Singleton<TimeManager>.I.DeltaTimeUI;
		if (timer >= timeLimit)
		{
			Judge(false);
		}
	}

	void OnShortTap(Vector2 pos)
	{
		if (!isJudging)
		{
			return;
		}
		OnTap(pos);
	}

	void OnSwipe(SwipeInfo info)
	{
		if (!isJudging)
		{
			return;
		}
		OnSwipe(ToDirection(info.angle));
	}

	protected virtual void OnTap(Vector2 pos)
	{
		switch (EventType)
		{
		case QuickTimeEventType.Tap:
			Judge(true);
			break;
		case QuickTimeEventType.RapidTap:
			tapCount++;
			if (tapCount >= Mathf.Max(1, resource.requiredNum))
			{
				Judge(true);
			}
			break;
		}
	}

	protected virtual void OnSwipe(QuickTimeEventType direction)
	{
		if (EventType == QuickTimeEventType.Left || EventType == QuickTimeEventType.Right || EventType == QuickTimeEventType.Up || EventType == QuickTimeEventType.Down)
		{
			// A swipe the other way fails the command.
			Judge(direction == EventType);
		}
	}

	/// <summary>
	/// Direction of a swipe from its angle (0 right, 90 up, 180 left, 270 down).
	/// </summary>
	protected static QuickTimeEventType ToDirection(float angle)
	{
		angle = Mathf.Repeat(angle, 360f);
		if (angle >= 45f && angle < 135f)
		{
			return QuickTimeEventType.Up;
		}
		if (angle >= 135f && angle < 225f)
		{
			return QuickTimeEventType.Left;
		}
		if (angle >= 225f && angle < 315f)
		{
			return QuickTimeEventType.Down;
		}
		return QuickTimeEventType.Right;
	}

	protected void Judge(bool success)
	{
		if (!isJudging)
		{
			return;
		}
		isJudging = false;
		isSuccess = success;
		StopListening();
		Singleton<SoundManager>.I.PlaySplitSE(success ? QuestGenerateModel.QuickTimeEventInfo.SUCCESS_SE : QuestGenerateModel.QuickTimeEventInfo.FAIL_SE);
		if (onJudged != null)
		{
			onJudged(this);
		}
	}

	void StopListening()
	{
		Gesture.onShortTapE -= OnShortTap;
		Gesture.onSwipeE -= OnSwipe;
	}

	protected virtual void OnDestroy()
	{
		StopListening();
	}
}
