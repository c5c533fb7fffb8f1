using System;
using System.Collections.Generic;

/// <summary>The soul board of a card: its skills, which are learned, and what learning each costs.</summary>
public class SkillTreeListModel : BaseModel
{
	public static string URL = "ajax/skilltree/list";

	public Param result = new Param();

	[Serializable]
	public class Skill
	{
		/// <summary>0: locked, 1: can be learned, 2: learned.</summary>
		public enum LearnStatusIndex
		{
			Locked = 0,
			Learnable = 1,
			Learned = 2,
		}

		[Serializable]
		public class LearnCost
		{
			public int soul;
			public int crystalNum;
			public List<ItemModel.Param> items = new List<ItemModel.Param>();
		}

		public int no;
		/// <summary>The skill that has to be learned first (0 for none).</summary>
		public int prevNo;
		public string name = string.Empty;
		public int learnStatus;
		public LearnCost learnCost = new LearnCost();

		public LearnStatusIndex LearnStatus
		{
			get { return (LearnStatusIndex)learnStatus; }
			set { learnStatus = (int)value; }
		}
	}

	[Serializable]
	public class Param
	{
		public List<Skill> skills = new List<Skill>();
	}
}
