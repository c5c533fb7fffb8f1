/// <summary>
/// 攻撃アクション。
/// </summary>
public class CharacterAction_Attack : CharacterAction
{
    public Character target; //ターゲット
    public bool isResume; //開始時に再開するか

    public CharacterAction_Attack(Character parent) : base(parent) { }
    public override void Start()
    {
    }

    public override void Update()
    {
    }
    
    public override bool IsEnd()
    {
        // The attack counts as finished once no child named AttackEffect is left under the parent.
        return _parent.myTransform.FindChild("AttackEffect") == null;
    }
}
