using UnityEngine;

/// <summary>
/// Boss 2034, which guards itself with a barrier while its called monsters live and calls more
/// every POP_INTERVAL seconds. While the barrier stands it takes no damage; the barrier breaks
/// once every monster it called is gone. Its action events call CreateBarrier and PopEnemy.
/// </summary>
public class Monster_2034 : BossMonster
{
	protected const float POP_INTERVAL = 10f;

	protected EffectController barrierEffect;
	protected int barrierEffectId = -1;
	protected bool isBarrier;
	protected float popTimer;

	protected override void Update()
	{
		base.Update();
		if (IsDead())
		{
			return;
		}
		UpdateBarrier();
		UpdatePopMonster();
	}

	public override int Damage(DamageData damage)
	{
		if (isBarrier)
		{
			return 0;
		}
		return base.Damage(damage);
	}

	/// <summary>
	/// Breaks the barrier once the called monsters are all gone.
	/// </summary>
	protected virtual void UpdateBarrier()
	{
		if (!isBarrier)
		{
			return;
		}
		PopEnemyParam param = GetPopEnemyParam(0);
		if (param == null || param.GetPopedEnemyCount(true) == 0)
		{
			RemoveBarrier(true);
		}
	}

	/// <summary>
	/// Calls more monsters every POP_INTERVAL seconds while fewer than the most it may have live.
	/// </summary>
	protected virtual void UpdatePopMonster()
	{
		if (!IsOriginal && !IsStandalone)
		{
			return;
		}
		popTimer += DeltaTime3D;
		if (popTimer < POP_INTERVAL)
		{
			return;
		}
		popTimer = 0f;
		PopEnemyParam param = GetPopEnemyParam(0);
		if (param != null && param.GetPopedEnemyCount() < param.GetPopEnemyCountMax())
		{
			PopEnemy(new object[] { 0 });
		}
	}

	/// <summary>
	/// Action event: calls the monsters of the pop setting args[0] (0 by default).
	/// </summary>
	protected virtual void PopEnemy(object[] args)
	{
		int key = args != null && args.Length > 0 ? (int)args[0] : 0;
		PopEnemyParam param = GetPopEnemyParam(key);
		if (param != null)
		{
			param.PopEnemy();
		}
	}

	/// <summary>
	/// Action event: raises the barrier with the effect args[0].
	/// </summary>
	protected virtual void CreateBarrier(object[] args)
	{
		barrierEffectId = args != null && args.Length > 0 ? (int)args[0] : -1;
		if (barrierEffect == null && barrierEffectId > 0 && Singleton<EffectManager>.IsValid())
		{
			barrierEffect = Singleton<EffectManager>.I.Create(barrierEffectId, myTransform);
		}
		isBarrier = true;
	}

	/// <summary>
	/// Takes the barrier down; a break plays the barrier's break effect (its effect + 1).
	/// </summary>
	protected virtual void RemoveBarrier(bool isBreak)
	{
		if (!isBarrier)
		{
			return;
		}
		if (isBreak && barrierEffectId > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(barrierEffectId + 1, myTransform);
		}
		DestroyBarrier();
	}

	protected virtual void DestroyBarrier()
	{
		if (barrierEffect != null)
		{
			if (Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Destroy(barrierEffect, true);
			}
			barrierEffect = null;
		}
		isBarrier = false;
	}
}
