/*
 * Builds the request to move weapons. SetupParam clears uwIds before refilling it from each
 * weapon's UwId, so no old ids remain.
 */
using System.Collections.Generic;

public class WarehouseMoveWeaponSendParam
{
	public int from;

	public int to;

	public List<int> uwIds = new List<int>();

	public void SetupParam(int fromWarehouseId, int toWarehouseId, List<WeaponModel.Param> weapons)
	{
		from = fromWarehouseId;
		to = toWarehouseId;
		uwIds.Clear();
		for (int i = 0; i < weapons.Count; i++)
		{
			uwIds.Add((int)weapons[i].UwId);
		}
	}
}
