/// <summary>
/// What a character's defence is made of: the defence value, the block of each weapon attribute
/// and element (percent of the damage taken off; negative is a weak point), element absorption,
/// the ailment and debuff thresholds and the element resistances a status has invalidated.
/// </summary>
public class Defence
{
	public int DefenseValue;
	public StatusAilmentsBlock StatusAilmentsBlock = new StatusAilmentsBlock();
	public StatusDebuffBlock StatusDebuffBlock = new StatusDebuffBlock();
	public ElementInvalid ElementInvalid = new ElementInvalid();
	public InvalidCounter InvalidCounter = new InvalidCounter();
	public bool IsPreventStatusAilments;

	/// <summary>Block in percent by Refer.WeaponAttribute.</summary>
	public int[] attributeBlocks = new int[System.Enum.GetNames(typeof(Refer.WeaponAttribute)).Length];
	/// <summary>Block in percent by Refer.ElementType.</summary>
	public int[] elementBlocks = new int[System.Enum.GetNames(typeof(Refer.ElementType)).Length];
	/// <summary>Elements whose damage heals instead, by Refer.ElementType.</summary>
	public bool[] elementAbsorpts = new bool[System.Enum.GetNames(typeof(Refer.ElementType)).Length];

	public int GetAttributeBlock(Refer.WeaponAttribute attribute)
	{
		int index = (int)attribute;
		return (index >= 0 && index < attributeBlocks.Length) ? attributeBlocks[index] : 0;
	}

	/// <summary>An element the defence is immune to blocks it all; an invalidated resistance counts as 0.</summary>
	public int GetElementBlock(Refer.ElementType element)
	{
		int index = (int)element;
		if (index <= 0 || index >= elementBlocks.Length)
		{
			return 0;
		}
		if (ElementInvalid.IsDamageInvalid(element))
		{
			return 100;
		}
		int block = elementBlocks[index];
		if (block > 0 && ElementInvalid.IsResistInvalid(element))
		{
			return 0;
		}
		return block;
	}

	public bool IsElementAbsorpt(Refer.ElementType element)
	{
		int index = (int)element;
		return index > 0 && index < elementAbsorpts.Length && elementAbsorpts[index];
	}

	/// <summary>The defence of a quest monster, from its table row.</summary>
	public void Setup(QuestGenerateModel.Monster monster)
	{
		attributeBlocks[(int)Refer.WeaponAttribute.Slash] = monster.slashBlock;
		attributeBlocks[(int)Refer.WeaponAttribute.Stab] = monster.stabBlock;
		attributeBlocks[(int)Refer.WeaponAttribute.Beat] = monster.beatBlock;
		attributeBlocks[(int)Refer.WeaponAttribute.Magic] = monster.magicBlock;
		elementBlocks[(int)Refer.ElementType.Fire] = monster.fireBlock;
		elementBlocks[(int)Refer.ElementType.Water] = monster.waterBlock;
		elementBlocks[(int)Refer.ElementType.Thunder] = monster.thunderBlock;
		elementBlocks[(int)Refer.ElementType.Dark] = monster.bb;
		elementBlocks[(int)Refer.ElementType.Light] = monster.wb;
		elementAbsorpts[(int)Refer.ElementType.Fire] = monster.fireAbsorpt != 0;
		elementAbsorpts[(int)Refer.ElementType.Water] = monster.waterAbsorpt != 0;
		elementAbsorpts[(int)Refer.ElementType.Thunder] = monster.thunderAbsorpt != 0;
		elementAbsorpts[(int)Refer.ElementType.Dark] = monster.blackAbsorpt != 0;
		elementAbsorpts[(int)Refer.ElementType.Light] = monster.whiteAbsorpt != 0;
		StatusAilmentsBlock.Setup(monster);
		StatusDebuffBlock.Setup(monster);
	}
}
