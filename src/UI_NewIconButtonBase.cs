using UnityEngine;

/// <summary>
/// Base of buttons that show a NEW or clear badge; NewAnimation makes a badge pulse.
/// </summary>
public class UI_NewIconButtonBase : MonoBehaviour
{
	/// <summary>The name of the pulse tween, to stop it by.</summary>
	public const string ITWEEN_ANIM_NAME = "NewAnim";
	private const float PULSE_TIME = 0.5f;

	/// <summary>
	/// Makes target pulse between defaultScale and expandScale without end, and starts the shine
	/// animation over it if there is one.
	/// </summary>
	public static void NewAnimation(Vector3 expandScale, Vector3 defaultScale, GameObject target, UISpriteAnimation shine)
	{
		iTween.StopByName(target, ITWEEN_ANIM_NAME);
		target.transform.localScale = defaultScale;
		iTween.ScaleTo(target, iTween.Hash(
			"name", ITWEEN_ANIM_NAME,
			"scale", expandScale,
			"time", PULSE_TIME,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutQuad));
		if (shine != null)
		{
			shine.ResetToBeginning();
			shine.Play();
		}
	}
}
