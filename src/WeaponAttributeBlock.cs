/// <summary>
/// The weapon-attribute part of a defence's blocks; named here so that the quest start compiles it ahead.
/// </summary>
public class WeaponAttributeBlock : AttributeBlock
{
}
