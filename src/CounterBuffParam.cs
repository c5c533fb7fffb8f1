/*
 * Stores skill effects that fire as a counter when a given special action starts, and applies them
 * as hits to the owning character. Init binds the owner and empties the list. SetCounterBuff
 * copies an entry from a passive skill and re-sorts the list by priority. OnBuffStart does nothing
 * until at least one entry has been set. For each entry whose sub type matches, PlayBuff builds
 * attack boxes from the AttackTable and feeds each one to the owner's own BeHurt.
 */
using UnityEngine;
using System.Collections.Generic;

public class CounterBuffParam {

	#region private value

	private class BuffParam{
		public int skillId;
		public int attackId;
		public int priority;
		public Refer.SpecialActionType subType;
		/// <summary>
		/// Holds three slots; -1 marks an unused slot, and PlayBuff skips it.
		/// </summary>
		public int[] orderNos = new int[3];

		public BuffParam() {
			skillId = 0;
			attackId = 0;
			priority = -1;
			for (int i = 0; i < orderNos.Length; ++i)
				orderNos [i] = -1;
		}
	};

	bool IsCounterBuff { get; set; }

	Character owner;
	List<BuffParam> buffParam = new List<BuffParam>();
	#endregion 

	public void Init(Character chara) {
		owner = chara;
		IsCounterBuff = false;
		buffParam.Clear ();
	}

	/// <summary>
	/// Sets the counter buff.
	/// スキル効果を指定したボタン押下でのカウンターで発動させる設定
	/// </summary>
	/// <param name="inParam">In parameter.</param>
	public void SetCounterBuff(PassiveSkill.SpecialActionBuffParam inParam) {
		IsCounterBuff = true;
		BuffParam param = new BuffParam ();

		param.skillId = inParam.skillId;
		param.attackId = inParam.attackId;
		param.priority = inParam.priority;
		// The source array must have at most three entries, because the destination has a fixed
		// length of three and a longer source would index past it.
		for(int i=0; i<inParam.orderNos.Length; ++i)
			param.orderNos [i] = inParam.orderNos [i];
		param.subType = inParam.subType;
		buffParam.Add (param);

		// Sorts ascending, so priorities 5 and 2 run in the order 2, 5. Equal priorities keep no
		// guaranteed order.
		buffParam.Sort ((a, b) => {
			return a.priority - b.priority;
			});
	}

	/// <summary>
	/// ボタン押下開始でデータ指定したボタンと比較してあったらスキル効果を発動させる
	/// </summary>
	/// <param name="subType">Sub type.</param>
	public void OnBuffStart(Refer.SpecialActionType subType) {
		if (IsCounterBuff)
			PlayBuff (subType);
	}

	/// <summary>
	/// カウンタースキル効果を発動
	/// </summary>
	/// <param name="subType">Sub type.</param>
	private void PlayBuff(Refer.SpecialActionType subType) {
		foreach (var param in buffParam) {
			// Entries whose attack id is missing from the table are skipped without any error.
			if (!AttackTable.Datas.ContainsKey (param.attackId))
				continue;

			if (subType == param.subType) {
				var attackData = AttackTable.Datas [param.attackId];
				foreach (int orderNo in param.orderNos) {
					if (orderNo < 0)
						continue;

					AttackCollision ac = AttackCollision.CreateAttackBoxCollision (owner, owner.gameObject, attackData, orderNo, 
						                                      Vector3.zero, Vector3.zero, string.Empty, 0.1f );
					if (ac != null) {
						ac.skillId = param.skillId;
						// The owner is both the source and the target of the hit.
						owner.BeHurt (owner.gameObject, ac);
					}
				}
			}

		}
	}
}
