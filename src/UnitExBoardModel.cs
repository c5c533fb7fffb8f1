using System;
using System.Collections.Generic;

/// <summary>The battle cores set on a unit, one per slot, and the status they add up to.</summary>
public class UnitExBoardModel
{
	public const int SlotNum = 4;

	private readonly ExBoardModel.Param[] m_Slots = new ExBoardModel.Param[SlotNum];

	public ExBoardModel.Param GetExBoard(int slot)
	{
		return slot >= 0 && slot < SlotNum ? m_Slots[slot] : null;
	}

	public void SetExBoard(int slot, ExBoardModel.Param exBoard)
	{
		if (slot >= 0 && slot < SlotNum)
		{
			m_Slots[slot] = exBoard;
		}
	}

	/// <summary>True when a piece of the same kind is set in a slot other than the given one.</summary>
	public bool isSetSameExBoard(int fId, int exceptSlot)
	{
		for (int i = 0; i < SlotNum; i++)
		{
			if (i != exceptSlot && m_Slots[i] != null && m_Slots[i].fId == fId)
			{
				return true;
			}
		}
		return false;
	}

	private float Total(Func<ExBoardModel.Param, float> value)
	{
		float total = 0f;
		foreach (ExBoardModel.Param p in m_Slots)
		{
			if (p != null)
			{
				total += value(p);
			}
		}
		return total;
	}

	public float GetTotalHp { get { return Total(p => p.hp); } }
	public float GetTotalSp { get { return Total(p => p.sp); } }
	public float GetTotalAtk { get { return Total(p => p.atk); } }
	public float GetTotalDef { get { return Total(p => p.def); } }
	public float GetTotalHit { get { return Total(p => p.hit); } }
	public float GetTotalAgi { get { return Total(p => p.agi); } }
}
