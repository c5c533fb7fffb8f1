/*
 * Keeps the base block behavior, except that every hit plays the same damaged sound whatever the
 * damage data.
 */
using UnityEngine;

public class BlockTypePerfect : BlockType
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BlockTypePerfect(Character owner) : base(Refer.BlockType.Perfect, owner)
    {
    }

    public override SoundManager.SE GetHitSE(DamageData damageData)
    {
        return SoundManager.SE.parfect_damaged;
    }
}
