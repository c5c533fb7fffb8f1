using System.Collections.Generic;

/// <summary>One place where a monster holds caught characters.</summary>
public class CatchParam
{
	public List<Character> Characters = new List<Character>();
}
