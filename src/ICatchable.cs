/// <summary>Something that can catch characters (a monster swallowing players).</summary>
public interface ICatchable
{
	CatchParam GetCatchParam(int index);
}
