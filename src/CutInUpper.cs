using System;
using UnityEngine;

/// <summary>
/// Cut-in in the upper part of the screen: a character image on a background with a line of
/// text. It shows for viewTime seconds, then tells onEnd, slides out and tells onRemoved.
/// </summary>
public class CutInUpper : MonoBehaviour
{
	public const float RemoveTime = 0.25f;

	[SerializeField]
	private GameObject m_Root;
	[SerializeField]
	private UITexture m_CharaTexture;
	[SerializeField]
	private UITexture m_BgTexture;
	[SerializeField]
	private UILabel m_LabelMessage;

	private Action m_OnEnd;
	private Action m_OnRemoved;
	private float m_ViewTimer;
	private float m_RemoveTimer;

	public void Play(int spriteId, int bgId, string msg, float viewTime, Vector2 charaImgOffset, Vector2 charaImgScale, float slashDeg, float sizeDeg, float posY, Action onEnd, Action onRemoved)
	{
		m_OnEnd = onEnd;
		m_OnRemoved = onRemoved;
		m_ViewTimer = Mathf.Max(viewTime, 0.01f);
		m_RemoveTimer = 0f;

		m_Root.SetActive(true);
		m_Root.transform.localPosition = new Vector3(0f, posY, 0f);
		m_Root.transform.localRotation = Quaternion.Euler(0f, 0f, slashDeg);
		m_CharaTexture.mainTexture = Singleton<ResourceManager>.I.Load(string.Format("TexturesDL/CutIn/chara_{0}.png", spriteId)) as Texture;
		m_CharaTexture.transform.localPosition = new Vector3(charaImgOffset.x, charaImgOffset.y, 0f);
		m_CharaTexture.transform.localScale = new Vector3(charaImgScale.x, charaImgScale.y, 1f);
		m_BgTexture.mainTexture = Singleton<ResourceManager>.I.Load(string.Format("TexturesDL/CutIn/bg_{0}.png", bgId)) as Texture;
		m_BgTexture.transform.localRotation = Quaternion.Euler(0f, 0f, sizeDeg);
		m_LabelMessage.text = msg;
	}

	private void Update()
	{
		if (m_ViewTimer > 0f)
		{
			m_ViewTimer -= Time.deltaTime;
			if (m_ViewTimer <= 0f)
			{
				m_RemoveTimer = RemoveTime;
				Action onEnd = m_OnEnd;
				m_OnEnd = null;
				if (onEnd != null) onEnd();
			}
			return;
		}
		if (m_RemoveTimer > 0f)
		{
			m_RemoveTimer -= Time.deltaTime;
			if (m_RemoveTimer <= 0f)
			{
				OnCompleteRemove();
			}
		}
	}

	/// <summary>
	/// Ends the cut-in at once; the removed callback still runs once.
	/// </summary>
	public void OnCompleteRemove()
	{
		m_ViewTimer = 0f;
		m_RemoveTimer = 0f;
		m_Root.SetActive(false);
		Action onRemoved = m_OnRemoved;
		m_OnRemoved = null;
		if (onRemoved != null) onRemoved();
	}
}
