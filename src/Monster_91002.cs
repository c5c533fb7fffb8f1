/*
 * A Monster_1002 variant that spawns pile objects and damages or spits out caught characters. It
 * uses whichever spit-out attack table entry exists and keeps a catch held at the end of one
 * action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster_91002 : Monster_1002 {

	//絶対領域攻撃特別処理.
	#region プロパティ.

	static int ForestQueenEatAttackID = 11002011;
	static int HydraEatAttackID = 11002802;

	#endregion

	protected override IEnumerator ProcessPilie(Vector3 pos, float wait, string objectName)
	{
		yield return new WaitForSeconds(wait);

		Singleton<SoundManager>.I.PlaySplitSE( SoundManager.DirectActionSe.se_as_11002202_e, false, 0f, false, false );

		// The placement id is parsed from eight characters of objectName starting at index 4. The
		// name must therefore be at least 12 characters long, with those characters forming an
		// int.
		PlacementObject pileObject = Singleton<StageManager>.I.PopPlacementObject(
				 int.Parse(objectName.Substring(4,8))
				,pos, Quaternion.identity, Vector3.one, -1,-1,false
			);

		// Spawned heads and vines act for this boss, each using the first hit of its own attack
		// table entry.
		if( pileObject is HydraHead )
		{
			((HydraHead)pileObject).Owner = this;
			((HydraHead)pileObject).HitData = AttackTable.Datas[11002800].hitDatas[0];
		}
		else if( pileObject is AgaveVine )
		{
			((AgaveVine)pileObject).Owner = this;
			((AgaveVine)pileObject).HitData = AttackTable.Datas[11002005].hitDatas[0];
		}
	}

	// spitOut のDamage処理
	public override void EatRelease(int attackId)
	{
		Character[] catch_characters = GetCatchCharacters ();
		if (catch_characters == null) {
			return;
		}

		foreach( var chara in catch_characters )
		{
			var releaseAttackId = attackTableKeyForSpitOutAttack();
			AttackCollision atkCollider = AttackCollision.CreateAttackBoxCollision(
				this, this.gameObject,
				AttackTable.Datas[ releaseAttackId ],
				attackId, Vector3.zero, Vector3.one, string.Empty, 0.1f
			);

			// Each held character is hit at its weak point by a new collision. EatDamage does the
			// same but does not release.
			chara.BeHurt(chara.GetWeakPointTransform(this).gameObject, atkCollider);
		}

		ReleaseAllCatchCharacter (true);
	}

	public override void EatDamage(int attackId)
	{
		Character[] catch_characters = GetCatchCharacters ();
		if (catch_characters == null) {
			return;
		}

		foreach( var chara in catch_characters ) {
			AttackCollision atkCollider = AttackCollision.CreateAttackBoxCollision(
				this, this.gameObject,
				AttackTable.Datas[ attackTableKeyForSpitOutAttack() ],
				attackId, Vector3.zero, Vector3.one, string.Empty, 0.1f
			);

			chara.BeHurt( chara.GetWeakPointTransform(this).gameObject, atkCollider );
		}
	}

	protected override void OnActionEndRelease (ActionSkillTable.Data skill)
	{ 
		//吐き出し攻撃で開放するスタイルに変更消すよう処理変更
		if (!IsActingAction() && (skill != null) && skill.attackIds.Contains (11002801))
		{
				// When the boss is not acting and the skill includes attack 11002801, base release
				// is skipped and the catch stays for EatRelease.
				return;
		}

		base.OnActionEndRelease (skill);
	}

	//このボスはテーブルが二箇所存在するボスです. 存在確認を行い格納するキーを探します.
	int attackTableKeyForSpitOutAttack()
	{
		// The Hydra id is used when the table has it; otherwise the ForestQueen id is used without
		// a check.
		int keyAttackID = 0;

		//ヒュドラ用.
		if (AttackTable.Datas.ContainsKey(HydraEatAttackID))
		{
			keyAttackID = HydraEatAttackID;

		//フォレストクイーン用.
		}else{

			keyAttackID = ForestQueenEatAttackID;
		}

		return keyAttackID;
	}
}
