/// <summary>Values shared by the global data.</summary>
public class GlobalDataModel
{
	/// <summary>Quest difficulties, as AreaModel.Param.Difficulty names them.</summary>
	public static class KindOfQuestDifficulty
	{
		public const AreaModel.Param.Difficulty Normal = AreaModel.Param.Difficulty.Normal;
		public const AreaModel.Param.Difficulty Hard = AreaModel.Param.Difficulty.Hard;
	}
}
