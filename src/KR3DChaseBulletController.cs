/*
 * Homes a bullet toward the nearest hostile character by turning it toward the target's weak point
 * every frame, and stops it when it hits valid stage geometry. Start keeps the shooter's current
 * target unless that target is an untargetable, defended or below-ground placement object. When
 * the target dies, deactivates or turns stealthed, Update replaces it through ChoiceTarget, which
 * filters hostile characters by search radius and sorts them by horizontal distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class KR3DChaseBulletController : BulletController
{
	protected StageObject target = null;						// 追尾対象

	private float rotateSpeed = 1.0f;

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
					}
				}
			}
		}
		// Bursted movement stays on until OnHitStage clears it.
		isBurstedMove = true;
	}

	protected override void Update ()
	{
		// 移動処理とか
		base.Update();

		// ターゲットの状態をチェック
		if (null != target)
		{
			// Target lost here is replaced in the same frame when ChoiceTarget finds one.
			if (target.IsDead() || !target.gameObject.activeInHierarchy || CheckStealthTarget(target))
			{// 死んだか isdeadから変更
				target = null;
			}
		}

		if (null == target)
		{// ターゲットが居ない
			target = ChoiceTarget();
		}

		if (null == target)
		{
			return;
		}

		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;

		Vector3 targetPosition = target.GetWeakPointTransform(null).position;

		Vector3 subVec = targetPosition - this.myTransform.position;
		Quaternion newQua = Util.LookRotation(subVec);

		// With a factor of 100, a delta of 0.01 or more fully aligns the bullet with the target
		// direction.
		rotateSpeed = 100f;

		this.myTransform.rotation = Quaternion.Lerp(this.myTransform.rotation, newQua, this.rotateSpeed * deltaTime);
	}

	protected override void OnHitStage(Collider collider)
	{
		if (IsValidCollision(collider))
		{
			// Stage hits stop movement completely before the normal hit handling runs.
			this.isBurstedMove = false;

			this.speed = 0.0f;
			this.rigidbody.velocity = Vector3.zero;

			this.OnHit(collider);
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

			// ステルスなやつは除外
			if (CheckStealthTarget(chara))
			{
				continue;
			}

			Vector3 vTargetSootPos = chara.GetWeakPointTransform(null).position - this.transform.position;
			//y軸方向は見ない
			vTargetSootPos.y = 0.0f;

			// 索敵範囲に入ってるとカウント
			float radius = choiceRadius + chara.GetWeakPointRadius();
			// With choiceRadius 10 and weak-point radius 0.5, a target 10.4 away horizontally is
			// kept and one 10.5 away is dropped.
			if (vTargetSootPos.sqrMagnitude >= (radius * radius))
			{
				continue;
			}

			// 射程内かどうか
			{
				Vector3 vNorT = vTargetSootPos.normalized;
				float forwardDot = Vector3.Dot(this.shooter.myTransform.forward, vNorT);
				// Cos(PI) is -1, so only a direction exactly opposite the shooter's forward is
				// rejected.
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
			// Candidates are ordered by flat distance from this bullet, and the closest one is
			// returned.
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

	private bool CheckStealthTarget(StageObject target)
	{
		Character chara = target as Character;
		if (chara == null)
		{
			return false;
		}
		// プレイヤー視点でステルス状態の敵は除外
		if (this.shooter.TeamID == 1 &&
			chara.TeamID == 0 &&
			chara.GetStatus(Refer.Status.Stealth) != null)
		{
			return true;
		}
		return false;
	}
}
