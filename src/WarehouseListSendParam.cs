/// <summary>
/// Request for one warehouse's list; DetailDataType is a shared value for dataType.
/// </summary>
public class WarehouseListSendParam
{
	public static int DetailDataType = 1;

	public int dataType;

	public int warehouseId;
}
