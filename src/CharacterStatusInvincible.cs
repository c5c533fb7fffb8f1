/*
 * Invincibility status whose Setup hands the base a fixed effect id and sets its own status id.
 */
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusInvincible : CharacterStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, 293);
		this.statusId = 13;
	}

	// デバフの時間短縮効果の対象にならない
	public override bool IsBad()
	{
		return false;
	}
}
