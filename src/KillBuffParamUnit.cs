/*
 * Models one kill-driven bonus that stacks. Per-stack Unit amounts, including two per-element
 * arrays, and the cap BuffCountMax are set by the caller. The private count moves from zero up to
 * the cap. StackBuff increments the count only below the cap; ClearStack sets it to zero. Each
 * then recomputes every total as count times unit through the private UpdateParam. Changing a unit
 * value therefore only shows after the next stack or clear. Init zeroes all values and the cap, so
 * configuration must follow Init.
 */
using System;
using UnityEngine;

public class KillBuffParamUnit 
{

	//========================================
	// プロパティ
	//========================================
	#region プロパティ
	public float addAtkValue { get; private set; }			//アタック値を増加
	public float addDefValue { get; private set; }			//ディフェンス値を増加	
	public float addHitValue { get; private set; }			//ヒット値を増加
	public float addAtkRate { get; private set; }			//アタック値をレートを増加
	public float addDefRate { get; private set; }			//ディフェンス値をレートを増加
	public float addHitRate { get; private set; }			//ヒット値をレートを増加
	public float addAtkSpeedRate { get; private set; }		//アタックスピードをレートで増加
	public float addMoveSpeedRate { get; private set; }		//ムーブスピードをレートで増加
	public float addDamageCutRate { get; private set; }		//ダメージカットレートを増加
	public float addActionSkillDamageRate { get; private set; }//アクションスキルのダメージを増加
	public float addHealUpRate { get; private set; }		//回復量アップレートを増加
	public float addSpOffRate { get; private set; }			//SPオフレートを増加
	public float addActionSkillRate { get; private set; }	//アクションスキルをレートで増加
	/// <summary>
	/// Writing a Unit value leaves its total unchanged until StackBuff or ClearStack runs, because
	/// UpdateParam is private in this class.
	/// </summary>
	public float addAtkValueUnit { get; set; }				//アタック値を増加(単位)
	public float addDefValueUnit { get; set; }				//ディフェンス値を増加(単位)	
	public float addHitValueUnit { get; set; }				//ヒット値を増加(単位)
	public float addAtkRateUnit { get; set; }				//アタック値をレートを増加(単位)
	public float addDefRateUnit { get; set; }				//ディフェンス値をレートを増加(単位)
	public float addHitRateUnit { get; set; }				//ヒット値をレートを増加(単位)
	public float addAtkSpeedRateUnit { get; set; }			//アタックスピードをレートで増加(単位)
	public float addMoveSpeedRateUnit { get; set; }			//ムーブスピードをレートで増加(単位)
	public float addDamageCutRateUnit { get; set; }			//ダメージカットレートを増加(単位)
	public float addActionSkillDamageRateUnit { get; set; }	//アクションスキルのダメージを増加(単位)
	public float addHealUpRateUnit { get; set; }			//回復量アップレートを増加(単位)
	public float addSpOffRateUnit { get; set; }				//SPオフレートを増加(単位)
	public float addActionSkillRateUnit { get; set; }		//アクションスキルを(単位)レートで増加
	/// <summary>
	/// A public field, not a property. Init resets it to 0, which blocks all stacking until it is
	/// set.
	/// </summary>
	public int BuffCountMax;								//キルボーナスの最大回数
	/// <summary>
	/// The per-element totals are written in place by UpdateParam, so a caller's reference to this
	/// array tracks later changes.
	/// </summary>
	public float[] addElementNormalUpRateArray = new float[Enum.GetNames( typeof( Refer.ElementType ) ).Length];			//属性毎の通常攻撃増加量
	public float[] addElementActionSkillUpRateArray = new float[Enum.GetNames( typeof( Refer.ElementType ) ).Length];		//属性毎のアクション増加量
	/// <summary>
	/// The per-element unit arrays are indexed like the totals and filled by the caller after Init;
	/// indices 0 to 5 are the ones used.
	/// </summary>
	public float[] addElementNormalUpRateUnitArray = new float[Enum.GetNames( typeof( Refer.ElementType ) ).Length];		//属性毎の通常攻撃増加量(単位)
	public float[] addElementActionSkillUpRateUnitArray = new float[Enum.GetNames( typeof( Refer.ElementType ) ).Length];	//属性毎のアクション増加量(単位)
	#endregion

	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	//========================================
	public void Init()
	{
		addAtkValue = 0.0f;
		addDefValue = 0.0f;
		addHitValue = 0.0f;
		addAtkRate = 0.0f;
		addDefRate = 0.0f;
		addHitRate = 0.0f;
		addAtkSpeedRate = 0.0f;
		addMoveSpeedRate = 0.0f;
		addDamageCutRate = 0.0f;
		addHealUpRate = 0.0f;
		addActionSkillDamageRate = 0.0f;
		addSpOffRate = 0.0f;
		// Clears only indices 0 to 5, so the enum must have at least six names.
		for( int i = 0; i < 6; ++i )
		{
			addElementNormalUpRateArray[i] = 0.0f;
			addElementActionSkillUpRateArray[i] = 0.0f;
		}
		addActionSkillRate = 0.0f;
		addAtkValueUnit = 0.0f;
		addDefValueUnit = 0.0f;
		addHitValueUnit = 0.0f;
		addAtkRateUnit = 0.0f;
		addDefRateUnit = 0.0f;
		addHitRateUnit = 0.0f;
		addAtkSpeedRateUnit = 0.0f;
		addMoveSpeedRateUnit = 0.0f;
		addDamageCutRateUnit = 0.0f;
		addHealUpRateUnit = 0.0f;
		addActionSkillDamageRateUnit = 0.0f;
		addSpOffRateUnit = 0.0f;
		// Zeroes the per-element units too, so per-element bonuses must also be set again after
		// Init.
		for( int i = 0; i < 6; ++i )
		{
			addElementNormalUpRateUnitArray[i] = 0.0f;
			addElementActionSkillUpRateUnitArray[i] = 0.0f;
		}
		addActionSkillRateUnit = 0.0f;
		m_BuffCount = 0;	
		// With the cap at 0 here, StackBuff returns false until the caller raises BuffCountMax.
		BuffCountMax = 0;
	}

