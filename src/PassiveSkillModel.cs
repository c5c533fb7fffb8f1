/// <summary>
/// Rules on the passive skills (auto skills) of accessories that do not belong to one skill.
/// </summary>
public static class PassiveSkillModel
{
	/// <summary>
	/// The groups the auto skills of an accessory are sorted into. Group 0 means no group; groups
	/// from DEMERIT_GROUP_START on hold the skills that weaken their owner.
	/// </summary>
	public static class PassiveSkillGroup
	{
		public const int NONE = 0;
		public const int DEMERIT_GROUP_START = 1000;

		/// <summary>A group of skills that weaken their owner.</summary>
		public static bool IsDemerit(int group)
		{
			return group >= DEMERIT_GROUP_START;
		}

		/// <summary>
		/// A group that exists: not 0, and listed in the group master once that is loaded.
		/// </summary>
		public static bool IsValid(int group)
		{
			if (group <= NONE)
			{
				return false;
			}
			GlobalDataManager gdm = Singleton<GlobalDataManager>.I;
			if (gdm == null || gdm.m_PassiveSkillGroupMaster == null || !gdm.m_PassiveSkillGroupMaster.initilaized)
			{
				return true;
			}
			return gdm.m_PassiveSkillGroupMaster.names.ContainsKey(group);
		}

		/// <summary>The display name of the group from the group master; empty when unknown.</summary>
		public static string GetName(int group)
		{
			GlobalDataManager gdm = Singleton<GlobalDataManager>.I;
			if (gdm == null || gdm.m_PassiveSkillGroupMaster == null)
			{
				return string.Empty;
			}
			return gdm.m_PassiveSkillGroupMaster.Get(group);
		}
	}
}
