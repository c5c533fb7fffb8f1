using System.Collections.Generic;

/// <summary>
/// A block a player's passive skill gives against dangerous attacks: the skill's numbers are the
/// chance in percent and the most blocks; its extra text lists the attack ids it blocks (empty
/// for all).
/// </summary>
public class BlockParam
{
	public float rate;
	public int maxCount;
	public int count;
	public List<int> attackIds = new List<int>();
	private Player owner;

	public void Setup(Player player, List<int> nums, string addInfo)
	{
		owner = player;
		rate = nums.Count > 0 ? nums[0] * 0.01f : 0f;
		maxCount = nums.Count > 1 ? nums[1] : 0;
		foreach (string s in (addInfo ?? string.Empty).Split(','))
		{
			int id;
			if (int.TryParse(s, out id))
			{
				attackIds.Add(id);
			}
		}
	}

	/// <summary>Whether the attack of the owner's target is one this block stops, with its chance, while blocks remain.</summary>
	public bool IsBlockDangerousAttack()
	{
		if (owner == null || (maxCount > 0 && count >= maxCount))
		{
			return false;
		}
		Character target = owner.targetObject as Character;
		if (target == null || target.currentAttack == null)
		{
			return false;
		}
		if (attackIds.Count > 0 && !attackIds.Contains(target.currentAttack.attackId))
		{
			return false;
		}
		if (UnityEngine.Random.value >= rate)
		{
			return false;
		}
		count++;
		return true;
	}
}

/// <summary>The blocks of a character: a dangerous attack is blocked when any of them stops it.</summary>
public class BlockParams
{
	private readonly List<BlockParam> blocks = new List<BlockParam>();

	public void Add(BlockParam param)
	{
		blocks.Add(param);
	}

	public bool IsBlockDangerousAttack()
	{
		foreach (BlockParam block in blocks)
		{
			if (block.IsBlockDangerousAttack())
			{
				return true;
			}
		}
		return false;
	}
}
