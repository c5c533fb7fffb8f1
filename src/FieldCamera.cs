using UnityEngine;

/// <summary>
/// The battle field's camera. A stage can fix it in place, and a fixed camera or a quest that
/// turns skill productions off keeps skills from moving it.
/// </summary>
public class FieldCamera : MonoBehaviour
{
	// Set by the stage when its camera must not follow the characters.
	public bool isCameraFixStage;

	public bool IsInvalidSkillProduction { get; set; }

	private void Awake()
	{
		if (GetComponent<Camera>() == null)
		{
			gameObject.AddComponent<Camera>();
		}
	}

	public bool IsCameraFixStage()
	{
		return isCameraFixStage;
	}
}
