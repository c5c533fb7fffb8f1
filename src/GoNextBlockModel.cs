/*
 * Response model for the next-block check; goNextable stays false unless the response sets it.
 */
using System;

// 次のブロック開放可能かどうか
public class GoNextBlockModel : BaseModel
{
	public static string URL = "ajax/korea/gonextblock";

	public GoNextBlockModel.Param result = new Param();

	[System.Serializable]
	public class Param
	{
		public bool goNextable = false;
	}
}
