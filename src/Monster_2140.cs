/*
 * Lets the original body of this boss survive lethal damage by taking over one of its shadows. On
 * the original, Death only sets Hp to 1, clears two statuses and raises ON_ORIGINAL_DEATH. A
 * shadow, marked by SetParentMonster, really dies and raises ON_SHADOW_DEATH on its parent.
 * TrySwitchBody gives the original the HP rate of its highest-HP shadow and flies the soul effect
 * there. It then moves the original onto that shadow and kills the shadow without death effects.
 * In co-op the room owner picks the new HP and shares it through ParameterKey_SwitchingHP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster_2140 : BossMonster
{
	const string ON_ORIGINAL_DEATH = "on_original_death";
	const string ON_SHADOW_DEATH = "on_shadow_death";
	const string SOUL_POS_NAME = "eff_pos";
	const int EFFECT_SOUL_ID = 16550;
	const int ATK_ENHANCE_NO = 7;
	const string ParameterKey_SwitchingHP = "ParameterKey_SwitchingHP";

	AttackTable.Data m_attackDataEnhanceParent = null;
	bool m_isShadow;
	Monster_2140 m_parentMonster;

	bool playDeathPerform = true;
	/// <summary>
	/// SwitchBody clears this before killing an absorbed shadow, so DeadPlayEffect and DeadPlaySE
	/// skip that shadow's death effect and sound.
	/// </summary>
	public bool PlayDeathPerform{ private get { return playDeathPerform; } set { playDeathPerform = value; } }

	protected override void Start()
	{
		base.Start();

		OnParameterChanged += OnParameterChanged_this;
	}

	protected override void OnDestroy()
	{
		OnParameterChanged -= OnParameterChanged_this;

		base.OnDestroy();
	}

	protected override void DeadPlayEffect()
	{
		if( playDeathPerform ) {
			base.DeadPlayEffect();
		}
	}

	protected override void DeadPlaySE()
	{
		if( playDeathPerform ) {
			base.DeadPlaySE();
		}
	}

	public override void Death()
	{
		if( m_isShadow ) {
			base.Death();
			m_parentMonster.OnMessageTrriger( ON_SHADOW_DEATH );
		}
		else {
			// Keeping 1 HP holds the original alive. Its real death goes through TrueDeath, which
			// TrySwitchBody and PrepareForSwitching call when no shadow is left, or through
			// OnFallDown.
			Hp = 1;
			RemoveStatusForSwitching();
			OnMessageTrriger( ON_ORIGINAL_DEATH );
		}
	}

	protected override void OnFallDown()
	{
		// A fall skips the body switch. The falling body dies outright, and an original also kills
		// each non-null entry of its shadow list.
		base.Death();

		if (!m_isShadow)
		{
			List<Character> charList = FindAllShadow();
			if (charList != null)
			{
				foreach (Character character in charList)
				{
					if (character != null)
					{
						character.Death();
					}
				}
			}
		}
	}

	public override void Heal(HealData healData)
	{
		// 同期中はオーナー以外のクライアントは弾く.
		if (CoopManager.IsSynchronize &&
			!Singleton<CoopManager>.I.IsRoomOwner() )
		{
			return;
		}
		
		base.Heal(healData);
	}

	// HP切り替え用のステータスのみをリムーブする
	void RemoveStatusForSwitching()
	{
		var status_SuperiorFaint = GetStatus( Refer.Status.SuperiorFaint ) as CharacterStatusSuperiorFaint;
		if( status_SuperiorFaint != null ) {
			status_SuperiorFaint.OnTimeupStatus();
		}
		var status_DontMove = GetStatus( Refer.Status.DontMove ) as CharacterStatusDontMove;
		if( status_DontMove != null ) {
			status_DontMove.OnTimeupStatus();
		}
	}
	
	public override bool SetParentMonster(Monster parent, Transform parentTransform)
	{
		base.SetParentMonster( parent, parentTransform );
		m_parentMonster = parent as Monster_2140;

		// Having a parent is what makes an instance a shadow. FindAllShadow, EnhanceParent and
		// TrySwitchBody branch on this flag.
		m_isShadow = true;
		TargetRotate = myTransform.rotation;

		var enhanceId = GetEnemySkillId( ATK_ENHANCE_NO );
		m_attackDataEnhanceParent = AttackTable.Datas[ enhanceId ];
		return true;
	}

	void OnParameterChanged_this(string key, object value)
	{
		if( key == ParameterKey_RandomSeed ) {
			var seed = (int)value;
			InitRandom( seed );
		}

		// Non-owner clients apply the HP the owner chose in TrySwitchBody and refresh the slider
		// to match.
		if( key == ParameterKey_SwitchingHP ) {
			var switchingHp = (int)value;
			Hp = switchingHp;
			SetHpSlider();
		}
	}

	// Deathを実行しているのは両方なので、どっちがオリジナルボディかを識別してから操作をする
	protected void TrueDeath()
	{
		base.Death();
	}

	void DestroyTargetEffect(int targetEffectId)
	{
		Effect effectId = (Effect)targetEffectId;
		StopEffect( effectId );
	}

	void EnhanceParent()
	{
		if( !m_isShadow ) {
			return;
		}

		for( int i = 0; i < Util.Size(m_attackDataEnhanceParent.hitDatas) ; i++ ) {
			var hit = m_attackDataEnhanceParent.hitDatas[i];
			// Hits with effect 10 and type 1 heal the parent by a share of its max HP, so a value
			// of 30 gives HealMaxHpRate(0.3). Every other hit reaches the parent as a status-only
			// attack.
			if( hit.effect == 10 && hit.type == 1 ) {
				m_parentMonster.HealMaxHpRate( hit.value / 100f );
				continue;
			}

			var atkCollider = AttackCollision.CreateAttackBoxCollision( this, this.gameObject, hit, Vector3.zero, Vector3.zero, string.Empty, 1f );
			atkCollider.attack.IsStatusOnly = true;
			m_parentMonster.BeHurt( null, atkCollider );
		}
	}

	void CreateEffectToParent(int effectId)
	{
		if( m_parentMonster == null ) {
			return;
		}

		m_parentMonster.PlayEffect( Effect.ArnoldEnhanceOriginal );
	}

	void TargetParent(float time)
	{
		StartCoroutine( TargetParent_impl( time ) );
	}

	IEnumerator TargetParent_impl(float time)
	{
		// For the given seconds this shadow targets its parent with targeting frozen. Afterwards
		// the previous target is restored and targeting resumes.
		var prevObject = TargetObject;
		TargetObject = m_parentMonster;
		controller.isStopTargeting = true;

		LookupTarget ();

		yield return new WaitForSeconds( time );

		TargetObject = prevObject;

		controller.isStopTargeting = false;
	}

	// Motionを呼ぶ直前に処理しておく
	void PrepareForSwitching(float time)
	{
		// Find生存中の影
		Monster_2140 superiorShadow = FindSuperiorShadow();
		// With no shadow left, the original really dies. Otherwise the strongest shadow is kept at
		// 1 HP or more and shielded for the switch time.
		if( superiorShadow == null ) {
			TrueDeath();
			return;
		}

		// しっかりHpを譲って、準備を開始させる
		superiorShadow.Hp = Mathf.Max( 1, superiorShadow.Hp );
		superiorShadow.SetNoDamage( time );
	}

	bool TrySwitchBody(float time)
	{
		// 影であればやらない
		if( m_isShadow ) {
			return false;
		}
		// dieだったらやらない
		if( Hp <= 0 ) {
			return false;
		}

		// The 0.01 floor keeps MoveEffectTo from dividing by zero when it derives the soul's
		// speed.
		time = Mathf.Max( 0.01f, time );

		// 影があればその影のHpを引き継ぐ
		Monster_2140 superiorShadow = FindSuperiorShadow();
		if( superiorShadow == null || superiorShadow.IsDead() ) {
			// 影がなんもないのに死んだ演出をされると困る
			TrueDeath();
			return false;
		}

		// superior影は大人しくする
		superiorShadow.Idle( false ); // コレをやらないとモーションがたまにおかしくなるっぽい
		superiorShadow.controller.isStopThinking = true;
		superiorShadow.TargetObject = null;
		superiorShadow.SetNoDamage( time );

		if( ! CoopManager.IsSynchronize ||
			Singleton<CoopManager>.I.IsRoomOwner() )
		{
			// The original takes the shadow's HP rate: MaxHp 10000 and a rate of 0.35 give 3500,
			// and a rate of 0 still gives 1.
			Hp = (int)Mathf.Max( 1, MaxHp * superiorShadow.HpRate );
			SetParameterInt( ParameterKey_SwitchingHP, Hp );
		}

		// Hpバーを隠す（右上に残ってしまう）
		HideHpBar();

		//性能の確保
		IsTargetable = false;
		IsEnableCage = false;
		superiorShadow.IsTargetable = false;

		// SoulをSuperior影にカーブで移動させる
		StartCoroutine( MoveEffectTo( superiorShadow, time, ()=> {
			IsTargetable = true;
			IsEnableCage = true;
		}));

		return true;
	}

	IEnumerator MoveEffectTo(Monster_2140 shadow, float time, System.Action onComplete)
	{
		// Soulを探して、移動方向のベクトルを算出
		var soul_pos = FindSoulTransform();
		// The soul moves at a constant velocity that covers the gap in time seconds, so 6 units
		// over 2 s gives 3 units per second.
		var speed = ( shadow.myTransform.position - soul_pos.position ) / time;

		var base_pos = soul_pos.position;
		// 時間が切れるまで移動
		while( time >= 0 ) {
			time -= Time.deltaTime;

			var nextPos = soul_pos.position;
			nextPos += speed * Time.deltaTime;
			soul_pos.position = nextPos;
			yield return null;
		}
		// The soul returns to its start point because SwitchBody then moves the whole body onto
		// the shadow.
		soul_pos.position = base_pos;

		// 表示体を入れ替える
		SwitchBody( shadow );

		// Bulletがいく時もWaitだったのでやる
		yield return new WaitForEndOfFrame();

		Util.SafeInvoke( onComplete );
	}

	// Damageでなった時とDie演出で切り替わる時とで違う
	void SwitchBody(Monster_2140 shadow)
	{
		// 位置と角度を入れ替える
		myTransform.localPosition = shadow.myTransform.localPosition;
		myTransform.rotation = shadow.myTransform.rotation;
		TargetRotate = shadow.myTransform.rotation;

		// もう一方を殺す
		shadow.PlayDeathPerform = false;
		// The shadow is hidden and muted before Death runs its shadow branch, which notifies this
		// original with ON_SHADOW_DEATH.
		shadow.gameObject.SetActive( false );
		shadow.Death();
		Destroy( shadow );
		shadow = null;
	}

	Transform FindSoulTransform()
	{
		return SearchTransform( SOUL_POS_NAME );
	}

	Monster_2140 FindSuperiorShadow()
	{
		// 体力を一番高い影のMonsterを探して返します
		Character returnTarget = null;

		var shadow_list = FindAllShadow();
		// Ties keep the earlier shadow because the comparison is strict, so Hp values [200, 500,
		// 500] pick the first 500. A null or empty list returns null.
		for( int i = 0 ; i < Util.Size(shadow_list) ; ++i ) {
			if( shadow_list[ i ] == null ) {
				// 影がない
				continue;
			}

			if( returnTarget == null ) {
				// 何も指定されてないから入っておk
				returnTarget = shadow_list[ i ];
				continue;
			}

			// 影の方が体力高いからそっち
			if( returnTarget.Hp < shadow_list[ i ].Hp ) {
				returnTarget = shadow_list[ i ];
			}
		}

		return returnTarget as Monster_2140;
	}

	List<Character> FindAllShadow()
	{
		if( m_isShadow ) {
			// parnetにつながってないならnull
			return null;
		}

		var popEnemyParam = GetPopEnemyParam(0);
		return (popEnemyParam == null) ? null : popEnemyParam.GetPopEnemy();
	}
}
