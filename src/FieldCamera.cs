using UnityEngine;

/// <summary>
/// The battle field's camera. It follows the user's character from behind and above unless the
/// stage fixes it in place; a fixed camera or a quest that turns skill productions off keeps skills
/// from moving it.
/// </summary>
public class FieldCamera : MonoBehaviour
{
	// Where the camera stands from the character it follows.
	static readonly Vector3 FOLLOW_OFFSET = new Vector3(0f, 8f, -6f);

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

	private void LateUpdate()
	{
		Character chara = Singleton<CharacterManager>.IsValid() ? Singleton<CharacterManager>.I.myChara : null;
		if (isCameraFixStage || chara == null)
		{
			return;
		}
		transform.position = chara.myTransform.position + FOLLOW_OFFSET;
		transform.LookAt(chara.myTransform.position);
	}

	public bool IsCameraFixStage()
	{
		return isCameraFixStage;
	}
}
