/*
 * Builds the request that toggles the lock on one custom skill slot of a weapon, and reads back
 * the weapon. Create copies the status of every slot, flips the chosen slot, and sends the whole
 * set of locked slots.
 */
using System.Collections.Generic;

public class WeaponCustomLockModel : BaseModel
{
	public class Param
	{
		public WeaponModel.Param weapon;
	}

	public class PostData
	{
		/// <summary>
		/// Shared buffer; each Create call overwrites every entry first, so no value carries over
		/// from one call to the next.
		/// </summary>
		private static WeaponModel.CustomSkillLockStatus[] s_lockStatus = new WeaponModel.CustomSkillLockStatus[WeaponModel.Combine.SLOT_COUNT];

		public string uwId;

		public List<int> lockNo = new List<int>();

		private PostData()
		{
		}

		public static PostData Create(WeaponModel.Param weapon, int slotIndex)
		{
			for (int i = 0; i < s_lockStatus.Length; i++)
			{
				s_lockStatus[i] = weapon.Combine.GetLockStatus(i);
			}
			// Flips only the chosen slot: Locked becomes Unlocked, and any other status becomes
			// Locked.
			s_lockStatus[slotIndex] = ((s_lockStatus[slotIndex] == WeaponModel.CustomSkillLockStatus.Locked) ? WeaponModel.CustomSkillLockStatus.Unlocked : WeaponModel.CustomSkillLockStatus.Locked);
			PostData postData = new PostData();
			postData.uwId = weapon.uwId;
			PostData postData2 = postData;
			for (int j = 0; j < s_lockStatus.Length; j++)
			{
				if (s_lockStatus[j] == WeaponModel.CustomSkillLockStatus.Locked)
				{
					// Slot numbers are 1-based; with slot 0 locked and slot 2 just flipped, lockNo
					// holds {1, 3}.
					postData2.lockNo.Add(j + 1);
				}
			}
			return postData2;
		}
	}

	public static readonly string URL = "ajax/deck/combine-skill-lock";

	public Param result;
}
