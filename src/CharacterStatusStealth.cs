/*
 * A stealth buff. Setup removes the owner from every enemy's hate map. While sneaking, a player
 * owner also has every player removed from enemies' hate maps. The owner gets the stealth shader,
 * which is reapplied after a character change and removed on destroy. UpdateActionCount tallies
 * actions against num2.
 */
using UnityEngine;

public class CharacterStatusStealth : CharacterStatus {

	public int ActionCount {
		get;
		private set;
	}

	public int ActionCountMax {
		get;
		private set;
	}

	public override void Setup(Character owner, AttackTable.HitData hit) {
		ActionCount = 0;
		ActionCountMax = hit.num2;

		base.Setup(owner, hit, -1);
		this.statusId = (int)Refer.Status.Stealth;

		//ヘイトを外す
		foreach (Character c in CharacterManager.I.GetEnemies(false)) {
			c.RemoveFromHateMap (owner);
		}

		//潜入状態中は、プレイヤーから狙われないように
		if (InGameManager.IsValid () && InGameManager.I.IsSneaking &&
			owner.stageObjectType == StageObject.StageObjectType.Player) {
			foreach (var c in CharacterManager.I.GetEnemies(false)) {
				//ヘイトを除外
				for (int i = c.HateMap.Count - 1; i >= 0; --i) {
					StageObject key = c.HateMap [i].Key;
					if (key.stageObjectType != StageObject.StageObjectType.Player)
						continue;
					
					c.RemoveFromHateMap (key);
				}
			}
		}

		//ステルスシェーダー設定
		owner.SetupStealthShader ();
	}

	public override void OnCompleteCharaChangeApper () {
		base.OnCompleteCharaChangeApper ();

		//プレイヤーチェンジ時のシェーダー再設定
		if (!owner.IsActiveStealthShader) {
			owner.SetupStealthShader ();
		}
	}

	public override bool IsBad()
	{
		return false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		//ステルスシェーダー解除
		owner.ResetStealthShader ();
	}

    protected override float GetEffectTime()
    {
        float effectTime = base.GetEffectTime();
        return owner.GetBuffTime(effectTime);
    }

	public bool UpdateActionCount() {
		ActionCount += 1;
		// With num2 = 3, the third call returns true; with num2 = 0, the first call already does.
		return ActionCount >= ActionCountMax;
	}
}
