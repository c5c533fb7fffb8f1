/*
 * Holds the server's roulette reply and builds the two asset paths of a roulette from its id.
 */
using System;

/// <summary>A login bonus roulette: which one, and where it stops.</summary>
public class RouletteModel : BaseModel
{
	public static string URL = "ajax/user/roulette";

	public Param result = new Param();

	public static string GetRouletteModelPath(int id)
	{
		// For id 3 this gives "OutGame/Roulette/roulette_3"; the back path differs only by
		// "back_".
		return "OutGame/Roulette/roulette_" + id;
	}

	public static string GetRouletteBackModelPath(int id)
	{
		return "OutGame/Roulette/roulette_back_" + id;
	}

	[Serializable]
	public class Param
	{
		public int id;
		public int hitIndex;
		public string rewardName = string.Empty;
	}
}
