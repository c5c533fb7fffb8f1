using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Plays a talk event: pages of speaker and line read from Data/Talk/&lt;name&gt;. A tap turns the
/// page, Skip ends the talk at once. A page can ask the screen behind (the receiver) to play a cut
/// scene or show a rewarded character; the talk waits until the receiver calls Next.
/// </summary>
public class UI_Talk : MonoBehaviour
{
	public class OpenCutSceneRequest
	{
		public UI_Talk talk;
		public string pathCutScene;
		public SoundManager.BGM bgmIndex;
		public string seName;
	}

	public class OpenRewardCharaRequest
	{
		public UI_Talk talk;
		public CardModel.Param card;
		public string message;
	}

	public class PageData
	{
		public string speaker = string.Empty;
		public string text = string.Empty;
		/// <summary>
		/// A cut scene asset path; the page plays it through the receiver.
		/// </summary>
		public string cutScene = string.Empty;
		public string bgm = "Null";
		public string se = string.Empty;
		/// <summary>
		/// A card id; the page shows that character as a reward through the receiver.
		/// </summary>
		public int rewardCardId;
	}

	public class TalkData
	{
		public List<PageData> pages = new List<PageData>();
	}

	[SerializeField]
	private UILabel m_SpeakerLabel;
	[SerializeField]
	private UILabel m_TextLabel;

	private TalkData m_Data;
	private int m_Page;
	private GameObject m_Receiver;
	private Action<bool> m_OnComplete;

	public string TalkName { get; private set; }

	public int Page
	{
		get { return m_Page; }
	}

	public static TalkData LoadTalk(string talkName)
	{
		TextAsset text = Resources.Load<TextAsset>("Data/Talk/" + talkName);
		if (text == null)
		{
			return new TalkData();
		}
		return JsonConvert.DeserializeObject<TalkData>(text.text);
	}

	public void Open(string talkName, GameObject receiver, Action<bool> onComplete)
	{
		TalkName = talkName;
		m_Receiver = receiver;
		m_OnComplete = onComplete;
		m_Data = LoadTalk(talkName);
		m_Page = -1;
		Next();
	}

	/// <summary>
	/// Shows the next page, or ends the talk after the last one.
	/// </summary>
	public void Next()
	{
		m_Page++;
		if (m_Page >= m_Data.pages.Count)
		{
			End(false);
			return;
		}
		PageData page = m_Data.pages[m_Page];
		m_SpeakerLabel.text = page.speaker;
		m_TextLabel.text = page.text;

		if (!string.IsNullOrEmpty(page.cutScene) && m_Receiver != null)
		{
			OpenCutSceneRequest request = new OpenCutSceneRequest();
			request.talk = this;
			request.pathCutScene = page.cutScene;
			request.bgmIndex = (SoundManager.BGM)Enum.Parse(typeof(SoundManager.BGM), page.bgm);
			request.seName = page.se;
			m_Receiver.SendMessage("OpenCutScene", request, SendMessageOptions.DontRequireReceiver);
		}
		else if (page.rewardCardId != 0 && m_Receiver != null)
		{
			OpenRewardCharaRequest request = new OpenRewardCharaRequest();
			request.talk = this;
			request.card = new CardModel.Param();
			request.card.cId = page.rewardCardId;
			request.message = page.text;
			m_Receiver.SendMessage("OpenRewardChara", request, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void End(bool skipped)
	{
		Action<bool> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, skipped);
	}

	private void OnClick()
	{
		Next();
	}

	private void OnButton(GameObject buttonObj)
	{
		if (buttonObj.name == "Skip")
		{
			End(true);
		}
	}
}
