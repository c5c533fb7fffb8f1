/// <summary>
/// 式神
/// </summary>
public class ShikigamiBase : SummonsMonster
{
    /// <summary>発生エフェクト</summary>
    protected EffectController auraEffect;

    /// <summary>出現アクション名</summary>
    protected virtual string AppearActionSkillActionName
    {
        get { return string.Empty; }
    }

    /// <summary>出現エフェクト</summary>
    protected virtual int AuraEffectId
    {
        // Subclasses override this default, and GetAuraEffectId lets changeAuraEffectId take
        // precedence.
        get { return 7281; }
    }

    protected int GetAuraEffectId()
    {
        // Any positive changeAuraEffectId wins; zero or less falls back to AuraEffectId.
        if (this.changeAuraEffectId > 0)
            return this.changeAuraEffectId;
        return AuraEffectId;
    }

    /// <summary>
    /// 丸影の構築
    /// </summary>
    protected override void SetupShadow()
    {
        // Shadow points are searched only while the list is empty, so repeated setup does not add
        // them twice.
        if(shadows.Count == 0)
        {
            string[] shadowTransnformNames = { "Foot_R", "Foot_L", "Spine", "Hand_L", "Hand_R", "Head" };
            SearchShadows(shadowTransnformNames, myTransform, ref shadows);
        }

        base.SetupShadow(0.75f, false, false);
    }

    /// <summary>
    /// 指定のスキルアクション無視するか
    /// </summary>
    /// <param name="skillNo"></param>
    /// <returns></returns>
    protected override bool IgnoreSkillNo(int skillNo)
    {
        // Adds the warp skill to the skills the base already ignores.
        if (WarpActionSkillNo == skillNo)
            return true;

        return base.IgnoreSkillNo(skillNo);
    }

    /// <summary>
    /// 発生エフェクトの構築
    /// </summary>
    protected virtual void CreateAuraEffect()
    {
        // A new effect is built only while the field is null. The callers reset the field after
        // DestoryEffect because assigning null to that method's parameter leaves the field
        // unchanged.
        if(auraEffect == null)
            auraEffect = CreateEffect(GetAuraEffectId());
    }

    protected EffectController CreateEffect(int effectId)
    {
        // The effect follows statusTransform at zero local offset and unit scale, with
        // isDependRotation off. Null is returned if the manager creates nothing.
        EffectController effCon = EffectManager.I.Create(effectId, statusTransform);
        if(effCon != null)
        {
            effCon.Parent = statusTransform;
            effCon.LocalPosition = UnityEngine.Vector3.zero;
            effCon.LocalScale = UnityEngine.Vector3.one;
            effCon.isDependRotation = false;
        }
        return effCon;
    }
        
    protected void DestoryEffect(EffectController efCon)
    {
        if(efCon!=null)
        {
            EffectManager.I.Destroy(efCon);
            efCon = null;
        }
    }

    protected override void Update()
    {
        if (SummonsOwner != null &&  SummonsOwner.TargetObject != null
            && TargetObject != SummonsOwner.TargetObject 
            && SummonsOwner.TargetObject is Monster
            )
        {//オーナーがモンスターをターゲットしている場合は今すぐ乗り換える。
            HateMap.Clear();
            // The owner's monster target becomes the only hate entry, with accumulation 32768 and
            // no volatilization. The target is switched before base.Update so the base logic acts
            // on it this frame.
            HateMap.Add(new HateWrapper(SummonsOwner.TargetObject, new Hate{ Accumulation = 32768, Volatilization = 0 }) );
            TargetObject = SummonsOwner.TargetObject;
        }
        base.Update();
    }

    protected override void OnDestroy()
    {
        DestoryEffect(auraEffect);
        auraEffect = null;
        base.OnDestroy();
    }

    /// <summary>
    /// 式神の出現バトルアクション
    /// </summary>
    public override void AppearAction()
    {
        base.AppearAction();
        // Hides the summoner's parts while the shikigami is out; OnReturningActionEnd shows them
        // again.
        SummonsOwnerPartsSetActive(false);
        CreateAuraEffect();
        ThinkingSkillNo();
    }

    /// <summary>
    /// 式神の帰還バトルアクション
    /// オーナーの背後へWarpで移動する
    /// </summary>
    public override void ReturningAction()
    {
        base.ReturningAction();

        // 発生エフェクトの破棄
        DestoryEffect(auraEffect);
        // Clearing the field lets CreateAuraEffect build a fresh aura on the next appearance or
        // warp.
        auraEffect = null;
    }

    /// <summary>
    /// ターゲット位置へワープ
    /// </summary>
    protected void WarpPosition()
    {
        // ターゲットにワープ
        base.OnWarpEnd();
    }

    /// <summary>
    /// ターゲット位置へワープが完了した際のコールバック
    /// </summary>
    protected override void OnWarpEnd()
    {
    }

    /// <summary>
    /// オーナー背後へワープが完了した際のコールバック
    /// </summary>
    protected override void OnReturningActionEnd()
    {
        base.OnReturningActionEnd();
        // Runs after the base return handling and restores the summoner's parts that AppearAction
        // hid.
        SummonsOwnerPartsSetActive(true);
    }

    /// <summary>
    /// ワープ開始
    /// </summary>
    public override void StartWarp()
    {
        // The aura is removed when a warp starts, and CompleteWarp creates it again; the base
        // StartWarp is not called.
        DestoryEffect(auraEffect);
        auraEffect = null;
    }

    /// <summary>
    /// ワープ完了
    /// </summary>
    public override void CompleteWarp()
    {
        // ヘイトのクリア
        HateMap.Clear();

        // Hate is cleared before the aura is rebuilt, so target selection starts fresh after the
        // warp.
        CreateAuraEffect();
    }

    /// <summary>
    /// オーナーが相手にヒットした際のダメージ処理
    /// </summary>
    public override void OnOwnerHitDamage(DamageData damageData)
    {
        // The owner's hit data is run through this object's base Damage handling.
        base.Damage(damageData);
    }




    // アニメーション指定が来るまで　Idleなアニメーションを再生しない
    /// <summary>
    /// Idleアニメーション開始
    /// </summary>
    public override void OnIdleStart()
    {
        // While a forced animation plays, the base idle handling is skipped in both OnIdleStart
        // and OnIdleEnd.
        if (isPlayAnimationForce)
            return;

        base.OnIdleStart();
    }

    /// <summary>
    /// Idleアニメーション終了
    /// </summary>
    public override void OnIdleEnd()
    {
        if (isPlayAnimationForce)
            return;

        base.OnIdleEnd();
    }
}
