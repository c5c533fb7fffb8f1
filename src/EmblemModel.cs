/// <summary>
/// Emblems (player badges) as the server sends them in rewards and member data.
/// </summary>
public class EmblemModel
{
	public class Info
	{
		public int id;
		public string name = string.Empty;
	}
}
