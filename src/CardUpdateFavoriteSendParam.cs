using System.Collections.Generic;

/// <summary>Request body for saving favourite marks: the ucIds of the player's cards marked favourite.</summary>
public class CardUpdateFavoriteSendParam
{
	public static string URL = "ajax/card/updatefavorite";

	public List<string> favoriteUcIds = new List<string>();

	public CardUpdateFavoriteSendParam()
	{
		foreach (CardModel.Param card in Singleton<GlobalDataManager>.I.m_Player.stockCards)
		{
			if (card.favorite)
			{
				favoriteUcIds.Add(card.ucId);
			}
		}
	}
}
