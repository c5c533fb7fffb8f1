using System;

/// <summary>
/// Ailment thresholds of a defence: how much build-up of each abnormal state, of faint and of the
/// three knockback tiers it takes before the state sets in. A threshold of 0 means the state never
/// sets in.
/// </summary>
public class StatusAilmentsBlock
{
	/// <summary>Threshold every state starts with until data sets it.</summary>
	public const int DEFAULT_BLOCK = 100;

	public int faint = DEFAULT_BLOCK;
	public int[] knockBack = new int[] { DEFAULT_BLOCK, DEFAULT_BLOCK * 2, DEFAULT_BLOCK * 3 };

	private int[] blocks;

	public StatusAilmentsBlock()
	{
		blocks = new int[Enum.GetNames(typeof(Refer.AbnormalState)).Length];
		for (int i = 0; i < blocks.Length; i++)
		{
			blocks[i] = DEFAULT_BLOCK;
		}
	}

	public int GetBlockValue(Refer.AbnormalState state)
	{
		int index = (int)state;
		return (index >= 0 && index < blocks.Length) ? blocks[index] : 0;
	}

	public void SetBlockValue(Refer.AbnormalState state, int value)
	{
		int index = (int)state;
		if (index >= 0 && index < blocks.Length)
		{
			blocks[index] = value;
		}
	}

	/// <summary>No abnormal state (and no faint) can set in any more.</summary>
	public void SetAllAbnormalStateInvalid()
	{
		for (int i = 0; i < blocks.Length; i++)
		{
			blocks[i] = 0;
		}
		faint = 0;
	}

	/// <summary>
	/// The state among the first six (flame to dark) with the lowest threshold that can set in, or
	/// WeakAbnormalState when none can. From behind (isBackStat) a state the character already
	/// suffers is passed over.
	/// </summary>
	public Refer.AbnormalState GetWeakAbnormalState(Character chara, bool isBackStat)
	{
		Refer.AbnormalState weak = Refer.AbnormalState.WeakAbnormalState;
		int weakBlock = int.MaxValue;
		for (int i = 0; i < (int)Refer.AbnormalState.WeakAbnormalState; i++)
		{
			Refer.AbnormalState state = (Refer.AbnormalState)i;
			int block = blocks[i];
			if (block <= 0 || block >= weakBlock)
			{
				continue;
			}
			if (isBackStat && chara != null && chara.GetStatus(chara.AbnormalStateToStatus(state)) != null)
			{
				continue;
			}
			weak = state;
			weakBlock = block;
		}
		return weak;
	}

	public void Setup(QuestGenerateModel.Monster monster)
	{
		faint = monster.faint;
		knockBack[0] = monster.knockBack1;
		knockBack[1] = monster.knockBack2;
		knockBack[2] = monster.knockBack3;
		SetBlockValue(Refer.AbnormalState.Flame, monster.flame);
		SetBlockValue(Refer.AbnormalState.Slow, monster.slow);
		SetBlockValue(Refer.AbnormalState.Shock, monster.shock);
		SetBlockValue(Refer.AbnormalState.DontMove, monster.dontmove);
		SetBlockValue(Refer.AbnormalState.Poison, monster.poison);
		SetBlockValue(Refer.AbnormalState.Dark, monster.dark);
		SetBlockValue(Refer.AbnormalState.Freeze, monster.freeze);
		SetBlockValue(Refer.AbnormalState.Sleep, monster.sleep);
		SetBlockValue(Refer.AbnormalState.Infect, monster.infect);
		SetBlockValue(Refer.AbnormalState.Stickiness, monster.stickiness);
		SetBlockValue(Refer.AbnormalState.TimeScale, monster.timescale);
		SetBlockValue(Refer.AbnormalState.TimeStop, monster.timestop);
		SetBlockValue(Refer.AbnormalState.SuperiorSleep, monster.superiorsleep);
		SetBlockValue(Refer.AbnormalState.SuperiorFlame, monster.superiorflame);
		SetBlockValue(Refer.AbnormalState.LockOn, monster.lockon);
		SetBlockValue(Refer.AbnormalState.Dominant, monster.dominant);
		SetBlockValue(Refer.AbnormalState.SuperiorFaint, monster.superiorfaint);
	}
}
