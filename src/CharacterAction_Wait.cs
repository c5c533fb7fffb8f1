/// <summary>
/// 待機アクション。
/// </summary>
class CharacterAction_Wait : CharacterAction
{
    public CharacterAction_Wait(Character parent) : base(parent) { }
    public override void Start()
    {
    }

    public override void Update()
    {
    }

    public override bool IsEnd()
    {
        // The wait ends right away, after a single step.
        return true;
    }
}
