using System.Collections.Generic;

/// <summary>
/// Reply to learning soul board skills (one or several): the unit's card after learning, the
/// player's status (soul and crystals spent) and the items left.
/// </summary>
public class SkillTreeLearnSkillModel : BaseModel
{
	public static string URL = "ajax/skilltree/learnskill";

	public Param result = new Param();

	public class Param
	{
		public CardModel.Param card;
		public UserStatusModel.Param userStatus;
		public List<ItemModel.Param> items;
	}
}
