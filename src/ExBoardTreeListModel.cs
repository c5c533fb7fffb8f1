using System;
using System.Collections.Generic;

/// <summary>The battle core board of a card: what is set in each slot, its skills and what opening a slot costs.</summary>
public class ExBoardTreeListModel : BaseModel
{
	public static string URL = "ajax/exboard/treelist";

	public Param result = new Param();

	/// <summary>The item set that opens a locked slot.</summary>
	[Serializable]
	public class SlotOpenItem
	{
		public int slotNo;
		public int setId;
		public List<ItemModel.Param> items = new List<ItemModel.Param>();
		public int crystal;
	}

	[Serializable]
	public class Board
	{
		/// <summary>One slot: the core set in it and whether it is open.</summary>
		[Serializable]
		public class Slot
		{
			public int slotNo;
			public bool isOpen;
			public ExBoardModel.Param userFragment;
			public SlotOpenItem openItem;
			/// <summary>The slot's skills, learned as the core set there has learned them.</summary>
			public List<SkillTreeListModel.Skill> skills = new List<SkillTreeListModel.Skill>();
		}

		public string name = string.Empty;
		public List<Slot> slots = new List<Slot>();

		/// <summary>The slot (0-based), an empty one when the board has no entry for it.</summary>
		public Slot getExBoardInfo(int slot)
		{
			Slot info = slots.Find(s => s.slotNo == slot);
			return info ?? new Slot { slotNo = slot };
		}
	}

	[Serializable]
	public class Param
	{
		public Board board = new Board();
	}
}
