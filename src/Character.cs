/*
 * Part of Character that turns drain hits into heal data, sorts an attack collision's hit effect
 * id into categories such as reinforcement, heal, SP heal, rule or place effect, and routes heals
 * to their recipients. CanDeath and CanHeal read the Immortal status and the revenge-attack state,
 * and the heal paths use them through SendHealPacket and EvaluateHeal. In synchronized play an
 * original or standalone object applies a heal and broadcasts it, while a mirror forwards it to
 * its owner. In 2-player coop the reserve helpers also heal party members chosen by
 * IsEnableReserveHeal. Every applied heal passes through EvaluateHeal, which notifies the dut
 * handler before the base class applies the amount.
 */
using System;
using UnityEngine;
using System.Linq;

public partial class Character : StageObject
{
	/// <summary>
	/// Picks the HP base from hit.Num2: 1 uses this character's MaxHp, 2 uses the attacker's MaxHp,
	/// and any other value uses the damage dealt. Effects 267 and 268 heal the ratio Num0/Num1 of
	/// that base, capped by num2 when it is positive. All other effects heal in tenths of a
	/// percent. For example, Num0 = 5, Num1 = 3 and damage 400 give a percent of 53, so the heal is
	/// Ftoi(400 * 53 * 0.001) = 21.
	/// </summary>
	protected HealData CreateDrainHealData(AttackTable.HitData hit,int damageValue,StageObject attacker)
	{
		float percent = 0;
		int maxHealValue = 0;

		int standard_hp = damageValue;
		if(hit.Num2 == 1f){ standard_hp = this.MaxHp; }
		else if(hit.Num2 == 2f){ standard_hp = attacker.MaxHp; }

		int healValue=0;
		if(hit.effect == 267 || hit.effect == 268){
			percent = hit.Num0 / hit.Num1;
			maxHealValue = hit.num2;
			healValue = Util.Ftoi(standard_hp * percent);
		}
		else{
			// Num0 counts in steps of 10 and Num1 adds single units, but only when Num1 is
			// positive; the 0.001 factor then turns the sum into a fraction.
			percent = hit.Num0 * 10f;
			if(0 < hit.Num1){ percent += (float)hit.Num1; }
			healValue = Util.Ftoi( ((float)standard_hp) * percent * 0.001f );
		}

		bool isDrawFont = true;

		// A zero or negative result becomes a silent heal of 0 with no number shown, so a later
		// cap never receives a negative value.
		if(healValue <= 0){
			healValue = 0;
			isDrawFont = false;
		}
		// maxHealValue is set only in the 267/268 branch, so the other effects are never capped
		// here.
		if(maxHealValue > 0 && healValue > maxHealValue){
			healValue = maxHealValue;
		}

		// The target comes from the hit table unless the effect overrides it: 24 and 267 heal only
		// the user, and 25 and 268 heal friends.
		Refer.AttackTarget healTargetType = (Refer.AttackTarget)hit.target;
		if(hit.effect == 24 || hit.effect == 267){
			healTargetType = Refer.AttackTarget.Myself;
		}
		else if(hit.effect == 25 || hit.effect == 268){
			healTargetType = Refer.AttackTarget.Friend;
		}
		return new HealData(healValue, isDrawFont, attacker, healTargetType);
	}

	/// <summary>
	/// The heal is the AttackDrain status bonus computed from the damage by GetStatusUpValue. It
	/// always targets this character, which is also the healer.
	/// </summary>
	protected HealData CreateAttackDrainHealData(int damageValue)
	{
		int healValue = GetStatusUpValue(damageValue, Refer.Status.AttackDrain);

		bool isDrawFont = true;
		if (healValue <= 0) {
			healValue = 0;
			isDrawFont = false;
		}

		return new HealData(healValue, isDrawFont, this, Refer.AttackTarget.Myself);
	}

