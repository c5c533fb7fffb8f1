/*
 * Infection status that waits for the owner to carry another bad status and then hits it once.
 * Every 0.1 seconds OnOverSpaceTime checks IsDamagedState. On a match, OnSlipAction plays the end
 * effect and SE, sets the trigger flag and extends the timer. Update then counts down a 0.5 second
 * delay, deals one damage hit if IsDamage allows it, and ends the status. The damage is a share of
 * the attacker's attack value, and the time value also carries a sound flag in its thousands.
 */
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusInfect : CharacterStatusSpaceTimeEffectBase
{
	// 継続時間の間隔
	private const float effectTriggerTimeDefault = 0.5f;
	/// <summary>
	/// Counted down in Update only after the trigger has fired.
	/// </summary>
	private float effectTriggerTime = effectTriggerTimeDefault;

	// ダメージ量
	private int damageValue = 0;

	// 継続時間
	private float effectTime;

	public enum EEffectID
	{
		ePlayEffect = 5667,
		eEndEffect	= 5760
	}

	private Character attaker;
	private bool effectTriggerFlag;
	private bool playSe;
	private int playEffect;
	private int endEffect;
	private string attackSe;
	private bool isDebuffCheck;

	public void Setup( Character owner, AttackTable.HitData hit, StageObject attaker )
	{
		// The rate and attacker are set before the inner Setup, because SetDamageValue there reads
		// attaker and the timer uses the rate.
		this.SetBadStatusTimeUpRate( owner, attaker );

		this.attaker = attaker as Character;

		this.Setup( owner, hit );
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		if( hit.num0 <= 0 )
		{
			playEffect	= ( int )EEffectID.ePlayEffect;
			endEffect	= ( int )EEffectID.eEndEffect;
			attackSe	= SoundManager.SE.jc_attack_se.ToString();		// デフォルトサウンドを入れておく
		}
		else
		{
			playEffect	= hit.num0;			// エフェクトIDを指定してたら再生
			endEffect	= hit.num0 + 1;		// 終了エフェクトは設定してるIDの＋１が終了エフェクト(決め打ち)

			// With num0 positive but num2 at 0 or less, attackSe keeps whatever it held before.
			if( hit.num2 > 0 )
			{
				attackSe = "attack_se_" + hit.num2;	// 音が指定されてたら序列に登録
			}
		}

		isDebuffCheck = (hit.num1 > 0);

		base.Setup(owner, hit, playEffect);
		statusId = 135;
		this.SetDamageValue( hit.statVal1 );
		if( hit.statVal2 <= 0 )
		{
			this.effectTime = GetDefaultTime();
		}
		else
		{
			this.effectTime = hit.statVal2;
		}
		playSe = ( this.effectTime >= 1000 ) ? false : true;	// 同値の時は鳴らすことが決まっている
		// Example: an effectTime of 1030 mutes the SE and gives 30 * (1 + rate), which is 45 with
		// a rate of 0.5. An effectTime of exactly 1000 also mutes the SE and leaves a time of 0.
		timer = this.effectTime % 1000f * ( 1.0f + this.badStatusTimeUpRate );
	}

	public void Setup( Character owner, AttackTable.HitData hit, int weaponParamStatVal1, int weaponParamStatVal2, StageObject attaker )
	{
		this.SetBadStatusTimeUpRate( owner, attaker );

		this.attaker = attaker as Character;

		this.Setup( owner, hit, weaponParamStatVal1, weaponParamStatVal2 );
	}

	public void Setup( Character owner, AttackTable.HitData hit, int weaponParamStatVal1, int weaponParamStatVal2 )
	{
		// effectTime is set first because the three-argument Setup reads it for the SE flag and
		// the timer without assigning it. A weapon value of 0 or less keeps the default time.
		this.effectTime = GetDefaultTime();
		if( weaponParamStatVal2 > 0 )
		{
			effectTime = weaponParamStatVal2;
		}
		this.Setup( owner, hit, weaponParamStatVal1 );
	}

	// 継承しているものと引数が一緒.こちらだけ呼ばれるわけではない.(時間が取得されていない)
	public override void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1)
	{
		if( hit.num0 <= 0 )
		{
			playEffect	= ( int )EEffectID.ePlayEffect;
			endEffect	= ( int )EEffectID.eEndEffect;
			attackSe	= SoundManager.SE.jc_attack_se.ToString();		// デフォルトサウンドを入れておく
		}
		else
		{
			playEffect	= hit.num0;			// エフェクトIDを指定してたら再生
			endEffect	= hit.num0 + 1;		// 終了エフェクトは設定してるIDの＋１が終了エフェクト(決め打ち)

			if( hit.num2 > 0 )
			{
				attackSe = "attack_se_" + hit.num2;	// 音が指定されてたら序列に登録
			}
		}

		isDebuffCheck = (hit.num1 > 0);

		base.Setup( owner, hit, playEffect );
		statusId = 135;
		this.SetDamageValue( weaponParamStatVal1 );
		playSe = ( this.effectTime >= 1000 ) ? false : true;	// 同値の時は鳴らすことが決まっている
		// As in the hit-data path, only the remainder below 1000 becomes the time.
		timer = this.effectTime % 1000f * ( 1.0f + this.badStatusTimeUpRate );
	}

	private void SetDamageValue( int val )
	{
		// Example: attack value 2000 and val 150 give 2000 * 0.15 = 300. Without an attacker,
		// damageValue is not computed here and is only raised to at least 1.
		if( this.attaker != null )
		{
			// パラメータのダメージ値は攻撃力の倍率を設定する(単位は0.1%)
			this.damageValue = Util.Ftoi( this.attaker.AttackValue * ( val * 0.001f ) );
		}

		if( this.damageValue < 1 )
		{
			this.damageValue = 1;
		}
	}

	protected override void Update()
	{
		base.Update();

		// エフェクトトリガー開始で実行
		if( this.effectTriggerFlag == true )
		{
			this.effectTriggerTime -= Singleton<TimeManager>.I.DeltaTime3D;
			// After the 0.5 second delay the single hit is dealt, if allowed, and then the status
			// is ended.
			if(this.effectTriggerTime <= 0.0f)
			{
				if( this.IsDamage() == true )
				{
					this.owner.Damage( this.CreateDamageData() );
				}
				

				// 効果終了へ変移
				this.timer = 0.0f;
				this.OnTimeupStatus();
			}
		}
	}

	// ダメージを与えられるか
	private bool IsDamage()
	{
		// コープしてるかどうか
		if( Singleton<CoopManager>.IsValid() == true &&
			Singleton<CoopManager>.I.IsCoop == true )
		{
			// シングルプレイヤーの場合は原作者以外ダメージを受けない
			if( this.owner.IsStandalone == true &&
				Singleton<CoopManager>.I.IsRoomOwner() == false )
			{
				return false;
			}

			// オブジェクトもしくはミラーの場合はダメージを受けない
			if( this.owner.IsPuppet == true ||
				this.owner.IsMirror == true )
			{
				return false;
			}
		}

		// Outside co-op, every owner takes the damage.
		return true;
	}

	// 継続ダメージインターバルが切れた瞬間呼ばれるのでこちらで処理
	protected override void OnOverSpaceTime()
	{
		// エフェクトトリガー開始中はスキップ
		if( this.effectTriggerFlag == false )
		{
			// The interval timer is only reset while waiting, so checks stop once the trigger has
			// fired.
			this.spaceTimer = 0.0f;

			// ダメージ受けられる状態ならば
			if( this.IsDamagedState() == true )
			{
				this.OnSlipAction();
			}
		}
	}

	// 継続処理
	protected override void OnSlipAction()
	{
		// エフェクト開始
		if( Singleton<EffectManager>.IsValid() == true )
		{
			Singleton<EffectManager>.I.Create( endEffect, owner.transform );
			if( playSe == true )
			{
				Singleton<SoundManager>.I.PlaySE( attackSe, false, 0.0f, false, false );
			}
		}

		this.effectTriggerFlag = true;
		// With the default 0.5 second delay this adds 1.5 seconds, keeping the status alive until
		// Update ends it.
		this.timer += this.effectTriggerTime + 1f;	// タイマーを進めておくことでomKillを然程考えなくていいようにする
	}

	// ダメージを受ける状態であるか.トリガーセット可能か
	// ※装備している武器の行動(スキル)中は状態が変化しないため,それを回避
	protected override bool IsDamagedState()
	{
		Character owner = this.owner;

		if( owner != null )
		{
			// また,さらに以下の状態の時,処理を行わない(そもそもダメージを受けないようにする)
			CharacterStateAction stateAction = owner.StateContext.CurrentState as CharacterStateAction;
			if( stateAction != null &&
				owner.IsActionSkill( stateAction.SkillId ) == true )
			{
				return false;
			}

			// Any bad status other than infection itself is enough; debuffs count only when num1
			// was positive. A null owner never triggers.
			Refer.Status id = Refer.Status.None;

			// トリガーになる状態異常
			for( int i = 0; i < Character.badStatuses.Length; ++i )
			{
				id = Character.badStatuses[i];

				// 感染(自分)は除外
				if( id == Refer.Status.Infect )
				{
					continue;
				}

				// 状態異常を受けているかどうか
				CharacterStatus status = owner.GetStatus( id );
				if( status != null )
				{
					return true;
				}
			}

			// デバフを受けていたらエフェクト開始する
			if( isDebuffCheck == true )
			{
				for( int i = 0; i < Character.downStatuses.Length; ++i )
				{
					id = Character.downStatuses[i];

					// デバフを受けているかどうか
					CharacterStatus status = owner.GetStatus( id );
					if( status != null )
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	// ダメージデータを作って返す
	protected override DamageData CreateDamageData()
	{
		AttackCollision.Attack attack = new AttackCollision.Attack();
		attack.AttackValue = this.damageValue;

		DamageData damage = new DamageData();
		if( this.attaker != null &&
			this.attaker.IsAdvancedJob() == true )
		{
			// Advanced-job attackers use their own damage setup, which is not given StatusAdder.
			damage.SetupAdvancedJobDamage( attack, null, -1, owner.defence, null, false, true, false, DamageFontBase.ColorType.Judgment, true );
		}
		else
		{
			damage.Setup( attack, null, -1, owner.defence, null, false, true, false, DamageFontBase.ColorType.Judgment, true, this.StatusAdder );
		}

		return damage;
	}

	// スペースタイム取得(継続バフインターバルタイム)
	protected override float GetSpaceTime()
	{
		// This is the interval between IsDamagedState checks while waiting.
		return 0.1f;
	}

	protected override float GetEffectTime()
	{
		// An effectTime of 0 or less falls back to the default time.
		return effectTime > 0.0f ? effectTime : GetDefaultTime();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// owner作成時に開始して終わる前にオブジェクトが消える事があるのでnullチェック
		if( owner.StateContext.CurrentState != null )
		{
			if( owner.StateContext.CurrentState.GetID() == 0 )
			{
				owner.Idle( false );
			}
		}
	}

}
