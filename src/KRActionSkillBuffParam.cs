/*
 * Sums the buff stacks of a list of KRActionSkillBuffParamUnit into ten cached totals that callers
 * read through properties. Init zeroes the totals and creates the list only when it is null, so
 * units already registered survive a re-init. StackBuff lets every unit try to add a stack and
 * recomputes the totals only if one did. ClearStack empties every unit and always recomputes. The
 * totals change only through these two calls, not when a unit is added.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// KRActionSkillBuffParamUnitのリストクラス
/// </summary>
public class KRActionSkillBuffParam
{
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

	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		//キャッシュしているパラメータを初期化
		InitCacheParam();


		// Init must run before AddBuffParam or StackBuff, because the list does not exist until
		// here.
		if(m_BuffParams == null )
		{
			m_BuffParams = new List<KRActionSkillBuffParamUnit>();
		}
	}

	//========================================================================
	/// <summary>
	/// キャッシュしているパラメータを初期化
	/// </summary>
	private void InitCacheParam()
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
		foreach( KRActionSkillBuffParamUnit param in m_BuffParams )
		{
			// Uses |= rather than ||, so every unit still gets its StackBuff call after an earlier
			// one succeeds. Short-circuiting would leave the later units unstacked.
			isStack |= param.StackBuff();
		}

		//ステータスにスタックされたら
		if( isStack )
		{
			//パラメータの内容を更新
			UpdateParam();
		}

		return isStack;
	}

	//========================================
	/// <summary>
	/// 強化をクリア
	/// </summary>
	//========================================
	public void ClearStack()
	{
		//すべての要素を更新
		foreach( KRActionSkillBuffParamUnit param in m_BuffParams )
		{
			param.ClearStack();
		}

		//パラメータの内容を更新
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
		foreach( KRActionSkillBuffParamUnit param in m_BuffParams )
		{
			// The totals are rebuilt from zero on each call, so repeated updates never
			// double-count. Units at 0.1 and 0.05 give an addAtkRate of 0.15.
			addAtkRate += param.addAtkRate;
			addSprValue += param.addSprValue;
			addDefRate += param.addDefRate;
			addDamageCutRate += param.addDamageCutRate;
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
	/// 強化ステータスを追加
	/// </summary>
	/// <param name="param">Parameter.</param>
	//========================================
	public void AddBuffParam( KRActionSkillBuffParamUnit param )
	{
		// Adding a unit does not refresh the totals. Its values count only from the next StackBuff
		// or ClearStack.
		m_BuffParams.Add( param );
	}

	//========================
	// メンバ変数
	//========================
	private List<KRActionSkillBuffParamUnit>	m_BuffParams;					//バフのリスト
}