	/// <summary>
	/// 補強攻撃の当たり判定
	/// </summary>
	public bool IsReinforcementAttackCollision(int acHitEffectId, int acHitValue)
	{
		// Effects in the first group count as reinforcement whatever acHitValue is. An effect
		// outside that group counts only when acHitValue is 0 and it appears in the second list.
		bool determinant = false;

		switch((Refer.Status)acHitEffectId)
		{
		/* acHitValueに関係なく補強とみなす属性 */
		case Refer.Status.ChargeAndAutoAttackAlma:
		case Refer.Status.CounterAttack:
		case Refer.Status.CounterHeal:
		case Refer.Status.StandbyHeal:
		case Refer.Status.ParamUpBuffChargeAttack:
		case Refer.Status.IgnoreAttack:
		case Refer.Status.SwordChargeAttackBuff:
		case Refer.Status.BurstComboCharge:
		case Refer.Status.ShadowCloneChargeChainChase:
		case Refer.Status.FlameVeil:
		case Refer.Status.FlameDiffuser:
		case Refer.Status.ShootBulletUnionLevelup:
		case Refer.Status.TransBurst:
		case Refer.Status.BlockParam:
		case Refer.Status.CounterVeil:
		case Refer.Status.CounterDiffuser:
		case Refer.Status.WeaponModelChangeParamUp:
		case Refer.Status.HpDamageBarrier:
		case Refer.Status.AttackInsideRectField:
		case Refer.Status.ShadowCloneAutoStand:
		case Refer.Status.ShootBulletField:
		case Refer.Status.ShadowCloneLongAtkStand:
		case Refer.Status.StatusKillerAdd:
		case Refer.Status.AtkUpDependOnHp:
		case Refer.Status.SpDamageBarrier:
		case Refer.Status.MonsterRegen:
		case Refer.Status.DefenceChangeDamageBarrier:
		case Refer.Status.AttackRect:
		case Refer.Status.ShadowCloneFunnelCharge:
		case Refer.Status.AttackInChargeStand:
		case Refer.Status.ShootBulletLevelup:
		case Refer.Status.ChargeShootBullet:
		case Refer.Status.ShadowCloneRound:
		case Refer.Status.SimpleRegen:
		case Refer.Status.SimpleSPRegen:
		case Refer.Status.ShadowCloneChase:
		case Refer.Status.CounterAttackBuff:
		case Refer.Status.Absorption:
		case Refer.Status.GenericAbsorption:
		case Refer.Status.KRShadowClonePersona:
		case Refer.Status.KRCookingBuff:
		case Refer.Status.ShadowCloneFunnelAuto:
		case Refer.Status.ShadowCloneStand:
		case Refer.Status.SkillSpDownTimes:
		case Refer.Status.BerserkGaugeUpBuff:
		case Refer.Status.SpMax:
		case Refer.Status.ChargeAndGuardStand:
		case Refer.Status.SoulBoost:
		case Refer.Status.ChainChaseStand:
		case Refer.Status.HPOverflowBarrier:
		case Refer.Status.SpUnreduced:
		case Refer.Status.LevelupAttackRect:
		case Refer.Status.ShootInChargeStand:
		case Refer.Status.SkillBall:
		case Refer.Status.TerrainEffect:
		case Refer.Status.ElementDamageCut:
		case Refer.Status.AutoMode:
		case Refer.Status.ShootVarietyBulletLevelup:
		case Refer.Status.AttackInAtkChargeStand:
		case Refer.Status.ShootInAtkChargeStand:
		case Refer.Status.Immortal:
		case Refer.Status.ChargeAndAutoShootStand:
		case Refer.Status.PartyRegen:
		case Refer.Status.PartySPRegen:
		case Refer.Status.AttackInsideField:
		case Refer.Status.KRAutoDamageHealBuff:
		case Refer.Status.RoundBullet:
		case Refer.Status.SummonsMonster:
		case Refer.Status.DamageBarrierHeal:
		case Refer.Status.TreasureHunting:
		case Refer.Status.Regen:
		case Refer.Status.ElementDamageUp:
		case Refer.Status.AtkUpTimes:
		case Refer.Status.SkillAtkUpTimes:
		case Refer.Status.ShadowCloneFunnelAutoDownClear:
		case Refer.Status.ShadowCloneFunnelRevise:
		case Refer.Status.ShadowCloneOrbStand:
		case Refer.Status.SongDiffuser:
			determinant = true;
			break;

		/* acHitValueパラメータ参照属性 */
		default:
		{
			// Any nonzero acHitValue rejects every effect not matched above, before the second
			// list is checked.
			if(acHitValue != 0) return false;

			switch((Refer.Status)acHitEffectId)
			{
			case Refer.Status.RevengeBarrier:
			case Refer.Status.KRSwordBeam:
			case Refer.Status.OrchestraBuff:
			case Refer.Status.OrchestraAtkBuff:
			case Refer.Status.OrchestraDefBuff:
			case Refer.Status.OrchestraSpeedBuff:
			case Refer.Status.OrchestraAtkSpeedBuff:
			case Refer.Status.OrchestraDamageCutBuff:
			case Refer.Status.ShadowCloneFunnel:
			case Refer.Status.Resurrection:
			case Refer.Status.Transform:
			case Refer.Status.StatusBarrier:
			case Refer.Status.MentalConcentration:
			case Refer.Status.TransAmSystem:
			case Refer.Status.ChangeNormalAttack:
			case Refer.Status.KRSwordBeamOneShot:
			case Refer.Status.MentalUpsage:
			case Refer.Status.ReduceChargeTimeBuff:
			case Refer.Status.NogateAttackBarrier:
			case Refer.Status.ShieldLevelBuff:
			case Refer.Status.DamageBarrierOfDefence:
			case Refer.Status.AbnormalAcumulationGrant:
			case Refer.Status.ElementUp:
			case Refer.Status.AttackSpeedUp:
			case Refer.Status.AtkDown:
			case Refer.Status.DefDown:
			case Refer.Status.DebuffSpeedDown:
			case Refer.Status.DamageBarrier:
			case Refer.Status.ForceTarget:
			case Refer.Status.HealUp:
			case Refer.Status.RaceKillerAdd:
			case Refer.Status.SuperParamUp:
			case Refer.Status.NormalAttackDamageUp:
			case Refer.Status.DamageBarrierLongRange:
			case Refer.Status.AccumulationDamageBarrier:
			case Refer.Status.SprUpBuff:
			case Refer.Status.CriticalUpBuff:
			case Refer.Status.ShowEnemyRegist:
			case Refer.Status.AtkUp:
			case Refer.Status.DefUp:
			case Refer.Status.HitUp:
			case Refer.Status.AttackDrain:
			case Refer.Status.Smart:
			case Refer.Status.ShadowClone:
			case Refer.Status.DamageDown:
			case Refer.Status.DamageReflection:
			case Refer.Status.Stealth:
			case Refer.Status.KRSuperParamUp:
			case Refer.Status.RaceRevengeBarrier:
			case Refer.Status.StatusDownBarrier:
			case Refer.Status.RevengeDamageUp:
			case Refer.Status.MultiBuff:
			case Refer.Status.ModeChange:
			case Refer.Status.SpeedUp:
			case Refer.Status.DoubleSwordPursuitSuccessBuff:
			case Refer.Status.FlyBuff:
			case Refer.Status.CarryingStyleChange:
			case Refer.Status.ShieldGuard:
			case Refer.Status.DebuffGrant:
			case Refer.Status.BulletCloneFunnel:
			case Refer.Status.KRShieldLevelBuff:
			case Refer.Status.ShadowCloneFunnelDownClear:
			case Refer.Status.ChangeSubWeaponType:
			case Refer.Status.SpecialStatusUp:
			case Refer.Status.MentalConcentrationLv2:
			case Refer.Status.HPOverflowBarrier:
			case Refer.Status.DamageBarrierSkill:
				determinant = true;
				break;

			default:
				determinant = false;
				break;
			}
			break;
		}
		}

		return determinant;
	}

