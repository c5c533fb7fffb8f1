// Stand-in for the game's server: the one player's state, seeded from seed.json beside the program.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class PlayerState
	{
		/// <summary>The seeded data: user, units, weapons, items, areas and quests, changed by the requests.</summary>
		public JObject Data;

		public static PlayerState Load()
		{
			string path = Environment.GetEnvironmentVariable("GAME_SERVER_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			return new PlayerState { Data = JObject.Parse(File.ReadAllText(path)) };
		}
	}
}
