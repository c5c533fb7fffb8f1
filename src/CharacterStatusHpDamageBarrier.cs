/*
 * Barrier status that, while active, replaces the normal damage the owner takes with a fixed value
 * and can cancel element damage. Setup reads the barrier type, an optional hit limit and the
 * effect ids from the hit data, and derives the fixed value from them. The damage code calls
 * CalculateFinalDamage after its own calculation, while OnDamage plays the block feedback and
 * counts blocked hits. When the hit limit runs out, End is called, and PreDestroy then shows the
 * end effect.
 */
using System.Collections.Generic;
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusHpDamageBarrier : CharacterStatusDamageBarrierBase
{
	// 受けるダメージを防ぐ
	private int m_BarrierdDamageVal = 0;
	/// <summary>
	/// -1 means no limit: OnDamage only decrements positive counts and only ends the status at
	/// exactly 0, so with -1 blocked hits never end it.
	/// </summary>
	private int hitCount = -1;
	private enum BarrierType
	{
		None = 0,				// なし
		Normal,					// 通常ダメージのみ
		Element,				// 属性ダメージのみ
		NormalAndElement,		// 通常ダメージ＋属性ダメージ

		Max,
	}
	private BarrierType m_BarrierType = BarrierType.Normal;
	//ダメージを無効化した時に出るエフェクト
	private int m_BarrierdEffectId = -1;

	//バフがなくなるときに出るエフェクト
	private int m_EndEffectId = -1;

	//ダメージを無効化した時に鳴るse
	private static readonly string SE_NAME_BARRIERD = "dl_fixdamage_barrier";

	//割合ダメージの分母
	private static readonly int hpDamageDenominator = 1000;

	public static int GetBarrierdEffectId( int statusEffectId )
	{
		// Effect ids come in a fixed block: from a base id N, the block effect is N+1 and the end
		// effect is N+2.
		return statusEffectId + 1;
	}

	public static int GetEndEffectId( int statusEffectId ) 
	{
		return statusEffectId + 2;
	}

	public override bool IsSuperArmor { get { return false; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		this.hitCount = -1;
		this.statusId = 270;
		// The base gets statVal1 as its effect id unless num2 is positive. Only in that case are
		// the block and end effect ids set; otherwise they stay -1 and no effects are created.
		int statusEffectId = hit.statVal1;
		if (hit.num2 > 0)
		{
			statusEffectId = hit.num2;

			//ダメージを無効化した時に出るエフェクト
			this.m_BarrierdEffectId = GetBarrierdEffectId(statusEffectId);

			//バフがなくなるときに出るエフェクト
			this.m_EndEffectId = GetEndEffectId(statusEffectId);
		}
		base.Setup( owner, hit, statusEffectId );

		if( hit.num0 > 0 )
		{
			hitCount = hit.num0;
		}

		// A value outside 1 to Max-1 leaves the type unchanged, which is Normal from the field
		// initializer.
		if( hit.statGain > 0 && hit.statGain < (int)BarrierType.Max )
		{
			this.m_BarrierType = (BarrierType)hit.statGain;
		}

		this.m_BarrierdDamageVal = this.GetBarrierDamageValue( owner.MaxHp, hit.type, hit.value );
	}

	//ダメージが発生した時
	public override int OnDamage( DamageData damage )
	{
		if( IsValidDamage( damage ) == true )
		{
			OnBarrierd();
			if( 0 < hitCount )
			{
				hitCount--;
			}
			// Checked after the decrement, so a count of 1 ends the status on the first blocked
			// hit.
			if( hitCount == 0 )
			{
				this.End();
			}

			//ダメージを無効化している
			return 5;
		}

		//なにもしていない
		return 0;
	}

	//消える直前に呼ばれる
	public override void PreDestroy()
	{
		if( m_BarrierdEffectId > 0 )
		{
			Singleton<EffectManager>.I.Create( m_EndEffectId, owner.statusTransform );
		}

		base.PreDestroy();
	}

	//バフがダメージを受け止めた時
	private void OnBarrierd()
	{
		if( m_BarrierdEffectId > 0 )
		{
			Singleton<EffectManager>.I.Create( m_BarrierdEffectId, owner.statusTransform );
		}

		Singleton<SoundManager>.I.PlaySplitSE( SE_NAME_BARRIERD );
	}

	//最大HP,流れ込んできた値の種類,流れ込んできた値からこのバフが受けるダメージを取得する
	private int GetBarrierDamageValue( int maxHp, int valType, int val )
	{
		int damageValue = 0;
		switch( valType )
		{
		//割合指定
		case 1:
			{
				//(最大HP x 割合) / 分母
				long calc = ((long)maxHp * val) / hpDamageDenominator;
				// The product is taken in long so that a large max HP times the rate does not
				// overflow int. For example, max HP 5000 and rate 200 give 5000*200/1000 = 1000,
				// and a result of 0 is raised to 1.
				damageValue = Mathf.Max( 1, (int)calc );
			}
			break;
		// Any other type, including 0, uses the value as given, with no lower bound.
		default:
			{
				//直接
				damageValue = val;
			}
			break;
		}

		return damageValue;
	}

	//ダメージ計算の後に呼ぶ
	public void CalculateFinalDamage( ref int damageValue, ref int elementDamageValue )
	{
		damageValue = (int)GetNormalDamageVal( (long)damageValue );
		elementDamageValue = (int)GetElementDamageVal( (long)elementDamageValue );
	}

	//ダメージ計算の後に呼ぶ
	public void CalculateFinalDamage( ref long damageValue, ref long elementDamageValue )
	{
		damageValue = GetNormalDamageVal( damageValue );
		elementDamageValue = GetElementDamageVal( elementDamageValue );
	}

	//通常ダメージ値から通常ダメージ値を取り出す
	public long GetNormalDamageVal( long normalDamageVal )
	{
		// Non-positive damage passes through unchanged. For Element and None types the fixed value
		// is added to the incoming normal damage, because only Normal and NormalAndElement replace
		// it.
		long finalDamageVal = normalDamageVal;

		//通常ダメージを受けていて
		if( normalDamageVal > 0 )
		{
			//通常ダメージも属性ダメージも受け止めるか,通常ダメージのみ受け止める場合
			if( m_BarrierType == BarrierType.Normal || m_BarrierType == BarrierType.NormalAndElement )
			{
				//通常ダメージ計算式を無視して,設定された固定値を返す
				finalDamageVal = this.m_BarrierdDamageVal;
			}
			else
			{
				//属性ダメージ判定ができたので
				finalDamageVal = normalDamageVal + this.m_BarrierdDamageVal;
			}
		}

		return finalDamageVal;
	}

	//属性ダメージ値から通常ダメージ値を取り出す
	public long GetElementDamageVal( long elementDamageVal )
	{
		// Non-positive element damage passes through unchanged, as does any element damage under
		// the Normal or None types.
		long finalDamageVal = elementDamageVal;

		//属性ダメージを受けていて
		if( elementDamageVal > 0 )
		{
			//通常ダメージも属性ダメージも受け止めるか,属性ダメージのみ受け止める場合
			if( m_BarrierType == BarrierType.Element || m_BarrierType == BarrierType.NormalAndElement )
			{
				//属性ダメージ計算式を無視して,ダメージ値は0
				finalDamageVal = 0;
			}
			else
			{
				//属性ダメージ判定ができなかったので
				finalDamageVal = elementDamageVal;
			}
		}

		return finalDamageVal;
	}

	//受けるダメージが有効かどうか
	private bool IsValidDamage( DamageData damage )
	{
		//持続ダメージはダメージを受け止めない
		if( damage.IsSlipDamage == true || 
			damage.IsFixDamage == true )
		{
			return false;
		}

		// Type None or any unknown value blocks nothing, so OnDamage returns 0 and the hit count
		// is left as it is.
		bool isValid = true;

		switch( m_BarrierType )
		{ 
		case BarrierType.Normal:
			isValid = ( damage.DamageValue > 0 );
			break;

		case BarrierType.Element:
			isValid = ( damage.ElementDamageValue > 0 );
			break;

		case BarrierType.NormalAndElement:
			isValid = ( damage.DamageValue > 0 || damage.ElementDamageValue > 0 );
			break;

		default:
			isValid = false;
			break;
		}

		return isValid;
	}

	//ステータスの音声を取得
	public static void GetSeNameList( QuestGenerateModel.Attack.HitInfo hitInfo, List<string> o_seNameList )
	{
		// hitInfo is not read; the list always gets the one block SE name, guarded against an
		// empty name.
		string seName = SE_NAME_BARRIERD;

		if( string.IsNullOrEmpty( seName ) == true )
		{
			return;
		}

		o_seNameList.Add( seName );
	}
}
