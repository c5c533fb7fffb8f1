/// <summary>
/// Holds one heal's amount plus flags for font display, target type, forced heal, overflow heal and
/// HP-max overflow. The attack-based constructor works out the amount with CalculateHealValue,
/// reads the target type from hit.target, and then chains to the plain constructor, which just
/// stores what it is given. Only the attack-based path sets HitData. The plain constructor leaves
/// it at its default.
/// </summary>
public class HealData
{
    public HealData(int attackValue, AttackTable.HitData hit, StageObject healer, float actionSkillBuffRate, bool isDrawFont, float passiveSkillUpRate, int passiveSkillUpValue, bool isForceHeal, bool isOverFlowHeal, bool isTargetOfHpOverflow)
        :this(CalculateHealValue(attackValue, hit, actionSkillBuffRate, passiveSkillUpRate, passiveSkillUpValue), isDrawFont, healer, (Refer.AttackTarget)hit.target, isForceHeal, isOverFlowHeal, isTargetOfHpOverflow)
    {
        // Runs after the chained constructor has finished, so HitData is filled only when the heal
        // comes from hit data.
        HitData = hit;
        Healer = healer;
    }

    public HealData(int healValue, bool isDrawFont, StageObject healer = null, Refer.AttackTarget targetType = Refer.AttackTarget.Myself, bool isForceHeal = false, bool isOverflowHeal = false, bool isTargetOfHpOverflow = true)
    {
        HealValue = healValue;
        Healer = healer;
        IsDrawFont = isDrawFont;
        TargetType = targetType;
        IsForceHeal = isForceHeal;
        IsOverFlowHeal = isOverflowHeal;
        IsTargetOfHpOverflow = isTargetOfHpOverflow;
    }

    public int HealValue { get; private set; }
    public bool IsDrawFont { get; private set; }
    public Refer.AttackTarget TargetType { get; set; }
    public bool IsForceHeal { get; private set; }
    public bool IsOverFlowHeal { get; private set; }
    public bool IsTargetOfHpOverflow { get; private set; }     // ターゲットがHPMax時にHPオーバーフロー回復するか

    /// <summary>
    /// 回復量に影響する技能などで打ち消し処理する時に使用します.スキル効果中などの時に回復しない処理に利用
    /// </summary>
    public bool isStopRecoveryLimiter { get; set; }

    /// <summary>
    /// ヒット情報（攻撃力にかかる割合と割合演算定数）
    /// </summary>
    public AttackTable.HitData HitData { get; set; }

    /// <summary>
    /// 回復元
    /// </summary>
    public StageObject Healer { get; set; }

    /// <summary>
    /// 回復量計算
    /// </summary>
    /// <param name="attackValue">攻撃力</param>
    /// <param name="hit">ヒット値</param>
    /// <param name="actionSkillBuffRate">アクションスキルバフ</param>
    /// <param name="skilledHealUpRate">技能回復アップ割合</param>
    /// <param name="skilledHealUpValue">技能回復アップ定数</param>
    public static int CalculateHealValue(int attackValue, AttackTable.HitData hit, float actionSkillBuffRate, float skilledHealUpRate, int skilledHealUpValue)
    {
        // Scales hit.value by both bonus rates together. For example, hit.value 50,
        // actionSkillBuffRate 0.2 and skilledHealUpRate 0.1 give 50 + 10 + 5 = 65.
        float rate = hit.value + (hit.value * actionSkillBuffRate) + (hit.value * skilledHealUpRate);
        Refer.ValueType hitType = (Refer.ValueType)hit.type;

        // 攻撃力を割合加算
        if (hitType == Refer.ValueType.Rate || hitType == Refer.ValueType.Rate10)
        {
            // Rate and Rate10 treat rate as a percentage of attack power. Attack 200 with rate 65
            // gives Util.Ftoi(130f).
            attackValue = Util.Ftoi(attackValue * rate / 100f);
        }
        // 攻撃力を定数加算
        else if (hitType == Refer.ValueType.Absolute)
        {
            // Absolute uses rate itself as the heal. The cast drops any fraction, so 65.7 becomes
            // 65.
            attackValue = (int)rate;
        }
        else if (hitType == Refer.ValueType.AbsoluteHpRate)
        {
            // Uses the raw hit.value, so neither bonus rate is applied.
            attackValue = hit.value;
        }

        // 回復計算式
        if (hitType != Refer.ValueType.AbsoluteHpRate)
        {
            // Adds the flat bonus for every type except AbsoluteHpRate. A type matched by none of
            // the branches above keeps the incoming attack value and still gets this bonus.
            attackValue += skilledHealUpValue;
        }

        return attackValue;
    }
}
