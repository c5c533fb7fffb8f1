using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メンタルアップ
/// </summary>
public class MentalUpsageParam
{
	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="player">Player.</param>
	//========================================
	public void Init( Player player )
	{
		// Counts combo hits and grants the MentalUpsage status once the required hit count is
		// reached.
		owner = player;
		attack_hit_count = 0;

		//プレイヤーWP取得
		weaponIndex = (int)owner.unit.Card.WeaponType - 1;
		//メンタルアップ情報データを取得
		UserInfoModel.MentalUpsageJobData data = MentalUpsageParam.GetMentalUpsageData( owner );
		// With no data, every max stays 0, so IsEnableMentalUpsage returns false.
		if ( data != null ){
		
			// Glove users take one threshold per buff level; others use only the first. More than
			// five entries would overflow attack_hit_count_max.
			if (owner.IsGlove) {
				for (int i = 0; i < data.ahc.Count; ++i)
					attack_hit_count_max [i] = data.ahc [i];
			} else {
				//ヒット数を設定
				if( data.ahc.Count > 0 )
					attack_hit_count_max[ 0 ] = data.ahc[ 0 ];
			}
		}
	}

	/// <summary>
	/// MentalUpusageデータ取得
	/// </summary>
	/// <returns>The mental upsage data.</returns>
	/// <param name="p">P.</param>
	public static UserInfoModel.MentalUpsageJobData GetMentalUpsageData( Player p )
	{
		//アドバンスジョブレベルを保持
		int styleLevel = -1;
		//武器番号を保持
		int weaponIndex = -1;

		//アドバンスジョブレベル、プレイヤーの武器番号を取得
		if ( p == null || p.unit == null || p.unit.Card == null || p.unit.Card.advancedJobInfo == null )
			return null;

		// WeaponType is shifted down by one to form a zero-based index; a value of 0 gives -1 and
		// yields null.
		styleLevel = p.unit.Card.advancedJobInfo.styleLevel;
		weaponIndex = (int)p.unit.Card.WeaponType - 1;

		//メンタルアップ情報データを取得
		List<UserInfoModel.MentalUpsageInfo> mentalList = Singleton<GlobalDataManager>.I.m_Player.info.comboCharge;
		// Each lookup step returns null on a missing or out-of-range entry instead of throwing.
		if ( mentalList == null )
			return null;
		//武器タイプのサイズ以下
		if ( weaponIndex < 0 || weaponIndex >= mentalList.Count )
			return null;

		//武器が存在しない
		if ( mentalList[ weaponIndex ] == null )
			return null;

		//アドバンスジョブレベル分のチェック
		if (styleLevel < 0 || styleLevel >= mentalList [weaponIndex].jobData.Count )
			return null;

		// Jobs are indexed by style level within the weapon entry.
		return mentalList[ weaponIndex ].jobData[ styleLevel ];
	}

	/// <summary>
	/// メンタルアップができるか
	/// </summary>
	/// <returns><c>true</c> if this instance is enable mental upsage; otherwise, <c>false</c>.</returns>
	public bool IsEnableMentalUpsage()
	{
		//MentalUpsageの最大コンボが0出なければ
		return attack_hit_count_max[ 0 ] > 0;
	}
	/// <summary>
	/// メンタルアップになっているかどうか
	/// true=なっている | false=とりあえずなっていない
	/// </summary>
	/// <returns>true=なっている | false=とりあえずなっていない</returns>
	public bool IsMentalUpsage()
	{
		// Only the presence of the status is checked, not its level.
		CharacterStatusMentalUpsage mentalUpsageStatus = null;
		//メンタルアプスステータスを取得
		mentalUpsageStatus	= owner.GetStatus( Refer.Status.MentalUpsage ) as CharacterStatusMentalUpsage;
		if ( mentalUpsageStatus != null )
			return true;

		return false;
	}

	/// <summary>
	/// Ons the hit attack.
	/// </summary>
	/// <param name="skillId">Skill identifier.</param>
	public void OnHitAttack( int skillId )
	{
		//WPが適正かつスキルIDがアクションスキルを含まないならば
		if ( weaponIndex < 0 || owner.IsActionSkill( skillId ) )
			return;

		//アタックヒット数を増やしていく
		updateAtkHitCount();
	}

