using UnityEngine;

/// <summary>
/// The heal number: "+N" over a healed object's head for a moment, then back to its pool
/// (InGameManager keeps a pool of these made ahead).
/// </summary>
public class UI_Life : CachedObject
{
	public const string PrefabPath = "UI/Prefabs/UI_Life";
	public const float DisplayTime = 1f;

	public UILabel label;
	private float timer;

	/// <summary>Shows the number of HP healed above the given position.</summary>
	public static UI_Life Draw(int value, Vector3 position)
	{
		UI_Life life = Singleton<CachedObjectManager>.I.BorrowObject(Resources.Load(PrefabPath) as GameObject) as UI_Life;
		if (life != null)
		{
			life.transform.position = position;
			life.label.text = "+" + value;
		}
		return life;
	}

	public override void Init()
	{
		timer = DisplayTime;
	}

	private void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			Release();
		}
	}
}
