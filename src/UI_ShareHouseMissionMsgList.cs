using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a share house mission script as a chat: each line of the script is a command (wait, a
/// received message, stamp or emotion, or the player's stamp or emotion), run one after another,
/// each adding one chat item under the list. Lines are tab-separated: command, Before/After, then
/// the command's own arguments. Before lines play before the mission is cleared and After lines
/// once it is; a part that has been read already is shown at once without waiting.
/// </summary>
public class UI_ShareHouseMissionMsgList : MonoBehaviour
{
	public static readonly string RecvSeName = "dl_sharehouse_message";

	private const float ITEM_SPACE_Y = 140f;

	[SerializeField]
	private GameObject m_OriginLeftItem;
	[SerializeField]
	private GameObject m_OriginRightItem;
	[SerializeField]
	private Transform m_ItemRoot;
	[SerializeField]
	private UIScrollView m_ScrollView;

	private List<UI_ShareHouseMissionMsgCommand.CommandBase> m_Commands = new List<UI_ShareHouseMissionMsgCommand.CommandBase>();
	private List<bool> m_IsInstant = new List<bool>();
	private List<UI_ShareHouseMissionMsgItem> m_Items = new List<UI_ShareHouseMissionMsgItem>();
	private int m_CommandIndex = -1;
	private UI_ShareHouseMissionMsgCommand.CommandBase m_Current;
	private UI_ShareHouseMissionMsgItem m_CurrentItem;
	private float m_NextItemY;
	private Action m_OnComplete;

	public GameObject OriginLeftItem { get { return m_OriginLeftItem; } }
	public GameObject OriginRightItem { get { return m_OriginRightItem; } }
	public List<UI_ShareHouseMissionMsgItem> Items { get { return m_Items; } }
	public bool IsPlaying { get { return m_Current != null; } }

	void Awake()
	{
		if (m_OriginLeftItem != null) m_OriginLeftItem.SetActive(false);
		if (m_OriginRightItem != null) m_OriginRightItem.SetActive(false);
	}

	public void Reset()
	{
		foreach (var item in m_Items)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		m_Items.Clear();
		m_Commands.Clear();
		m_IsInstant.Clear();
		m_Current = null;
		m_CurrentItem = null;
		m_CommandIndex = -1;
		m_NextItemY = 0f;
		m_OnComplete = null;
	}

	/// <summary>
	/// Parses the script and starts playing it; onComplete runs after the last command.
	/// </summary>
	public void Setup(AssetModel script, bool isCleared, bool isBeforeRead, bool isAfterRead, Action onComplete)
	{
		Reset();
		m_OnComplete = onComplete;

		var scriptTextAsset = script != null ? script.asset as TextAsset : null;
		if (scriptTextAsset != null)
		{
			foreach (var rawLine in scriptTextAsset.text.Split('\n'))
			{
				string line = rawLine.Trim('\r');
				if (string.IsNullOrEmpty(line.Trim()) || line.StartsWith("//"))
				{
					continue;
				}
				var args = line.Split('\t');
				var command = CreateCommand(args[0].Trim());
				if (command == null)
				{
					Debug.Log("UI_ShareHouseMissionMsgList: unknown command " + args[0]);
					continue;
				}
				command.ParseParam(args);
				if (command.type == UI_ShareHouseMissionMsgCommand.Type.After && !isCleared)
				{
					continue;
				}
				bool isRead = command.type == UI_ShareHouseMissionMsgCommand.Type.Before ? isBeforeRead : isAfterRead;
				m_Commands.Add(command);
				m_IsInstant.Add(isRead);
			}
		}
		StartNext();
	}

	private static UI_ShareHouseMissionMsgCommand.CommandBase CreateCommand(string name)
	{
		switch (name)
		{
		case "Wait": return new UI_ShareHouseMissionMsgCommand.Wait();
		case "SendStamp": return new UI_ShareHouseMissionMsgCommand.SendStamp();
		case "SendEmotion": return new UI_ShareHouseMissionMsgCommand.SendEmotion();
		case "RecvMessage": return new UI_ShareHouseMissionMsgCommand.RecvMessage();
		case "RecvStamp": return new UI_ShareHouseMissionMsgCommand.RecvStamp();
		case "RecvEmotion": return new UI_ShareHouseMissionMsgCommand.RecvEmotion();
		}
		return null;
	}

	/// <summary>
	/// Enters the next command; commands of a part already read are skipped through at once.
	/// </summary>
	private void StartNext()
	{
		while (true)
		{
			m_CommandIndex++;
			if (m_CommandIndex >= m_Commands.Count)
			{
				m_Current = null;
				Action onComplete = m_OnComplete;
				m_OnComplete = null;
				Util.SafeInvoke(onComplete);
				return;
			}
			m_Current = m_Commands[m_CommandIndex];
			m_CurrentItem = m_Current.Instantiate(this);
			if (m_CurrentItem != null)
			{
				m_CurrentItem.transform.SetParent(m_ItemRoot, false);
				m_CurrentItem.transform.localPosition = new Vector3(0f, m_NextItemY, 0f);
				m_Items.Add(m_CurrentItem);
			}
			m_Current.Enter(this);
			if (!m_IsInstant[m_CommandIndex])
			{
				return;
			}
			m_Current.Skip();
			m_Current.Exit();
		}
	}

	void Update()
	{
		if (m_Current == null)
		{
			return;
		}
		m_Current.Update(Time.deltaTime);
		if (m_Current.IsEnd())
		{
			m_Current.Exit();
			StartNext();
		}
	}

	/// <summary>
	/// Skips whatever is playing, showing the rest of the script at once.
	/// </summary>
	void OnClickSkip(GameObject buttonObj)
	{
		for (int i = m_CommandIndex + 1; i < m_IsInstant.Count; i++)
		{
			m_IsInstant[i] = true;
		}
		if (m_Current != null && m_Current.Skip())
		{
			m_Current.Exit();
			StartNext();
		}
	}

	/// <summary>Shows the current item.</summary>
	public void EnableView()
	{
		if (m_CurrentItem != null)
		{
			m_CurrentItem.EnableView(true, false);
		}
	}

	/// <summary>Shows the typing dots on the current item.</summary>
	public void EnableDuringInput()
	{
		if (m_CurrentItem != null)
		{
			m_CurrentItem.EnableDuringInput();
		}
	}

	/// <summary>Marks the player's current item as read.</summary>
	public void EbableRead()
	{
		if (m_CurrentItem != null)
		{
			m_CurrentItem.SetActiveReaded(true);
		}
	}

	/// <summary>Moves on below the current item.</summary>
	public void NextItem()
	{
		if (m_CurrentItem != null)
		{
			m_NextItemY -= ITEM_SPACE_Y;
			m_CurrentItem = null;
			if (m_ScrollView != null)
			{
				m_ScrollView.ResetPosition();
			}
		}
	}
}
