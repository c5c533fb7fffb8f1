/// <summary>
/// Logs the player's graphics options. MakeSendParam reads the user id and the config from
/// GlobalDataManager and encodes each setting as 0 or 1; the response Param carries no fields.
/// </summary>
public class GraphicOptionLogModel : BaseModel
{
	public string URL = "ajax/optionlog/graphicoptionlog";

	public Param result = new Param();


	public GraphicOptionLogSendParam MakeSendParam()
	{
		GraphicOptionLogSendParam sendParam = new GraphicOptionLogSendParam();
		sendParam.userId = Singleton<GlobalDataManager>.I.m_Player.info.id;
		// Sends 0 only for Quality mode and 1 for any other mode.
		sendParam.simple = Singleton<GlobalDataManager>.I.m_Config.graphicsMode == ConfigModel.Param.GraphicsModeType.Quality ? 0 : 1;
		// Inverted from the flag: low multi mode sends 0, and otherwise 1 is sent.
		sendParam.coop = Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode ? 0 : 1;

		return sendParam;
	}

	public class Param
	{
	}
}

public class GraphicOptionLogSendParam
{
	public int userId;
	public int simple;
	public int coop;
}
