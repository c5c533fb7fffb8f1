using UnityEngine;

/// <summary>
/// "Item boost" logo on a result screen: it pops in when shown.
/// </summary>
public class LogoItemBoost : MonoBehaviour
{
	private void Start()
	{
		transform.localScale = Vector3.one;
		iTween.PunchScale(gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.5f));
	}
}
