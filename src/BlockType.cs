/// <summary>
/// How a monster blocks hits. While a block is effective against a hit, the hit does only 1
/// damage (a perfect block); each kind decides what it is effective against.
/// </summary>
public class BlockType
{
	/// <summary>The block of a character that has none.</summary>
	public static readonly BlockType BlockTypeNone = new BlockType(Refer.BlockType.None, null);

	public Refer.BlockType Type { get; private set; }

	protected Character _owner;

	public BlockType(Refer.BlockType type, Character owner)
	{
		Type = type;
		_owner = owner;
	}

	public static BlockType Create(Refer.BlockType type, Character owner)
	{
		BlockType block;
		switch (type)
		{
		case Refer.BlockType.Perfect: block = new BlockTypePerfect(owner); break;
		case Refer.BlockType.Fat: block = new BlockTypeFat(owner); break;
		case Refer.BlockType.SquareRoot: block = new BlockTypeSquareRoot(owner); break;
		case Refer.BlockType.Extreme: block = new BlockTypeExtreme(owner); break;
		default: return BlockTypeNone;
		}
		if (owner != null)
		{
			block.Setup();
		}
		return block;
	}

	/// <summary>Whether the block holds against the hit; any block but none holds against everything.</summary>
	public virtual bool IsEffective(DamageData damageData)
	{
		return Type != Refer.BlockType.None;
	}

	public virtual SoundManager.SE GetHitSE(DamageData damageData)
	{
		return SoundManager.SE.damage;
	}

	/// <summary>Prepares what the block needs on its owner (counter damage entries ...).</summary>
	public virtual void Setup()
	{
	}

	/// <summary>Effect id shown while the block is up; -1 for none.</summary>
	public virtual int GetBarrierEffect()
	{
		return -1;
	}
}
