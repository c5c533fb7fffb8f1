/// <summary>
/// A stage object a character can pick up and carry. A stage holding one switches the party to
/// the carrying styles.
/// </summary>
public class CarryableObjectBase : StageObject
{
}
