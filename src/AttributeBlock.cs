/// <summary>
/// The block of a character's defence against the weapon attributes (the values are kept in Defence's
/// attribute blocks); named here so that the quest start compiles it ahead.
/// </summary>
public class AttributeBlock
{
}
