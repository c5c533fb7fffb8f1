/*
 * Loops a bouncing-dots animation every 2 seconds. Each dot rises 30 units with an ease-out-expo
 * curve over 0.5 s, then falls back with a bounce over 0.5 s, and each dot starts 0.2 s after the
 * one before it.
 */
using UnityEngine;

public class UI_ShareHouseMissionMsgInputWait : MonoBehaviour
{
	[SerializeField]
	private Transform[] m_DuringInputDotList;

	private float m_DuringInputTimer;

	private void Update()
	{
		for (int i = 0; i < this.m_DuringInputDotList.Length; i++)
		{
			// For example, at timer 0.9 dot 2 has dotTime 0.5 and is at full height, while dot 0
			// is 0.4 s into its fall. The clamp keeps a dot at rest, at height 0, from dotTime 1
			// until the timer wraps.
			float dotTime = Mathf.Clamp(this.m_DuringInputTimer - 0.2f * (float)i, 0f, 1f);
			float dotHeight = 0f;
			if (dotTime <= 0.5f)
			{
				float riseDuration = 0.5f;
				float t = iTween.easeOutExpo(0f, 1f, dotTime / riseDuration);
				dotHeight = UnityEngine.Mathf.Lerp(0f, 30f, t);
			}
			else
			{
				float fallDuration = 0.5f;
				dotTime -= fallDuration;
				float t2 = iTween.easeOutBounce(0f, 1f, dotTime / fallDuration);
				dotHeight = UnityEngine.Mathf.Lerp(30f, 0f, t2);
			}
			this.m_DuringInputDotList[i].localPosition = new Vector3(this.m_DuringInputDotList[i].localPosition.x, dotHeight, 0f);
		}
		this.m_DuringInputTimer += Time.deltaTime;
		if (this.m_DuringInputTimer >= 2f)
		{
			this.m_DuringInputTimer = 0f;
		}
	}
}
