/*
 * A non-cancelable buff that acts when its timer runs out. If the owner killed something while it
 * ran and is still alive, it fires a follow-up attack that deals no damage. OnKill sets the flag.
 * OnTimeupStatus then builds the next attack order as a box collision on the owner and plays an
 * optional effect and SE. Every path ends with the base time-up handling.
 */
using UnityEngine;

public class CharacterStatusStandbyHeal : CharacterStatus
{
	bool m_killed = false;

	public override void Setup(Character c, AttackTable.HitData h) {
		base.Setup(c, h, 0);
		this.statusId = (int)Refer.Status.StandbyHeal;
	}

	public override bool IsBad()
	{
		return false;
	}

	public override bool IsCancel ()
	{
		return false;
	}

	protected override float GetEffectTime()
	{
		// The stored time is in milliseconds, so 5000 becomes 5.
		return base.GetEffectTime() / 1000f;
	}

	public override void OnKill(Character c) {
		m_killed = true;
	}

	public override bool OnTimeupStatus ()
	{
		if(!m_killed) {
			return base.OnTimeupStatus ();
		}

		if(owner.Hp <= 0) {
			return base.OnTimeupStatus ();
		}
			
		var attackData = AttackTable.Datas[hit.attackId];
		// Uses the next order in the same attack entry, so orderId 2 fires order 3.
		int orderId = hit.orderId+1;
		var collAttack = AttackCollision.CreateAttackBoxCollision(owner, owner.gameObject, attackData, orderId, Vector3.zero, Vector3.zero, string.Empty);
		collAttack.isForcedCutSpAdd = true;
		//ダメージは与えない
		collAttack.attack.IsIgnoreDamage = true;
		// The owner is hurt by its own collision, so the attack's effects land on the owner.
		owner.BeHurt (gameObject, collAttack);


		//エフェクト表示
		if (0 < hit.num2)
		{
			var effect = EffectManager.I.Create(hit.num2, owner.transform);
			if (null != effect) {
				effect.Parent = owner.transform;
				effect.LocalPosition = Vector3.zero;
				effect.LocalScale = Vector3.one;
				effect.isDependRotation = false;
			}
		}

		//SE再生
		if (0 < hit.statGain) {
			// statGain serves as the SE id and is turned into a name by GetSeName.
			SoundManager.I.PlaySplitSE (GetSeName(hit.statGain));
		}


		return base.OnTimeupStatus ();
	}
}
