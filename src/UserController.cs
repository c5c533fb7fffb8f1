using UnityEngine;

/// <summary>
/// The user's touch on the own character: the stick moves it, a short tap attacks (the next normal
/// attack of the combo) unless something else listens for taps, a tap on a skill button plays the
/// skill, and the listeners of touch down, touch up and long taps are told.
/// </summary>
public class UserController : UserControllerBase, IOnScreenController.UserController
{
	public VirtualStick virtualStick;
	public int NormalAttackIndex;
	public bool IsInvokeNextRolling;

	public System.Action<Vector2> OnShortTapDelegate;
	public System.Action<Vector2> OnTouchDownDelegate;
	public System.Action<Vector2> OnTouchUpDelegate;
	public System.Action<Vector2> OnLongTapDetachDelegate;
	public System.Action<Vector2> OnLongTapCheckDelegate;

	/// <summary>Whether the skill icon shows a skill ready to play.</summary>
	public bool IsPuniconReady { get; private set; }

	private bool isCharging;
	private Vector3 rollingDirection = Vector3.forward;

	protected override void Update()
	{
		base.Update();
		if (owner == null || owner.IsDead() || !enabled)
		{
			return;
		}
		UpdateMove();
	}

	/// <summary>Moves the idle character along the stick (the stick's y is the stage's z).</summary>
	private void UpdateMove()
	{
		if (virtualStick == null || owner.ActingAction != Character.ActingActionMode.None)
		{
			return;
		}
		Vector2 stick = virtualStick.Direction;
		if (stick.sqrMagnitude <= 0f)
		{
			owner.MoveSpeed = 0f;
			owner.MoveState = Character.MoveStateType.Stop;
			return;
		}
		Vector3 dir = new Vector3(stick.x, 0f, stick.y).normalized;
		owner.MoveDirection = dir;
		owner.MoveSpeed = owner.GetRunSpeed();
		owner.MoveState = Character.MoveStateType.Run;
		owner.TargetRotate = Quaternion.LookRotation(dir);
	}

	/// <summary>The touch-gesture plug-in's touches and taps reach the handlers while the controller is on.</summary>
	private void OnEnable()
	{
		Gesture.onTouchDownE += OnTouchDown;
		Gesture.onTouchUpE += OnTouchUp;
		Gesture.onLongTapE += OnLongTap;
		Gesture.onShortTapE += OnShortTap;
	}

	private void OnDisable()
	{
		Gesture.onTouchDownE -= OnTouchDown;
		Gesture.onTouchUpE -= OnTouchUp;
		Gesture.onLongTapE -= OnLongTap;
		Gesture.onShortTapE -= OnShortTap;
	}

	public void OnTouchDown(Vector2 pos)
	{
		if (IsInvalidOnTouch())
		{
			return;
		}
		isCharging = true;
		if (OnTouchDownDelegate != null)
		{
			OnTouchDownDelegate(pos);
		}
	}

	public void OnTouchUp(Vector2 pos)
	{
		isCharging = false;
		if (OnTouchUpDelegate != null)
		{
			OnTouchUpDelegate(pos);
		}
		if (OnLongTapDetachDelegate != null)
		{
			OnLongTapDetachDelegate(pos);
		}
	}

	public void OnLongTap(Vector2 pos)
	{
		if (OnLongTapCheckDelegate != null)
		{
			OnLongTapCheckDelegate(pos);
		}
	}

	/// <summary>A short tap: the listeners get it, or the character plays the next normal attack.</summary>
	public void OnShortTap(Vector2 pos)
	{
		if (IsInvalidOnTouch())
		{
			return;
		}
		if (OnShortTapDelegate != null)
		{
			OnShortTapDelegate(pos);
			return;
		}
		Player player = owner as Player;
		if (player == null || player.IsActionSkill(player.GetCurrentSkillId()))
		{
			return;
		}
		int skillId = player.GetNormalAttackSkillId(NormalAttackIndex);
		if (owner.Skill(skillId) != null)
		{
			NormalAttackIndex = (NormalAttackIndex + 1) % Mathf.Max(1, player.ComboNum);
		}
	}

	/// <summary>Plays an action skill, when the player has its SP.</summary>
	public void InvokeSkill(int skillId, CharacterStateAction.SKILL_TYPE skillType)
	{
		Player player = owner as Player;
		if (player == null || skillId <= 0 || IsInvalidOnTouch())
		{
			return;
		}
		if (player.IsNeedSpSkill(skillId) && !player.HasSkillSp(skillId))
		{
			return;
		}
		player.UseActionSkillSp(skillId, true, false);
		if (owner.Skill(skillId) != null)
		{
			NormalAttackIndex = 0;
		}
		UpdatePunicon(true);
	}

	/// <summary>The skill button of the slot was pressed: the in-game manager plays the slot's skill when the character is free, once however often it is pressed.</summary>
	public void ControlInvokeSkill(int slotNo)
	{
		Singleton<InGameManager>.I.RequestSkill(slotNo);
	}

	public bool IsCharge()
	{
		return isCharging;
	}

	public void ResetCharge(bool isResetEffect = true)
	{
		isCharging = false;
	}

	public void SetRollingDirection(Vector3 direction)
	{
		rollingDirection = direction;
	}

	/// <summary>Rolls in the set direction (its ground part).</summary>
	public void Rolling()
	{
		Vector3 dir = new Vector3(rollingDirection.x, 0f, rollingDirection.z);
		if (dir.sqrMagnitude > 0f)
		{
			owner.TargetRotate = Quaternion.LookRotation(dir.normalized);
		}
		owner.Skill(owner.GetRollingSkillId());
		IsInvokeNextRolling = false;
	}

	public void UpdatePunicon(bool isPlayAnimation)
	{
		Player player = owner as Player;
		IsPuniconReady = player != null && player.CanUseSkill();
	}
}
