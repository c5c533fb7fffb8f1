using UnityEngine;

/// <summary>
/// Put on a drawn character during the draw scene: when the character appears its back light
/// comes on and its voice plays; the appear motion's events then show the rarity logo and the
/// weapon effect.
/// </summary>
public class GachaCharacterEvent : MonoBehaviour
{
	public GameObject ObjLogo;
	public GameObject ObjBackLight;
	public GameObject ObjGachaEffect;
	public int CId;

	void OnEnable()
	{
		if (ObjBackLight != null)
		{
			ObjBackLight.SetActive(true);
		}
		if (Singleton<SoundManager>.IsValid())
		{
			Singleton<SoundManager>.I.PlayVoice(CId, SoundManager.VoiceType.Appear);
		}
	}

	/// <summary>Motion event: the rarity logo.</summary>
	void OnGachaLogo()
	{
		if (ObjLogo != null)
		{
			ObjLogo.SetActive(true);
		}
	}

	/// <summary>Motion event: the weapon effect.</summary>
	void OnGachaEffect()
	{
		if (ObjGachaEffect != null)
		{
			ObjGachaEffect.SetActive(true);
		}
	}

	void OnDisable()
	{
		if (ObjBackLight != null)
		{
			ObjBackLight.SetActive(false);
		}
	}
}
