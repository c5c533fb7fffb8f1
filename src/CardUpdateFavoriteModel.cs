using System;
using System.Collections.Generic;

/// <summary>Reply to saving favourite marks: the player's cards after it.</summary>
public class CardUpdateFavoriteModel : BaseModel
{
	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public List<CardModel.Param> cards = new List<CardModel.Param>();
	}
}
