using System;
using System.Collections.Generic;

namespace AISystem
{
	/// <summary>What a command of an AI state does.</summary>
	public enum CommandType
	{
		/// <summary>Plays one of the skills it names on the target in reach.</summary>
		Skill,
		/// <summary>Walks up to the target (or the object parameter it names) when farther than its distance.</summary>
		Move,
	}

	/// <summary>
	/// A state of an AI asset, by its name (AIRuntimeController's Default and Idle): while the
	/// character stands idle in it, every interval seconds, the first of its commands that can run
	/// now runs.
	/// </summary>
	[Serializable]
	public class State
	{
		public string name;
		public float interval;
		public List<Command> commands = new List<Command>();
	}

	/// <summary>
	/// One thing an AI state may do, and when: while the flag the game sets (such as a monster's
	/// anger) is as checkBool says, and the owner's HP compares with hp as hpComparer says.
	/// </summary>
	[Serializable]
	public class Command
	{
		public CommandType type;
		/// <summary>Skill: the skill numbers picked from (a monster's enemy skill number, a player's normal attack step).</summary>
		public List<int> skillNos = new List<int>();
		/// <summary>Move: the GameObjectParameter walked to (the owner's target when empty), and how near it goes.</summary>
		public string target;
		public float distance;
		public string flag;
		public CheckBool checkBool;
		public float hp;
		public ValueType hpType;
		public FloatComparer hpComparer;
	}
}
