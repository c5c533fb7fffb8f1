/*
 * Models one stacking buff: per-stack Unit amounts and a cap set by the caller, a private stack
 * count, and ten totals that each equal unit times count. StackBuff adds one stack only while the
 * count is below BuffCountMax. ClearStack returns the count to zero. Both recompute the totals
 * through UpdateParam. Init zeroes everything, the cap included, so units and cap must be assigned
 * after Init or StackBuff never succeeds.
 */
using UnityEngine;

/// <summary>
/// KRActionSkillのバフ強化パラメータ単体
/// </summary>
public class KRActionSkillBuffParamUnit
{
	//========================================
	#region プロパティ
	public float addAtkRate { get; private set; }		//レートアタック
	public float addSprValue { get; private set; }		//アクションスキルのダメージ値を増加
	public float addDefRate { get; private set; }		//レートディフェンス
	public float addDamageCutRate { get; private set; }	//ダメージカットレート
	public float addAttackBuffRate { get; private set; }//アタックバフレート
	public float addActionBuffRate { get; private set; }//アクションバフレート
	public float addHitRate { get; private set; }		//ヒットレート
	public float addAtkSpeedRate { get; private set; }	//攻撃速度レート
	public float addMoveSpeedRate { get; private set; }	//移動速度レート
	public float addSpOffRate { get; private set; }		///SPカットレート
	/// <summary>
	/// Setting a Unit value does not touch the totals. The change shows only after the next
	/// UpdateParam, StackBuff or ClearStack.
	/// </summary>
	public float addAtkRateUnit { get; set; }			//レートアタック(単位)
	public float addSprValueUnit { get; set; }			//アクションスキルのダメージ値を増加(単位)
	public float addDefRateUnit { get; set; }			//レートディフェンス(単位)
	public float addDamageCutRateUnit { get; set; }		//ダメージカットレート(単位)
	public float addAttackBuffRateUnit { get; set; }	//アタックバフレート(単位)
	public float addActionBuffRateUnit { get; set; }	//アクションバフレート(単位)
	public float addHitRateUnit { get; set; }			//ヒットレート(単位)
	public float addAtkSpeedRateUnit { get; set; }		//攻撃速度レート(単位)
	public float addMoveSpeedRateUnit { get; set; }		//移動速度レート(単位)
	public float addSpOffRateUnit { get; set; }			///SPカットレート(単位)
	/// <summary>
	/// A cap of 0, the value Init leaves, means no stack can ever be added.
	/// </summary>
	public int BuffCountMax { get; set; }				//バフの最大回数
	#endregion

	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	//========================================
	public void Init()
	{
		addAtkRate = 0.0f;
		addSprValue = 0.0f;
		addDefRate = 0.0f;
		addDamageCutRate = 0.0f;
		addAttackBuffRate = 0.0f;
		addActionBuffRate = 0.0f;
		addHitRate = 0.0f;
		addAtkSpeedRate = 0.0f;
		addMoveSpeedRate = 0.0f;
		addSpOffRate = 0.0f;
		addAtkRateUnit = 0.0f;
		addSprValueUnit = 0.0f;
		addDefRateUnit = 0.0f;
		addDamageCutRateUnit = 0.0f;
		addAttackBuffRateUnit = 0.0f;
		addActionBuffRateUnit = 0.0f;
		addHitRateUnit = 0.0f;
		addAtkSpeedRateUnit = 0.0f;
		addMoveSpeedRateUnit = 0.0f;
		addSpOffRateUnit = 0.0f;
		m_BuffCount = 0;	
		BuffCountMax = 0;
	}

	//========================================
	/// <summary>
	/// 強化をスタック、スタックされたかを返す
	/// </summary>
	//========================================
	public bool StackBuff()
	{
		//強化でスタックされたか
		bool isStack = false;
		//バフのスタックが最大ではないか
		if( m_BuffCount < BuffCountMax ){
			//バフをスタック
			m_BuffCount++;
			//パラメータの内容を更新
			UpdateParam();

			//スタックされた
			isStack = true;
		}

		// True only when the count rose. With BuffCountMax 3, the first three calls return true,
		// and the fourth returns false and leaves the totals unchanged.
		return isStack;
	}

	//========================================
	/// <summary>
	/// 強化をクリア
	/// </summary>
	//========================================
	public void ClearStack()
	{
		//バフのスタック数を０に
		m_BuffCount = 0;
		//パラメータの内容を更新
		UpdateParam();
	}

	//========================================
	/// <summary>
	/// パラメータを更新
	/// </summary>
	//========================================
	public void UpdateParam()
	{
		// Each total is computed afresh from the count. Unit 0.05 at three stacks gives 0.15, and
		// after ClearStack it gives 0.
		addAtkRate = addAtkRateUnit * m_BuffCount;
		addSprValue = addSprValueUnit * m_BuffCount;
		addDefRate = addDefRateUnit * m_BuffCount;
		addDamageCutRate = addDamageCutRateUnit * m_BuffCount;
		addAttackBuffRate = addAttackBuffRateUnit * m_BuffCount;
		addActionBuffRate = addActionBuffRateUnit * m_BuffCount;
		addHitRate = addHitRateUnit * m_BuffCount;
		addAtkSpeedRate = addAtkSpeedRateUnit * m_BuffCount;
		addMoveSpeedRate = addMoveSpeedRateUnit * m_BuffCount;
		addSpOffRate = addSpOffRateUnit * m_BuffCount;
	}

	//========================
	private int m_BuffCount;						//カウント
}
