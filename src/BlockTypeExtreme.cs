/*
 * Implements a block for a Monster owner that depends on the monster's guard value for each weapon
 * attribute. An attribute with a guard value of 20 or less counts as effective. Setup registers
 * one damage-data entry per attribute through SetupDamageDataParam: id 1001 with the ExtremeBlock
 * message for effective attributes, and id 1002 with the barrier key for the rest. GetHitSE picks
 * a heavy hit sound only when IsEffective holds for the incoming attack. Setup and IsEffective use
 * the same threshold, so changing one without the other would make the registered data and the hit
 * sound disagree.
 */
using UnityEngine;

public class BlockTypeExtreme : BlockType
{
    private const string DamageDataParamMessage = "ExtremeBlock";

    protected readonly Monster _monster;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BlockTypeExtreme(Character owner) : base(Refer.BlockType.Extreme, owner)
    {
        // _monster is null when the owner is not a Monster, and Setup and IsEffective call
        // GetGuardValue on it without a check.
        this._monster = this._owner as Monster;
    }

    /// <summary>
    /// 攻撃が当たった際のSEを取得
    /// </summary>
    public override SoundManager.SE GetHitSE(DamageData damageData)
    {
        if (!this.IsEffective(damageData))
        {
            return base.GetHitSE(damageData);
        }

        // A Berserker weapon takes priority over the attribute-based sound; other weapon types
        // fall through to the attribute switch.
        var attacker = damageData.Attacker as Character;
        if (attacker != null && attacker.EquipWeapon != null)
        {
            var type = attacker.EquipWeapon.type;
            switch (type)
            {
                case Refer.WeaponType.Berserker:
                    return SoundManager.SE.berserker_hit_large;
                default:
                    break;
            }
        }

        // Attributes without a case here fall back to the generic damage sound below.
        var attr = damageData.AttackerWeaponAttribute;
        switch (attr)
        {
            case Refer.WeaponAttribute.Slash:
                return SoundManager.SE.sword_hit_large;
            case Refer.WeaponAttribute.Stab:
                return SoundManager.SE.lance_hit_large;
            case Refer.WeaponAttribute.Beat:
                return SoundManager.SE.hammer_hit_large;
            case Refer.WeaponAttribute.Magic:
                return SoundManager.SE.magic_hit_large;
            default:
                break;
        }

        return SoundManager.SE.damage;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public override void Setup()
    {
        // 属性防御値が20以下ならEXブロック、それ以外はバリア
        for (var i = 0; i < 5; ++i)
        {
            // Casts the indices 0 to 4 to WeaponAttribute, so exactly the enum's first five values
            // each get one registered entry.
            var attr = (Refer.WeaponAttribute)i;
            var guardValue = this._monster.GetGuardValue(attr);
            if (guardValue <= 20)
            {
                var data = _monster.SetupDamageDataParam(1001);
                data.SetWeaponAttribute(attr);
                data.SetCheckActionSkill(false);
                data.Message = BlockTypeExtreme.DamageDataParamMessage;
            }
            else
            {
                // バリア
                var data = _monster.SetupDamageDataParam(1002);
                data.SetWeaponAttribute(attr);
                data.SetCheckActionSkill(false);
                data.Message = Monster.DamageDataParamKey.ExtremeBlockBarrier.ToString();
            }
        }
    }

    /// <summary>
    /// Example: a guard value of 20 for the attacker's attribute makes the block effective, and 21
    /// does not.
    /// </summary>
    public override bool IsEffective(DamageData damageData)
    {
        // 属性防御値が 20 以下なら有効
        return (this._monster.GetGuardValue(damageData.AttackerWeaponAttribute) <= 20);
    }
}
