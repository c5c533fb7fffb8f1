/// <summary>
/// A player's auto support skill (its slot 3 skill): once ready it plays by itself, then waits
/// its recast time.
/// </summary>
public class AutoSupport
{
	public const float DEFAULT_RECAST_TIME = 30f;

	public bool IsSkillActive { get; set; }
	public float RecastTime = DEFAULT_RECAST_TIME;
	private float recastTimer;

	public bool IsActive
	{
		get { return IsSkillActive; }
	}

	public bool IsInRecastTime
	{
		get { return recastTimer > 0f; }
	}

	/// <summary>Share of the recast time still to wait (1 just used, 0 ready).</summary>
	public float RecastTimeRate
	{
		get { return RecastTime > 0f ? UnityEngine.Mathf.Clamp01(recastTimer / RecastTime) : 0f; }
	}

	public void UpdateRecastTime()
	{
		if (recastTimer > 0f)
		{
			recastTimer -= Singleton<TimeManager>.I.DeltaTime3D;
		}
	}

	public bool IsEnablePlaySkill()
	{
		return !IsSkillActive && !IsInRecastTime;
	}

	public void StartSkill()
	{
		IsSkillActive = true;
		recastTimer = RecastTime;
	}
}
