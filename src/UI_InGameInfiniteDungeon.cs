using System;
using UnityEngine;

/// <summary>
/// Infinite dungeon header: the floor text, and the effect played when a special treasure is
/// picked up.
/// </summary>
public class UI_InGameInfiniteDungeon : MonoBehaviour
{
	public const float TreasureEffectTime = 1.5f;

	[SerializeField]
	private UILabel m_LabelFloor;
	[SerializeField]
	private GameObject m_TreasureEffect;

	private Action m_OnClose;
	private float m_TreasureEffectTimer;

	public void Open(Action onClose)
	{
		m_OnClose = onClose;
		gameObject.SetActive(true);
		m_TreasureEffect.SetActive(false);
	}

	public void Close()
	{
		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}

	/// <summary>
	/// offsetY moves the text down, out of the way of a boss counter.
	/// </summary>
	public void SetFloor(string floorText, float offsetY)
	{
		m_LabelFloor.text = floorText;
		Vector3 pos = m_LabelFloor.transform.localPosition;
		pos.y = -offsetY;
		m_LabelFloor.transform.localPosition = pos;
	}

	public void PlayTreasureGetEffect()
	{
		m_TreasureEffect.SetActive(true);
		m_TreasureEffectTimer = TreasureEffectTime;
		Singleton<SoundManager>.I.PlaySE("dl_treasure_get", false, 0.0f, false, false);
	}

	public bool IsPlayingTreasureEffect()
	{
		return m_TreasureEffectTimer > 0f;
	}

	private void Update()
	{
		if (m_TreasureEffectTimer <= 0f)
		{
			return;
		}
		m_TreasureEffectTimer -= Time.deltaTime;
		if (m_TreasureEffectTimer <= 0f)
		{
			m_TreasureEffect.SetActive(false);
		}
	}
}
