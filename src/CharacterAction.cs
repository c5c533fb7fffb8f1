/// <summary>
/// キャラクターアクションの基底。
/// </summary>
public abstract class CharacterAction
{
    protected Character _parent;

    protected CharacterAction(Character parent)
    {
        _parent = parent;
    }

    public abstract void Start();

    public abstract void Update();

    public abstract bool IsEnd();
}