	//========================================
	/// <summary>
	/// キルボーナスをスタック、スタックしたかを返す
	/// </summary>
	//========================================
	public bool StackBuff()
	{
		//スタックされたか
		bool isStack = false;
		//キルボーナスが最大値ではないか
		if( m_BuffCount < BuffCountMax ){
			//スタックを増やす
			m_BuffCount++;
			//パラメータを再計算
			UpdateParam();

			//スタックした
			isStack = true;
		}

		// With a cap of 2, the first two kills return true and later kills return false without
		// changing the totals.
		return isStack;
	}

	//========================================
	/// <summary>
	/// キルボーナスをクリア
	/// </summary>
	//========================================
	public void ClearStack()
	{
		//キルボーナスのスタック数をクリア
		m_BuffCount = 0;
		//パラメータを再計算
		UpdateParam();
	}

	//========================================
	/// <summary>
	/// パラメータを更新
	/// </summary>
	//========================================
	private void UpdateParam()
	{
		// Every total is count times unit, recomputed from zero. A unit of 5 at three stacks gives
		// 15.
		addAtkValue = m_BuffCount * addAtkValueUnit;
		addDefValue = m_BuffCount * addDefValueUnit;
		addHitValue = m_BuffCount * addHitValueUnit;
		addAtkRate = m_BuffCount * addAtkRateUnit;
		addDefRate = m_BuffCount * addDefRateUnit;
		addHitRate = m_BuffCount * addHitRateUnit;
		addAtkSpeedRate = m_BuffCount * addAtkSpeedRateUnit;
		addMoveSpeedRate = m_BuffCount * addMoveSpeedRateUnit;
		addDamageCutRate = m_BuffCount * addDamageCutRateUnit;
		addHealUpRate = m_BuffCount * addHealUpRateUnit;
		addActionSkillDamageRate = m_BuffCount * addActionSkillDamageRateUnit;
		addSpOffRate = m_BuffCount * addSpOffRateUnit;
		// The per-element values scale the same way: an element unit of 0.02 at count 5 gives 0.1
		// for that element.
		for( int i = 0; i < 6; ++i )
		{
			addElementNormalUpRateArray[i] = m_BuffCount * addElementNormalUpRateUnitArray[i];
			addElementActionSkillUpRateArray[i] = m_BuffCount * addElementActionSkillUpRateUnitArray[i];
		}
		addActionSkillRate = m_BuffCount * addActionSkillRateUnit;
	}

	//========================
	// メンバ変数
	//========================
	private int m_BuffCount;						//バフのカウント
}
