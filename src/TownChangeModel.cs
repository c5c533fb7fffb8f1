/// <summary>The building look change call (its reply is a TradeCompleteModel).</summary>
public class TownChangeModel : BaseModel
{
	public static string URL = "ajax/town/changemodel";
}
