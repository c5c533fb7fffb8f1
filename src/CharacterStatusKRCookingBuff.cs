/*
 * Cooking buff that, while active, fires a lunch bullet at each character its owner hits. The
 * first Setup reads recovery shares and a list of bullet choices from the attack table rows that
 * follow this hit. CreateLunch keeps the owner's lunch bullets under a global cap by removing an
 * old one, then shoots a random choice through CreateLunch_Impl. In co-op, CreateLunch_Impl also
 * broadcasts the shot so other clients replay it through ReservePacket. An attached effect shows
 * while enabled, is hidden during warps and is removed on destroy; the status destroys itself when
 * its timer runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusKRCookingBuff : CharacterStatus
{

	public class LunchParam
	{
		public int bulletId = -1;
		public int orderId = -1;
	};

	// エフェクトパラメータ
	protected int bulletBaseId;
	protected float effectTime;
	protected int attackId;
	protected int recoverHp;
	protected int recoverSp;

	// 相性に合った料理を作成
	private List<LunchParam> lunchParamList = new List<LunchParam>();

	/// <summary>
	/// Set once the first Setup has built the list; CreateLunch fires nothing until then.
	/// </summary>
	protected bool isSetup = false;

	// エフェクト
	protected int cookingEffectId = -1;
	protected int cookingEffectAttachId;
	public EffectController cookingEffect;

	// リクエストパラメータ
	public int SkillId
	{
		get;
		set;
	}

	public int RecoverHp
	{
		get { return this.recoverHp; }
	}

	public int RecoverSp
	{
		get { return this.recoverSp; }
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		this.owner = owner;
		// value is the first bullet id, and the choices use consecutive ids from it.
		this.bulletBaseId = hit.value;
		this.effectTime = hit.Num1;
		this.attackId = hit.attackId;
		cookingEffectId = hit.num0;
		cookingEffectAttachId = hit.stat;

		base.Setup(owner, hit, hit.statVal1);
		statusId = 87;

		PlayCookingEffect();

		// The list and recovery values are built only on the first Setup; later calls keep them.
		if (!isSetup)
		{
			lunchParamList.Clear();

			// 回復地
			AttackTable.Data data = AttackTable.Datas[attackId];
			Player myselfPlayer = owner as Player;
			if (myselfPlayer != null)
			{
				// The row right after this hit holds the recovery percentages, and only player
				// owners get them. Example: max HP 3000 and Num0 20 give 600.
				AttackTable.HitData recoverData = data.hitDatas[hit.orderId + 1];
				if (recoverData.Num0 > 0)
				{
					recoverHp = Util.Ftoi(myselfPlayer.MaxHp * (recoverData.Num0 * 0.01f));
				}
				if (recoverData.Num1 > 0)
				{
					recoverSp = Util.Ftoi((int)myselfPlayer.MaxSp * (recoverData.Num1 * 0.01f));
				}
			}

			// リストからランダムで料理作成
			int count = 0;
			int bulletOffset = 0;
			// Every other row from orderId+2 becomes a choice. Example: with orderId 0, seven rows
			// and num2 of 2, rows 2 and 4 are taken with bullet ids base and base+1. With num2 of
			// 0 or less, only one choice is kept.
			for (int i = hit.orderId + 2, max = data.hitDatas.Count; i < max; i++)
			{
				// 発射間隔
				if (count % 2 == 0)
				{
					LunchParam param = new LunchParam();
					param.bulletId = bulletBaseId + bulletOffset;
					param.orderId = i;
					lunchParamList.Add(param);
					if (lunchParamList.Count >= hit.num2)
					{
						break;
					}
					bulletOffset++;
				}
				count++;
			}

			isSetup = !isSetup;
		}
	}

	protected override void OnEnable()
	{
		PlayCookingEffect();
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		DestroyCookingEffect();
		base.OnDisable();
	}

	public override void OnStartWarpEffect()
	{
		DestroyCookingEffect();
		base.OnStartWarpEffect();
	}

	public override void OnCompleteWarpEffect()
	{
		PlayCookingEffect();
		base.OnCompleteWarpEffect();
	}

	public override void OnStartCannonWarp()
	{
		base.OnStartCannonWarp();
	}

	public override void OnCompleteCannonWarp()
	{
		base.OnCompleteCannonWarp();
	}

	protected override float GetDefaultTime()
	{
		return effectTime;
	}

	protected override float GetEffectTime()
	{
		float baseTime = GetDefaultTime();
		return owner.GetBuffTime(baseTime);
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void UpdateTimer()
	{
		// Counts down without calling the base timer and destroys this component at zero.
		timer -= Singleton<TimeManager>.I.DeltaTime3D;
		if (timer <= 0.0f)
		{
			Destroy(this);
		}
	}

	public override bool IsBad()
	{
		return false;
	}

	protected override void OnDestroy()
	{
		DestroyCookingEffect();
		base.OnDestroy();
	}

	/// <summary>The cook's hit on a monster makes a lunch for it.</summary>
	public override void OnHitAttack(StageObject other, DamageData damage)
	{
		CreateLunch(other as Character);
	}

	public void CreateLunch(Character target)
	{
		if (target == null)
		{
			return;
		}

		System.Predicate<GameObject> findPred = (o) => {
			return o.GetComponent<KRCookingBuffBulletController>() != null;
		};

		if (Singleton<CoopManager>.IsValid() == true &&
			Singleton<CoopManager>.I.IsCoop == true)
		{
			// In co-op only the original owner shoots; other clients receive the shot through
			// ReservePacket.
			if (owner.IsOriginal == false)
			{
				return;
			}
		}

		// At the cap, the first lunch bullet that has been alive at least
		// cookingBuffChangeIgnoreTime is removed to make room; if none is that old, nothing is
		// fired.
		bool isCanBulletShoot = false;

		// 発射パルップウェーブが最大まで出ているかどうか
		int nowCookingBuffCount = owner.bullets.FindAll(findPred).Count;

		// 最大まで出ていた場合
		if (nowCookingBuffCount >= Singleton<GlobalDataManager>.I.m_Player.info.cookingBuffMax)
		{
			// 設定されている時間以上経過した古いパルップウェーブを削除する
			for (int i = 0; i < owner.bullets.Count; ++i)
			{
				GameObject bullet = owner.bullets[i];
				if (bullet != null)
				{
					// パルップウェーブかどうか
					KRCookingBuffBulletController bulletController = bullet.GetComponent<KRCookingBuffBulletController>();
					if (bulletController != null)
					{
						// 消してもいい時間になってるかどうか
						if (bulletController.timer >= Singleton<GlobalDataManager>.I.m_Player.info.cookingBuffChangeIgnoreTime)
						{
							// [ﾏﾙﾁ][送受信]古いパルップウェーブ削除のネットワーク処理
							if (Singleton<CoopManager>.IsValid() == true &&
								Singleton<CoopManager>.I.IsCoop == true &&
								owner.IsOriginal == true)
							{
								Coop_Model_PumpkinBomCrush reqMsg = new Coop_Model_PumpkinBomCrush();
								reqMsg.bodyId = bulletController.Id;
								reqMsg.dest_object_id = Singleton<StageManager>.I.GetStageObjectId( owner );
								reqMsg.shooterId = Singleton<StageManager>.I.GetStageObjectId( owner );
								reqMsg.bulletId = bulletController.weaponData.burretId;
								Singleton<CoopManager>.I.SendInGameEventPacketBroadcast( reqMsg );
							}

							owner.bullets.Remove( bullet );
							Destroy( bullet.gameObject );
							bullet = null;

							// その場所に次のパルップウェーブが出来るので
							isCanBulletShoot = true;
							break;
						}
					}
				}
			}
		}
		// 最大まで出ていなかった場合
		else
		{
			isCanBulletShoot = true;
		}

		int lunchParamListMaxCount = lunchParamList.Count;
		if (isSetup == false ||
			lunchParamListMaxCount <= 0)
		{
			return;
		}

		if (isCanBulletShoot == true)
		{
			// Random.Range with int bounds excludes the maximum, so any index of the list can be
			// picked.
			int random = UnityEngine.Random.Range(0, lunchParamListMaxCount);
			LunchParam param = lunchParamList[random];
			int targetId = Singleton<StageManager>.I.GetStageObjectId(target);
			BulletController bullet = CreateLunch_Impl(attackId, param.orderId, param.bulletId, targetId);
		}
	}

	protected virtual BulletController CreateLunch_Impl(int atkId, int orderId, int bulletId, int targetId)
	{
		BulletController bullet = null;

		Vector3 targetPos = Vector3.zero;
		// If the target is gone, the owner's own position becomes the aim point.
		Character targetCharacter = (Character)Singleton<StageManager>.I.GetStageObject(targetId);
		if (targetCharacter != null)
		{
			targetPos = targetCharacter.myTransform.position;
		}
		else
		{
			targetPos = owner.myTransform.position;
		}

		AttackTable.Data data = AttackTable.Datas[atkId];
		bullet = owner.Shoot(data.hitDatas[orderId], bulletId, 0, targetPos, 0, 0, 0, owner.myTransform, false, 0, 10, false, false);

		if (bullet != null)
		{
			AttackCollision attackCollision = bullet.attackCollision;
			if (attackCollision != null)
			{
				attackCollision.skillId = this.SkillId;
			}

			// [ﾏﾙﾁ][送受信]発射パルップウェーブのネットワーク処理
			if (Singleton<CoopManager>.IsValid() == true &&
				Singleton<CoopManager>.I.IsCoop == true &&
				owner.IsOriginal == true)
			{
				// Only sent when the owner is original, so a replay for a non-original owner sends
				// nothing.
				Coop_Model_KRCookingBuff reqMsg = new Coop_Model_KRCookingBuff();
				reqMsg.atkId = this.attackId;
				reqMsg.orderId = orderId;
				reqMsg.bulletId = bulletId;
				reqMsg.targetId = targetId;
				reqMsg.dest_object_id = Singleton<StageManager>.I.GetStageObjectId( this.owner );
				Singleton<CoopManager>.I.SendInGameEventPacketBroadcast( reqMsg );
			}
		}

		return bullet;
	}

	protected virtual void PlayCookingEffect()
	{
		// エフェクト仕掛かり
		if (cookingEffectId >= 0)
		{
			// A live effect is reused, so repeated calls from Setup, OnEnable and warp completion
			// create only one.
			if (cookingEffect == null || 
				cookingEffect.IsDestroyed)
			{
				Transform attach = SearchTransformKr(cookingEffectAttachId);
				if (attach != null)
				{
					cookingEffect = Singleton<EffectManager>.I.Create(cookingEffectId, attach);
					if (cookingEffect != null)
					{
						cookingEffect.Parent = attach;
						cookingEffect.LocalPosition = Vector3.zero;
						cookingEffect.LocalRotation = Quaternion.identity;
						cookingEffect.LocalScale = Vector3.one;
					}
				}
			}
		}
	}

	protected virtual void DestroyCookingEffect()
	{
		// エフェクト削除
		if (cookingEffect != null)
		{
			// Managed effects go back to the EffectManager and others are destroyed directly;
			// without an EffectManager the reference is only dropped.
			if (Singleton<EffectManager>.IsValid())
			{
				if (cookingEffect.isManaged)
				{
					Singleton<EffectManager>.I.Destroy(cookingEffect, true);
				}
				else
				{
					Destroy(cookingEffect.gameObject);
				}
			}
			cookingEffect = null;
		}
	}

	public void ReservePacket(Coop_Model_KRCookingBuff model)
	{
		if (model != null)
		{
			// Creates the lunch bullet from the ids in the packet; a null model is ignored.
			CreateLunch_Impl(model.atkId, model.orderId, model.bulletId, model.targetId);
		}
	}

}
