using UnityEngine;

/// <summary>
/// Base of the statuses driven by the player's touches while they last (hold to charge, release to
/// fire): the operated player's touches down and up reach OnTouchDown and OnTouchUp.
/// </summary>
public class CharacterStatusTouchSkill : CharacterStatus
{
	bool isListening;

	protected virtual Refer.Status GetStatusId()
	{
		return Refer.Status.None;
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, -1);
		statusId = (int)GetStatusId();
		if (!isListening)
		{
			Gesture.onTouchDownE += HandleTouchDown;
			Gesture.onTouchUpE += HandleTouchUp;
			isListening = true;
		}
	}

	void HandleTouchDown(Vector2 pos)
	{
		if (IsValid())
		{
			OnTouchDown(pos);
		}
	}

	void HandleTouchUp(Vector2 pos)
	{
		if (IsValid())
		{
			OnTouchUp(pos);
		}
	}

	/// <summary>
	/// Touches count only for the operated character while the stage plays.
	/// </summary>
	protected virtual bool IsValid()
	{
		if (owner == null || owner.IsDead() || !enabled)
		{
			return false;
		}
		if (!Singleton<CharacterManager>.IsValid() || Singleton<CharacterManager>.I.myChara != owner)
		{
			return false;
		}
		return !StageManager.IsValid() || StageManager.I.StateContext.CurrentState is StageManagerStatePlaying;
	}

	protected virtual void OnTouchDown(Vector2 pos)
	{
	}

	protected virtual void OnTouchUp(Vector2 pos)
	{
	}

	protected override void OnDestroy()
	{
		if (isListening)
		{
			Gesture.onTouchDownE -= HandleTouchDown;
			Gesture.onTouchUpE -= HandleTouchUp;
			isListening = false;
		}
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
