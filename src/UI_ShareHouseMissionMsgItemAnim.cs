using UnityEngine;

public class UI_ShareHouseMissionMsgItemAnim : MonoBehaviour
{
	[SerializeField]
	private float m_AnimTime = 0.2f;

	[SerializeField]
	private Vector3 m_StartScale;

	private float m_Timer;

	private bool m_IsAnimation;

	private float m_Delay;

	/// <summary>
	/// Restarts from m_StartScale even if an animation is already running. The component disables
	/// itself when it finishes.
	/// </summary>
	public void DoAnimation(float delay)
	{
		base.enabled = true;
		this.m_IsAnimation = true;
		this.m_Timer = 0f;
		this.m_Delay = delay;
		base.transform.localScale = this.m_StartScale;
	}

	private void Update()
	{
		if (!this.m_IsAnimation)
		{
			return;
		}
		if (this.m_Delay > 0f)
		{
			this.m_Delay -= Time.deltaTime;
			return;
		}
		float progress = this.m_Timer / this.m_AnimTime;
		base.transform.localScale = Vector3.Lerp(this.m_StartScale, Vector3.one, iTween.easeOutQuad(0f, 1f, progress));
		this.m_Timer += Time.deltaTime;
		// This check comes after the scale is set, so the last eased frame is drawn. progress can pass
		// 1 by up to one frame's time, and the scale is then snapped to exactly one.
		if (progress > 1f)
		{
			base.transform.localScale = Vector3.one;
			base.enabled = false;
			this.m_IsAnimation = false;
		}
	}
}
