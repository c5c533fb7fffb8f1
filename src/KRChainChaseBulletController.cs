/*
 * Chases the nearest hostile character on the horizontal plane only, and blinks its collider off
 * for one frame each damageInterval so contact can register again. The turn rate scales with
 * bullet speed, and after a second on the same target it gains a fixed bonus. Hitting the target's
 * collider resets that bonus timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class KRChainChaseBulletController : BulletController
{
	/// <summary>
	/// After this many seconds of chasing, rotation gets CHANGE_ROTATE_SPEED_VALUE added to
	/// rotateSpeedRate.
	/// </summary>
	private const float CHANGE_ROTATE_SPEED_INTERVAL = 1f;
	private const float CHANGE_ROTATE_SPEED_VALUE = 0.3f;

	private StageObject target = null;						// 追尾対象

	private float changeRotateSpeedIntervalTime = 0f;

	/// <summary>
	/// Search radius used by ChoiceTarget, added to each character's weak-point radius.
	/// </summary>
	private float choiceRadius = 10f;
	private float damageInterval = 0.5f;
	private float rotateSpeedRate = 0.5f;

	protected void Start()
	{
		if (null != shooter)
		{
			// ターゲット設定
			target = shooter.TargetObject;
			if (null != target)
			{
				PlacementObject s = target as PlacementObject;
				if (null != s)
				{
					if (!s.IsTargetable || s.IsDefenceTarget || 0.0f > s.myTransform.position.y)
					{
						target = null;
						changeRotateSpeedIntervalTime = 0.0f;
					}
				}
			}
		}
		isBurstedMove = true;
	}

	protected override void Update()
	{
		if (!this.collider.enabled)
		{
			// Re-enabled at the start of each frame, so any disable below lasts only until the
			// next Update.
			this.collider.enabled = true;
		}

		float beforeTimer = this.timer;

		// 移動処理とか
		base.Update();

		float afterTimer = this.timer;

		// Fires when the timer crosses a multiple of the interval, e.g. 0.48 to 0.52 with 0.5
		// gives 0 and 1.
		if ((int)(beforeTimer / this.damageInterval) != (int)(afterTimer / this.damageInterval) &&
			this.collider.enabled)
		{
			this.collider.enabled = false;
		}

		// ターゲットの状態をチェック
		if (null != target && target.IsDead())
		{
			target = null;
		}
		
		if (null == target )
		{// ターゲットが居ない
			target = ChoiceTarget();
		}

		if (null == target)
		{
			return;
		}

		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;

		Vector3 targetPosition = target.GetWeakPointTransform(null).position;
		// Target height is flattened to the bullet's, so homing only turns around the vertical
		// axis.
		targetPosition.y = myTransform.position.y;

		Vector3 subVec = targetPosition - this.myTransform.position;
		subVec.y = 0;
		Quaternion newQua = Util.LookRotation(subVec);

		float deltaRotateSpeed = 0f;
		if (null != target && !target.IsDead())
		{
			this.changeRotateSpeedIntervalTime += deltaTime;
			// Accumulates while a live target exists; the bonus holds from the first second until
			// OnHit resets the timer.
			if (this.changeRotateSpeedIntervalTime >= CHANGE_ROTATE_SPEED_INTERVAL)
			{
				deltaRotateSpeed = CHANGE_ROTATE_SPEED_VALUE;
			}
		}
		else
		{
			this.changeRotateSpeedIntervalTime = 0f;
		}

		// E.g. Speed 10 gives 5 per second normally and 8 once the bonus applies, then multiplied
		// by delta time in the Lerp.
		float rotateSpeed = this.Speed * (this.rotateSpeedRate + deltaRotateSpeed);

		this.myTransform.rotation = Quaternion.Lerp(this.myTransform.rotation, newQua, rotateSpeed * deltaTime);
	}

	protected override void OnHit(Collider colliHitOther)
	{
		if (colliHitOther == null)
		{
			return;
		}

		// Only contact with the current target's own collider resets the bonus timer; other hits
		// are ignored here.
		if (this.target != null && this.target.collider.gameObject == colliHitOther.gameObject)
		{
			this.changeRotateSpeedIntervalTime = 0f;
		}
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// 弾道のターゲット(PlayerやNPCの設定は、前方を向いているかだけなのでアルゴリズム別に分けたほうがいい)
	/// </summary>
	//-------------------------------------------------------------------
	private StageObject ChoiceTarget()
	{
		if (!Singleton<CharacterManager>.IsValid())
		{
			return null;
		}
		if (null == shooter)
		{
			return null;
		}

		//自分の前方にいたら、距離が近い順にならべて0番を返す

		List<StageObject> result = new List<StageObject>();
		//チームによって相手になるキャラを絞る
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (null == chara)
			{
				continue;
			}
			// 自分自身は除外
			if (shooter.gameObject == chara.gameObject)
			{
				continue;
			}

			// 違うチームだったら除外
			if (shooter.TeamID == chara.TeamID)
			{
				continue;
			}

			// Activeじゃない奴は除外
			if (!chara.gameObject.activeInHierarchy)
			{
				continue;
			}

			if (chara.IsDead())
			{
				continue;
			}

			Vector3 vTargetSootPos = chara.GetWeakPointTransform(null).position - this.transform.position;
			//y軸方向は見ない
			vTargetSootPos.y = 0.0f;

			// 索敵範囲に入ってるとカウント
			float radius = choiceRadius + chara.GetWeakPointRadius();
			// Candidates must lie within choiceRadius plus their weak-point radius, measured
			// horizontally.
			if (vTargetSootPos.sqrMagnitude >= (radius * radius))
			{
				continue;
			}

			// 射程内かどうか
			{
				Vector3 vNorT = vTargetSootPos.normalized;
				float forwardDot = Vector3.Dot(this.shooter.myTransform.forward, vNorT);
				// Cos(PI) is -1, so every direction except an exact reverse of the shooter's
				// forward passes.
				if (forwardDot > Mathf.Cos(Mathf.PI))
				{
					result.Add(chara);
				}
			}

		}

		if (result.Count == 0)
		{//居なかった
			return null;
		}
		else if (result.Count == 1)
		{//一人だけだった
			return result[0];
		}

		//距離が近い順にならべる
		result.Sort((StageObject a, StageObject b) =>
		{
			Vector3 v1 = a.myTransform.position - this.myTransform.position;
			v1.y = 0;
			Vector3 v2 = b.myTransform.position - this.myTransform.position;
			v2.y = 0;
			float d1 = v1.magnitude;
			float d2 = v2.magnitude;

			if (d1 < d2)
			{
				return -1;
			}
			else if (d1 > d2)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		});

		return result[0];
	}
}
