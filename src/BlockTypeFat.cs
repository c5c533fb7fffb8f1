/// <summary>
/// Implements a block that is effective against every attack except Beat; a Beat hit plays its own
/// damaged sound instead of the base one. Setup registers damage-data entry 1000 as a Beat counter
/// tagged FatCounter, with the action-skill, projectile and long-range checks turned off. It also
/// adds a check that fails while the monster has TimeStop active.
/// </summary>
public class BlockTypeFat : BlockType
{
    public const string DamageDataParamMessage = "FatCounter";

    private Monster _monster;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BlockTypeFat(Character owner) : base(Refer.BlockType.Fat, owner)
    {
        this._monster = this._owner as Monster;
    }

    public override bool IsEffective(DamageData damageData)
    {
        // Only the Beat attribute makes this block ineffective.
        return !(damageData.AttackerWeaponAttribute == Refer.WeaponAttribute.Beat);
    }

    /// <summary>
    /// 攻撃が当たった際のSEを取得
    /// </summary>
    public override SoundManager.SE GetHitSE(DamageData damageData)
    {
        return this.IsEffective(damageData) ? base.GetHitSE(damageData) : SoundManager.SE.fat_damaged;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public override void Setup()
    {
        // A non-Monster owner registers no counter data at all.
        if (this._monster == null)
        {
            return;
        }

        // デブの反撃攻撃ダメージ設定
        var data = this._monster.SetupDamageDataParam(1000);
        data.SetWeaponAttribute(Refer.WeaponAttribute.Beat);
        data.SetCheckActionSkill(false);
        data.SetCheckProjectileWeapon(false);
        data.SetCheckLongRange(false);
        // The predicate ignores its argument and reads _monster when it is evaluated, so a
        // TimeStop applied after Setup still blocks the counter.
        data.AddCheckList(_ =>
        {
            return !_monster.IsStatusActive(Refer.Status.TimeStop);
        });
        data.Message = DamageDataParamMessage;
    }
}
