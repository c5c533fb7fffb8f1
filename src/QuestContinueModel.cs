using System;
using System.Collections.Generic;

/// <summary>Reply to a continue: the new continue token, the crystals left and the co-op members' tokens.</summary>
public class QuestContinueModel : BaseModel
{
	/// <summary>Continue of one player with crystals.</summary>
	public static string URL_ONE = "ajax/quest/continue";

	/// <summary>Revive of players with an action.</summary>
	public static string URL_ROD = "ajax/quest/actioncontinue";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public string ct = string.Empty;
		public int crystal;
		public List<QuestGenerateModel.UserContinueToken> userContinueTokens = new List<QuestGenerateModel.UserContinueToken>();
	}
}
