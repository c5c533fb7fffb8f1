/*
 * One chat bubble. Setup hides the bubble with alpha 0, shifts Send bubbles by a screen width and
 * loads the character icon. One of SetupMessage, SetupStamp or SetupEmotion then chooses the
 * content, hides and zero-scales the other two, and records m_Mode. EnableView later clears the
 * during-input root, restores alpha and can play the mode's pop animation, and SetActiveReaded
 * toggles the read label for stamp or emotion bubbles.
 */
using System;
using UnityEngine;

public class UI_ShareHouseMissionMsgItem : MonoBehaviour
{
	public enum Mode
	{
		Message,
		Stamp,
		Emotion
	}

	public enum Type
	{
		Send,
		Recv
	}

	[SerializeField]
	private UI_ShareHouseTextureLoader m_Character;

	[SerializeField]
	private UILabel m_Message;

	[SerializeField]
	private UI_ShareHouseTextureLoader m_Stamp;

	[SerializeField]
	private GameObject m_DuringInputRoot;

	[SerializeField]
	private GameObject m_SendEmotionRead;

	[SerializeField]
	private GameObject m_SendStampRead;

	[SerializeField]
	private UIWidget[] m_AlphaTargetList = new UIWidget[0];

	[SerializeField]
	private Transform m_Offset;

	[SerializeField]
	private UISprite m_EmotionSprite;

	[SerializeField]
	private UI_ShareHouseMissionMsgItemAnim m_TextAnim;

	[SerializeField]
	private UI_ShareHouseMissionMsgItemAnim m_EmotionAnim;

	private UI_ShareHouseMissionMsgItem.Mode m_Mode;

	public void Setup(string charaTexPath, UI_ShareHouseMissionMsgItem.Type type)
	{
		this.SetAlpha(0f);
		Vector2 screenSize = UI_Util.GetScreenSize();
		Vector3 b = new Vector3(screenSize.x, 0f, 0f);
		if (type == UI_ShareHouseMissionMsgItem.Type.Send)
		{
			// The width is added to the current local position rather than assigned, so each Setup
			// call on a Send bubble shifts it again.
			this.m_Offset.localPosition += b;
		}
		if (this.m_DuringInputRoot != null)
		{
			this.m_DuringInputRoot.SetActive(false);
		}
		this.m_Character.Setup(charaTexPath, false);
		if (this.m_SendEmotionRead != null)
		{
			// Both read labels get the same fixed text.
			this.m_SendEmotionRead.GetComponent<UILabel>().text = "읽음";
		}
		if (this.m_SendStampRead != null)
		{
			this.m_SendStampRead.GetComponent<UILabel>().text = "읽음";
		}
		// Both read labels start hidden for every bubble, because no content mode has been chosen
		// yet.
		this.SetActiveReaded(UI_ShareHouseMissionMsgItem.Mode.Emotion, false);
		this.SetActiveReaded(UI_ShareHouseMissionMsgItem.Mode.Stamp, false);
	}

	public void SetupMessage(string message)
	{
		// A bubble without a message label ignores the text entirely and keeps its current mode,
		// which is Message on a fresh item.
		if (this.m_Message == null)
		{
			return;
		}
		this.m_Message.text = message;
		// The emotion sprite's parent is hidden and zero-scaled, not the sprite itself.
		this.m_EmotionSprite.transform.parent.gameObject.SetActive(false);
		this.m_EmotionSprite.transform.parent.localScale = Vector3.zero;
		this.m_Stamp.gameObject.SetActive(false);
		this.m_Stamp.transform.localScale = Vector3.zero;
		this.m_Mode = UI_ShareHouseMissionMsgItem.Mode.Message;
	}

	public void SetupStamp(string stampPath)
	{
		this.m_Stamp.Setup(stampPath, false);
		if (this.m_Message != null)
		{
			this.m_Message.gameObject.SetActive(false);
			this.m_Message.transform.localScale = Vector3.zero;
		}
		this.m_EmotionSprite.transform.parent.gameObject.SetActive(false);
		this.m_EmotionSprite.transform.parent.localScale = Vector3.zero;
		this.m_Mode = UI_ShareHouseMissionMsgItem.Mode.Stamp;
	}

	public void SetupEmotion(string emotionName)
	{
		this.m_EmotionSprite.SetSprite(emotionName, true);
		if (this.m_Message != null)
		{
			this.m_Message.gameObject.SetActive(false);
			this.m_Message.transform.localScale = Vector3.zero;
		}
		this.m_Stamp.gameObject.SetActive(false);
		this.m_Stamp.transform.localScale = Vector3.zero;
		this.m_Mode = UI_ShareHouseMissionMsgItem.Mode.Emotion;
	}

	public void SetAlpha(float alpha)
	{
		for (int i = 0; i < this.m_AlphaTargetList.Length; i++)
		{
			this.m_AlphaTargetList[i].alpha = alpha;
		}
	}

	public void EnableView(bool isNeedAnim, bool isAnimDelay)
	{
		this.DisableDuringInput();
		this.SetAlpha(1f);
		if (isNeedAnim)
		{
			float delay = 0f;
			if (isAnimDelay)
			{
				// isAnimDelay only adds a 0.2 s pause before the pop animation starts.
				delay = 0.2f;
			}
			this.DoAnimation(delay);
		}
	}

	private void DoAnimation(float delay)
	{
		// Only Message and Emotion bubbles have a pop animation. Stamp bubbles just appear at full
		// alpha.
		switch (this.m_Mode)
		{
		case UI_ShareHouseMissionMsgItem.Mode.Message:
			if (this.m_TextAnim != null)
			{
				this.m_TextAnim.DoAnimation(delay);
			}
			break;
		case UI_ShareHouseMissionMsgItem.Mode.Emotion:
			if (this.m_EmotionAnim != null)
			{
				this.m_EmotionAnim.DoAnimation(delay);
			}
			break;
		}
	}

	public void EnableDuringInput()
	{
		if (this.m_DuringInputRoot == null)
		{
			return;
		}
		this.m_DuringInputRoot.SetActive(true);
	}

	public void SetActiveReaded(bool isActive)
	{
		this.SetActiveReaded(this.m_Mode, isActive);
	}

	private void SetActiveReaded(UI_ShareHouseMissionMsgItem.Mode mode, bool isActive)
	{
		// Does nothing unless both read labels exist. A bubble in Message mode matches neither
		// branch, so no label changes.
		if (this.m_SendEmotionRead == null || this.m_SendStampRead == null)
		{
			return;
		}
		UI_ShareHouseMissionMsgItem.Mode mode2 = mode;
		if (mode2 != UI_ShareHouseMissionMsgItem.Mode.Emotion)
		{
			if (mode2 == UI_ShareHouseMissionMsgItem.Mode.Stamp)
			{
				NGUITools.SetActive(this.m_SendStampRead, isActive);
			}
		}
		else
		{
			NGUITools.SetActive(this.m_SendEmotionRead, isActive);
		}
	}

	public void DisableDuringInput()
	{
		if (this.m_DuringInputRoot == null)
		{
			return;
		}
		this.m_DuringInputRoot.SetActive(false);
	}
}
