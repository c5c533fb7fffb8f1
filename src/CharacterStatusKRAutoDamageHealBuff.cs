/*
 * Buff that turns damage taken into delayed heals. OnDamage queues a heal of value percent of each
 * hit, rounded up, to land after Num0 seconds. UpdateTimer counts each entry down, heals it once,
 * and clears the list when no entry is still pending. Setup also puts this status into slot 121 of
 * the owner's status list.
 */
using System.Collections.Generic;
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusKRAutoDamageHealBuff : CharacterStatus
{
	//  回復情報
	private class AutoHealInfo
	{
		// 回復するポイント
		public int HealPoint = 0;
		// 回復する時間
		public float TimerHeal = 0.0f;

		// 回復しきっているかどうか
		public bool EndFlag = false;
	}

	// 回復リスト
	private List<AutoHealInfo> heals = new List<AutoHealInfo>();

	// 初期化
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		CharacterStatus[] list = owner.GetStatusList();
		list[121] = this;

		base.Setup( owner, hit, (int)hit.Num2 );
	}

	// 更新タイマー
	protected override void UpdateTimer()
	{
		// Heal timers are paused while the owner's HP is 0 or less.
		if( owner.Hp > 0 &&
			heals.Count > 0 )
		{
			bool findFlag = false;
			AutoHealInfo[] healInfos = heals.ToArray();
			foreach( AutoHealInfo info in healInfos )
			{
				// 回復し終わっていたらスキップ
				if( info.EndFlag == true )
				{
					continue;
				}

				// タイマーを減算
				info.TimerHeal -= Time.deltaTime;

				// タイマーがゼロ以下なら回復
				if( info.TimerHeal <= 0.0f )
				{
					HealData healData = new HealData( info.HealPoint, true, null, (Refer.AttackTarget)this.hit.target, false, false, true );
					this.owner.Heal( healData );
					info.EndFlag = true;
				}
				else
				{
					// まだ回復できるデータが残っている
					findFlag = true;
				}
			}

			// 回復できるデータが残っていない
			if( findFlag == false )
			{
				// Finished entries stay in the list until every entry has healed.
				heals.Clear();
			}
		}

		base.UpdateTimer();
	}

	// ダメージを受けたとき
	public override int OnDamage( DamageData damage )
	{
		// ダメージがあったら
		if( damage.DamageValue > 0 )
		{
			// 受けたダメージから回復ポイントを算出
			float healPoint = ( (float)damage.DamageValue ) * hit.value / 100.0f;

			// 回復できるのであれば、情報を作る
			if( healPoint >= 1.0f )
			{
				// Example: 250 damage at value 30 queues a heal of 75, while 3 damage at value 20
				// gives 0.6 and queues nothing.
				AutoHealInfo addInfo = new AutoHealInfo();
				addInfo.HealPoint = Mathf.CeilToInt( healPoint );
				addInfo.TimerHeal = hit.Num0;
				addInfo.EndFlag = false;

				heals.Add( addInfo );
			}
		}
		return base.OnDamage(damage);
	}

	// デバフの時間短縮効果の対象にならない
	public override bool IsBad()
	{
		return false;
	}
}
