/*
 * Drives a hook projectile that flies out, turns back when it touches stage geometry or comes back
 * near its launch point, and on the way back drags a capped set of collected enemies toward the
 * shooter. SetupBulletController stores the hit data and reads tuning from the following attack
 * entry. Setup then builds the attack collision from those stored values, so it depends on
 * SetupBulletController having run first. While returning, Update moves every listed enemy each
 * frame, and the speed factor switches to the slower attract speed. OnDestroy clears the enemy
 * list and destroys the marker effects created for each attracted enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class HookShotMultipleBulletController : HookShotBulletControllerBase
{

	private int m_NowAttackValue;
	private AttackTable.HitData m_HitData;
	/// <summary>
	/// Filled only through AddAttractEnemy, without duplicates and up to m_AttractEnemyCountMax;
	/// null or dead entries are removed in UpdateAttractedEnemy.
	/// </summary>
	private List<Character> m_AttractedEnemies = new List<Character>();

	/// <summary>
	/// Start overwrites this with the hook-to-weapon distance; IsEndLength compares the hook's
	/// forward reach against it.
	/// </summary>
	private float m_StartLength                 = 1.0f;
	/// <summary>
	/// Speed factors used by GetSpeedFact; SetupBulletController replaces them only when the next
	/// hit entry holds a positive value.
	/// </summary>
	private float m_DefaultSpeed                = 3.0f;
	private float m_AttractSpeed                = 1.2f;
	private int   m_AttractEnemyCountMax        = int.MaxValue;

	private List<EffectController> m_TargetEffects = new List<EffectController>();

	protected override bool IsAttracting
	{
		get
		{
			// True only while returning with at least one enemy listed, so enemies collected while
			// going ahead do not switch speed until the return starts.
			return m_AttractedEnemies != null && m_AttractedEnemies.Count > 0 && !m_IsGoAhead;
		}
	}

	protected override void Start()
	{
		base.Start();

		this.isBurstedMove = true;
		m_StartLength = Vector3.Distance(m_Hook.transform.position, m_WepTrans.position);   // 発射点こうげき用短射程判定	
	}

	public override void Setup(GlobalDataManager.ProjectileWeapon weaponData, Transform startTransform)
	{
		base.Setup(weaponData, startTransform);

		// アタック判定の作成
		AttackCollision attackCollision = this.gameObject.AddComponent<AttackCollision>();
		this.attackCollision = attackCollision;
		// m_HitData and m_NowAttackValue come from SetupBulletController; if Setup runs first they
		// are still null and 0.
		SetupShootAttackCollision(this.shooter, weaponData.lifeTime, this.m_HitData, this.m_NowAttackValue, m_ShootPlayer.Hit);
	}

	protected override void Update()
	{
		base.Update();

		//引き寄せ
		if (!m_IsGoAhead)
		{
			UpdateAttractedEnemy();
		}
	}

	// 発射点からの距離で判定終了
	protected override bool IsEndLength()
	{
		Vector3 distance = m_Hook.transform.position - m_ShootPlayer.myTransform.position;
		// Projects the hook offset onto the shooter's forward axis, so sideways distance is
		// ignored; with m_StartLength 1.0, a hook 0.8 ahead (or any point behind, giving a
		// negative value) ends the length.
		float distForwardAxis = Vector3.Dot(m_ShootPlayer.myTransform.forward, distance);
		if (distForwardAxis < m_StartLength)
		{
			return true;
		}
		return false;
	}

	protected override float GetSpeedFact(float distance)
	{
		// The distance argument is ignored; e.g. defaults give 3.0 going out and 1.2 while pulling
		// enemies.
		return IsAttracting ? m_AttractSpeed : m_DefaultSpeed;
	}

	protected override void OnHit( Collider colliHitOther )
	{
		// 引き寄せ中に再度当たっても戻ってこない
		if (IsAttracting)
		{
			// Once attracting, further hits neither end nor restart the return.
			return;
		}

		int layer = colliHitOther.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Stage") || layer == LayerMask.NameToLayer("StageObject"))
		{// 障害物に当たったら戻ってくる
			// StartReturn returns at once if already returning, so repeated stage hits are
			// harmless.
			StartReturn();
		}
	}

	protected override bool IsShooterValid()
	{
		// ShooterのPlayerが死んだら弾も消す
		if (m_ShootPlayer.IsReturning || m_ShootPlayer.IsDead() || !m_ShootPlayer.IsActingAction())
		{
			return false;
		}

		//武器を持ち変えたらフック弾を消す(技が変わったら消す) とりあえず・・・
		// 射撃武器を持っていない場合も弾は消滅
		if (m_ShootPlayer.GetCurrentSkillId() != this.SkillId)
		{
			return false;
		}

		return true;
	}

	public override void SetupBulletController( StageObject shooter, float speed, int nowAttackValue, AttackTable.HitData hitData, float distanceDamageRate = 0f, float choiceRadius = 10f )
	{
		base.SetupBulletController(shooter, speed, nowAttackValue, hitData, distanceDamageRate, choiceRadius);

		m_HitData = hitData;
		m_NowAttackValue = nowAttackValue;

		// Tuning lives in the hit entry after the current one; values are hundredths, e.g. num0 =
		// 250 gives a default speed of 2.5, and 0 keeps the default.
		if (AttackTable.Datas[hitData.attackId].hitDatas.Count > (hitData.orderId + 1))
		{
			AttackTable.HitData nextHitData = AttackTable.Datas[hitData.attackId].hitDatas[hitData.orderId + 1];

			if (nextHitData.num0 > 0) { m_DefaultSpeed = (nextHitData.num0 * 0.01f); }
			if (nextHitData.num1 > 0) { m_AttractSpeed = (nextHitData.num1 * 0.01f); }
			if (nextHitData.num2 > 0) { m_RopeLengthLimit = (nextHitData.num2 * 0.01f); }		// ロープの長さ制限 0:制限なし
			if (nextHitData.statVal1 > 0) { m_AttractEnemyCountMax = nextHitData.statVal1; }	// 引き寄せられる敵の最大数	
		}
	}

	public void AddAttractEnemy(Character enemy)
	{
		// All four checks must pass; an enemy rejected at the cap can still be added later only if
		// the list shrinks through removals in UpdateAttractedEnemy.
		if( m_AttractedEnemies.Contains( enemy ) == false &&			// 追加予定の敵がまだリストに無い
			IsValidEnemy(enemy) &&										// 有効な敵
			enemy.IsAttractEnabled &&									// 引き寄せ可能な敵
			m_AttractedEnemies.Count < m_AttractEnemyCountMax 	)		// 引き寄せられる数が上限になっていない
		{
			m_AttractedEnemies.Add(enemy);
			if (this.weaponData.burstEffectId != -1)
			{
				// The effect is kept in m_TargetEffects so OnDestroy can destroy it with the
				// bullet.
				EffectController effect = Singleton<EffectManager>.I.Create(this.weaponData.burstEffectId, enemy.myTransform);
				// 切り捨てチーム判定で「消す」かつ、敵がエフェクト操作された場合にパーティクルが消えないように、親を戻してあげます
				effect.Parent = enemy.myTransform;
				m_TargetEffects.Add(effect);
			}
		}
	}

	// 引き寄せ可能キャラか判定

	protected override bool IsEnableAttractEnemy(Character enemy)
	{
		if (!IsValidEnemy(enemy))
		{// 有効な敵ではない(すでに死亡してるなど)
			return false;
		}

		if (!enemy.IsAttractEnabled) 
		{
			return false;
		}

		// 突き放し可能キャラか(掴まれている人は引き寄せられない
		if (enemy is Player && !enemy.IsEnablePush())
		{
			return false;
		}

		return true;
	}

	protected override void UpdateAttractedEnemy()
	{
		// The index advances only after a kept entry, so RemoveAt does not skip the element that
		// shifts into slot i.
		for (int i = 0; i < m_AttractedEnemies.Count; )
		{
			Character enemy = m_AttractedEnemies[i];
			// 不正なオブジェクトはリストから削除
			if (enemy == null || enemy.IsDead() )
			{
				m_AttractedEnemies.RemoveAt(i);
				continue;
			}
			++i;

			// Enemies that fail this check stay in the list and resume moving if they become valid
			// again.
			if (!IsEnableAttractEnemy(enemy))
			{
				continue;
			}

			// 計算(シューターに向かっていく移動方向)
			Vector3 moveVec = shooter.myTransform.position - enemy.myTransform.position;
			// Height is dropped so enemies are pulled horizontally; CharacterController.SimpleMove
			// ignores the y component and applies gravity itself.
			moveVec.y = 0;
			// Same Speed and m_SpeedFact as the hook, so with m_SpeedFact at the attract value
			// enemies move at that rate.
			Vector3 moveValue = (moveVec.normalized) * Speed * m_SpeedFact;

			//移動
			enemy.characterController.SimpleMove(moveValue);
		}
	}

	public override bool IsHitEnd()
	{
		//戻ってきて消える瞬間の判定を否定
		return false;
	}

	protected override IEnumerator BurstMulti()
	{
		yield return StartCoroutine(BurstMultiImpl());
	}

	protected override void StartReturn()
	{
		// 前進してない場合は何もしない
		if (!m_IsGoAhead)
		{
			return;
		}

		// Clearing the flag switches Update to attraction and makes IsAttracting possible.
		m_IsGoAhead = false;

		// A return without any hit still triggers the hit handling once with no collider.
		if(this.hitCount == 0)
		{
			this.OnHitImpl(null);
		}

		if(this.attackCollision != null)
		{
			// Removing the attack collision stops the returning hook from dealing damage.
			Destroy(this.attackCollision);
		}

		// エモートスキップ

		// ジャンプ指令は帰ってくる時に飛ばす（伏せてる時にレバー入力始めると飛んじゃうので
		PlayerStateAction stateAction = m_ShootPlayer.StateContext.CurrentState as PlayerStateAction;
		// Only when the shooter is in an action state whose current action id is 0 is its action
		// animation skipped.
		if (stateAction != null && stateAction.nowPlayingActionId == 0)			// アニメキューの待ちはリターンのタイミング
		{
			StartCoroutine(m_ShootPlayer.SkipCurrentActionAnimationReset(stateAction, stateAction.nowPlayingActionId));

		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_AttractedEnemies.Clear();

		// Effects may already be destroyed with their enemy, so null entries are skipped.
		for (int i = 0; i < m_TargetEffects.Count; ++i )
		{
			EffectController effect = m_TargetEffects[i];
			if (effect != null) { Destroy(effect.gameObject); }
		}
	}
}
