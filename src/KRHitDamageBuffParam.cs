/*
 * Collects KRHitDamageBuffParamUnit entries and keeps ten summed totals of their current stacks
 * for callers to read. The list is created once by Init and filled through AddBuffParam. StackBuff
 * forwards a stack attempt to every unit and rebuilds the totals only when at least one unit
 * accepted it. ClearStack zeroes every unit's stacks and then rebuilds. Between these calls the
 * totals stay cached, even if a unit is changed directly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// KRHitDamageBuffParamUnitのリストクラス
/// </summary>
public class KRHitDamageBuffParam
{
	#region プロパティ
	public float addDefRate { get; private set; }		//レートディフェンス
	public float addDamageCutRate { get; private set; }	//ダメージカットレート
	public float addAtkRate { get; private set; }		//レートアタック
	public float addSprValue { get; private set; }		//アクションスキルのダメージ値を増加
	public float addAttackBuffRate { get; private set; }//アタックバフレート
	public float addActionBuffRate { get; private set; }//アクションバフレート
	public float addHitRate { get; private set; }		//ヒットレート
	public float addAtkSpeedRate { get; private set; }	//攻撃速度レート
	public float addMoveSpeedRate { get; private set; }	//移動速度レート
	public float addSpOffRate { get; private set; }		///SPカットレート
	#endregion

	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	//========================================
	public void Init()
	{
		//キャッシュしているパラメータを初期化
		InitCacheParam();

		//バフパラメータクラスの初期化
		if( m_BuffParams == null )
		{
			// Creating the list only when it is null keeps previously added units across repeated
			// Init calls, while the cached totals are still reset.
			m_BuffParams = new List<KRHitDamageBuffParamUnit>();
		}
	}

	//========================================
	/// <summary>
	/// キャッシュしているパラメータを初期化
	/// </summary>
	//========================================
	private void InitCacheParam()
	{
		addDefRate = 0.0f;
		addDamageCutRate = 0.0f;
		addAtkRate = 0.0f;
		addSprValue = 0.0f;
		addAttackBuffRate = 0.0f;
		addActionBuffRate = 0.0f;
		addHitRate = 0.0f;
		addAtkSpeedRate = 0.0f;
		addMoveSpeedRate = 0.0f;
		addSpOffRate = 0.0f;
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

		//すべての要素を更新
		foreach( KRHitDamageBuffParamUnit param in m_BuffParams )
		{
			// The non-short-circuit |= makes sure each unit is asked, even after an earlier unit
			// has already stacked.
			isStack |= param.StackBuff();
		}

		//ステータスにスタックされたら
		if( isStack )
		{
			//K強化バフパラメータの内容を更新
			UpdateParam();
		}

		// False means every unit was at its cap or had a cap of 0, and the totals were left as
		// they were.
		return isStack;
	}

	//========================================
	/// <summary>
	/// バフをクリア
	/// </summary>
	//========================================
	public void ClearStack()
	{
		//すべての要素を更新
		foreach( KRHitDamageBuffParamUnit param in m_BuffParams )
		{
			param.ClearStack();
		}

		//K強化バフパラメータの内容を更新
		UpdateParam();
	}

	//========================================
	/// <summary>
	/// パラメータを更新
	/// </summary>
	//========================================
	private void UpdateParam()
	{
		//キャッシュした情報を初期化
		InitCacheParam();

		//すべての要素を更新
		foreach( KRHitDamageBuffParamUnit param in m_BuffParams )
		{
			// Starting from zero each time and adding each unit's value gives, for defense rates
			// 0.1 and 0.2, a total of 0.3.
			addDefRate += param.addDefRate;
			addDamageCutRate += param.addDamageCutRate;
			addAtkRate += param.addAtkRate;
			addSprValue += param.addSprValue;
			addAttackBuffRate += param.addAttackBuffRate;
			addActionBuffRate += param.addActionBuffRate;
			addHitRate += param.addHitRate;
			addAtkSpeedRate += param.addAtkSpeedRate;
			addMoveSpeedRate += param.addMoveSpeedRate;
			addSpOffRate += param.addSpOffRate;
		}
	}

	//========================================
	/// <summary>
	/// バフステータスを追加
	/// </summary>
	/// <param name="param">Parameter.</param>
	//========================================
	public void AddBuffParam( KRHitDamageBuffParamUnit param )
	{
		// Needs Init first. The new unit's values are not in the totals until the next StackBuff
		// or ClearStack.
		m_BuffParams.Add( param );
	}

	//========================
	// メンバ変数
	//========================
	private List<KRHitDamageBuffParamUnit>	m_BuffParams;					//バフのリスト
}
