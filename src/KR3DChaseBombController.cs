/*
 * Homes a bomb toward the nearest hostile character, turning it toward the target's weak point
 * each frame, and stops it on a valid stage hit. Start first runs CheckBulletCount, which limits
 * how many bombs of the same bullet id the shooter keeps: when the count exceeds placementMax, the
 * earliest one found is destroyed and its id is reused. Start then takes the shooter's current
 * target unless it is an untargetable, defended or below-ground placement object. When the target
 * dies, deactivates or turns stealthed, Update picks a new one through ChoiceTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public class KR3DChaseBombController : BulletController
{
	protected StageObject target = null;						// 追尾対象

	private float rotateSpeed = 1.0f;

	protected int id = 0;
	/// <summary>
	/// With 3, a fourth bomb of the same bullet id removes the earliest listed one.
	/// </summary>
	protected int placementMax = 3;
	public int Id
	{
		get
		{
			// Combines the slot id with the skill, e.g. SkillId 4 and id 2 give 42.
			return this.id + Mathf.Min(this.SkillId * 10, int.MaxValue);
		}
	}

	protected void Start()
	{
		// Must run before anything reads Id, since it assigns this.id.
		this.CheckBulletCount<KR3DChaseBombController>();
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
		isBurstedMove = true;
	}

	protected void CheckBulletCount<T>() where T : KR3DChaseBombController
	{
		int count = 0;
		T minBullet = null;
		// Counts every listed bomb with the same burretId, and minBullet is the first match in
		// list order.
		foreach (GameObject obj in this.shooter.bullets)
		{
			if (obj == null )
			{
				continue;
			}
			T b = obj.GetComponent<T>();
			if (b != null && b.weaponData.burretId == this.weaponData.burretId)
			{
				if (minBullet == null)
				{
					minBullet = b;
				}
				++count;
			}
		}
		if (count > placementMax)
		{
			// Reuses the removed bomb's slot, e.g. with placementMax 3 and four matches, the new
			// bomb takes the first match's id.
			this.id = minBullet.id;
			shooter.bullets.Remove(minBullet.gameObject);
			Destroy(minBullet.gameObject);
		}
		else
		{
			// Otherwise the slot is the count minus one, e.g. three matches give id 2.
			this.id = count - 1;
		}
	}

	protected override void Update ()
	{
		// 移動処理とか
		base.Update();

		// ターゲットの状態をチェック
		if (null != target)
		{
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

		// Fixed at 100, so at a delta of 0.01 the Lerp factor reaches 1 and the bomb points
		// straight at the weak point.
		rotateSpeed = 100f;

		this.myTransform.rotation = Quaternion.Lerp(this.myTransform.rotation, newQua, this.rotateSpeed * deltaTime);
	}

	protected override void OnHitStage(Collider collider)
	{
		if (IsValidCollision(collider))
		{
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
			// Squared comparison avoids a square root; with choiceRadius 10 and weak-point radius
			// 1, only targets closer than 11 horizontally count.
			if (vTargetSootPos.sqrMagnitude >= (radius * radius))
			{
				continue;
			}

			// 射程内かどうか
			{
				Vector3 vNorT = vTargetSootPos.normalized;
				float forwardDot = Vector3.Dot(this.shooter.myTransform.forward, vNorT);
				// Cos(PI) is -1, so this accepts every direction except one exactly opposite the
				// shooter's forward.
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
			// Sorting uses horizontal distance to the character's own position, not its weak point
			// as the range check does.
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
