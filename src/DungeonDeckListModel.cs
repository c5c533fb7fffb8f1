/*
 * Holds the server's list of fixed parties, each a party number with its deck, plus the team asset
 * name. GetTeamAssetPath prefixes that name with its texture folder.
 */
using System;
using System.Collections.Generic;

/// <summary>The fixed parties of a party-fixed dungeon.</summary>
public class DungeonDeckListModel : BaseModel
{
	public static string URL = "ajax/dungeon/decklist";

	public Param result = new Param();

	[Serializable]
	public class DungeonPartyInfo
	{
		public int partyNo;
		public DeckModel.Param deck = new DeckModel.Param();

		public DeckModel.Param Deck
		{
			get { return deck; }
		}
	}

	[Serializable]
	public class Param
	{
		public string teamAsset = string.Empty;
		public List<DungeonPartyInfo> dungeonInfo = new List<DungeonPartyInfo>();

		/// <summary>
		/// An empty teamAsset gives the bare folder path.
		/// </summary>
		public string GetTeamAssetPath()
		{
			return "TexturesDL/Dungeon/Team/" + teamAsset;
		}
	}
}
