using System;

/// <summary>A visitor of the share house: the character, its rarity, what it likes and whether it has come.</summary>
[Serializable]
public class PeopleItemModel
{
	public int id;
	public int rarity;
	public bool have;
	/// <summary>Favourite wall, floor and furniture names.</summary>
	public string[] favorites = new string[3];
	public CardModel.Param card = new CardModel.Param();
}
