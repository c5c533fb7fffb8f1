// Stand-in for the game's server: the players' state, each seeded from seed.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class PlayerState
	{
		readonly JObject m_Seed;
		readonly Dictionary<string, JObject> m_Accounts = new Dictionary<string, JObject>();
		readonly HashSet<int> m_OtherPlayerIds = new HashSet<int>();
		int m_NextUserId;

		PlayerState(JObject seed)
		{
			m_Seed = seed;
			m_NextUserId = (int)seed["user"]["id"];
			// the other players the seed knows (friends to find and follow) keep their ids
			foreach (var player in (seed["friends"]?["players"] as JArray) ?? new JArray()) m_OtherPlayerIds.Add((int)player["id"]);
		}

		/// <summary>The seed each new player's data is copied from: what the server sets up at its start goes here.</summary>
		public JObject Seed { get { return m_Seed; } }

		/// <summary>The session of the request being answered (its X-Token; empty before sign-in).</summary>
		public string Account = string.Empty;

		/// <summary>The seeded data of the request's player: user, units, weapons, items, areas and quests, changed by the requests.</summary>
		public JObject Data { get { return Get(Account); } }

		/// <summary>The data of a session's player; each new signed-in player gets a copy of the seed with the next user id that no other player holds.</summary>
		public JObject Get(string account)
		{
			if (!m_Accounts.TryGetValue(account, out var data))
			{
				data = (JObject)m_Seed.DeepClone();
				if (account.Length > 0)
				{
					while (m_OtherPlayerIds.Contains(m_NextUserId)) m_NextUserId++;
					data["user"]["id"] = m_NextUserId++;
				}
				m_Accounts[account] = data;
			}
			return data;
		}

		/// <summary>The data of each signed-in player.</summary>
		public IEnumerable<JObject> SignedIn { get { return m_Accounts.Where(a => a.Key.Length > 0).Select(a => a.Value); } }

		public static PlayerState Load()
		{
			string path = Environment.GetEnvironmentVariable("GAME_SERVER_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			return new PlayerState(JObject.Parse(File.ReadAllText(path)));
		}
	}
}