	/// <summary>
	/// 回復攻撃の当たり判定
	/// </summary>
	protected bool IsHealAttackCollision(int acHitEffectId)
	{
		// Ids at or beyond Refer.Status.End are rejected before the cast, so only real status
		// values are compared. The other id checks below use the same guard.
		if(acHitEffectId < (int)Refer.Status.End){
			Refer.Status kind = (Refer.Status)acHitEffectId;
			if(kind == Refer.Status.Heal || kind == Refer.Status.HealOverFlow){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// SP回復攻撃の当たり判定
	/// </summary>
	protected bool IsSpHealAttackCollision(int acHitEffectId)
	{
		if(acHitEffectId < (int)Refer.Status.End){
			if(acHitEffectId == (int)Refer.Status.SpHeal) {	//SP回復属性なので、常に判定ON
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// SP減少攻撃の当たり判定
	/// </summary>
	protected bool IsSpDamageAttackCollision(AttackCollision ac)
	{
		// Reads the effect id straight from the collision's hit data and accepts both the flat and
		// the current-value SP damage kinds.
		if(ac.hit.effect == (int)Refer.Status.SpDamage || ac.hit.effect == (int)Refer.Status.SpDamageCurrent) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// バッドステータス回復攻撃の当たり判定
	/// </summary>
	protected bool IsStatusRecoveryAttackCollision(int acHitEffectId)
	{
		if(acHitEffectId < (int)Refer.Status.End){
			if(acHitEffectId == (int)Refer.Status.StatusRecovery) {
				return true;
			}
		}
		return false;
	}

	protected bool IsRuleAttackCollision(int acHitEffectId)
	{
		if((int)Refer.Status.End <= acHitEffectId){
			return false;
		}

		// Membership is decided by CharacterStatusRule.ruleStatuses, so a status added to that
		// collection is accepted here with no change to this method.
		return CharacterStatusRule.ruleStatuses.Contains((Refer.Status)acHitEffectId);
	}

	protected bool IsPlaceEffectAttackCollision(int acHitEffectId)
	{
		if((int)Refer.Status.End <= acHitEffectId){
			return false;
		}

		// Accepts any status listed in CharacterStatusPlaceEffect.DerivationType.
		return CharacterStatusPlaceEffect.DerivationType.Contains((Refer.Status)acHitEffectId);
	}

	protected bool IsReinforcedInvalidAttackCollision(int acHitEffectId)
	{
		if(acHitEffectId < (int)Refer.Status.End){
			if(acHitEffectId == (int)Refer.Status.ReinforcedInvalid) {
				return true;
			}
		}
		return false;
	}

	protected bool IsMultiStatusAffectAttackCollision(int acHitEffectId)
	{
		return (acHitEffectId < (int)Refer.Status.End && acHitEffectId == (int)Refer.Status.MultiStatusAffect);
	}

	protected bool IsMultiHookShotAttackCollision(int acHitEffectId)
	{
		return (acHitEffectId < (int)Refer.Status.End && acHitEffectId == (int)Refer.Status.MultiHookShot);
	}

	protected bool IsBurstGaugeHealAttackCollision(int acHitEffectId)
	{
		if(acHitEffectId < (int)Refer.Status.End){
			if(acHitEffectId == (int)Refer.Status.BurstGaugeHeal) {
				return true;
			}
		}
		return false;
	}

	protected bool IsAvoidableAttack(int acHitEffectId)
	{
		return (acHitEffectId < (int)Refer.Status.End && acHitEffectId == (int)Refer.Status.AvoidableAttack);
	}

	/// <summary>
	/// Only FLYING is handled, and it is true only while IsFlying() holds. Every other avoid status
	/// returns false.
	/// </summary>
	protected bool IsAvoidableNowStates(int acAvoidStatus)
	{
		bool determinant = false;

		switch((AvoidableStatusType)acAvoidStatus)
		{
		case AvoidableStatusType.FLYING:	if(IsFlying()) determinant = true; break;
		default: break;
		}

		return determinant;
	}

	/// <summary>
	/// 当たり判定をステータス処理のみにするフラグ
	/// </summary>
	protected bool IsStatusOnlyAttackCollision(AttackCollision ac)
	{
		// Starts from the attack's own status-only flag and then forces it on for CountdownDeath,
		// SuperiorSleep, strong time or move slowdowns, and the SwitchingAbnormals stat type. The
		// flag is never cleared once it has been set.
		bool	isStatusOnly = false;

		if(ac.attack.IsStatusOnly){
			isStatusOnly = true;
		}

		switch((Refer.Status)ac.hit.effect){
		case Refer.Status.CountdownDeath:
			isStatusOnly = true;
			break;
		case Refer.Status.TimeScale:
		case Refer.Status.MoveSpeedScale:
			// Slowdowns to 0.1 or below are treated as status-only, while milder values keep the
			// attack's own status-only flag.
			isStatusOnly = ac.hit.value > 0.1f ? isStatusOnly : true;
			break;
		case Refer.Status.SuperiorSleep:
			isStatusOnly = true;
			break;
		default:
			break;
		}

		// 状態異常ステータス変更属性
		if(ac.hit.stat == (int)Refer.StatusType.SwitchingAbnormals) isStatusOnly = true;

		// Changes the collision as a side effect: a status-only hit also loses its status
		// knockback, so callers read isStatusKnockBack only after this call.
		if(isStatusOnly){
			ac.isStatusKnockBack = false;
		}
		return isStatusOnly;
	}

	/// <summary>
	/// HP/SP同時消費フラグ
	/// </summary>
	protected bool IsHpSpControlAttackCollision(int acHitEffectId)
	{
		if(acHitEffectId < (int)Refer.Status.End){
			if(acHitEffectId == (int)Refer.Status.HpSpControl) {	//HP/SPコントロール属性
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 子スクリプトでオーバーライド
	/// </summary>
	protected virtual bool IsUsingCharaAttackCollision(Refer.Status st)
	{
		// The base whitelist of statuses that count as a character attack collision. Overrides
		// replace it, and ids at or beyond End are always false here.
		if(st < Refer.Status.End) {
			switch(st) {
				case Refer.Status.None:
				case Refer.Status.Stun:
				case Refer.Status.SpeedUp:
				case Refer.Status.BeeInfest:
				case Refer.Status.Heal:
				case Refer.Status.DamageDown:
				case Refer.Status.KnockBack:
				case Refer.Status.DebuffSpeedDown:
				case Refer.Status.DamageBarrier:
				case Refer.Status.ForceTarget:
				case Refer.Status.DamageBarrierLongRange:
				case Refer.Status.AccumulationDamageBarrier:
				case Refer.Status.AtkUp:
				case Refer.Status.DefUp:
				case Refer.Status.StatusRecovery:
				case Refer.Status.PartyRegen:
				case Refer.Status.SimpleRegen:
				case Refer.Status.DamageBarrierHeal:
				case Refer.Status.SpDamageBarrier:
				case Refer.Status.HealOverFlow:
				case Refer.Status.HpDamageBarrier:
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 形態変化中？
	/// </summary>
	public virtual bool IsChangingChanger() { return false; }

	/// <summary>
	/// バーサーカーがを武器持った状態を外部クラスで判別できる
	/// </summary>
	public virtual bool IsHoldingWeaponBerserker() { return false; }

	/// <summary>
	/// Hpを0にする（危険）
	/// </summary>
	public void ForceDeath() {
		// Lets CanDeath decide, so an Immortal status that forbids dying, or an active revenge
		// attack, leaves the character at 1 HP instead of 0.
		ForceDeath(CanDeath());
	}

	/// <summary>
	/// Hpを0にする（危険）
	/// </summary>
	public virtual void ForceDeath(bool canDeath){
		// Hp is set directly in both cases, so a character that may not die is still brought down
		// to 1 HP.
		if(canDeath){
			Hp = 0;
		}
		else{
			Hp = 1;
		}
	}

	/// <summary>
	/// キャラクターが死ぬことができるか
	/// </summary>
	public bool CanDeath() {
		//スティグマインモータルがあると死亡できない
		CharacterStatus status = GetStatus(Refer.Status.Immortal);
		// An Immortal status blocks death only when its own CanDeath says so; without that status,
		// only the revenge-attack check below can block it.
		if(status != null) {
			CharacterStatusImmortal jStatus = status as CharacterStatusImmortal;
			if(!jStatus.CanDeath()) return false;
		}

		//復讐攻撃中なら死なない
		if (IsActiveRevengeAttack()) {
			return false;
		}

		return true;
	}


	/// <summary>
	/// キャラクターが回復できるか
	/// </summary>
	public bool CanHeal() {
		//スティグマインモータルがあると回復が効かない
		CharacterStatus status = GetStatus(Refer.Status.Immortal);
		// Unlike CanDeath, any Immortal status at all blocks healing, whatever its inner state.
		if (status != null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 回復
	/// </summary>
	public override void Heal(HealData healData) {
		// A plain heal never applies reserves to the receiver's packet model, but it does allow
		// the 2-player coop reserve pass.
		Heal(healData, false);
	}

	/// <summary>
	/// In synchronized play the heal is wrapped in a packet addressed to this object's stage id.
	/// Outside sync, the local player heals itself for Myself or Friend targets and heals friends
	/// for Friend or FriendWithoutMyself targets. Any other character heals itself whatever the
	/// target type.
	/// </summary>
	public void Heal(HealData healData, bool healReserves, bool coopReserves = true)
	{
		// In synchronized play the original or standalone object heals locally and broadcasts the
		// heal. A mirror or a copy only forwards the heal to the client that owns it and does not apply it itself.
		if(CoopManager.IsSynchronize)
		{
			// 送るパケット作る
			Coop_Model_Heal model = new Coop_Model_Heal(healData, healReserves);
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);

			// 自分か親だったら自分のことを回復してパケット送信
			if(IsOriginal || IsStandalone)
			{
				// SendHealPacket returns early when CanHeal fails, and EvaluateHeal checks CanHeal
				// again. An Immortal original therefore neither broadcasts nor heals.
				SendHealPacket(model, false);
				EvaluateHeal(healData.HealValue, healData.IsDrawFont, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
			}
			// ミラーだったらミラーの回復属性を処理する
			else if(IsMirror || IsPuppet)
			{
				// A mirror or puppet does not apply the heal here; the owner applies it after
				// receiving the packet.
				SendHealPacket(model, true);
			}

			if(Singleton<CoopManager>.I.IsCoop2p){
                // RegenHealReserves passes coopReserves as false so this nested call does not
                // start another reserve pass.
                if(coopReserves){
				    HealReserves(healData);
                }
			}
		}
		else if(this == characterManager.myChara){
			if(healData.TargetType == Refer.AttackTarget.Myself || healData.TargetType == Refer.AttackTarget.Friend){
				EvaluateHeal(healData.HealValue, healData.IsDrawFont, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
			}

			//仲間
			if(healData.TargetType == Refer.AttackTarget.Friend || healData.TargetType == Refer.AttackTarget.FriendWithoutMyself){
                    foreach(Character ch in Singleton<CharacterManager>.I.GetFriends()) {
                        //接続が切れた仲間は弾く
                        if(Singleton<CharacterManager>.IsValid())
                        {
                                // Friends that fail CheckReserve against the local player are
                                // skipped, but only while the CharacterManager singleton is valid.
                                if(!Singleton<CharacterManager>.I.CheckReserve(characterManager.myChara, ch)) continue;
                        }
                        
                        if(ch.IsUsing) continue;
                        ch.EvaluateHeal(healData.HealValue, healData.IsDrawFont, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
                }
			}
		}
		else{
			EvaluateHeal(healData.HealValue, healData.IsDrawFont, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
		}
	}

	// 予約の回復を適用する
	//
	// @param	healData	使用する回復データ
	protected void HealReserves(HealData healData)
	{
        // プレイヤー取得
		Player targetPlayer = Singleton<InGameManager>.I.players[Singleton<CoopManager>.I.buddyPlayerSlotNo];

		// 自分が回復先プレイヤーなら
		if(this == targetPlayer)
		{
			// 他人への回復なら
			if(healData.TargetType == Refer.AttackTarget.Friend ||
				healData.TargetType == Refer.AttackTarget.FriendWithoutMyself)
			{
				// パーティメンバー取得
				foreach(Character ch in Singleton<InGameManager>.I.buddyMembers)
				{
					// 予約回復が可能でなければ次へ
					if(!IsEnableReserveHeal(ch, targetPlayer)) continue;

					// HealReserves runs two independent passes. When this is the buddy player in
					// players[buddyPlayerSlotNo], buddy members that pass IsEnableReserveHeal are
					// healed with the number hidden. When this is the local player, party members
					// that pass the same check are healed with the number shown. Both passes run
					// only for Friend or FriendWithoutMyself targets.
					ch.EvaluateHeal(healData.HealValue, false, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
				}
			}
		}

		if(this == characterManager.myChara){
			//仲間
			if(healData.TargetType == Refer.AttackTarget.Friend || healData.TargetType == Refer.AttackTarget.FriendWithoutMyself){
				foreach(Character ch in Singleton<InGameManager>.I.partyMembers) {
					// 予約回復が可能でなければ次へ
					if(!IsEnableReserveHeal(ch, targetPlayer)) continue;

					ch.EvaluateHeal(healData.HealValue, healData.IsDrawFont, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
				}
			}
		}
	}


	/// <summary>
	/// パーティリジェネによる回復
	/// </summary>
	public void RegenHeal(HealData healData, bool healReserves = false) {
		// Party regen heals only characters whose PartyRegen status covers everyone. These heals
		// drop the force, overflow and hit data and use the default recovery limiter. In
		// synchronized play an original broadcasts the heal and heals itself and every active
		// character with the status, and a mirror forwards it to its owner. The coop branches then
		// reach reserve members, the buddy player or AI friends.
		if(CoopManager.IsSynchronize)
		{
			// 送るパケット作る
			Coop_Model_Heal model = new Coop_Model_Heal(healData, healReserves);
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);

			// 自分か親だったら自分のことを回復してパケット送信
			if(IsOriginal || IsStandalone)
			{
				// パーティリジェネ属性を持っていたら
				if(IsPartyRegenAll())
				{
					SendHealPacket(model, false);
					EvaluateHeal(healData.HealValue, healData.IsDrawFont, false, false, false, null, healData.Healer);
					foreach(Character ch in Singleton<CharacterManager>.I.GetActiveUsingCharas()) {
						if(ch.IsPartyRegenAll()) {
							ch.EvaluateHeal(healData.HealValue, healData.IsDrawFont, false, false, false, null, healData.Healer);
						}
					}
				}
			}
			// 親以外
			else if(IsMirror)
			{
				// パーティリジェネ属性を持っていたら
				if(IsPartyRegenAll())
				{
					// パケット送る
					SendHealPacket(model, true);
				}
			}

			if(Singleton<CoopManager>.I.IsCoop2p){
				RegenHealReserves(healData);

				// In single-player 2-player coop the buddy player is healed directly, provided its
				// own PartyRegen status covers everyone.
				if( Singleton<CoopManager>.I.IsSinglePlayer() ){
					Player player = Singleton<InGameManager>.I.players[Singleton<CoopManager>.I.buddyPlayerSlotNo];
					if( player.IsPartyRegenAll() ){
						player.EvaluateHeal(healData.HealValue, healData.IsDrawFont, false, false, false, null, healData.Healer);
					}
				}
			}

			//協力バトルＡは親がAIを回復する必要がある
			else if(Singleton<CoopManager>.I.IsCoop) {
				if(!Singleton<CoopManager>.I.IsSinglePlayer()) {
					// Only the host heals friends driven by FriendAIController, and it skips dead
					// ones. ch.Heal runs the full sync routing again for each of them.
					if(Singleton<CoopManager>.I.IsHostPlayer()) {
						foreach(Character ch in Singleton<CharacterManager>.I.GetFriends()) {
							if(ch.IsDead()) continue;
							FriendAIController controller = ch.controller as FriendAIController;
							if(controller != null) {
								if(ch.IsPartyRegenAll()) {
									ch.Heal(healData);
								}
							}
						}
					}
				}
				else {
					// In single-player coop, every living friend except the local player gets a
					// full Heal call, so each one is routed through sync on its own.
					foreach(Character ch in Singleton<CharacterManager>.I.GetFriends()) {
						if(ch == Singleton<CharacterManager>.I.myChara) continue; //自分は除外
						if(ch.IsDead()) continue;

						if(ch.IsPartyRegenAll()) {
							ch.Heal(healData);
						}
					}
				}
			}

		}
		else if(this == characterManager.myChara){
			// Unlike Heal, self-healing here also needs this character's own PartyRegen status to
			// cover everyone.
			if(healData.TargetType == Refer.AttackTarget.Myself || healData.TargetType == Refer.AttackTarget.Friend){
				// パーティリジェネ属性を持っていたら
				if(IsPartyRegenAll())
				{
					EvaluateHeal(healData.HealValue, healData.IsDrawFont, false, false, false, null, healData.Healer);
				}
			}

			//仲間
			if(healData.TargetType == Refer.AttackTarget.Friend || healData.TargetType == Refer.AttackTarget.FriendWithoutMyself){
				foreach(Character ch in Singleton<CharacterManager>.I.GetFriends()) {
					if(ch == characterManager.myChara) continue; //自分は除外
					if(ch.IsPartyRegenAll()) {
						ch.EvaluateHeal(healData.HealValue, healData.IsDrawFont, false, false, false, null, healData.Healer);
					}
				}
			}
		}
		else{
			// Characters other than the local player heal themselves without checking the target
			// type or their own regen status.
			EvaluateHeal(healData.HealValue, healData.IsDrawFont, false, false, false, null, healData.Healer);
		}
	}

	// パーティリジェネの回復処理を予約のキャラに反映（パーティリジェネ以外では機能しない）
	//
	// @param	healData	使用する回復データ
	protected void RegenHealReserves(HealData healData)
	{
        // プレイヤー取得
		Player targetPlayer = Singleton<InGameManager>.I.players[Singleton<CoopManager>.I.buddyPlayerSlotNo];

		// 自分なら
		if(this == characterManager.myChara)
		{
			// 他人への回復なら
			if(healData.TargetType == Refer.AttackTarget.Friend ||
				healData.TargetType == Refer.AttackTarget.FriendWithoutMyself)
			{
				// パーティメンバー取得
				foreach(Character ch in Singleton<InGameManager>.I.partyMembers)
				{
					// 以下のキャラクタなら次へ行き回復しない
					// 自分 / 回復先のプレイヤー
					if(ch == characterManager.myChara || ch == targetPlayer) continue;

					// パーティリジェネ属性を持っていたら回復
					if (ch.IsPartyRegenAll())
					{
						// Skips the local player and the buddy player, who are healed on other
						// paths, and disables the reserve pass to avoid nesting.
						ch.Heal(healData, false, false);
					}
				}
			}

		}
	}


	/// <summary>
	/// toHost sends the packet only to the owner of this object, while false broadcasts it to
	/// everyone. Nothing is sent while CanHeal is false.
	/// </summary>
	public void SendHealPacket(Coop_Model_Heal model, bool toHost)
	{
		//Hp回復が出来ないならパケットを送らない
		if(CanHeal() == false) return;

		// パケット送る
		if(toHost){
			Singleton<CoopManager>.I.SendInGameEventPacketToOwner<Coop_Model_Heal>(this, model, true);
		}
		else{
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Heal>(model, true);
		}
	}
    
	/// <summary>
	/// 実際の回復する
	/// </summary>
	protected override int EvaluateHeal(int healValue, bool isDrawFont, bool isForceHeal = false, bool isOverFlowHeal = false, bool isTargetOfHpOverflow = false, AttackTable.HitData hit = null, StageObject healer = null, bool isStopRecoveryLimiter = false)
	{
		//回復できない状態なら回復しない
		if(CanHeal() == false) return 0;

		//回復ハンドラが呼ばれる状態ならコール
		if(dut != null && healer != null){
			// The handler is given the requested heal value, not the amount base.EvaluateHeal ends
			// up applying, and false marks this as a normal heal rather than an overflow.
			dut(this, healer, healValue, false);
		}


		// The return value is the base class result. A character that cannot heal gets 0 and skips
		// the handler.
		return base.EvaluateHeal(healValue, isDrawFont, isForceHeal, isOverFlowHeal, isTargetOfHpOverflow, hit, healer,  isStopRecoveryLimiter);
	}

	/// <summary>
	/// Reports overflow healing to the same handler with the flag set to true, and only when both
	/// the handler and the healer are present.
	/// </summary>
	protected void OnOverflowHeal(int healValue, StageObject healer)
	{
		//回復ハンドラが呼ばれる状態ならコール
		if(dut != null && healer != null)
		{
			dut(this, healer, healValue, true);
		}
	}


	/// <summary>
	/// パーティリジェネが全員にかかる状態か
	/// </summary>
	private bool IsPartyRegenAll(){
		//パーティリジェネがあるか
		CharacterStatusPartyRegen s = GetStatus(Refer.Status.PartyRegen) as CharacterStatusPartyRegen;
		// True only when the PartyRegen status exists, is a CharacterStatusPartyRegen, and has
		// IsAll set. A missing or differently typed status gives false.
		return s != null && s.IsAll;
	}
}
