/// <summary>
/// A bomb placed on the stage. Auto play treats it apart from other targets: it is not attacked
/// but avoided.
/// </summary>
public class Bomb : StageObject
{
}
