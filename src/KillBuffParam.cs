/*
 * Aggregates KillBuffParamUnit stacks into cached totals: thirteen scalar bonuses plus two
 * per-element arrays. Init clears the totals and creates the unit list on first use. AddBuffParam
 * registers units. StackBuff gives every unit a chance to add a stack and re-sums when any
 * succeeded. ClearStack resets all units and re-sums unconditionally. The element arrays are
 * public and re-summed in place, so a caller holding a reference sees the new values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// KillBuffParamUnitのリストクラス
/// </summary>
public class KillBuffParam 
{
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
	/// Sized to the number of names in Refer.ElementType. The loops below touch indices 0 to 5
	/// only.
	/// </summary>
	public float[] addElementNormalUpRateArray = new float[Enum.GetNames( typeof( Refer.ElementType ) ).Length];	//属性毎の通常攻撃増加量
	public float[] addElementActionSkillUpRateArray = new float[Enum.GetNames( typeof( Refer.ElementType ) ).Length];//属性毎のアクション増加量

	#endregion

	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	//========================================
	public void Init()
	{
		//キャッシュしたパラメータを初期化
		InitCachedParam();

		// The list is kept across re-inits, so registered units and their stack counts persist;
		// only the cached totals are cleared.
		if(m_BuffParams == null )
		{
			m_BuffParams = new List<KillBuffParamUnit>();
		}
	}

	//========================================
	/// <summary>
	/// キャッシュしたパラメータを初期化
	/// </summary>
	//========================================
	private void InitCachedParam()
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
		// The fixed bound of 6 needs Refer.ElementType to have at least six names. Any slots past
		// index 5 are neither cleared here nor summed in UpdateParam.
		for( int i = 0; i < 6; ++i )
		{
			addElementNormalUpRateArray[i] = 0.0f;
			addElementActionSkillUpRateArray[i] = 0.0f;
		}
		addActionSkillRate = 0.0f;
	}

	//========================================
	/// <summary>
	/// キルボーナスをスタック、スタックしたかを返す
	/// </summary>
	//========================================
	public bool StackBuff()
	{
		//スタックしたか
		bool isStack = false;
		//すべての要素をスタック
		foreach( KillBuffParamUnit param in m_BuffParams )
		{
			// |= keeps the loop from short-circuiting, so every unit attempts its stack even after
			// one has succeeded.
			isStack |= param.StackBuff();
		}

		//スタックしているなら
		if( isStack )
		{
			//パラメータを再計算
			UpdateParam();
		}

		// True if at least one unit gained a stack. False leaves the totals exactly as before.
		return isStack;
	}

	//========================================
	/// <summary>
	/// キルボーナスをクリア
	/// </summary>
	//========================================
	public void ClearStack()
	{
		//すべての要素のキルボーナスをクリア
		foreach( KillBuffParamUnit param in m_BuffParams )
		{
			param.ClearStack();
		}

		//パラメータを再計算
		UpdateParam();
	}

	//========================================
	/// <summary>
	/// キルボーナスを追加
	/// </summary>
	//========================================
	public void AddBuffParam( KillBuffParamUnit param )
	{
		//要素を登録
		m_BuffParams.Add( param );
	}

	//========================================
	/// <summary>
	/// パラメータを更新
	/// </summary>
	//========================================
	private void UpdateParam()
	{
		//キャッシュしたパラメータを初期化
		InitCachedParam();
		//すべての要素を更新
		foreach( KillBuffParamUnit param in m_BuffParams )
		{
			// Starts from the zeroed cache, so the result is a plain sum: units with addAtkValue
			// 10 and 5 total 15.
			addAtkValue += param.addAtkValue;
			addDefValue += param.addDefValue;
			addHitValue += param.addHitValue;
			addAtkRate += param.addAtkRate;
			addDefRate += param.addDefRate;
			addHitRate += param.addHitRate;
			addAtkSpeedRate += param.addAtkSpeedRate;
			addMoveSpeedRate += param.addMoveSpeedRate;
			addDamageCutRate += param.addDamageCutRate;
			addHealUpRate += param.addHealUpRate;
			addActionSkillDamageRate += param.addActionSkillDamageRate;
			addSpOffRate += param.addSpOffRate;
			// Element sums are per index. Two units with 0.1 and 0.2 at the same element give 0.3
			// there, and other elements are unaffected.
			for( int i = 0; i < 6; ++i )
			{
				addElementNormalUpRateArray[i] += param.addElementNormalUpRateArray[i];
				addElementActionSkillUpRateArray[i] += param.addElementActionSkillUpRateArray[i];
			}
			addActionSkillRate += param.addActionSkillRate;
		}
	}

	//========================
	// メンバ変数
	//========================
	private List<KillBuffParamUnit>	m_BuffParams;				//バフのリスト
}
