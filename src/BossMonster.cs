/*
 * A large monster that ignores debuffs, attraction, pushing and knockback movement, and adds a
 * teleport collision on Awake.
 */
using UnityEngine;

public class BossMonster : Monster
{
	public override bool IsDebuffEnabled
	{ get { return false; } }
	public override bool IsAttractEnabled
	{ get { return false; } }

	protected override void Awake()
	{
		base.Awake();

		sizeType = Monster.SizeType.Large;
		CreateTelepoCollision();
    }

	protected override void Start()
	{
		base.Start();
        
		// The shadow and sensor area are set up only in play mode, not when Start runs in the
		// editor outside play.
		if(Application.isPlaying)
		{
			SetupShadow();
			SetupSensorArea();
		}
	}

	protected virtual void SetupShadow ()
	{
		SetupShadow(4f, false, false);
	}

	public override void OnCompleteDead()
	{
		// The animation is stopped before the base death handling runs.
		animation.Stop();
		base.OnCompleteDead();
	}

	public override bool IsEnablePush ()
	{
		return false;
	}
	protected override bool IsKnockBackMove ()
	{
		return false;
	}
}
