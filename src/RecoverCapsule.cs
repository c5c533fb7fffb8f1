using UnityEngine;

/// <summary>
/// A capsule on the stage a player can climb into: the player inside is out of reach and gets a
/// share of its max HP back every second.
/// </summary>
public class RecoverCapsule : PlacementObject
{
	/// <summary>Share of max HP healed per second inside.</summary>
	public float healRatePerSecond = 0.1f;

	private Character user;
	private float healTimer;

	/// <summary>Takes the character in: it goes to the in-capsule state.</summary>
	public void Enter(Character chara)
	{
		if (chara == null || user != null || chara.StateContext == null)
		{
			return;
		}
		user = chara;
		healTimer = 0f;
		chara.StateContext.SetState(new CharacterStateInCapsule(chara, this), true);
	}

	/// <summary>Lets the character out to idle.</summary>
	public void Exit()
	{
		if (user != null)
		{
			user.Idle(true);
		}
		user = null;
	}

	protected override void Update()
	{
		base.Update();
		if (user == null)
		{
			return;
		}
		if (user.IsDead() || !(user.StateContext.CurrentState is CharacterStateInCapsule))
		{
			user = null;
			return;
		}
		healTimer += Time.deltaTime;
		if (healTimer >= 1f)
		{
			healTimer -= 1f;
			user.Heal(new HealData(Mathf.Max(1, Util.Ftoi(user.MaxHp * healRatePerSecond)), true, this));
		}
	}
}
