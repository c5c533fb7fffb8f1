/*
 * A held-touch skill that spawns a katamari effect on the owner and gives it a
 * ShadowCloneAttackRect that does the attacking. While active, Update raises the katamari level on
 * a timer by walking chained hit rows, and drains SP at fixed intervals. It finishes when SP runs
 * out, when a player releases after holding long enough, or when a helper has no target or no
 * further level. Finishing plays the tap action object for the reached level, removes the katamari
 * and, in sync mode, broadcasts the level. Remote coop copies skip Update's logic and only follow
 * those packets through OnCoopEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStatusLevelupAttackRect : CharacterStatusTouchSkill
{
	/// <summary>
	/// Serialized defaults that Setup overrides whenever the matching hit value is positive.
	/// </summary>
	[SerializeField] private float needTapTime = 1f;
	[SerializeField] private float decrementSpTime = 1f;
	[SerializeField] private int katamariEffectId = 0;
	[SerializeField] private int burstEffectId = 0;
	[SerializeField] private float removeKatamariWaitTime = 0.2f;

	[SerializeField] private int currentLevel = 0;
	[SerializeField] private float needTimeForLevelup = 0f;
	
	/// <summary>
	/// Child objects of the katamari effect, one per level. Only the child whose index equals
	/// currentLevel is active.
	/// </summary>
	static private readonly string[] katamariEffectChildren = { "snowball_x1", "snowball_x2", "snowball_x4" };
	/// <summary>
	/// Four sound names. Indices 0 to 2 are level loops, and index 3 is the one-shot played on
	/// level-up.
	/// </summary>
	private List<string> SEs = null;
	private EffectController katamariEffect = null;
	private ShadowCloneAttackInsideField shadowCloneAttackInsideField = null;
	private bool isTap = false;
	private float tapTimer = 0f;
	private bool isFinish = false;
	private float decrementSpTimer = 0f;
	private float levelupTimer = 0f;
	/// <summary>
	/// This is passed to the attack component in CreateKatamari, which Setup calls, so SetSkillId
	/// must run before Setup to take effect.
	/// </summary>
	protected int skillId = -1;

	public void SetSkillId(int Id)
	{
		skillId = Id;
	}
	protected override Refer.Status GetStatusId()
	{
		return Refer.Status.LevelupAttackRect;
	}


	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit);

		if (0 < hit.num0)
			katamariEffectId = hit.num0;

		// Hit values are in milliseconds, so num1 = 1500 gives 1.5 seconds.
		if (0 < hit.num1)
			needTapTime = hit.num1 / 1000f;

		if (0 < hit.num2)
			decrementSpTime = hit.num2 / 1000f;

		// Unlike the others, this accepts 0. A threshold of 0 disables levelling, because Update
		// requires a positive threshold.
		if (0 <= hit.statVal1)
			needTimeForLevelup = hit.statVal1 / 1000f;

		if (0 < hit.statVal2)
			SEs = GetSeNameList(hit.statVal2);

		currentLevel = 0;
		tapTimer = 0f;
		isTap = false;
		isFinish = false;
		decrementSpTimer = 0f;
		levelupTimer = 0f;

		CreateKatamari(hit);
	}

	protected override void OnTouchDown(Vector2 pos)
	{
		isTap = true;
		// Each press restarts the hold measurement.
		tapTimer = 0f;
	}

	protected override void OnTouchUp(Vector2 pos)
	{
		isTap = false;
	}

	protected virtual bool IsValid()
	{
		if (!base.IsValid())
			return false;

		return true;
	}

	protected override void Update()
	{
		base.Update();

		if (isFinish == true)
			return;

		// In coop, copies that are neither original nor standalone stop here and are driven by
		// OnCoopEvent.
		if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop == true && owner.IsOriginal == false && owner.IsStandalone == false)
			return;

		if (shadowCloneAttackInsideField != null && 0f < needTimeForLevelup)
		{
			levelupTimer += Singleton<TimeManager>.I.DeltaTime3D;
			if (needTimeForLevelup <= levelupTimer )
			{
				// A failed level-up sets the threshold to -1, which stops further attempts and
				// lets a helper finish below.
				if (LevelupKatamari())
				{
					levelupTimer = 0f;
					if (CoopManager.IsSynchronize == true)
					{
						if (owner.IsOriginal == true || owner.IsStandalone == true)
						{
							Coop_Model_CharacterStatusLevelupAttackRect model = new Coop_Model_CharacterStatusLevelupAttackRect(owner, (int)GetStatusId());
							model.currentLevel = currentLevel;
							model.finish = false;
							Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_CharacterStatusLevelupAttackRect>(model, true, null);
						}
					}
				}
				else
					needTimeForLevelup = -1f;
			}
		}

		// Every decrementSpTime seconds, the player loses 1 SP, or the advanced-job scaled amount.
		decrementSpTimer += Singleton<TimeManager>.I.DeltaTime3D;
		if( decrementSpTime <= decrementSpTimer )
		{
			decrementSpTimer = 0f;

			Player player = owner as Player;
			if (player != null)
			{
				int change_value = -1;
				if (owner.IsAdvancedJob())
				{
					// Integer math: with spRate 50 the drain becomes -50/100, which is 0, so a positive rate keeps at least 1.
					change_value = change_value * Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfo.spRate / 100;
					if (change_value == 0 && 0 < Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfo.spRate)
						change_value = -1;
				}

				player.AddSp(change_value, true, false);
				if (CoopManager.IsSynchronize == true)
				{
					Coop_Model_Sp model = new Coop_Model_Sp(change_value);
					model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(player);

					// Only the original player broadcasts the SP change, so remote copies are not
					// drained twice.
					if (player.IsOriginal == true)
						Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Sp>(model, false, null);
				}

				// Running out of SP finishes the skill and skips the touch and helper checks this
				// frame.
				if (player.Sp <= 0)
				{
					ChangeFinishAction();
					return;
				}
			}
		}

		// Helpers finish when they lose their target or can no longer level up.
		if (Singleton<CharacterManager>.I.IsHelper(owner))
		{
			if (owner.TargetObject == null)
			{
				ChangeFinishAction();
				return;
			}

			if (needTimeForLevelup <= 0)
			{
				ChangeFinishAction();
				return;
			}
		}
		else
		{
			// Players finish on the frame after a release that followed a hold of at least
			// needTapTime. With 1 second, a 1.2 second hold finishes, while a 0.5 second release
			// does nothing and the next press resets the timer.
			if (isTap == true)
			{
				tapTimer += Singleton<TimeManager>.I.DeltaTime3D;
			}
			else if (needTapTime <= tapTimer)
			{
				ChangeFinishAction();
				tapTimer = 0f;
			}
		}
	}

	public override void End()
	{
		// A forced finish removes the katamari at once instead of after the delay.
		ChangeFinishAction(true);

		base.End();
	}

	protected override void OnDestroy()
	{
		DestroyKatamari();
		base.OnDestroy();
	}

	/// <summary>
	/// The method walks the chained rows from this hit's orderId. Each level skips 2 + value rows,
	/// so orderId 3 with row 3's value = 1 gives index 6 for level 1. The row found must carry this
	/// status id as its effect, or null is returned.
	/// </summary>
	private AttackTable.HitData GetHitData(int lv)
	{
		if (AttackTable.Datas.ContainsKey(hit.attackId) == false)
			return null;

		int idx = hit.orderId;
		for (int i = 0; i < lv; ++i )
		{
			if (AttackTable.Datas[hit.attackId].hitDatas.Count <= idx)
				return null;

			var addressRight = AttackTable.Datas[hit.attackId].hitDatas[idx];
			idx += 2 + addressRight.value;
		}

		if (AttackTable.Datas[hit.attackId].hitDatas.Count <= idx)
			return null;

		AttackTable.HitData hitData = AttackTable.Datas[hit.attackId].hitDatas[idx];
		if (null == hitData)
			return null;

		if (hitData.effect != (int)GetStatusId())
			return null;

		return hitData;
	}

	/// <summary>
	/// The effect is unmanaged and never auto-destroyed. DestroyKatamari removes only the attack
	/// component and stops the sounds.
	/// </summary>
	private bool CreateKatamari(AttackTable.HitData hit)
	{
		if (katamariEffectId == 0)
			return false;

		katamariEffect = Singleton<EffectManager>.I.Create(katamariEffectId, owner.transform);
		if (null == katamariEffect)
			return false;

		katamariEffect.isManaged = false;
		katamariEffect.IsAutoDestroy = false;
		for (int i = 0; i < katamariEffectChildren.Length; ++i)
		{
			Transform child = katamariEffect.myTransform.Find(katamariEffectChildren[i]);
			if (null != child)
				child.gameObject.SetActive(i == currentLevel);
		}

		shadowCloneAttackInsideField = katamariEffect.gameObject.AddComponent<ShadowCloneAttackRect>();
		if (null == shadowCloneAttackInsideField)
			return false;
		shadowCloneAttackInsideField.Setup(0, owner, katamariEffect, burstEffectId, hit, false, skillId);

		PlaySE(currentLevel, true);

		return true;
	}

	private bool DestroyKatamari()
	{
		if (shadowCloneAttackInsideField != null)
		{
			Destroy(shadowCloneAttackInsideField);
			shadowCloneAttackInsideField = null;
		}

		StopSE();

		return true;
	}

	private bool SetKatamariLevel(int lv)
	{
		// Levels only go up, so a coop packet with the same or a lower level is ignored.
		if (lv <= currentLevel)
			return false;

		AttackTable.HitData hitData = GetHitData(lv);
		if (hitData == null)
			return false;

		// The old attack component is removed before a new one is built from the next level's row.
		DestroyKatamari();

		currentLevel = lv;

		// The next level-up threshold comes from the new row.
		if(0 <= hitData.statVal1)
			needTimeForLevelup = hitData.statVal1 / 1000f;

		PlaySE(3, false);

		return CreateKatamari(hitData);
	}

	private bool LevelupKatamari()
	{
		return SetKatamariLevel(currentLevel + 1);
	}

	private void ChangeFinishAction(bool force = false)
	{
		// isFinish is set only when the owner is in a PlayerStateAction. Otherwise the call just
		// removes the katamari and may repeat later.
		if (isFinish == true)
			return;

		PlayerStateAction action = owner.StateContext.CurrentState as PlayerStateAction;
		if (action != null)
		{
			action.ActionObjectTable.DestroyAllEffects(owner);
			action.PlayTapActionObject(currentLevel);

			if (force == true)
				DestroyKatamari();
			else
				StartCoroutine("DestroyKatamariCoroutine");

			isFinish = true;

			if (CoopManager.IsSynchronize == true)
			{
				if (owner.IsOriginal == true || owner.IsStandalone == true)
				{
					Coop_Model_CharacterStatusLevelupAttackRect model = new Coop_Model_CharacterStatusLevelupAttackRect(owner, (int)GetStatusId());
					model.currentLevel = currentLevel;
					model.finish = true;
					Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_CharacterStatusLevelupAttackRect>(model, true, null);
				}
			}
		}
		else
		{
			DestroyKatamari();
		}
	}

	IEnumerator DestroyKatamariCoroutine()
	{
		yield return new WaitForSeconds(removeKatamariWaitTime);
		DestroyKatamari();
	}

	private bool PlaySE(int index, bool loop)
	{
		if (null == SEs)
			return false;

		if (SEs.Count <= index)
			return false;

		// The loop flag is passed twice, so loop sounds are started as looping.
		return Singleton<SoundManager>.I.PlaySplitSE(SEs[index], loop, 0f, false, loop == true ? true : false);
	}

	private void StopSE()
	{
		if (null == SEs)
			return;

		// Whichever of the four names is playing as a jingle is stopped.
		foreach (string name in SEs)
		{
			if (Singleton<SoundManager>.I.IsPlayingJingle(name) == true)
				Singleton<SoundManager>.I.StopJingle();
		}
	}

	public override bool OnCoopEvent(Coop_Model_CharacterStatusEvent model)
	{
		// Only remote copies apply the packet: they first sync the level, then finish if the
		// packet says so.
		if (Singleton<CoopManager>.IsValid() == false || Singleton<CoopManager>.I.IsCoop == false)
			return false;

		Coop_Model_CharacterStatusLevelupAttackRect coopModel = model as Coop_Model_CharacterStatusLevelupAttackRect;
		if (null == coopModel)
			return false;

		if (owner.IsOriginal == true || owner.IsStandalone == true)
			return false;

		SetKatamariLevel(coopModel.currentLevel);

		if (coopModel.finish == true)
			ChangeFinishAction();

		return true;
	}

	/// <summary>
	/// A preload helper that collects the katamari effect id from num0.
	/// </summary>
	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> ids)
	{
		if (0 < hitInfo.num0)
			ids.Add(hitInfo.num0);
	}

	public static List<string> GetSeNameList(int n)
	{
		// The sound id expands to four names with the suffixes _0 to _3, matching the indices used
		// by PlaySE.
		List<string> seNames = new List<string>();
		string seName = SoundManager.GetSeName(n);
		for (int i = 0; i < 4; ++i)
			seNames.Add(seName + "_" + i.ToString());

		return seNames;
	}

	public static void GetSeNameList(QuestGenerateModel.Attack.HitInfo hitInfo, List<string> o_seNameList)
	{
		// A preload helper that adds the four names when statVal2 names a sound.
		if (0 < hitInfo.statVal2)
		{
			List<string> seNames = GetSeNameList(hitInfo.statVal2);
			foreach (string name in seNames)
				o_seNameList.Add(name);
		}
	}
}
