/*
 * Applies the buff hit to the directly touched character and every character within half the burst
 * range, then applies the next hit entry to each of them as a second hit when one exists.
 */
using UnityEngine;
using Refer;
public class KRCookingBuffDoubleBulletController : KRCookingBuffBulletController
{
	protected override void ApplyCollision(Collider colliHitOther)
	{
		AttackTarget targetType = (AttackTarget)attackCollision.hit.target;
		// These target types leave the shooter out of the area hit.
		bool excludeMyself = (targetType == AttackTarget.AllWithoutMyself ||
			targetType == AttackTarget.FriendWithoutMyself);
		Character ccolliHit = colliHitOther != null? colliHitOther.GetComponent<Character>(): null;
		AttackTable.HitData firstHitData = this.attackCollision.hit;
		if (Singleton<CharacterManager>.IsValid())
		{
			foreach (Character ccolliTarget in Singleton<CharacterManager>.I.GetValidCharas())
			{
				if (ccolliTarget == null)
				{
					continue;
				}
				// 自分自身は弾かれない（AOE時などは除外）
				if (excludeMyself && shooter.gameObject == ccolliTarget.gameObject)
				{
					continue;
				}
				if (ccolliTarget == ccolliHit ||
					IsInside(ccolliTarget, weaponData.burstRange / 2f))
				{
					// Restored for each character because the previous one may have left the
					// second hit entry in place.
					this.attackCollision.hit = firstHitData;
					// 当たったやつにダメージを与える
					ccolliTarget.BeHurt(ccolliTarget.GetWeakPointTransform(null).gameObject, this.attackCollision);

					AttackTable.Data data = AttackTable.Datas[this.attackCollision.hit.attackId];
					// The second hit is applied only when an entry follows; after the loop the
					// collision can still hold that second entry.
					if ((this.attackCollision.hit.orderId + 1) < data.hitDatas.Count)
					{
						AttackTable.HitData hitData = data.hitDatas[this.attackCollision.hit.orderId + 1];
						this.attackCollision.hit = hitData;
						ccolliTarget.BeHurt(ccolliTarget.GetWeakPointTransform(null).gameObject, this.attackCollision);
					}
				}
			}
		}
	}
}
