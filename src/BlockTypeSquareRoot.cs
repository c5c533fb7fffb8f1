/// <summary>
/// 루트ブロック
/// </summary>
public class BlockTypeSquareRoot : BlockType
{
    private Monster _monster;
  
    /// <summary>
    /// 被ダメージ時のSE取得
    /// </summary>
    public override SoundManager.SE GetHitSE(DamageData damageData)
    {
        // Returns one sound for every hit, whatever the attack.
        return SoundManager.SE.sqrt_damaged;
    }

    /// <summary>
    /// The barrier effect id comes from the owning monster when there is one, and otherwise from
    /// the base implementation.
    /// </summary>
    public override int GetBarrierEffect()
    {
        if (_monster != null)
        {
            return _monster.GetSqrtBarrierEffectId();
        }
        else
        {
            return base.GetBarrierEffect();
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BlockTypeSquareRoot(Character owner) : base(Refer.BlockType.SquareRoot, owner)
    {
        // This is null for a non-Monster owner, which sends GetBarrierEffect down the base path.
        _monster = owner as Monster;
    }
}