	/// <summary>
	/// 通常スキルヒットアップ
	/// </summary>
	private void updateAtkHitCount()
	{
		// The weapon check is repeated here because callers other than OnHitAttack could reach
		// this method.
		if (weaponIndex >= 0) {
			//通常スキルヒット数を上げていく
			attack_hit_count++;

			// Glove users level up an active status: the threshold comes from the current buff
			// level, and the count resets once leveling up is no longer possible.
			if (owner.IsGlove) {
				CharacterStatusMentalUpsage ms = owner.GetStatus (Refer.Status.MentalUpsage) as CharacterStatusMentalUpsage;
				int buffLevelIndex = 0;
				bool activeStatus = true;
				if (ms != null) {
					// buffLevel is used directly as an index into the five-slot max array.
					buffLevelIndex = ms.buffLevel;
					activeStatus = ms.CanLevelUp ();
				}

				if (activeStatus) {
					//--- 必要コンボ数を取得
					int needCount = GetNeedHitCount (buffLevelIndex);
					//セットアップ
					SetupMentalUpsage (needCount);
				} else {
					ResetMentalUpSageAtkHitCount ();
				}
			} else {
				//すでにメンタルアップ発動中ならばカウントをリセット
				if ( IsMentalUpsage () ) {
					// For non-glove users, hits landed while the status is active do not carry
					// over to the next activation.
					ResetMentalUpSageAtkHitCount ();
				} else {
					//--- 必要コンボ数を取得
					int needCount = GetNeedHitCount (0);
					//セットアップ
					SetupMentalUpsage (needCount);
				}
			}
		}

	}

	/// <summary>
	/// MentalUpageの必要コンボ数を取得
	/// </summary>
	/// <returns>The need hit count.</returns>
	public int GetNeedHitCount(int maxCountIndex)
	{
		//現在の最大カウント数
		int max = attack_hit_count_max[maxCountIndex];

		//パッシブでの緩和コンボ数取得
		int cutCount = GetReduceComboCount( max );
		//減少後の最大カウント数
		//※注意 パッシブスキルで1未満になることもある
		int reduceMax = max - cutCount;
		// Reductions can push the requirement to 0 or below; clamping to 1 keeps at least one hit
		// required.
		if ( reduceMax < 1 )
			reduceMax = 1;

		return reduceMax;
	}
	/// <summary>
	/// パッシブでの緩和必要コンボ数
	/// </summary>
	/// <returns>The reduce combo count.</returns>
	/// <param name="needCount">Need count.</param>
	private int GetReduceComboCount( int needCount )
	{
		int reduce = 0;
		int reduce_rate = 0;

		float reudce_float_rate = 0;

		//パッシブスキルでのコンボ緩和数を取得
		reduce += owner.ReduceComboChargeNum;
		for ( int i = 0; i < owner.passiveSkillStatusRateConditions.Count; i++ )
		{
			PassiveSkillStatusRateCondition status = owner.passiveSkillStatusRateConditions[ i ];
			if ( !status.IsEffective( owner ) )
				continue;

			//固定緩和値
			reduce += status.comboChargeReduce;

			//割合緩和
			reudce_float_rate += status.comboChargeCutRate;
		}

		// If the fixed reduction already covers the requirement, or there is no rate, the rate
		// step is skipped.
		if ( needCount <= reduce || 0.0f == reudce_float_rate )
			return reduce;
	
		// The rate is scaled by 1000 and rounded up, so the rate part stays in integer math.
		// Example: need 20, fixed 2, rate 0.25 gives 250, then 18*250/1000 = 4, for a total of 6.
		const int rate_disit = 1000;
		int rate_value = Mathf.CeilToInt(reudce_float_rate * rate_disit);
		reduce_rate = Mathf.FloorToInt( (float)((( needCount - reduce) * rate_value)) );
		reduce_rate = reduce_rate / rate_disit;
		return reduce + reduce_rate;
	}


	/// <summary>
	/// MentalUpsageのセットアップ
	/// </summary>
	/// <param name="ahcm">必要ヒット数</param>
	public void SetupMentalUpsage( int ahcm )
	{
		//メンタルアップステータスを止められている
		if ( owner.IsBlockStatus( Refer.Status.MentalUpsage ) ) {
			// When the status is blocked, the hit count is kept rather than reset.
			return;
		}

		//Hit数が超えたらメンタルステータスを付加していく
		if( ahcm <= attack_hit_count ) {

			//ステータスのセットアップ
			CharacterStatus status = owner.SetupMentalUpsage( null );
			// When the good-status block applies, nothing is added and the count is not reset, so
			// the next hit tries again.
			if ( owner.BlockGoodStatus( status ) ) {
				//メンタルアップのステータスを止められている
				return;
			}

			//メンタルアップステータスを付加
			owner.SetStatusList( status );

			//メンタルアップのためのカウントをリセットを更新
			ResetMentalUpSageAtkHitCount();
		}	
	}

	/// <summary>
	/// アタックヒット
	/// </summary>
	public int GetAtkHitCount()
	{
		return attack_hit_count;
	}

	/// <summary>
	/// メンタルアップのためのカウントをリセット
	/// </summary>
	public void ResetMentalUpSageAtkHitCount()
	{
		attack_hit_count = 0 ;
	}

	//========================
	// メンバ変数
	//========================
	private Player		owner;				//プレイヤーのハンドル
	private int			attack_hit_count;	//通常スキルヒットカウント
	private int weaponIndex = -1;  //武器種類
	/// <summary>
	/// Five slots, one per buff level; 0 means disabled.
	/// </summary>
	int[] attack_hit_count_max = new int[ 5 ] { 0,0,0,0,0 };//通常スキルヒットカウント最大:0=無効値
}
