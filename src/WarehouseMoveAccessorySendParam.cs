/*
 * Builds the request to move accessories. SetupParam clears uaIds before refilling it from each
 * accessory's UaId, so no old ids remain.
 */
using System.Collections.Generic;

public class WarehouseMoveAccessorySendParam
{
	public int from;

	public int to;

	public List<int> uaIds = new List<int>();

	public void SetupParam(int fromWarehouseId, int toWarehouseId, List<AccessoryModel.Param> accessories)
	{
		from = fromWarehouseId;
		to = toWarehouseId;
		uaIds.Clear();
		for (int i = 0; i < accessories.Count; i++)
		{
			uaIds.Add((int)accessories[i].UaId);
		}
	}
}
